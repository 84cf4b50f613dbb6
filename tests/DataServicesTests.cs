extern alias data;
using System;
using data::Elysium;
using Xunit;

namespace Elysium.Tests
{
    public class DataServicesTests
    {
        [Fact]
        public void Each_wrapper_answers_its_fallback_when_the_service_cannot_be_reached()
        {
            // Port 1 on loopback is expected to have no listener, so every call fails to connect
            // and each wrapper has to return its fallback instead of throwing.
            Environment.SetEnvironmentVariable("ELYSIUM_SERVICE_URL", "http://127.0.0.1:1/ElysiumMobileServices.asmx");
            const string cs = "Data Source=elysium;Initial Catalog=Acme";

            // The fallbacks follow the result kind: null for an object, false for a yes/no answer,
            // empty for a list, DateTime.MinValue for a date and 0 for a punch.
            Assert.Null(DataServices.ValidateUser("jsmith", "Smith1", "1.0"));
            Assert.False(DataServices.ChangeUserPassword("jsmith", 1, "Smith22"));
            Assert.Null(DataServices.GetTimeFenceConfiguration(1, cs));
            Assert.Empty(DataServices.GetUserHistoricalBalance(1, cs, DateTime.Today.Month, DateTime.Today.Year));
            Assert.Empty(DataServices.GetPayrollList(1, cs, DateTime.Today.Year));
            // Here the fallback is an object whose PaymentDate is null, not null itself.
            Assert.Null(DataServices.GetEmployeePayroll("jsmith", 1, cs, 106).PaymentDate);
            Assert.Null(DataServices.GetLastPunchAndIntervalPunch(1, cs));
            Assert.Equal(DateTime.MinValue, DataServices.GetLastTransferByDate(1, cs));
            Assert.Empty(DataServices.GetPunches("jsmith", 1, cs, 7));
            Assert.Equal(0, DataServices.TimeStampPunch("jsmith", 1, cs, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"), null, null, null, null, null, null));
            // The longer TimeStampPunch overload, with location values filled in, falls back the
            // same way.
            Assert.Equal(0, DataServices.TimeStampPunch("jsmith", 1, cs, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"), "40.7", "-74.0", 10m, "40.7", "-74.0", "C", true, 200m, 0));
            Assert.Empty(DataServices.GetJobsStructureToTransfer(1, cs));
            Assert.False(DataServices.AddEmployeeTransfer(1, cs, 11, 21, 31, 0, 0, 0, 0, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt")));
            Assert.Empty(DataServices.GetUserRequests(1, cs));
            Assert.False(DataServices.DeleteRequest(cs, 1));
            Assert.False(DataServices.CancelRequest(1, cs, 2, "Plans changed"));
            Assert.False(DataServices.SaveRequest(1, cs, 1, DateTime.Today, 8));
            Assert.Empty(DataServices.GetRequestTypesByUser(1, cs));
        }
    }

    /// <summary>The service stand-in reached through the app's DataServices.</summary>
    public class ServiceTests : AppTest
    {
        [Fact]
        public void Sign_in_answers_the_session_and_another_companys_data_is_out_of_reach()
        {
            var user = DataServices.ValidateUser("jsmith", "Smith1", "1.0");
            Assert.Equal("John Smith", user.EmployeeFullName);
            Assert.False(user.IsFirstLogin);
            // Only the case of the password differs, so the check is case-sensitive.
            Assert.Null(DataServices.ValidateUser("jsmith", "smith1", "1.0"));

            var other = DataServices.ValidateUser("lgarcia", "Garcia1", "1.0");
            Assert.True(other.RequirePunchLocation);
            Assert.Equal(2, other.TimeStampFenceDataList.Length);
            // jsmith's user id asked under lgarcia's connection string returns nothing, so the
            // data a session reaches is scoped by its connection string.
            Assert.Empty(DataServices.GetUserRequests(user.UserId, other.ConnectionString));
        }

        [Fact]
        public void A_punch_sent_is_read_back_with_the_days_punches()
        {
            var user = DataServices.ValidateUser("jsmith", "Smith1", "1.0");
            // 7:45 today has zero seconds, so it survives the text round trip below at seconds
            // precision and compares equal to LastPunch.
            var at = DateTime.Today.AddHours(7).AddMinutes(45);

            // The time goes as text in 12-hour form with an AM/PM marker; 1 is the success answer,
            // against the 0 fallback above.
            Assert.Equal(1, DataServices.TimeStampPunch(user.Login, user.UserId, user.ConnectionString, at.ToString("MM/dd/yyyy hh:mm:ss tt"), null, null, null, null, null, null));

            // Index 0 is today's entry, and In1 reads the clock-in back as 07:45 AM.
            var today = DataServices.GetPunches(user.Login, user.UserId, user.ConnectionString, 7)[0];
            Assert.Equal(DateTime.Today, today.Date);
            Assert.Equal("07:45 AM", today.In1);
            var last = DataServices.GetLastPunchAndIntervalPunch(user.UserId, user.ConnectionString);
            Assert.Equal(at, last.LastPunch);
            Assert.Equal("In", last.LastPunchType);
        }
    }
}
