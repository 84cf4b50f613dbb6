/*
 * Builds the side menu of a master-detail page and swaps the detail page when an entry is picked.
 * Home and Requests are always listed, while Timestamp and Payroll are added only when the user's
 * menu rights mention them. Each selection opens a new page of the entry's TargetType inside a
 * colored NavigationPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
	{
		public MainPage()
		{
			InitializeComponent();
			masterPage.ListView.ItemsSource = null;

			var masterPageItems = new List<MasterPageItem>();
			masterPageItems.Add(new MasterPageItem
			{
				Title = "Home",
				IconSource = App.ImagesFolder + "btn_home.png",
				TargetType = typeof(Balances)
			});
			masterPageItems.Add(new MasterPageItem
			{
				Title = "Requests",
				IconSource = App.ImagesFolder + "btn_requests.png",
				TargetType = typeof(Requests)
			});
			// ToLower with Contains makes this a case-insensitive substring test on the rights
			// string.
			if (App.UserConnected.MenuRights.ToLower().Contains("timestamp"))
			{
				masterPageItems.Add(new MasterPageItem
				{
					Title = "Timestamp",
					IconSource = App.ImagesFolder + "btn_timestamp.png",
					TargetType = typeof(Timestamp),
				});
			}
			if (App.UserConnected.MenuRights.ToLower().Contains("payhistory"))
			{
				masterPageItems.Add(new MasterPageItem
				{
					Title = "Payroll",
					IconSource = App.ImagesFolder + "btn_payrolls.png",
					TargetType = typeof(Payrolls)
				});
			}

			masterPage.ListView.ItemsSource = masterPageItems;
			masterPage.ListView.ItemSelected += OnItemSelected;
			// The handler is attached first, so this selection already opens Home as the detail
			// page.
			masterPage.ListView.SelectedItem = masterPageItems.FirstOrDefault();
			if (Device.RuntimePlatform == Device.UWP)
				MasterBehavior = MasterBehavior.Popover;
		}

		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = e.SelectedItem as MasterPageItem;
			if (item != null)
			{
				// TargetType must derive from Page and have a public parameterless constructor, or
				// this throws.
				Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
				Detail.SetValue(NavigationPage.BarBackgroundColorProperty, Color.FromHex("0d6e9e"));
				Detail.SetValue(NavigationPage.BarTextColorProperty, Color.White);
				// Clearing the selection raises ItemSelected again with null, which the check
				// above ignores, and lets the same entry be picked again.
				masterPage.ListView.SelectedItem = null;
				IsPresented = false;
			}
		}
       
    }

    public class MasterPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public Type TargetType { get; set; }
    }
}
