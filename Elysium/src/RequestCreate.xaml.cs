using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    /// <summary>
    /// Creates one request. Back and a saved request both return through the given handler: the
    /// sender is the saved request's type, or an empty string when nothing was saved.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestCreate : ContentPage
    {
        EventHandler returnHandler;

        public RequestCreate(List<RequestType> requestTypes, EventHandler returnHandler)
        {
            InitializeComponent();
            this.returnHandler = returnHandler;
            if (Device.RuntimePlatform == Device.iOS)
                btnBackiOS.IsVisible = true;
            else
                btnBackAndroid.IsVisible = true;
            pckType.ItemsSource = requestTypes;
        }

        private void Field_Changed(object sender, EventArgs e)
        {
            // Save stays disabled until a type and a number of hours are given.
            btnSave.IsEnabled = pckType.SelectedItem != null && decimal.TryParse(txtHours.Text, out decimal hours) && hours > 0;
        }

        async void Back_Clicked(object sender, EventArgs e)
        {
            returnHandler(string.Empty, EventArgs.Empty);
            await Navigation.PopModalAsync();
        }

        async void Save_Clicked(object sender, EventArgs e)
        {
            btnSave.IsEnabled = false;
            actIndicator.IsVisible = true;
            await Task.Delay(100);

            var requestType = (RequestType)pckType.SelectedItem;
            if (DataServices.SaveRequest(App.UserConnected.UserId, App.UserConnected.ConnectionString, requestType.Id, dtpDate.Date, decimal.Parse(txtHours.Text)))
            {
                returnHandler(requestType.Name, EventArgs.Empty);
                await Navigation.PopModalAsync();
            }
            else
            {
                actIndicator.IsVisible = false;
                btnSave.IsEnabled = true;
                await DisplayAlert("New Request", "Problems to save this request?", "Ok");
            }
        }
    }
}
