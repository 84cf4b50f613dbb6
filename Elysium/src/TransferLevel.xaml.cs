/*
 * Shows an employee's labor levels for a transfer as a modal page, lets the user choose a new
 * entry for each changeable level on a second modal page, and then confirms and submits the
 * choices. The caller must set TimeStamp, WithPunch, SelectedDate and JobsStructure before the
 * page appears. OnAppearing binds JobsStructure the first time and rebinds it on later
 * appearances, such as after the entries page closes, so edited levels are redrawn. Submit can
 * first run the punch checks, then builds a slash-joined description and up to seven entry ids,
 * asks for confirmation, and sends the transfer before closing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Elysium
{
    public partial class TransferLevel : ContentPage
    {
        public Timestamp TimeStamp { get; set; }
        public bool WithPunch { get; set; }
        public DateTime SelectedDate { get; set; }
        public ObservableCollection<LaborLevel> JobsStructure { get; set; }
        public TransferLevel()
        {
            InitializeComponent();
            // The list starts unbound and collapsed so that OnAppearing can tell a first
            // appearance (null source) from a return.
            listView.ItemsSource = null;
            rowHeight.HeightRequest = 0;
            actIndicator.IsVisible = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                btnBackiOS.IsVisible = true;
            }
            else
            {
                btnBackAndroid.IsVisible = true;
            }
            if (App.UserConnected != null)
                Refresh();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (listView.ItemsSource == null)
            {
                // JobsStructure must already be set here; every level starts grey until one is
                // selected.
                foreach (LaborLevel dep in JobsStructure)
                {
                    dep.EmployeeActualLevelEntryColor = "#7F7F7F";
                }
                listView.ItemsSource = JobsStructure;
                // The container is sized to fit all rows plus padding, e.g. 3 levels at RowHeight
                // 50 give 160.
                rowHeight.HeightRequest = JobsStructure.Count * listView.RowHeight + 10;
            }
            else
            {
                // Clearing and then reassigning the same collection makes the list redraw items
                // whose properties changed while the entries page was open.
                listView.ItemsSource = null;
                listView.ItemsSource = JobsStructure;
            }
        }
        void Refresh()
        {
            actIndicator.IsVisible = true;
            listView.IsRefreshing = false;
            actIndicator.IsVisible = false;

        }
        /// <summary>
        /// For a changeable level, the current entry is painted blue and the others grey, then the
        /// entries page is opened with a reference back to this page and the tapped level.
        /// </summary>
        private async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e != null && e.SelectedItem != null)
            {
                LaborLevel dep = (LaborLevel)e.SelectedItem;
                if (dep.CanChange)
                {
                    foreach (LaborLevelEntry depDetail in dep.LevelEntries)
                    {
                        if (depDetail.EntryId == dep.EmployeeActualLevelEntryId)
                        {
                            depDetail.EntryColor = "#0d6e9e";
                        }
                        else
                        {
                            depDetail.EntryColor = "#7F7F7F";
                        }
                    }
                    await Navigation.PushModalAsync(new TransferLevelEntries
                    {
                        TransferLevel = this,
                        LaborLevelRecord = dep
                    });
                }
                // Clearing the selection lets the same row be tapped again, including rows that
                // cannot change.
                listView.SelectedItem = null;
            }
        }
        async void Back_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();
        }
        async void Submit_Clicked(System.Object sender, System.EventArgs e)
        {
            if (WithPunch)
            {
                // The currently chosen entry id of each level goes to the punch checks, and a
                // false result stops the submission.
                var controIds = new List<int>();
                foreach (var item in JobsStructure)
                {
                    controIds.Add(item.EmployeeActualLevelEntryId);
                }
                if (!TimeStamp.ControlsBeforePunch(true, controIds))
                    return;
            }

            // The time uses a 12-hour clock split from its marker, e.g. 14:05 gives "02:05" and "
            // PM".
            string hour = SelectedDate.ToString("hh:mm");
            string amPm = SelectedDate.ToString(" tt");

            // JobsStructure must hold at most seven levels, and slots with no level stay 0.
            int[] transferIds = new int[7];
            string transferDetail = string.Empty;
            for (int i = 0; i < JobsStructure.Count; i++)
            {
                // Each name ends with a slash, so levels "A" and "B" give "A/B/".
                transferDetail = transferDetail + JobsStructure[i].EmployeeActualLevelEntryName + "/";
                transferIds[i] = JobsStructure[i].EmployeeActualLevelEntryId;
            }

            string message = string.Empty;
            if (WithPunch)
                message = string.Format("Are you sure you want to register a transfer '{0}' with punch at '{1}{2}'?", transferDetail, hour, amPm);
            else
                message = string.Format("Are you sure you want to register a transfer '{0}'?", transferDetail);

            if (await DisplayAlert(WithPunch ? "Register Punch and Transfer" : "Register Transfer", message, "Confirm", "Cancel"))
            {
                if (!DataServices.AddEmployeeTransfer(
                    App.UserConnected.UserId,
                    App.UserConnected.ConnectionString,
                    transferIds[0],
                    transferIds[1],
                    transferIds[2],
                    transferIds[3],
                    transferIds[4],
                    transferIds[5],
                    transferIds[6],
                    TimeStamp.selectedDate.ToString("MM/dd/yyyy hh:mm:ss tt")))
                    await DisplayAlert(WithPunch ? "Register Punch and Transfer" : "Register Transfer", "Transfer rejected!", "Ok");
                // With a punch, the punch is sent with the transfer text; without one, the last
                // transfer is reloaded instead. A rejected transfer sends no punch.
                else if (WithPunch)
                    TimeStamp.SendPunch(transferDetail);
                else
                {
                    TimeStamp.GetLastTransfer();
                    await DisplayAlert("Register Transfer", string.Format("Awesome! Your transfer was successfully registered to {0}", transferDetail), "Ok");
                }

                // After a confirmed submission the page closes whether the transfer was accepted
                // or rejected, while Cancel leaves it open.
                await Navigation.PopModalAsync();
            }
        }
    }
}
