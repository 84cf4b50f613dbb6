/*
 * Checks the Timestamp page both through the UI and by reading stored punches and transfers
 * directly from the data layer. The extern alias data binds DataServices to that layer, and
 * ConnectionString points it at the same store the app writes to. OpenTimestamp signs in and
 * navigates to the page. LocatedAt changes the DEVICE_LOCATION variable and then reopens the page.
 * Host.Pump advances time, which shows the seconds label ticking while the page is open and frozen
 * after leaving it.
 */
extern alias data;
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using DataServices = data::Elysium.DataServices;

namespace Elysium.Tests
{
    /// <summary>Jobs 13 to 16: the Timestamp page, punch, transfer, punch + transfer.</summary>
    public class TimestampTests : AppTest
    {
        /// <summary>
        /// Defaults to jsmith. If sign-in leaves a BackPage on top, it is closed first so the
        /// Timestamp menu entry can be tapped.
        /// </summary>
        void OpenTimestamp(string login = "jsmith", string password = "Smith1")
        {
            SignIn(login, password);
            if (Top is BackPage)
                Do("tap btnBackAndroid");
            Do("tap Timestamp");
        }

        void LocatedAt(string location)
        {
            // The page is left and reopened after the variable changes, so each check runs on a
            // freshly opened page.
            Environment.SetEnvironmentVariable("DEVICE_LOCATION", location);
            Do("tap Home", "tap Timestamp");
        }

        /// <summary>
        /// Counts the filled time slots in today's row. For example, a row with only In1 set gives
        /// 1. SingleOrDefault returns 0 when there is no row for today and throws if there are two.
        /// </summary>
        int PunchesToday => DataServices.GetPunches("", App.UserConnected.UserId, ConnectionString, 7).Where(r => r.Date == DateTime.Today).Select(r => new[] { r.In1, r.Out1, r.In2, r.Out2 }.Count(t => t != "")).SingleOrDefault();

        [Fact]
        public void The_page_shows_the_clock_the_allowed_buttons_the_last_weeks_punches_and_a_days_transfers()
        {
            OpenTimestamp();
            var page = Top;
            // The newest day is listed first. Row 1 is yesterday and carries the transfer icon
            // that is tapped later.
            Assert.Equal("#1 " + DateTime.Today.AddDays(-1).ToString("ddd MM/dd/yyyy") + " | (btn_transfer.png) | OUT | 8.50 | IN | 04:35 PM | OUT | 08:05 AM | IN", Rows[0]);
            Assert.StartsWith("#2 " + DateTime.Today.AddDays(-3).ToString("ddd MM/dd/yyyy") + " | 05:00 PM | OUT | 8.50 |", Rows[1]);
            foreach (var button in new[] { "(CLOCK IN)", "(TRANSFER)", "(CLOCK IN + TRANSFER)" })
                Assert.Contains(button, Screen);

            var seconds = page.FindByName<Label>("lblSeconds");
            var before = seconds.Text;
            // Pumping 1.5 seconds always crosses a second boundary, so a running clock must change
            // the label.
            Host.Pump(TimeSpan.FromSeconds(1.5));
            Assert.NotEqual(before, seconds.Text);

            // Tapping the icon in row 1 shows that day's transfers in an alert.
            Do("row 1 btn_transfer.png");
            Assert.Equal("Transfers: 12:00 PM - Warehouse/Forklift Driver/Plant North", LastAlert);

            Do("tap Home");
            var stopped = seconds.Text;
            // After leaving the page the label stays fixed, so the clock stopped.
            Host.Pump(TimeSpan.FromSeconds(1.5));
            Assert.Equal(stopped, seconds.Text);
        }

        [Fact]
        public void A_punch_is_confirmed_sent_and_shown_and_the_next_one_must_wait()
        {
            OpenTimestamp();
            Do("tap CLOCK IN");
            Assert.StartsWith("Register Punch: Awesome! Your punch was successfully registered at ", LastAlert);
            Assert.Contains("(CLOCK OUT)", Screen);
            Assert.StartsWith("#1 " + DateTime.Today.ToString("ddd MM/dd/yyyy"), Rows[0]);
            Assert.Equal(1, PunchesToday);

            Do("tap CLOCK OUT");
            // An immediate second punch is refused. The regex accepts 04 or 05 minutes because
            // some seconds may pass between the two taps. The count stays 1, so nothing was
            // stored.
            Assert.Matches(@"^Register Punch: Oops! You have to wait 0[45]:\d\d minutes before re-punch$", LastAlert);
            Assert.Equal(1, PunchesToday);
        }

        [Fact]
        public void A_punch_or_transfer_the_service_refuses_says_rejected_and_the_page_opens_without_it()
        {
            OpenTimestamp();
            // With the service down, both the punch and the transfer report rejected and the page
            // stays open.
            StopService();
            Do("tap CLOCK IN");
            Assert.Equal("Register Punch: Punch rejected!", LastAlert);

            Do("tap TRANSFER", "tap Submit");
            Assert.Equal("Register Transfer: Transfer rejected!", LastAlert);
            Assert.IsType<Timestamp>(Top);

            // Reopening the page with no service still shows Timestamp and records no host errors.
            Do("tap Home", "tap btnBackAndroid", "tap Timestamp");
            Assert.IsType<Timestamp>(Top);
            Assert.Empty(Host.Errors);
        }

