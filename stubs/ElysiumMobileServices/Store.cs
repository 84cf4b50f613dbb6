// Stand-in for the company's data behind the web service: the seed data of seed.json, with its dates
// made relative to the day the service starts, kept in memory while it runs.
using System.Text.Json;

namespace Elysium
{
    public class Store
    {
        public List<Status> Statuses { get; set; }
        public List<Company> Companies { get; set; }
        public List<Employee> Users { get; set; }

        public static Store Load(string path, DateTime today)
        {
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            foreach (var user in store.Users)
            {
                user.Punches.ForEach(p => p.Time = today.AddDays(-p.DaysAgo) + TimeSpan.Parse(p.At));
                user.Transfers.ForEach(t => t.Time = today.AddDays(-t.DaysAgo) + TimeSpan.Parse(t.At));
                user.Requests.ForEach(r => r.Date = today.AddDays(r.Days));
                user.Balances.ForEach(b => b.Month = today.AddMonths(-b.MonthsAgo));
                // A statement of a past year counts back from its 31 December; one that would fall
                // into another year than its own is left out.
                foreach (var payroll in user.Payrolls)
                {
                    var anchor = payroll.YearsAgo == 0 ? today : new DateTime(today.Year - payroll.YearsAgo, 12, 31);
                    payroll.Date = anchor.AddDays(-payroll.DaysAgo);
                }
                user.Payrolls.RemoveAll(p => p.Date.Year != today.Year - p.YearsAgo);
            }
            return store;
        }

        /// <summary>The user with that id whose company the connection string names, or null.</summary>
        public Employee User(int userId, string connectionString)
        {
            return Users.FirstOrDefault(u => u.UserId == userId && CompanyOf(u).ConnectionString == connectionString);
        }

        public Company CompanyOf(Employee user) => Companies.First(c => c.Id == user.CompanyId);

        public Status StatusOf(int statusId) => Statuses.First(s => s.Id == statusId);

        public int NextRequestId() => Users.SelectMany(u => u.Requests).Select(r => r.Id).DefaultIfEmpty().Max() + 1;
    }

    public class Status
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Image { get; set; }
        public bool CanDelete { get; set; }
        public bool CanCancel { get; set; }
        /// <summary>The status an approved request takes when it is cancelled.</summary>
        public int CancelledStatusId { get; set; }
    }

    public class Company
    {
        public int Id { get; set; }
        public string ConnectionString { get; set; }
        public int IntervalPunch { get; set; }
        public bool RequirePunchLocation { get; set; }
        public List<TimeStampFenceData> Fences { get; set; } = new();
        public List<RequestType> RequestTypes { get; set; } = new();
        public List<Level> LaborLevels { get; set; } = new();
    }

    public class Level
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool CanChange { get; set; }
        public List<LaborLevelEntry> Entries { get; set; } = new();
    }

    public class Employee
    {
        public int UserId { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public int CompanyId { get; set; }
        public int EmployeeId { get; set; }
        public string FullName { get; set; }
        public string MenuRights { get; set; }
        public bool IsFirstLogin { get; set; }
        /// <summary>The employee's current entry of each labour level.</summary>
        public List<int> Entries { get; set; } = new();
        public List<BalanceRow> Balances { get; set; } = new();
        public PayPlan Pay { get; set; }
        public List<Statement> Payrolls { get; set; } = new();
        public List<Punch> Punches { get; set; } = new();
        public List<Transfer> Transfers { get; set; } = new();
        public List<RequestRow> Requests { get; set; } = new();
    }

    public class BalanceRow
    {
        public int MonthsAgo { get; set; }
        public DateTime Month { get; set; }
        public string Type { get; set; }
        public decimal Used { get; set; }
        public decimal Available { get; set; }
    }

    /// <summary>How a statement's amounts follow from its hours.</summary>
    public class PayPlan
    {
        public decimal Rate { get; set; }
        public List<PayLine> Earnings { get; set; } = new();
        public List<PayLine> Deductions { get; set; } = new();
        public List<PayLine> Payments { get; set; } = new();
    }

    public class PayLine
    {
        public string Name { get; set; }
        /// <summary>An earning's share of the rate; a deduction's percent of gross; a payment's percent of net.</summary>
        public decimal Factor { get; set; }
        public string Account { get; set; }
    }

    public class Statement
    {
        public int Id { get; set; }
        public int YearsAgo { get; set; }
        public int DaysAgo { get; set; }
        public DateTime Date { get; set; }
        /// <summary>The hours of each of the plan's earnings, in its order.</summary>
        public List<decimal> Hours { get; set; } = new();
    }

    public class Punch
    {
        public int DaysAgo { get; set; }
        public string At { get; set; }
        public DateTime Time { get; set; }
        public string Type { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public decimal? Distance { get; set; }
    }

    public class Transfer
    {
        public int DaysAgo { get; set; }
        public string At { get; set; }
        public DateTime Time { get; set; }
        public List<int> Entries { get; set; } = new();
    }

    public class RequestRow
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public int StatusId { get; set; }
        public int Days { get; set; }
        public DateTime Date { get; set; }
        public decimal Hours { get; set; }
        public string Reason { get; set; }
    }
}
