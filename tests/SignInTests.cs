/*
 * Drives the app through scripted typing, taps and prompt answers passed to Do, then checks the
 * top page, the rendered Screen text and the Output lines. Each test begins with StartApp or
 * SignIn. StopService is called partway through a test, so the next service-dependent step fails
 * while the earlier steps have already succeeded. The mjones account lands on ResetPassword at its
 * first sign-in, which is why the password tests use it.
 */
using Xunit;

namespace Elysium.Tests
{
    /// <summary>Jobs 1 to 6: start, sign in, portal links, new password, menu, log out.</summary>
    public class SignInTests : AppTest
    {
        [Fact]
        public void The_app_opens_on_sign_in_and_a_remembered_session_signs_in_by_itself()
        {
            // The first start, with no stored session, shows the sign-in page.
            StartApp();
            Assert.IsType<LoginPage>(Top);

            Do("type usernameEntry jsmith", "type passwordEntry Smith1", "tap SIGN IN");
            // A second StartApp after a successful sign-in opens Balances directly, so the session
            // survived the restart.
            StartApp();

            Assert.IsType<Balances>(Top);
        }

        [Fact]
        public void Sign_in_opens_the_menu_with_home_first()
        {
            SignIn("jsmith", "Smith1");

            // The root of the navigation stack is MainPage while Balances is on top, so the menu
            // shell wraps the home page.
            Assert.IsType<MainPage>(Host.App.MainPage.Navigation.NavigationStack[0]);
            Assert.IsType<Balances>(Top);
        }

        [Fact]
        public void A_wrong_password_or_no_service_says_login_failed_and_clears_the_password()
        {
            SignIn("jsmith", "Wrong1");
            Assert.Contains("Login failed, please try again.", Screen);
            // An empty entry renders in Screen as {name: }, so this shows the password was cleared
            // after the failure.
            Assert.Contains("{passwordEntry: }", Screen);

            // With the service stopped, the correct password still fails with the same message and
            // the app stays on LoginPage.
            StopService();
            Do("type passwordEntry Smith1", "tap SIGN IN");
            Assert.Contains("Login failed, please try again.", Screen);
            Assert.IsType<LoginPage>(Top);
        }

        [Fact]
        public void The_labels_open_the_portal_addresses()
        {
            StartApp();
            Do("tap Forgot password?", "tap See our privacy policy");

            // The labels do not navigate inside the app; each tap writes an OPEN line with the
            // portal address to Output.
            Assert.Contains("OPEN https://portal.example/Login/ForgotPassword", Output);
            Assert.Contains("OPEN https://portal.example/Content/privacypolicy.htm", Output);
        }

        [Fact]
        public void The_new_password_rules_say_what_is_wrong_and_allow_only_a_good_pair()
        {
            SignIn("mjones", "Welcome1");
            Assert.IsType<ResetPassword>(Top);

            // Each typed value replaces the previous one. abc and jones22 are both rejected as
            // invalid, and Welcome1 is rejected because it equals the current password.
            Do("type newPasswordEntry abc");
            Assert.Contains("Invalid password", Screen);
            Do("type newPasswordEntry jones22");
            Assert.Contains("Invalid password", Screen);
            Do("type newPasswordEntry Welcome1");
            Assert.Contains("New password must be different to the current", Screen);
            Do("type newPasswordEntry Jones22", "type confirmPasswordEntry Jones23");
            Assert.Contains("Passwords do not match", Screen);
            // A mismatched confirmation keeps SET PASSWORD disabled, and the matching confirmation
            // on the next step enables it.
            Assert.Contains("(SET PASSWORD, disabled)", Screen);
            Do("type confirmPasswordEntry Jones22");
            Assert.Contains("(SET PASSWORD)", Screen);
        }

        [Fact]
        public void A_good_new_password_is_saved_and_opens_the_menu()
        {
            SignIn("mjones", "Welcome1");
            Do("type newPasswordEntry Jones22", "type confirmPasswordEntry Jones22", "tap SET PASSWORD");
            Assert.IsType<Balances>(Top);

            // The answer is given before the tap, so it answers the confirmation that LOG OUT
            // raises.
            Do("answer yes", "tap LOG OUT");
            // Reaching Balances with Jones22 shows the new password was stored and no further
            // reset is asked.
            SignIn("mjones", "Jones22");
            Assert.IsType<Balances>(Top);
        }

        [Fact]
        public void A_refused_new_password_says_reset_failed()
        {
            SignIn("mjones", "Welcome1");
            // The service stops only after sign-in, so only the set-password call fails.
            StopService();
            Do("type newPasswordEntry Jones22", "type confirmPasswordEntry Jones22", "tap SET PASSWORD");

            Assert.Contains("Reset password failed, please try again.", Screen);
            Assert.Contains("(SET PASSWORD, disabled)", Screen);
            Assert.IsType<ResetPassword>(Top);
        }

        [Fact]
        public void The_menu_shows_the_entries_the_rights_give_and_each_opens_its_page()
        {
            SignIn("jsmith", "Smith1");
            Assert.Contains("Elysium Enterprise v", Screen);
            Assert.Contains("John Smith", Screen);
            Do("tap Requests");
            Assert.IsType<Requests>(Top);
            Do("tap Timestamp");
            Assert.IsType<Timestamp>(Top);
            Do("tap Payroll");
            Assert.IsType<Payrolls>(Top);
            Do("tap Home");
            Assert.IsType<Balances>(Top);

            Do("answer yes", "tap LOG OUT");
            SignIn("bbrown", "Brown1");
            // Pages[1] is the menu. Its titles are read from ItemsSource, which yields null if
            // that is not a List<MasterPageItem>, and null fails the comparison.
            var menu = Host.Pages[1];
            Assert.IsType<MasterPage>(menu);
            Assert.Equal(new[] { "Home", "Requests" }, ((MasterPage)menu).ListView.ItemsSource is System.Collections.Generic.List<MasterPageItem> items ? items.ConvertAll(i => i.Title).ToArray() : null);
        }

        [Fact]
        public void Log_out_asks_first_and_a_new_start_does_not_sign_in()
        {
            SignIn("jsmith", "Smith1");
            // Answering no cancels the logout and leaves Balances on top.
            Do("answer no", "tap LOG OUT");
            Assert.IsType<Balances>(Top);

            Do("answer yes", "tap LOG OUT");
            Assert.IsType<LoginPage>(Top);
            // A restart after logout shows LoginPage with an empty username, so logout also
            // dropped the remembered session.
            StartApp();
            Assert.IsType<LoginPage>(Top);
            Assert.Contains("{usernameEntry: }", Screen);
        }
    }
}
