/*
 * A time-clock page that shows a ticking clock, registers punches and transfers through
 * DataServices, and lists recent punches. OnAppearing starts a one-second clock timer and, when
 * location is required, a five-second location poll; both stop once isOpen turns false. It then
 * shows buttons according to MenuRights and loads the last punch, last transfer, punches and jobs
 * structure. A punch click runs ControlsBeforePunch, asks for confirmation, then calls SendPunch.
 * The two transfer buttons open TransferLevel modally with this page, and callTransfer keeps the
 * timers alive while the modal covers the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Elysium
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Timestamp : ContentPage
	{
		/// <summary>
		/// Set to DateTime.Now at each click, then used by the wait checks and sent in the punch.
		/// </summary>
		public DateTime selectedDate { get; set; }

		/// <summary>
		/// Returned by both timer callbacks, so false stops them at their next tick; while true,
		/// OnAppearing starts no second set of timers.
		/// </summary>
		bool isOpen = false;
		/// <summary>
		/// True only while the TransferLevel modal is open; OnDisappearing then leaves isOpen true.
		/// </summary>
		bool callTransfer = false;
		/// <summary>
		/// False while a punch is checked and confirmed, so the clock labels quoted in the messages
		/// stay frozen.
		/// </summary>
		bool updateHourAndDate = true;
		/// <summary>
		/// Decided once in the constructor.
		/// </summary>
		bool requireLocation = false;

		DateTime lastPunch;
		/// <summary>
		/// Minutes to wait after a punch; ControlsBeforeTransfer also uses it after a transfer.
		/// </summary>
		int intervalPunch;
		DateTime lastTransfer;

		/// <summary>
		/// Sentinels: (0,0) means no reading yet or a null result, and (-1,-1) means the read
		/// threw; ControlsBeforePunch rejects both.
		/// </summary>
		Location lastLocation = new Location(0, 0);
		/// <summary>
		/// The location that passed the last ControlsBeforePunch. SendPunch sends it, so a reading
		/// taken while the confirmation is open is never sent unchecked.
		/// </summary>
		Location checkedLocation;
		/// <summary>
		/// Meters to the nearest matching fence. It starts at decimal.MaxValue so any computed
		/// distance is smaller, and it is null when no fence applies.
		/// </summary>
		decimal? distanceFence = decimal.MaxValue;

		ObservableCollection<LaborLevel> jobsStructure;
		TimeStampFenceData fenceSelected;

		public Timestamp()
		{
			InitializeComponent();

			listView.ItemsSource = null;
			rowHeight.HeightRequest = 0;
			lblLocationMessage.Text = string.Empty;

			// The match has no trailing comma, so a "timestamp/punchandtransfer" right also
			// matches here.
			if (App.UserConnected.RequirePunchLocation && App.UserConnected.MenuRights.ToLower().Contains("timestamp/punch"))
				requireLocation = true;
		}

		/// <summary>
		/// Leaving for the transfer modal keeps isOpen true. Any other exit sets it false, which
		/// ends both timers.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			if (callTransfer)
			{
				isOpen = true;

				return;
			}

			isOpen = false;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			if (!isOpen)
			{
				isOpen = true;

				// Ticks every second until isOpen is false; the labels refresh only while
				// updateHourAndDate holds.
				Device.StartTimer(TimeSpan.FromSeconds(1), () =>
				{
					if (updateHourAndDate)
						SetHourAndDate();

					return isOpen;
				});

				if (App.UserConnected != null && requireLocation)
				{
					// Not awaited: the reading lands in lastLocation later, so the first punch can
					// still see the (0,0) sentinel.
					GetLocationAsync();

					Device.StartTimer(TimeSpan.FromSeconds(5), () =>
					{
						GetLocationAsync();

						return isOpen;
					});
				}
			}

			// Runs on every appearance, including the return from TransferLevel, and undoes the
			// flags set before the modal opened.
			callTransfer = false;
			updateHourAndDate = true;

			actIndicator.IsVisible = true;

			// The await yields to the UI loop, so the indicator can be drawn before the data calls
			// below, which return their results directly.
			await Task.Delay(400);

			if (App.UserConnected != null)
			{
				if (requireLocation)
					lblLocationMessage.Text = "Your employer requires your location to confirm that you are registering your punch within the allowed limits. Therefore, our application will request permission to access your location.";

				// The trailing comma makes "timestamp/punch," miss "timestamp/punchandtransfer,".
				// Buttons are only ever made visible here, never hidden.
				if (App.UserConnected.MenuRights.ToLower().Contains("timestamp/punch,"))
					btnPunch.IsVisible = true;

				if (App.UserConnected.MenuRights.ToLower().Contains("timestamp/transfer,"))
					btnTransfer.IsVisible = true;

				if (App.UserConnected.MenuRights.ToLower().Contains("timestamp/punchandtransfer,"))
					btnPunchTransfer.IsVisible = true;

				GetLastPunchAndIntervalPunch(null);
				GetLastTransfer();
				// GetPunches hides the indicator and shows the main grid when it finishes.
				GetPunches();
				GetJobsStructure();
			}
		}

		void SetHourAndDate()
		{
			lblHourMinutes.Text = DateTime.Now.ToString("hh:mm");
			lblSeconds.Text = DateTime.Now.Second.ToString("00");
			lblAmPm.Text = DateTime.Now.ToString("tt");
			lblDate.Text = DateTime.Now.ToString("ddd, MMMM dd, yyyy");
			lblDate.HorizontalTextAlignment = TextAlignment.Center;
		}

		/// <summary>
		/// With a date given, lastPunch becomes the later of the service value and that date. For
		/// example, service 08:00 and entered 09:15 give 09:15, so the wait interval counts from
		/// the local punch.
		/// </summary>
		void GetLastPunchAndIntervalPunch(DateTime? lastPunchEntered)
		{
			LastPunchAndIntervalPunch response = DataServices.GetLastPunchAndIntervalPunch(App.UserConnected.UserId, App.UserConnected.ConnectionString);

			// Null when the service could not be reached; the page keeps what it had.
			if (response == null)
				return;

			if (!lastPunchEntered.HasValue)
				lastPunch = response.LastPunch;
			else
				lastPunch = response.LastPunch < lastPunchEntered.Value ? lastPunchEntered.Value : response.LastPunch;

			intervalPunch = response.IntervalPunch;

			// An empty type, or one starting with "out", means the next punch is a clock in.
			if (String.IsNullOrEmpty(response.LastPunchType) || response.LastPunchType.ToLower().StartsWith("out"))
			{
				btnPunch.Text = "CLOCK IN";
				btnPunchTransfer.Text = "CLOCK IN + TRANSFER";
			}
			else
			{
				btnPunch.Text = "CLOCK OUT";
				btnPunchTransfer.Text = "CLOCK OUT + TRANSFER";
			}
		}

		public void GetLastTransfer()
		{
			lastTransfer = DataServices.GetLastTransferByDate(App.UserConnected.UserId, App.UserConnected.ConnectionString);
		}

		async void GetPunches()
		{
			await Task.Delay(100);

			List<TimeSheetRecord> timeSheet = DataServices.GetPunches(App.UserConnected.Login, App.UserConnected.UserId, App.UserConnected.ConnectionString, 7);

			if (timeSheet != null && timeSheet.Count > 0)
			{
				listView.ItemsSource = timeSheet;
				// For example, 3 records with a RowHeight of 40 give 3*40+10 = 130.
				rowHeight.HeightRequest = (timeSheet.Count * (listView.RowHeight) + 10);
				listViewTitle.IsVisible = true;
			}
			else
			{
				listView.ItemsSource = null;
				rowHeight.HeightRequest = 0;
				listViewTitle.IsVisible = false;
			}

			actIndicator.IsVisible = false;
			grdMain.IsVisible = true;
		}

		async void GetLocationAsync()
		{
			try
			{
				// Every failure below maps to the same (-1,-1) sentinel.
				lastLocation = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.High));
				
				if (lastLocation == null)
					lastLocation = new Location(0, 0);
			}
			catch (FeatureNotSupportedException)
			{
				lastLocation = new Location(-1, -1);
			}
			catch (PermissionException)
			{
				lastLocation = new Location(-1, -1);
			}
			catch (Exception)
			{
				lastLocation = new Location(-1, -1);
			}
		}

		void GetJobsStructure()
		{
			List<LaborLevel> laborLevels = DataServices.GetJobsStructureToTransfer(App.UserConnected.UserId, App.UserConnected.ConnectionString);

			// A null result keeps the previous collection.
			if (laborLevels != null)
				jobsStructure = new ObservableCollection<LaborLevel>(laborLevels);
		}

		/// <summary>
		/// Checks run in order: wait interval, then, when location is required, refreshed fences,
		/// location sentinels and the nearest fence. Each failure restarts the clock, shows an
		/// alert without awaiting it and returns false.
		/// </summary>
		public bool ControlsBeforePunch(bool checkTimeStampFence, List<int> laborLevelEntriesToCheck)
		{
			if (lastPunch.AddMinutes(intervalPunch) > selectedDate)
			{
				updateHourAndDate = true;

				// Example: lastPunch 09:00, interval 5, selectedDate 09:03:20 gives a timeLeft of
				// 01:40.
				TimeSpan timeLeft = lastPunch.AddMinutes(intervalPunch) - selectedDate;

				DisplayAlert("Register Punch", string.Format("Oops! You have to wait {0:00}:{1:00} minutes before re-punch", timeLeft.Minutes, timeLeft.Seconds), "Ok");

				return false;
			}

			if (requireLocation)
			{
				// The fence list is fetched again on every punch, so the check uses the current
				// configuration. It is set through App.UserConnected, whose setter keeps the list it
				// holds when the fetch fails.
				var user = App.UserConnected;
				user.TimeStampFenceDataList = DataServices.GetTimeFenceConfiguration(App.UserConnected.CompanyId, App.UserConnected.ConnectionString);
				App.UserConnected = user;

				if (lastLocation.Latitude == 0 && lastLocation.Longitude == 0)
				{
					updateHourAndDate = true;

					DisplayAlert("Problems to obtain your location", "There are problems to obtain your location. Please try again in a few seconds.", "Ok");

					return false;
				}

				if (lastLocation.Latitude == -1 && lastLocation.Longitude == -1)
				{
					updateHourAndDate = true;

					DisplayAlert("Your location is disabled", "Your employer requires your location to confirm that you are registering your punch within the allowed limits. Your location is only used by your employer, it will not be shared with other users or companies. Please activate your location to register your punch.", "Ok");

					return false;
				}
				
				// The fence state is reset on each check, so a fence from an earlier punch never
				// carries over.
				checkedLocation = lastLocation;
				fenceSelected = null;
				distanceFence = decimal.MaxValue;

				if (checkTimeStampFence && App.UserConnected.TimeStampFenceDataList != null)
				{
					// Fences with ApplyTo "C" always take part; fences with "L" take part only
					// when their JobLevelEntryId is in the given list.
					SearchFence(App.UserConnected.TimeStampFenceDataList.Where(f => (f.ApplyTo.ToUpper() == "L" && laborLevelEntriesToCheck.Contains(f.JobLevelEntryId)) || (f.ApplyTo.ToUpper() == "C")).ToList());

					// Only the nearest fence is tested. A nearer unrestricted fence lets the punch
					// through even when a restricted one is farther away.
					if (fenceSelected != null && fenceSelected.Restrict && distanceFence > fenceSelected.Radius)
					{
						updateHourAndDate = true;

						DisplayAlert("", "Your punch couldn't register properly. You are outside the defined permitted area.", "Ok");

						return false;
					}

					if (fenceSelected == null)
						distanceFence = null;
				}
				else
					distanceFence = null;
			}

			return true;
		}

		void SearchFence(List<TimeStampFenceData> timeStampFenceDataList)
		{
			foreach (TimeStampFenceData f in timeStampFenceDataList)
			{
				// The kilometers are converted to meters, e.g. 0.25 km gives 250. The comparison
				// is strict, so on a tie the earlier fence in the list wins.
				Decimal distanceCalculated = Convert.ToDecimal(Location.CalculateDistance(lastLocation, new Location(Convert.ToDouble(f.Latitude), Convert.ToDouble(f.Longitude)), DistanceUnits.Kilometers) * 1000);

				if (distanceCalculated < distanceFence)
				{
					distanceFence = distanceCalculated;

					fenceSelected = f;
				}
			}
		}

		bool ControlsBeforeTransfer()
		{
			// Same interval as punches, counted from lastTransfer.
			if (lastTransfer.AddMinutes(intervalPunch) > selectedDate)
			{
				updateHourAndDate = true;

				TimeSpan timeLeft = lastTransfer.AddMinutes(intervalPunch) - selectedDate;

				DisplayAlert("Register Transfer", string.Format("Oops! You have to wait {0:00}:{1:00} minutes make a new transfer", timeLeft.Minutes, timeLeft.Seconds), "Ok");

				return false;
			}

			return true;
		}

		async void btnPunch_Clicked(object sender, EventArgs e)
		{
			updateHourAndDate = false;
			selectedDate = DateTime.Now;

			List<int> laborLevelEntries = new List<int>();

			if (jobsStructure != null)
			{
				foreach (LaborLevel li in jobsStructure)
				{
					// These entries decide which "L" fences ControlsBeforePunch considers.
					laborLevelEntries.Add(li.EmployeeActualLevelEntryId);
				}
			}

			if (!ControlsBeforePunch(true, laborLevelEntries))
				return;

			if (await DisplayAlert("Register Punch", string.Format("Are you sure you want to register your punch at {0}{1}?", lblHourMinutes.Text, lblAmPm.Text), "Confirm", "Cancel"))
				SendPunch(string.Empty);

			updateHourAndDate = true;
		}

		/// <summary>
		/// The branch is chosen by requireLocation and fenceSelected. Only a fence match sends the
		/// distance and fence fields, and both location branches send checkedLocation rather than
		/// lastLocation.
		/// </summary>
		public async void SendPunch(string transferTo)
		{
			int response = 0;

			if (requireLocation && fenceSelected == null)
			{
				response = DataServices.TimeStampPunch(App.UserConnected.Login, App.UserConnected.UserId, App.UserConnected.ConnectionString,
													   selectedDate.ToString("MM/dd/yyyy hh:mm:ss tt"), checkedLocation.Latitude.ToString(), checkedLocation.Longitude.ToString(), null, null, null, null, null, null, null);
			}
			else if (requireLocation && fenceSelected != null)
			{
				response = DataServices.TimeStampPunch(App.UserConnected.Login, App.UserConnected.UserId, App.UserConnected.ConnectionString,
													   selectedDate.ToString("MM/dd/yyyy hh:mm:ss tt"), checkedLocation.Latitude.ToString(), checkedLocation.Longitude.ToString(), distanceFence, fenceSelected.Latitude, fenceSelected.Longitude,
													   fenceSelected.ApplyTo, fenceSelected.Restrict, fenceSelected.Radius, fenceSelected.JobLevelEntryId);
			}
			else if (!requireLocation)
			{
				response = DataServices.TimeStampPunch(App.UserConnected.Login, App.UserConnected.UserId, App.UserConnected.ConnectionString,
													   selectedDate.ToString("MM/dd/yyyy hh:mm:ss tt"), null, null, null, null, null, null, null, null, null);
			}

			// Only 1 counts as success. The reload passes selectedDate so the new punch starts the
			// wait interval.
			if (response == 1)
			{
				GetLastPunchAndIntervalPunch(selectedDate);
				GetLastTransfer();
				GetPunches();
				GetJobsStructure();

				string msg = string.Format("Awesome! Your punch was successfully registered at {0}{1}", lblHourMinutes.Text, lblAmPm.Text);

				if (string.IsNullOrEmpty(transferTo))
					msg += ".";
				else
					msg += string.Format(" and your transfer to '{0}'.", transferTo);

				await DisplayAlert(string.IsNullOrEmpty(transferTo) ? "Register Punch" : "Register Punch and Transfer", msg, "Ok");
			}
			else
			{
				await DisplayAlert("Register Punch", "Punch rejected!", "Ok");
			}
		}

		async void btnTransfer_Clicked(object sender, EventArgs e)
		{
			selectedDate = DateTime.Now;

			if (!ControlsBeforeTransfer())
				return;

			// Set only when the modal opens, so a refused transfer does not keep the timers running.
			callTransfer = true;
			await Navigation.PushModalAsync(new TransferLevel { TimeStamp = this, WithPunch = false, SelectedDate = DateTime.Now, JobsStructure = jobsStructure });
		}

		async void btnPunchTransfer_Clicked(object sender, EventArgs e)
		{
			updateHourAndDate = false;
			selectedDate = DateTime.Now;

			// Passing false skips the fence search, so the list is never read and fenceSelected
			// stays null.
			if (!ControlsBeforePunch(false, new List<int>() { 0 }))
				return;

			if (!ControlsBeforeTransfer())
				return;
			
			callTransfer = true;
			// updateHourAndDate stays false while the modal is open; OnAppearing sets it back on
			// return.
			await Navigation.PushModalAsync(new TransferLevel { TimeStamp = this, WithPunch = true, SelectedDate = selectedDate, JobsStructure = jobsStructure });
		}

		async void btnTrasnsfered_Clicked(object sender, EventArgs e)
		{
			// Empty entries are dropped and the rest are joined with a blank line, e.g. "A\n\nB\n"
			// becomes "A\n\nB".
			string[] transferArray = ((Button)sender).CommandParameter.ToString().Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);

			string transfersText = string.Empty;

			for (int i = 0; i < transferArray.Count(); i++)
			{
				transfersText += string.Format("{0}{1}", transferArray[i], i >= transferArray.Count() - 1 ? string.Empty : "\n\n");
			}

			await DisplayAlert("Transfers", transfersText, "Ok");
		}

		void listView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing the selection raises ItemSelected again with a null item, which the null
			// check ignores.
			if (e != null && e.SelectedItem != null)
				listView.SelectedItem = null;
		}
	}
}
