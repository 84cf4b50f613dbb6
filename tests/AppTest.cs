using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PhoneHost;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Elysium.Tests
{
    /// <summary>
    /// Each test gets a new phone (its own local data) and a new service stand-in on loopback,
    /// started from its seed data, and runs the app through the phone host.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        static readonly string Root = FindRoot();
        readonly string phoneData = Path.Combine(Path.GetTempPath(), "elysium-phone-" + Guid.NewGuid().ToString("N"));
        readonly StringWriter output = new StringWriter();
        readonly TextWriter console = Console.Out;
        Process service;
        protected Host Host { get; private set; }

        protected AppTest()
        {
            // On Unix, .NET takes LocalApplicationData from XDG_DATA_HOME, so SecureStorage files
            // and the stored Application.Properties land in this test's own folder and nothing
            // carries over from an earlier test.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", phoneData);
            // Cleared so Geolocation throws FeatureNotSupportedException unless a test sets a
            // position itself.
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", null);
            // Launcher.OpenAsync writes with Console.WriteLine, so opened addresses reach the same
            // writer the Host is given.
            Console.SetOut(output);
            StartService();
        }

        protected string ConnectionString => App.UserConnected.ConnectionString;

        protected void StartService()
        {
            // Binding port 0 lets the system pick a free port; the listener is stopped so the
            // service can take that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            // The parent of BaseDirectory is named after the build configuration (for
            // bin/Debug/net10.0 it is Debug), so the service is taken from the same configuration
            // as the tests.
            var configuration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
            var dll = Path.Combine(Root, "stubs", "ElysiumMobileServices", "bin", configuration, "net10.0", "ElysiumMobileServices.dll");
            service = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:{port}") { UseShellExecute = false, RedirectStandardOutput = true });
            // The app's DataServices reads the service address from this variable.
            Environment.SetEnvironmentVariable("ELYSIUM_SERVICE_URL", $"http://127.0.0.1:{port}/ElysiumMobileServices.asmx");
            // Polls until the service accepts a connection: tries 0 to 199 sleep 100 ms after a
            // refused connection, about 20 seconds in all, and the 201st failure escapes the
            // filter and fails the test.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    using (var client = new TcpClient("127.0.0.1", port))
                        return;
                }
                catch (SocketException) when (tries < 200)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Tests can call this mid-test to make the service unreachable; WaitForExit returns only
        /// once the process has ended.
        /// </summary>
        protected void StopService()
        {
            if (service != null && !service.HasExited)
                service.Kill();
            service?.WaitForExit();
        }

        /// <summary>Starts the app on a phone, as a user opens it.</summary>
        protected void StartApp()
        {
            // The previous Host is disposed first, so calling this again is like reopening the app
            // on the same phone, whose local data stays.
            Host?.Dispose();
            Host = new Host(output);
            Host.Start(() => new App());
        }

        protected void SignIn(string login, string password)
        {
            StartApp();
            Do("type usernameEntry " + login, "type passwordEntry " + password, "tap SIGN IN");
        }

        protected void Do(params string[] commands)
        {
            foreach (var command in commands)
                Host.Do(command);
        }

        protected string Screen => Host.Screen();
        protected string Output => output.ToString();
        /// <summary>
        /// The first of Host.Pages, which the tests read as the page in front.
        /// </summary>
        protected Page Top => Host.Pages.First();
        /// <summary>
        /// LastOrDefault gives null when no alert has been shown.
        /// </summary>
        protected string LastAlert => Host.Alerts.LastOrDefault();

        /// <summary>The rows of the first list shown, as the screen prints them.</summary>
        protected string[] Rows => Screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("#")).TakeWhile((l, i) => l.StartsWith("#" + (i + 1) + " ")).ToArray();

        public void Dispose()
        {
            // Teardown runs before the assertion, so a failing host still leaves no service
            // process, redirected console or phone folder behind.
            Host?.Dispose();
            StopService();
            Console.SetOut(console);
            if (Directory.Exists(phoneData))
                Directory.Delete(phoneData, true);
            Assert.True(Host == null || Host.Errors.Count == 0, string.Join("\n", Host?.Errors ?? Enumerable.Empty<Exception>()));
        }

        /// <summary>
        /// Walks up from the test binaries to the folder holding Elysium.sln, the root the service
        /// path is built from.
        /// </summary>
        static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Elysium.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
