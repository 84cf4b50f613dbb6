/*
 * Shows one labor level's entries as a modal list sorted by name, filters them by typed text, and
 * on a pick writes the chosen entry into the matching job-structure row of the transfer level
 * before closing. The caller must set TransferLevel and LaborLevelRecord before the page appears,
 * since OnAppearing and the handlers read both. Each time the items change, the list's container
 * height is resized to fit the current count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferLevelEntries : ContentPage
    {
        public TransferLevelEntries()
        {
            InitializeComponent();

            // The list stays empty and collapsed until OnAppearing fills it.
            listView.ItemsSource = null;
            rowHeight.HeightRequest = 0;

            if (Device.RuntimePlatform == Device.iOS)
                btnBackiOS.IsVisible = true;
            else
                btnBackAndroid.IsVisible = true;
        }

        public TransferLevel TransferLevel { get; set; }

        public LaborLevel LaborLevelRecord { get; set; }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            lblTitle.Text = "SELECT " + LaborLevelRecord.LevelName;

            listView.ItemsSource = from e in LaborLevelRecord.LevelEntries
                                   orderby e.EntryName
                                   select e;

            // The height fits every row plus 10 of padding, so 5 entries at a row height of 40
            // give 210.
            rowHeight.HeightRequest = (LaborLevelRecord.LevelEntries.Count() * listView.RowHeight) + 10;
        }

        async void listView_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            if (e != null && e.SelectedItem != null)
            {
                LaborLevelEntry levelEntrySelected = (LaborLevelEntry)e.SelectedItem;
                // Single throws unless exactly one JobsStructure row has this level's id, and the
                // row is written only when the pick differs.
                if (TransferLevel.JobsStructure.Single(j => j.LevelId == LaborLevelRecord.LevelId).EmployeeActualLevelEntryId != levelEntrySelected.EntryId)
                {
                    TransferLevel.JobsStructure.Single(j => j.LevelId == LaborLevelRecord.LevelId).EmployeeActualLevelEntryId = levelEntrySelected.EntryId;
                    {
                        TransferLevel.JobsStructure.Single(j => j.LevelId == LaborLevelRecord.LevelId).EmployeeActualLevelEntryName = levelEntrySelected.EntryName;
                        // The fixed color is set only when the entry actually changes.
                        TransferLevel.JobsStructure.Single(j => j.LevelId == LaborLevelRecord.LevelId).EmployeeActualLevelEntryColor = "#0d6e9e";
                    }
                }

                // The page closes whether or not anything was written.
                await Navigation.PopModalAsync();
            }
        }

        async void Back_Clicked(System.Object sender, System.EventArgs e)
        {
            await Navigation.PopModalAsync();
        }

        void txtSearch_TextChanged(System.Object sender, Xamarin.Forms.TextChangedEventArgs e)
        {
            listView.ItemsSource = null;
            // Empty search text keeps the full entry list.
            List<LaborLevelEntry> searchList = LaborLevelRecord.LevelEntries.ToList();

            if (!string.IsNullOrEmpty(txtSearch.Text))
            {
                // Lowercasing both sides makes this a case-insensitive substring match.
                searchList = (from r in LaborLevelRecord.LevelEntries
                              where r.EntryName.ToLower().Contains(txtSearch.Text.ToLower())
                              select r).ToList();
            }

            listView.ItemsSource = from l in searchList
                                   orderby l.EntryName
                                   select l;

            rowHeight.HeightRequest = (searchList.Count() * listView.RowHeight) + 10;
            // This scrolls to the first match by name, which is null when nothing matches.
            listView.ScrollTo((from l in searchList orderby l.EntryName select l).FirstOrDefault(), ScrollToPosition.End, false);
        }
    }
}
