/*
 * Side menu page showing the versioned app title, the connected employee's name and a menu list;
 * logging out asks for confirmation, clears the connected user and swaps the whole app to a fresh
 * login screen.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        /// <summary>
        /// Gives outside code access to the menu list so it can react to item selection.
        /// </summary>
        public ListView ListView { get { return listView; } }

        public MasterPage()
        {
            // Must run first, because the labels and list are null until the XAML loads.
            InitializeComponent();

            //Set the app title
            if (Device.RuntimePlatform == Device.UWP)
                this.lblTitle.IsVisible = false;
            else
                this.lblTitle.IsVisible = true;

            this.lblTitle.Text = "Elysium Enterprise v" + App.CurrentVersion;

            //Changes to show in iOS
            if (Device.RuntimePlatform == Device.iOS)
            {
                this.listView.SeparatorVisibility = SeparatorVisibility.None;
                this.Icon = "btn_hamburger";
            }

            //Show user name that is connected
            if (App.UserConnected != null)
                this.lblUserName.Text = App.UserConnected.EmployeeFullName;
        }

        //Click to log out
        async void LogOut_Clicked(object sender, EventArgs e)
        {
            //Send user to the login page
            if (await DisplayAlert("Elysium Enterprise", "Are you sure you want to quit?", "Yes", "No"))
            {
                App.UserConnected = null;
                // The new NavigationPage starts with the login page as its root, so Back cannot
                // return to the menu.
                Xamarin.Forms.Application.Current.MainPage = new NavigationPage(new LoginPage());
            }
        }
    }
}
