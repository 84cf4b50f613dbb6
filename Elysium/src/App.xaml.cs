/*
 * Keeps the signed-in user's session between launches and picks the first page at startup. Plain
 * fields are kept in the application Properties dictionary. The password and connection string are
 * kept in SecureStorage through ReadSecret and WriteSecret. ReadSecret also moves any plain-text
 * copy left in Properties into SecureStorage. The UserConnected setter writes or clears
 * everything, and the constructor reads it back to decide whether the login page opens empty or
 * filled in.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    public partial class App : Application
    {
        public static string CurrentVersion { get; set; }
        public static bool IsUserConnected { get; set; }
        /// <summary>
        /// Each read builds a new UserConnected object. It returns null when any stored key is
        /// missing or either secret can't be read.
        /// </summary>
        public static UserConnected UserConnected
        {
            get
            {
                string password = null;
                string connectionString = null;
                // The two secrets are read last, only once every plain key is present. ReadSecret
                // returns null when SecureStorage has no entry, which makes the whole session
                // count as absent.
                if (Current.Properties.ContainsKey("UserId") && Current.Properties.ContainsKey("Login") && Current.Properties.ContainsKey("CompanyId")
                    && Current.Properties.ContainsKey("EmployeeId") && Current.Properties.ContainsKey("EmployeeFullName")
                    && Current.Properties.ContainsKey("MenuRights") && Current.Properties.ContainsKey("RequirePunchLocation") && Current.Properties.ContainsKey("IsFirstLogin")
                    && (password = ReadSecret("Password")) != null && (connectionString = ReadSecret("ConnectionString")) != null)
                {
                    return new UserConnected
                    {
                        UserId = Convert.ToInt32(Current.Properties["UserId"]),
                        Login = Current.Properties["Login"] == null ? "" : Current.Properties["Login"].ToString(),
                        Password = password,
                        CompanyId = Convert.ToInt32(Current.Properties["CompanyId"]),
                        EmployeeId = Convert.ToInt32(Current.Properties["EmployeeId"]),
                        EmployeeFullName = Current.Properties["EmployeeFullName"] == null ? "" : Current.Properties["EmployeeFullName"].ToString(),
                        ConnectionString = connectionString,
                        MenuRights = Current.Properties["MenuRights"] == null ? "" : Current.Properties["MenuRights"].ToString(),
                        RequirePunchLocation = Convert.ToBoolean(Current.Properties["RequirePunchLocation"]),
                        IsFirstLogin = Convert.ToBoolean(Current.Properties["IsFirstLogin"]),
                        TimeStampFenceDataList = TimeStampFenceDataList == null ? null : TimeStampFenceDataList.ToArray()
                    };
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // A null value means sign-out. It removes every key, including any old plain-text
                // Password and ConnectionString entries, and both SecureStorage entries.
                if (value == null)
                {
                    IsUserConnected = false;
                    Current.Properties.Remove("UserId");
                    Current.Properties.Remove("Login");
                    Current.Properties.Remove("Password");
                    SecureStorage.Remove("Password");
                    Current.Properties.Remove("CompanyId");
                    Current.Properties.Remove("EmployeeId");
                    Current.Properties.Remove("EmployeeFullName");
                    Current.Properties.Remove("ConnectionString");
                    SecureStorage.Remove("ConnectionString");
                    Current.Properties.Remove("MenuRights");
                    Current.Properties.Remove("RequirePunchLocation");
                    Current.Properties.Remove("IsFirstLogin");
                }
                else
                {
                    IsUserConnected = true;
                    Current.Properties["UserId"] = value.UserId;
                    Current.Properties["Login"] = value.Login;
                    // WriteSecret blocks until the secret is stored, so the plain-text copy
                    // removed next is never the only copy. A null secret is stored as an empty
                    // string.
                    WriteSecret("Password", value.Password);
                    Current.Properties.Remove("Password");
                    Current.Properties["CompanyId"] = value.CompanyId;
                    Current.Properties["EmployeeId"] = value.EmployeeId;
                    Current.Properties["EmployeeFullName"] = value.EmployeeFullName;
                    WriteSecret("ConnectionString", value.ConnectionString);
                    Current.Properties.Remove("ConnectionString");
                    Current.Properties["MenuRights"] = value.MenuRights;
                    Current.Properties["RequirePunchLocation"] = value.RequirePunchLocation;
                    Current.Properties["IsFirstLogin"] = value.IsFirstLogin;

                    // The fence list is held only in memory, not in Properties, and a null list
                    // keeps the previous one.
                    if (value.TimeStampFenceDataList != null)
                    {
                        TimeStampFenceDataList = value.TimeStampFenceDataList;
                    }
                }

                // The save is not awaited, so the setter returns before Properties is flushed to
                // disk.
                _ = Task.Run(async () =>
                {
                    await Current.SavePropertiesAsync();
                });
            }
        }
        private static TimeStampFenceData[] TimeStampFenceDataList { get; set; }
        /// <summary>
        /// Migrates on first read: a value still under this key in Properties is copied to
        /// SecureStorage, removed from Properties, saved, and returned, with null becoming "".
        /// Otherwise the value comes from SecureStorage.
        /// </summary>
        private static string ReadSecret(string key)
        {
            if (Current.Properties.TryGetValue(key, out var stored))
            {
                var value = stored == null ? "" : stored.ToString();
                WriteSecret(key, value);
                Current.Properties.Remove(key);
                _ = Task.Run(async () =>
                {
                    await Current.SavePropertiesAsync();
                });
                return value;
            }
            // Task.Run starts the async read on the thread pool before GetResult blocks the caller
            // for the value.
            return Task.Run(() => SecureStorage.GetAsync(key)).GetAwaiter().GetResult();
        }
        private static void WriteSecret(string key, string value)
        {
            Task.Run(() => SecureStorage.SetAsync(key, value ?? "")).GetAwaiter().GetResult();
        }
        public static String ImagesFolder { get; set; }
        public App()
        {
            InitializeComponent();
            // The culture is fixed to en-US so number and date formatting do not depend on device
            // settings.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US", false);

            CurrentVersion = VersionTracking.CurrentVersion;

            // Image paths get an "Assets/" prefix on UWP and no prefix on other platforms.
            if (Device.RuntimePlatform == "UWP")
            {
                ImagesFolder = $"Assets/";
            }
            else
            {
                ImagesFolder = string.Empty;
            }

            // Each access of UserConnected rebuilds the object and reads SecureStorage again. A
            // saved session opens the login page filled in with the stored login and password.
            if (UserConnected == null)
            {
                MainPage = new NavigationPage(new LoginPage());
            }
            else
            {
                MainPage = new NavigationPage(new LoginPage(UserConnected.Login, UserConnected.Password));
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
