using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    public enum BackPageType
    {
        Empty
    }

    /// <summary>
    /// Modal page shown instead of a page's data: the empty state, or the message it was given.
    /// Back closes it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BackPage : ContentPage
    {
        public BackPage(BackPageType type) : this("There is no information to show.")
        {
        }

        public BackPage(string message)
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Device.iOS)
                btnBackiOS.IsVisible = true;
            else
                btnBackAndroid.IsVisible = true;
            lblMessage.Text = message;
        }

        async void Back_Clicked(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
    }
}
