using System;
using Xunit;

namespace Elysium.Tests
{
    public class ServiceDownTests
    {
        [Fact]
        public void Sign_in()
        {
            Environment.SetEnvironmentVariable("ELYSIUM_SERVICE_URL", "http://127.0.0.1:5080/ElysiumMobileServices.asmx");
            var u = DataServices.ValidateUser("jsmith", "Smith1", "1.0");
            Assert.Equal("John Smith", u.EmployeeFullName);
            var p = DataServices.GetPunches("jsmith", 1, u.ConnectionString, 7);
            Assert.Equal(2, p.Count);
            var ok = DataServices.TimeStampPunch("jsmith", 1, u.ConnectionString, DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss tt"), "1", "2", 5m, "1", "2", "C", true, 10m, null);
            Assert.Equal(1, ok);
        }
    }
}
