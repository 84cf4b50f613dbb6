/*
 * Loads the connected user's historical balance for the month and year chosen in the date picker,
 * merges the entries by product type into summed usage and available hours, and shows them in the
 * list. A load runs when the page appears with nothing loaded yet, on pull-to-refresh and on a
 * date change. The list and row start empty and collapsed until the first successful load. An
 * empty result or any exception opens a modal back page instead.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Elysium
{
    public partial class Balances : ContentPage
    {
        /// <summary>
        /// A null items source is what lets OnAppearing run the first load.
        /// </summary>
        public Balances()
        {
            InitializeComponent();
            listView.ItemsSource = null;
            rowHeight.HeightRequest = 0;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Returning from the empty or error page keeps what was loaded, so that page is not
            // opened again for the same date.
            if (listView.ItemsSource != null)
                return;

            actIndicator.IsVisible = true;

            // With no connected user nothing loads and the indicator stays shown.
            if (App.UserConnected != null)
            {
                Refresh();
            }
        }

        private async void Refresh()
        {
            try
            {
                // Only month and year of the picked date are passed, so any day in the same month
                // gives the same query.
                var balance = DataServices.GetUserHistoricalBalance(App.UserConnected.UserId, App.UserConnected.ConnectionString, dtpSelectedDate.Date.Month, dtpSelectedDate.Date.Year);
                var valuesBalance = new List<BalanceGroup>();

                foreach (var item in balance)
                {
                    // Grouping compares both types upper-cased, so types differing only in case
                    // share one group.
                    var firstOrDefault = valuesBalance.FirstOrDefault(x => x.Product_Type.ToUpper() == item.Product_Type.ToUpper());
                    if (firstOrDefault == null)
                    {
                        // The first entry of a type seeds its group; later ones add to it, e.g.
                        // rows 2/5 and 3/1 hours give one group with 5 usage and 6 available.
                        var balanceGroup = new BalanceGroup(item.Product_Type,
                            item.Usage_Hours, item.Available_Hours);
                        valuesBalance.Add(balanceGroup);
                    }
                    else
                    {
                        firstOrDefault.Usage_Hours += item.Usage_Hours;
                        firstOrDefault.Available_Hours += item.Available_Hours;
                    }
                }

                listView.ItemsSource = valuesBalance;
                
                // Setting -1 returns the row to its automatic height once data is shown.
                rowHeight.HeightRequest = -1;
                listView.IsPullToRefreshEnabled = true;
                // Clears the pull-to-refresh spinner; on failure the catch clears it and the
                // activity indicator before the error page opens.
                listView.IsRefreshing = false;
                actIndicator.IsVisible = false;

                if (valuesBalance.Count == 0)
                {
                    Page backPage = new BackPage(BackPageType.Empty);
                    await Navigation.PushModalAsync(backPage);
                }
            }
            catch (Exception e)
            {
                listView.IsRefreshing = false;
                actIndicator.IsVisible = false;
                Page backPage = new BackPage("Balances: " + e.Message);
                await Navigation.PushModalAsync(backPage);
            }
        }

        /// <summary>
        /// Pull-to-refresh already shows its own spinner, so no activity indicator is set here.
        /// </summary>
        private void OnRefresh(object sender, EventArgs e)
        {
            Refresh();
        }

        private void OnDateSelected(object sender, DateChangedEventArgs args)
        {
            actIndicator.IsVisible = true;
            Refresh();
        }
    }
}
