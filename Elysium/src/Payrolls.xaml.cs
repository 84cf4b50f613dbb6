/*
 * Shows the signed-in user's payroll records for one calendar year in a striped list, and lets the
 * user step between years with toolbar buttons. The constructor starts on the current year.
 * OnAppearing, pull-to-refresh and the year buttons all call Refresh, which loads the year's
 * records, formats their dates, sizes the list and rebuilds the toolbar. The shared refresh flag
 * is cleared when a record is opened in the modal detail page, so coming back to this page keeps
 * the list as it was instead of reloading it.
 */
using Xamarin.Forms;
using System;
using System.Threading.Tasks;

namespace Elysium
{
    public partial class Payrolls : ContentPage
    {
        private int selectedYear;
        /// <summary>
        /// Stripe parity for the next cell that is colored; Refresh sets it to true so the first
        /// striped row of a new list is white.
        /// </summary>
        private bool isRowEven;
        private bool refresh;
        private ToolbarItem nextYear;
        private ToolbarItem previousYear;
        private ToolbarItem blank;

        public Payrolls()
        {
            InitializeComponent();

            listView.ItemsSource = null;
            rowHeight.HeightRequest = 0;

            refresh = true;
            selectedYear = DateTime.Now.Year;

            this.ToolbarItems.Clear();
            nextYear = new ToolbarItem { Text = "Next Year", Icon = "btn_next.png" };
            nextYear.Clicked += NextYear_Clicked;
            previousYear = new ToolbarItem { Text = "Previous Year", Icon = "btn_previous.png" };
            previousYear.Clicked += PreviousYear_Clicked;
            // Placeholder toolbar item, added where a year button is hidden.
            blank = new ToolbarItem { Text = "", Icon = "sin imagen" };
        }
        
        protected override void OnAppearing()
        {
            base.OnAppearing();

            listView.SelectedItem = null;

            // When returning from the detail page, refresh is false, so the existing list and
            // toolbar stay as they are.
            if (!refresh) return;

            actIndicator.IsVisible = true;

            if (App.UserConnected != null)
            {
                Refresh();
            }
        }

        void Cell_OnAppearing(object sender, EventArgs e)
        {
            var cell = (ViewCell)sender;
            if (cell.View != null)
            {
                // All components at -1 is Xamarin.Forms' Color.Default, so only cells not yet
                // colored get a stripe and flip the parity.
                if (cell.View.BackgroundColor.A == -1 && cell.View.BackgroundColor.R == -1 && cell.View.BackgroundColor.G == -1 && cell.View.BackgroundColor.B == -1 && cell.View.BackgroundColor.Hue == -1 && cell.View.BackgroundColor.Luminosity == -1 && cell.View.BackgroundColor.Saturation == -1)
                {
                    if (isRowEven)
                        cell.View.BackgroundColor = Color.White;
                    else
                        cell.View.BackgroundColor = Color.WhiteSmoke;
                    isRowEven = !isRowEven;
                }
            }
        }

        async void Refresh()
        {
            if (!refresh) return;

            await Task.Delay(400);

            isRowEven = true;

            var list = DataServices.GetPayrollList(App.UserConnected.UserId, App.UserConnected.ConnectionString, selectedYear);
            if (list != null)
            {
                foreach (PayrollRecord rec in list)
                {
                    // Rewrites each stored date string as an abbreviated day name followed by
                    // month/day/year.
                    rec.Date = Convert.ToDateTime(rec.Date).ToString("ddd MM/dd/yyyy");
                }

                listView.ItemsSource = list;
                // Sizes the container to fit every row plus 10, for example 5 records at a
                // RowHeight of 40 give 210.
                rowHeight.HeightRequest = (list.Count * listView.RowHeight) + 10;
            }

            this.ToolbarItems.Clear();
            // The current year never offers Next Year, and a past year with no records offers only
            // Next Year.
            if (selectedYear == DateTime.Now.Year)
            {
                this.ToolbarItems.Add(previousYear);
                this.ToolbarItems.Add(blank);
            }
            else
                if (list == null || list.Count == 0)
            {
                this.ToolbarItems.Add(blank);
                this.ToolbarItems.Add(nextYear);
            }
            else
            {
                this.ToolbarItems.Add(previousYear);
                this.ToolbarItems.Add(nextYear);
            }

            // When this year has records but the previous year has none, Previous Year is taken
            // away, which costs a second query for the year before.
            if (list != null && list.Count > 0)
            {
                int newYear = selectedYear - 1;
                var list2 = DataServices.GetPayrollList(App.UserConnected.UserId, App.UserConnected.ConnectionString, newYear);

                if (list2 == null || list2.Count == 0)
                {
                    this.ToolbarItems.Clear();
                    // The blank item fills the slot so the remaining button keeps its position.
                    this.ToolbarItems.Add(blank);

                    if (selectedYear < DateTime.Now.Year)
                    {
                        this.ToolbarItems.Add(nextYear);
                    }
                    else
                    {
                        this.ToolbarItems.Add(blank);
                    }
                }
            }

            // Stops the pull-to-refresh spinner and hides the indicator, even when the list is
            // null.
            listView.IsRefreshing = false;
            actIndicator.IsVisible = false;
        }

        void OnRefresh(object sender, EventArgs e)
        {
            refresh = true;
            Refresh();
        }

        void PreviousYear_Clicked(object sender, EventArgs e)
        {
            actIndicator.IsVisible = true;

            refresh = true;
            --selectedYear;
            Refresh();
        }

        void NextYear_Clicked(object sender, EventArgs e)
        {
            actIndicator.IsVisible = true;

            refresh = true;
            ++selectedYear;
            Refresh();
        }

        async void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e != null && e.SelectedItem != null)
            {
                // Clearing refresh before the modal opens keeps OnAppearing and
                // HandlePayrollViewReturn from reloading the list.
                refresh = false;
                var rec = (PayrollRecord)e.SelectedItem;
                await Navigation.PushModalAsync(new PayrollView(rec, HandlePayrollViewReturn));
            }
        }

        void HandlePayrollViewReturn(Object sender, EventArgs e)
        {
            refresh = false;
            // Deselecting lets the same record be tapped again, since ItemSelected only fires when
            // the selection changes.
            listView.SelectedItem = null;
        }
    }
}
