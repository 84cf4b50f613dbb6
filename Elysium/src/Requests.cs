/*
 * Shows the connected user's requests in a list view and lets them filter by status group, open a
 * request, create one, or delete or cancel one from a row's context menu. OnAppearing calls
 * Refresh, which reloads requests and request types from DataServices and then runs FilterList to
 * rebuild the view from the cached list using the current filter key. Row context actions are set
 * up as each cell appears. Child pages report back through callbacks that clear the selection, and
 * a successful create switches the filter to Pending before refreshing.
 */
namespace Elysium
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using Rg.Plugins.Popup.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class Requests : ContentPage
    {
        /// <summary>
        /// Request types loaded by Refresh and passed to the create page; null until the first
        /// Refresh finishes.
        /// </summary>
        private List<RequestType> requestTypes;
        /// <summary>
        /// Filter key matched against the switch in FilterList; a key matching no case shows the
        /// full list with no button highlighted.
        /// </summary>
        private string requestFilter = "All";
        /// <summary>
        /// Starts empty so FilterList can run before any data has loaded.
        /// </summary>
        private List<Request> requestList = new List<Request>();

        public Requests()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refresh hides the indicator again; with no connected user it is never called, so the
            // indicator stays visible.
            this.actIndicator.IsVisible = true;
            if (App.UserConnected != null)
            {
                this.Refresh();
                // The rights check is case-insensitive, and failing it removes every toolbar item,
                // not only the add button.
                if (!App.UserConnected.MenuRights.ToLower().Contains("addnewrequest"))
                {
                    this.ToolbarItems.Clear();
                }
            }
        }

        #region Events
        private void Cell_OnAppearing(object sender, EventArgs e)
        {
            var viewCell = (ViewCell)sender;
            // Cells without context actions are left untouched.
            if (viewCell.ContextActions.Count() > 0)
            {
                var request = (Request)viewCell.BindingContext;
               
                // Delete wins when both Delete and Cancel are visible. The handler is detached
                // before it is attached so a cell that appears again does not run it twice per
                // tap.
                if (request.DeleteVisibility == "Visible")
                {
                    viewCell.ContextActions.FirstOrDefault().Text = "Delete";
                    viewCell.ContextActions.FirstOrDefault().IsDestructive = true;
                    viewCell.ContextActions.FirstOrDefault().Clicked -= OnDelete;
                    viewCell.ContextActions.FirstOrDefault().Clicked += OnDelete;
                }
                else if (request.CancelVisibility == "Visible")
                {
                    viewCell.ContextActions.FirstOrDefault().Text = "Cancel";
                    viewCell.ContextActions.FirstOrDefault().IsDestructive = true;
                    viewCell.ContextActions.FirstOrDefault().Clicked -= OnCancel;
                    viewCell.ContextActions.FirstOrDefault().Clicked += OnCancel;
                }
                else
                {
                    // With neither action allowed, the menu is removed entirely.
                    viewCell.ContextActions.Clear();
                }
            }
        }

        void Filter_Clicked(object sender, EventArgs e)
        {
            // The button's CommandParameter must be one of the keys handled in FilterList.
            this.requestFilter = ((Button)sender).CommandParameter.ToString(); 
            this.FilterList();
        }
        #endregion

        #region Methods
        private void FilterList()
        {
            this.btnAll.BackgroundColor = Color.White;
            this.btnPending.BackgroundColor = Color.White;
            this.btnApproved.BackgroundColor = Color.White;
            this.btnRejected.BackgroundColor = Color.White;

            this.btnAll.TextColor = Color.FromHex("0d6e9e");
            this.btnPending.TextColor = Color.FromHex("0d6e9e");
            this.btnApproved.TextColor = Color.FromHex("0d6e9e");
            this.btnRejected.TextColor = Color.FromHex("0d6e9e");

            // Nulling first makes the view rebind even when the "All" case reassigns the same
            // requestList instance.
            this.listView.ItemsSource = null;
            var list = this.requestList;
            switch (this.requestFilter)
            {
                case "All":
                    this.btnAll.BackgroundColor = Color.FromHex("0d6e9e");
                    this.btnAll.TextColor = Color.White;
                    break;
                case "Pending":
                    this.btnPending.BackgroundColor = Color.FromHex("0d6e9e");
                    this.btnPending.TextColor = Color.White;
                    // Status ids 1, 2, 3, 7, 8 and 9 count as Pending, 5 and 10 as Approved, and 4
                    // and 11 as Rejected.
                    list = this.requestList.Where(r => r.StatusId == 1 || r.StatusId == 2 || r.StatusId == 3 || r.StatusId == 7 || r.StatusId == 8 || r.StatusId == 9).ToList();
                    break;
                case "Approved":
                    this.btnApproved.BackgroundColor = Color.FromHex("0d6e9e");
                    this.btnApproved.TextColor = Color.White;
                    list = this.requestList.Where(r => r.StatusId == 5 || r.StatusId == 10).ToList();
                    break;
                case "Rejected":
                    this.btnRejected.BackgroundColor = Color.FromHex("0d6e9e");
                    this.btnRejected.TextColor = Color.White;
                    list = this.requestList.Where(r => r.StatusId == 4 || r.StatusId == 11).ToList();
                    break;
            }

            this.listView.ItemsSource = list;
            // Sizes the container to fit every row plus 10: for example, 4 rows at RowHeight 60
            // give 250.
            this.rowHeight.HeightRequest = (list.Count * this.listView.RowHeight) + 10;
            this.listView.ScrollTo(list.FirstOrDefault(), ScrollToPosition.End, false);
        }

        public async void Refresh()
        {
            // Refresh is async void, so callers carry on at once. The DataServices calls after the
            // delay return their lists directly, with no awaiting.
            await Task.Delay(400);
            this.listView.IsRefreshing = true;
            this.requestList = DataServices.GetUserRequests(App.UserConnected.UserId, App.UserConnected.ConnectionString);
            this.requestTypes = DataServices.GetRequestTypesByUser(App.UserConnected.UserId, App.UserConnected.ConnectionString);
            this.FilterList();
            this.listView.IsRefreshing = false;
            this.actIndicator.IsVisible = false;
        }

        void OnRefresh(object sender, EventArgs e)
        {
            this.Refresh();
        }

        async void OnDelete(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var isAccepted = await this.DisplayAlert("Delete Request", "Are you sure you want to delete this request?", "Yes", "No");
                if (isAccepted)
                {
                    // The menu item's CommandParameter holds the request id.
                    int requestId = Convert.ToInt32(((MenuItem)sender).CommandParameter);
                    if (DataServices.DeleteRequest(App.UserConnected.ConnectionString, requestId))
                    {
                        this.Refresh();
                    }
                    else
                    {
                        await this.DisplayAlert("Delete Request", "Problems to delete this request?", "Ok");
                    }

                    // The selection is cleared whether or not the delete succeeded.
                    this.listView.SelectedItem = null;
                }
            }
        }

        async void OnCancel(object sender, EventArgs e)
        {
            if (sender != null)
            {
                var requestId = Convert.ToInt32(((MenuItem)sender).CommandParameter);
                // The cancel popup receives this page along with the id.
                await PopupNavigation.Instance.PushAsync(new RequestCancel(this, requestId), true);
                this.listView.SelectedItem = null;
            }
        }

        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e != null && e.SelectedItem != null)
            {
                // The callback clears the selection, so tapping the same row again raises
                // ItemSelected once more.
                await Navigation.PushModalAsync(new RequestView((Request)e.SelectedItem, HandleRequestViewReturn));
            }
        }

        private void HandleRequestViewReturn(object sender, EventArgs e)
        {
            this.listView.SelectedItem = null;
        }

        private async void AddRequest_Clicked(object sender, EventArgs e)
        {
            this.actIndicator.IsVisible = true;
            await Task.Delay(100);
            // The indicator stays visible until HandleRequestCreateReturn hides it.
            await Navigation.PushModalAsync(new RequestCreate(this.requestTypes, HandleRequestCreateReturn));
        }

        private void HandleRequestCreateReturn(object sender, EventArgs e)
        {
            this.actIndicator.IsVisible = false;
            this.listView.SelectedItem = null;

            // Only a non-empty string sender means a request was created. Any other sender just
            // resets the indicator and the selection.
            if (sender is string && !string.IsNullOrEmpty(sender.ToString()))
            { 
                this.requestFilter = "Pending";
                this.Refresh();
            }
        }
        #endregion
    }
}