        [Fact]
        public void Without_a_position_yet_or_without_location_the_punch_is_not_sent()
        {
            OpenTimestamp("lgarcia", "Garcia1");
            // lgarcia's employer requires a location, so with none available the punch stops at a
            // location-disabled alert.
            Assert.Contains("Your employer requires your location", Screen);
            Do("tap CLOCK IN");
            Assert.StartsWith("Your location is disabled: ", LastAlert);

            // With the location still searching, a different alert is shown and no punch is
            // stored.
            LocatedAt("searching");
            Do("tap CLOCK IN");
            Assert.StartsWith("Problems to obtain your location: ", LastAlert);
            Assert.Equal(0, PunchesToday);
        }

        [Fact]
        public void Outside_the_nearest_fence_that_restricts_the_punch_is_refused_and_inside_it_is_sent()
        {
            OpenTimestamp("lgarcia", "Garcia1");
            LocatedAt("40.7128,-74.0100");
            Do("tap CLOCK IN");
            // A position outside the nearest restricting fence is refused with an empty alert
            // title and nothing is stored. The position on the next step, inside the fence, is
            // sent.
            Assert.Equal(": Your punch couldn't register properly. You are outside the defined permitted area.", LastAlert);
            Assert.Equal(0, PunchesToday);

            LocatedAt("40.7129,-74.0061");
            Do("tap CLOCK IN");
            Assert.StartsWith("Register Punch: Awesome!", LastAlert);
            Assert.Equal(1, PunchesToday);
        }

        [Fact]
        public void A_free_fence_nearer_than_the_restricting_one_lets_the_punch_through()
        {
            OpenTimestamp("lgarcia", "Garcia1");
            // A nearer fence that does not restrict lets the punch through, so the nearest fence
            // decides.
            LocatedAt("40.7300,-73.9360");
            Do("tap CLOCK IN");

            Assert.StartsWith("Register Punch: Awesome!", LastAlert);
            Assert.Equal(1, PunchesToday);
        }

        [Fact]
        public void A_transfer_picks_an_entry_is_confirmed_and_stored_and_the_next_one_must_wait()
        {
            OpenTimestamp();
            Do("tap TRANSFER");
            Assert.Equal(new[] { "#1 Department | Production", "#2 Job | Operator", "#3 Location | Plant North" }, Rows);
            Do("row 3");
            Assert.IsType<TransferLevel>(Top);

            // Typing in txtSearch filters the entries, and ware leaves only Warehouse.
            Do("row 1", "type txtSearch ware");
            Assert.Equal(new[] { "#1 Warehouse" }, Rows);
            Do("row 1");
            Assert.Equal("#1 Department | Warehouse", Rows[0]);

            Do("tap Submit");
            Assert.Equal("Register Transfer: Awesome! Your transfer was successfully registered to Warehouse/Operator/Plant North/", LastAlert);
            Assert.IsType<Timestamp>(Top);
            // The submitted entry is checked in the stored data as well as in the alert.
            Assert.Equal(12, DataServices.GetJobsStructureToTransfer(App.UserConnected.UserId, ConnectionString)[0].EmployeeActualLevelEntryId);

            Do("tap TRANSFER");
            // A second transfer right away is refused with a wait message and the page stays on
            // Timestamp.
            Assert.Matches(@"^Register Transfer: Oops! You have to wait 0[45]:\d\d minutes make a new transfer$", LastAlert);
            Assert.IsType<Timestamp>(Top);

            var seconds = Top.FindByName<Label>("lblSeconds");
            Do("tap Home");
            var stopped = seconds.Text;
            // The clock also stops after the transfer flow once the page is left.
            Host.Pump(TimeSpan.FromSeconds(1.5));
            Assert.Equal(stopped, seconds.Text);
        }

        [Fact]
        public void Punch_and_transfer_are_confirmed_once_and_both_are_stored()
        {
            OpenTimestamp();
            Do("tap CLOCK IN + TRANSFER", "row 2", "row 3", "tap Submit");

            // Exactly two alerts appear: one confirmation covering both actions and one result.
            // Both the punch and today's transfer are then found in the store.
            Assert.Equal(2, Host.Alerts.Count);
            Assert.StartsWith("Register Punch and Transfer: Are you sure you want to register a transfer 'Production/Packer/Plant North/' with punch at", Host.Alerts[0]);
            Assert.EndsWith(" and your transfer to 'Production/Packer/Plant North/'.", Host.Alerts[1]);
            Assert.Equal(1, PunchesToday);
            Assert.Equal(DateTime.Today, DataServices.GetLastTransferByDate(App.UserConnected.UserId, ConnectionString).Date);
        }
    }
}
