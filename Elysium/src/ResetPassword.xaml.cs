/*
 * Lets the signed-in user pick a new password. Both password entries share one text-changed
 * handler, which enables the set button only when the edited text passes the length, uppercase and
 * digit checks, differs from the stored password and matches the confirmation. The button handler
 * sends the change through DataServices. On success it stores the password on App.UserConnected,
 * saves app properties and replaces the main page; otherwise it clears the entries or shows a
 * message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    /// <summary>
    /// Reset password page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPassword : ContentPage
    {
        public ResetPassword()
        {
            InitializeComponent();

            if (Device.RuntimePlatform == "iOS")
            {
                imgBackgroundiOS.IsVisible = true;
            }
        }

        private async void OnsSetPasswordButtonClicked(object sender, EventArgs e)
        {
            actIndicator.IsVisible = true;
            lblMessage.Text = string.Empty;

            btnSetPassword.IsEnabled = false;
            // Awaiting the short delay returns control to the UI loop, so the indicator and the
            // disabled button render before the synchronous service call runs on this thread.
            await Task.Delay(100);

            try
            {
                var rs = DataServices.ChangeUserPassword(App.UserConnected.Login, App.UserConnected.UserId, newPasswordEntry.Text);
                if (rs)
                {
                    // The setter keeps the new password in secure storage only.
                    var user = App.UserConnected;
                    user.Password = newPasswordEntry.Text;
                    // Reassigning goes through the App.UserConnected setter, which the comment
                    // above relies on to store the password.
                    App.UserConnected = user;
                    await Application.Current.SavePropertiesAsync();

                    // A new NavigationPage as MainPage discards this page and its back stack.
                    Application.Current.MainPage = new NavigationPage(new MainPage());
                }
                else
                {
                    newPasswordEntry.Text = string.Empty;
                    confirmPasswordEntry.Text = string.Empty;
                    lblMessage.Text = "Reset password failed, please try again.";
                }
            }
            catch (Exception)
            {
                lblMessage.Text = "Verification user error.";
                btnSetPassword.IsEnabled = true;
            }
            finally
            {
                actIndicator.IsVisible = false;
            }

        }

        private void PasswordEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = ((Entry)sender).Text;

            // Each keystroke disables the button first; only the final branch below enables it
            // again.
            btnSetPassword.IsEnabled = false;
            lblMessage.Text = string.Empty;

            // For example, "Abc1" passes (4 characters, uppercase A, digit 1), while "abc12" fails
            // for lacking an uppercase letter. This test covers only the entry that raised the
            // event.
            if (txt.Length >= 4 && txt.Length <= 12 && txt.Any(Char.IsUpper) && txt.Any(Char.IsNumber))
            {
                if (newPasswordEntry.Text == App.UserConnected.Password)
                {
                    lblMessage.Text = "New password must be different to the current";
                }
                else if (newPasswordEntry.Text != confirmPasswordEntry.Text)
                {
                    lblMessage.Text = "Passwords do not match";
                }
                else
                {
                    btnSetPassword.IsEnabled = true;
                }

            }
            else
            {
                lblMessage.Text = "Invalid password";
            }
        }
    }
}
