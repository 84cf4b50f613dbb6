/*
 * Shows a popup that asks for a reason before cancelling one request record, and then closes
 * itself. Yes is enabled only while the reason box has text. Yes calls DataServices.CancelRequest
 * with the connected user's id and connection string. On success it refreshes the owning Requests
 * page; on failure it shows an alert.
 */
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestCancel : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// The page refreshed after a successful cancel.
        /// </summary>
        Requests requestsPage;
        int requestRecordId;
        public RequestCancel(Requests requestsPage, int requestRecordId)
        {
            InitializeComponent();
            this.requestsPage = requestsPage;
            this.requestRecordId = requestRecordId;
        }

        private void txtReason_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Resetting to disabled first keeps Yes off when the box is cleared, such as after
            // deleting its last character.
            btnYes.IsEnabled = false;
            if (!String.IsNullOrEmpty(txtReason.Text))
            {
                btnYes.IsEnabled = true;
            }
        }

        private void btnNo_Clicked(object sender, EventArgs e)
        {
            PopupNavigation.Instance.PopAsync();
        }

        private async void btnYes_Clicked(object sender, EventArgs e)
        {
            // Both buttons are disabled before the call, so a second tap cannot send another
            // cancel or close the popup while the call runs.
            btnNo.IsEnabled = false;
            btnYes.IsEnabled = false;

            Boolean result = DataServices.CancelRequest(App.UserConnected.UserId, App.UserConnected.ConnectionString, requestRecordId, txtReason.Text);

            if (result)
            {
                requestsPage.Refresh();
            }
            else
            {
                await DisplayAlert("Cancel Request", "Problems to cancel this request?", "Ok");
            }

            // The popup is closed on success and, once its alert is closed, on failure.
            PopupNavigation.Instance.PopAsync();
        }
    }
}
