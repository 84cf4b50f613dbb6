/*
 * A login screen that checks credentials through DataServices.ValidateUser and replaces the app's
 * main page based on the result. The two-argument constructor fills in the fields and hides the
 * page, so OnAppearing logs in automatically when both fields are non-empty and otherwise shows
 * the form. Login shows a spinner and disables the button during the check, then sends first-time
 * users to ResetPassword and everyone else to MainPage.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {

        public LoginPage()
        {
            InitializeComponent();
            InitializeTapGestureRecognizer();
            IsVisible = true;
            if (Device.RuntimePlatform == "iOS" )
            {
                imgBackgroundiOS.IsVisible = true;
            }
        }


        public LoginPage(string user, string password)
        {
            InitializeComponent();
            InitializeTapGestureRecognizer();
            // Hidden so pre-filled credentials can log in from OnAppearing without the form
            // flashing; it becomes visible only if login is skipped or fails.
            IsVisible = false;
            usernameEntry.Text = user;
            passwordEntry.Text = password;
            if (Device.RuntimePlatform == "iOS")
            {
                imgBackgroundiOS.IsVisible = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both fields must be non-empty, so a saved user with an empty password just sees the
            // form.
            if (!String.IsNullOrEmpty(usernameEntry.Text) && !String.IsNullOrEmpty(passwordEntry.Text))
                Login();
            else
                IsVisible = true;
        }

        private void InitializeTapGestureRecognizer()
        {
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                Launcher.OpenAsync(new Uri("https://portal.example/Login/ForgotPassword"));
            };
            lblForgotPassword.GestureRecognizers.Add(tapGestureRecognizer);
            var tapGestureRecognizerPP = new TapGestureRecognizer();
            tapGestureRecognizerPP.Tapped += (s, e) =>
            {
                Launcher.OpenAsync(new Uri("https://portal.example/Content/privacypolicy.htm"));
            };
            lblPrivacyPolicy.GestureRecognizers.Add(tapGestureRecognizerPP);
            BackgroundImage = App.ImagesFolder + "background_login_page.png";
        }

        private void OnLoginButtonClicked(object sender, EventArgs e)
        {
            Login();
        }

        private async void Login()
        {
            actIndicator.IsVisible = true;
            lblMessage.Text = string.Empty;
            btnLogin.IsEnabled = false;
            // Yielding briefly lets the spinner and disabled button render before the synchronous
            // ValidateUser call holds the UI thread.
            await Task.Delay(100);
            try
            {
                // A null result means the credentials were rejected, which is handled differently
                // from an exception.
                var user = DataServices.ValidateUser(usernameEntry.Text, passwordEntry.Text, App.CurrentVersion);
                if (user != null)
                {
                    App.UserConnected = user;
                    if (user.IsFirstLogin)
                    {
                        // Replacing MainPage discards this page, so the reset at the end only
                        // matters visibly after a failure.
                        Application.Current.MainPage = new NavigationPage(new ResetPassword());
                    }
                    else { 
                            Application.Current.MainPage = new NavigationPage(new MainPage());
                    }
                }
                else
                {
                    IsVisible = true;
                    lblMessage.Text = "Login failed, please try again.";
                    // Clearing the password and UserConnected leaves no signed-in user after a
                    // rejection.
                    passwordEntry.Text = string.Empty;
                    App.UserConnected = null;
                }
            }
            catch (Exception)
            {
                IsVisible = true;
                // Unlike a rejection, an exception keeps the entered password.
                lblMessage.Text = "Verification user error.";
            }
            actIndicator.IsVisible = false;
            btnLogin.IsEnabled = true;
        }
    }
}
