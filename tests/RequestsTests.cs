extern alias data;
using System;
using System.Globalization;
using System.Linq;
using Xunit;
using DataServices = data::Elysium.DataServices;

namespace Elysium.Tests
{
    /// <summary>Jobs 8 to 12: the requests list, delete, cancel, add and view.</summary>
    public class RequestsTests : AppTest
    {
        /// <summary>
        /// Day(-10), for example, is the date ten days back written as the list shows it, weekday
        /// name first.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("ddd MM/dd/yyyy", CultureInfo.GetCultureInfo("en-US"));

        void OpenRequests(string login = "jsmith", string password = "Smith1")
        {
            SignIn(login, password);
            Do("tap Requests");
        }

        [Fact]
        public void The_list_offers_each_rows_action_and_the_filters_group_the_statuses()
        {
            OpenRequests();
            // The action a row offers follows its status: pending ones can be deleted, approved
            // and cancellation-rejected ones cancelled, rejected ones neither.
            Assert.Equal(new[]
            {
                $"#1 Personal | Rejected | {Day(-20)} | 2",
                $"#2 Sick | Approved | {Day(-10)} | 4 <Cancel>",
                $"#3 Vacation | Cancellation Rejected | {Day(-3)} | 8 <Cancel>",
                $"#4 Vacation | Pending | {Day(5)} | 8 <Delete>",
                $"#5 Vacation | Pending Supervisor | {Day(8)} | 8 <Delete>"
            }, Rows);

            Do("tap Pending");
            // Column 1 of each row is the status, and each filter can group more than one status.
            Assert.Equal(new[] { "Pending", "Pending Supervisor" }, Rows.Select(r => r.Split('|')[1].Trim()));
            Do("tap Approved");
            Assert.Equal(new[] { "Approved", "Cancellation Rejected" }, Rows.Select(r => r.Split('|')[1].Trim()));
            Do("tap Rejected");
            Assert.Equal(new[] { "Rejected" }, Rows.Select(r => r.Split('|')[1].Trim()));
        }

        [Fact]
        public void Pull_to_refresh_reloads_and_only_the_right_shows_the_add_button()
        {
            OpenRequests();
            Assert.Contains("toolbar: (add_request)", Screen);
            // Added behind the app's back, so only a reload shows it: type 3 appears as Personal,
            // dated tomorrow, for 3 hours.
            DataServices.SaveRequest(App.UserConnected.UserId, ConnectionString, 3, DateTime.Today.AddDays(1), 3);
            Do("refresh");
            Assert.Contains($"Personal | Pending | {Day(1)} | 3", Screen);

            // The answer is given ahead of tapping LOG OUT, for the question that follows it.
            Do("answer yes", "tap LOG OUT");
            OpenRequests("bbrown", "Brown1");
            // bbrown gets no add item in the toolbar and sees a single request.
            Assert.DoesNotContain("toolbar:", Screen);
            Assert.Single(Rows);
        }

        [Fact]
        public void Delete_asks_first_and_the_service_deletes_the_request()
        {
            OpenRequests();
            // The queued no refuses the confirmation, so all five rows remain.
            Do("answer no", "swipe 4 Delete");
            Assert.Equal(5, Rows.Length);

            Do("swipe 4 Delete");
            Assert.Equal("Delete Request: Are you sure you want to delete this request?", LastAlert);
            Assert.Equal(4, Rows.Length);
            // Row 4 holds the request with Id 1, which the service no longer returns.
            Assert.DoesNotContain(DataServices.GetUserRequests(App.UserConnected.UserId, ConnectionString), r => r.Id == 1);
        }

        [Fact]
        public void A_refused_delete_or_cancel_shows_its_alert()
        {
            OpenRequests();
            // Deleting request 1 and cancelling request 2 straight through the service leaves the
            // app's list stale, so the app's own delete and cancel are refused and shown as
            // alerts.
            DataServices.DeleteRequest(ConnectionString, 1);
            DataServices.CancelRequest(App.UserConnected.UserId, ConnectionString, 2, "From another phone");

            Do("swipe 4 Delete");
            Assert.Equal("Delete Request: Problems to delete this request?", LastAlert);
            Do("swipe 2 Cancel", "type txtReason Plans changed", "tap Yes");
            Assert.Equal("Cancel Request: Problems to cancel this request?", LastAlert);
            Assert.IsType<Requests>(Top);
        }

        [Fact]
        public void Cancel_needs_a_reason_and_the_request_becomes_a_pending_cancellation()
        {
            OpenRequests();
            Do("swipe 2 Cancel");
            Assert.IsType<RequestCancel>(Top);
            // Yes stays disabled until a reason is typed, and No goes back with the request
            // unchanged.
            Assert.Contains("(Yes, disabled)", Screen);
            Do("tap No");
            Assert.Contains("Sick | Approved", Screen);

            Do("swipe 2 Cancel", "type txtReason Plans changed", "tap Yes");
            Assert.IsType<Requests>(Top);
            // The cancelled request's status changes from Approved to Cancellation Pending.
            Assert.Contains($"#2 Sick | Cancellation Pending | {Day(-10)} | 4", Screen);
        }

        [Fact]
        public void Add_saves_a_pending_request_that_the_list_shows_under_pending()
        {
            OpenRequests();
            Do("tap add_request");
            Assert.IsType<RequestCreate>(Top);
            Assert.Contains("{pckType: } of Vacation, Sick, Personal", Screen);
            // The invariant MM/dd/yyyy gives the same digits as en-US.
            Do("pick Sick", "date " + DateTime.Today.AddDays(2).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
            // With no hours entered yet, Save stays disabled.
            Assert.Contains("(Save, disabled)", Screen);

            Do("type txtHours 6", "tap Save");
            Assert.IsType<Requests>(Top);
            // After the save the list shows only pending statuses, with the new Sick request
            // first; only the first two columns are compared.
            Assert.Equal(new[] { "#1 Sick | Pending", "#2 Vacation | Pending", "#3 Vacation | Pending Supervisor" }, Rows.Select(r => string.Join("|", r.Split('|').Take(2)).Trim()));
            Assert.Contains($"Sick | Pending | {Day(2)} | 6 <Delete>", Screen);
        }

        [Fact]
        public void Tapping_a_row_shows_the_request_and_back_leaves_no_row_selected()
        {
            OpenRequests();
            Do("row 2");
            Assert.IsType<RequestView>(Top);
            // Skip(3) passes over the lines above the fields, and the rest come as label and value
            // pairs.
            Assert.Equal(new[] { "TYPE", "Sick", "STATUS", "Approved", "DATE", Day(-10), "HOURS", "4" }, Screen.Split('\n').Skip(3).Select(l => l.Trim()).Take(8));

            Do("tap btnBackAndroid");
            Assert.IsType<Requests>(Top);
            // No row may be printed as selected once the app is back on the list.
            Assert.DoesNotContain("(selected)", Screen);
        }
    }
}
