// Stand-in for the company's ElysiumMobileServices web service: each answer is computed from the Store
// and the call's arguments. Bad credentials or an unknown record answer nil, false, 0 or empty.
using System.Globalization;

namespace Elysium
{
    /// <summary>
    /// Unlike the SOAP proxy of the same name, which sends each call through Invoke to the service
    /// at Url, this class answers in process from the Store given to its constructor. It locks that
    /// Store around each call and never reads ELYSIUM_SERVICE_URL.
    /// </summary>
    public class ElysiumMobileServices : IElysiumMobileServices
    {
        static readonly CultureInfo Us = CultureInfo.GetCultureInfo("en-US");
        const string DateTimeFormat = "MM/dd/yyyy hh:mm:ss tt";
        readonly Store store;

        public ElysiumMobileServices(Store store)
        {
            this.store = store;
        }

        public UserConnected ValidateUser(string user, string password, string appVersion)
        {
            lock (store)
            {
                var found = store.Users.FirstOrDefault(u => string.Equals(u.Login, user, StringComparison.OrdinalIgnoreCase) && u.Password == password);
                if (found == null)
                    return null;
                var company = store.CompanyOf(found);
                return new UserConnected
                {
                    UserId = found.UserId,
                    Login = found.Login,
                    Password = found.Password,
                    CompanyId = company.Id,
                    EmployeeId = found.EmployeeId,
                    EmployeeFullName = found.FullName,
                    ConnectionString = company.ConnectionString,
                    MenuRights = found.MenuRights,
                    RequirePunchLocation = company.RequirePunchLocation,
                    IsFirstLogin = found.IsFirstLogin,
                    TimeStampFenceDataList = company.Fences.ToArray()
                };
            }
        }

        public bool ChangeUserPassword(string login, int userId, string password)
        {
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => u.UserId == userId && u.Login == login);
                if (user == null)
                    return false;
                user.Password = password;
                user.IsFirstLogin = false;
                return true;
            }
        }

        public TimeStampFenceData[] GetTimeFenceConfiguration(int companyId, string conectionString)
        {
            lock (store)
                return store.Companies.Where(c => c.Id == companyId && c.ConnectionString == conectionString).SelectMany(c => c.Fences).ToArray();
        }

        public Balances[] GetUserHistoricalBalance(int userId, string conectionString, int month, int year)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return new Balances[0];
                return user.Balances.Where(b => b.Month.Month == month && b.Month.Year == year)
                    .Select(b => new Balances { Product_Type = b.Type, Usage_Hours = b.Used, Available_Hours = b.Available }).ToArray();
            }
        }

        public PayrollRecord[] GetPayrollListByUser(int userId, string conectionString, int year)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return new PayrollRecord[0];
                return user.Payrolls.Where(p => p.Date.Year == year).OrderByDescending(p => p.Date).Select(p =>
                {
                    var earnings = Earnings(user, p);
                    var gross = earnings.Sum();
                    return new PayrollRecord
                    {
                        PayrollId = p.Id,
                        Date = p.Date.ToString("MM/dd/yyyy", Us),
                        GrossPay = Money(gross),
                        NetPay = Money(gross - Deductions(user, gross).Sum()),
                        TotalHours = p.Hours.Sum().ToString("0.00", Us)
                    };
                }).ToArray();
            }
        }

        public EmployeePayrollRecord GetEmployeePayroll(string login, int userId, string conectionString, int payrollId)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                var payroll = user?.Payrolls.FirstOrDefault(p => p.Id == payrollId);
                if (user == null || user.Login != login || payroll == null)
                    return new EmployeePayrollRecord();
                // Year to date: this statement and the ones before it in its year.
                var year = user.Payrolls.Where(p => p.Date.Year == payroll.Date.Year && p.Date <= payroll.Date).ToList();
                var plan = user.Pay;
                var earnings = Earnings(user, payroll);
                var earningsYtd = year.Select(p => Earnings(user, p)).ToList();
                var gross = earnings.Sum();
                var deductions = Deductions(user, gross);
                var deductionsYtd = earningsYtd.Select(e => Deductions(user, e.Sum())).ToList();
                var net = gross - deductions.Sum();
                var payments = Payments(user, net);
                var periodEnd = payroll.Date.AddDays(-6);
                return new EmployeePayrollRecord
                {
                    PaymentDate = payroll.Date.ToString("MM/dd/yyyy", Us),
                    PaymentAmount = Money(net),
                    PayrollPeriod = periodEnd.AddDays(-13).ToString("MM/dd/yyyy", Us) + " - " + periodEnd.ToString("MM/dd/yyyy", Us),
                    PayRate = Money(plan.Rate),
                    Earnings = plan.Earnings.Select((e, i) => new Payroll
                    {
                        Earning = e.Name,
                        Hours = payroll.Hours[i].ToString("0.00", Us),
                        Period = Money(earnings[i]),
                        Ytd = Money(earningsYtd.Sum(y => y[i]))
                    }).ToArray(),
                    Deductions = plan.Deductions.Select((d, i) => new PayrollDeduction
                    {
                        Deduction = d.Name,
                        Period = Money(deductions[i]),
                        Ytd = Money(deductionsYtd.Sum(y => y[i]))
                    }).ToArray(),
                    Payments = plan.Payments.Select((b, i) => new PayrollBank { BankName = b.Name, Account = b.Account, Amount = Money(payments[i]) }).ToArray(),
                    TotalEarningPeriod = Money(gross),
                    TotalEarningYtd = Money(earningsYtd.Sum(e => e.Sum())),
                    TotalDeductionPeriod = Money(deductions.Sum()),
                    TotalDeductionYtd = Money(deductionsYtd.Sum(d => d.Sum())),
                    TotalBankAmount = Money(payments.Sum())
                };
            }
        }

        static List<decimal> Earnings(Employee user, Statement payroll) =>
            user.Pay.Earnings.Select((e, i) => Math.Round(payroll.Hours[i] * user.Pay.Rate * e.Factor, 2)).ToList();

        static List<decimal> Deductions(Employee user, decimal gross) =>
            user.Pay.Deductions.Select(d => Math.Round(gross * d.Factor / 100, 2)).ToList();

        /// <summary>Each account takes its percent of net; the last one takes what is left.</summary>
        static List<decimal> Payments(Employee user, decimal net)
        {
            var amounts = user.Pay.Payments.Select(p => Math.Round(net * p.Factor / 100, 2)).ToList();
            amounts[amounts.Count - 1] = net - amounts.Take(amounts.Count - 1).Sum();
            return amounts;
        }

        static string Money(decimal amount) => amount.ToString("C", Us);

        public LastPunchAndIntervalPunch GetLastPunchAndIntervalPunch(int userId, string conectionString)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return null;
                var last = user.Punches.OrderBy(p => p.Time).LastOrDefault();
                return new LastPunchAndIntervalPunch
                {
                    LastPunch = last?.Time ?? DateTime.MinValue,
                    LastPunchType = last?.Type,
                    IntervalPunch = store.CompanyOf(user).IntervalPunch
                };
            }
        }

        public DateTime GetLastTransferByDate(int userId, string conectionString, string date)
        {
            lock (store)
            {
                var day = DateTime.ParseExact(date, "MM/dd/yyyy", Us);
                return store.User(userId, conectionString)?.Transfers.Where(t => t.Time.Date == day).Select(t => t.Time).DefaultIfEmpty(DateTime.MinValue).Max()
                    ?? DateTime.MinValue;
            }
        }

        /// <summary>
        /// One record a day with punches: its first two in/out pairs, the hours between each in and
        /// its out, and the day's transfers, one a line.
        /// </summary>
        public TimeSheetRecord[] GetPunchesByDate(int userId, string conectionString, string dateStart, string dateEnd)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return new TimeSheetRecord[0];
                var from = DateTime.ParseExact(dateStart, "MM/dd/yyyy", Us);
                var to = DateTime.ParseExact(dateEnd, "MM/dd/yyyy", Us);
                var entries = store.CompanyOf(user).LaborLevels.SelectMany(l => l.Entries).ToList();
                return user.Punches.Where(p => p.Time.Date >= from && p.Time.Date <= to).GroupBy(p => p.Time.Date).Select(day =>
                {
                    var punches = day.OrderBy(p => p.Time).ToList();
                    string At(int i) => i < punches.Count ? punches[i].Time.ToString("hh:mm tt", Us) : "";
                    var hours = punches.Select((p, i) => p.Type == "Out" && i > 0 && punches[i - 1].Type == "In" ? (p.Time - punches[i - 1].Time).TotalHours : 0).Sum();
                    var transfers = user.Transfers.Where(t => t.Time.Date == day.Key).OrderBy(t => t.Time)
                        .Select(t => t.Time.ToString("hh:mm tt", Us) + " - " + string.Join("/", t.Entries.Select(id => entries.First(e => e.EntryId == id).EntryName))).ToList();
                    return new TimeSheetRecord
                    {
                        Date = day.Key,
                        DateFormatted = day.Key.ToString("ddd MM/dd/yyyy", Us),
                        Hours = hours.ToString("0.00", Us),
                        In1 = At(0),
                        Out1 = At(1),
                        In2 = At(2),
                        Out2 = At(3),
                        In1Color = "#0D6E9E",
                        Out1Color = "#7F7F7F",
                        In2Color = "#0D6E9E",
                        Out2Color = "#7F7F7F",
                        Transfered = transfers.Count > 0,
                        TransferLaborLeves = string.Join("\n", transfers)
                    };
                }).ToArray();
            }
        }

        public int TimeStampPunch(string login, int userId, string conectionString, string punchDateTime)
        {
            return TimeStampPunchWithCoordinates(login, userId, conectionString, punchDateTime, null, null, null, null, null, null, null, null, null);
        }

        /// <summary>Refused (0) when a restricting fence's radius is passed by the sent distance.</summary>
        public int TimeStampPunchWithCoordinates(string login, int userId, string conectionString, string punchDateTime, string latitude, string longitude,
            decimal? distance, string latitude_fence, string longitude_fence, string applyFor_Fence, bool? restrict_Fence, decimal? radius_Fence, int? jobLevelEntryId_Fence)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null || user.Login != login)
                    return 0;
                if (restrict_Fence == true && distance > radius_Fence)
                    return 0;
                var last = user.Punches.OrderBy(p => p.Time).LastOrDefault();
                user.Punches.Add(new Punch
                {
                    Time = DateTime.ParseExact(punchDateTime, DateTimeFormat, Us),
                    Type = last?.Type == "In" ? "Out" : "In",
                    Latitude = latitude,
                    Longitude = longitude,
                    Distance = distance
                });
                return 1;
            }
        }

        public LaborLevel[] GetJobsStructureToTransfer(int userId, string conectionString)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return new LaborLevel[0];
                return store.CompanyOf(user).LaborLevels.Take(7).Select(level =>
                {
                    var current = level.Entries.FirstOrDefault(e => user.Entries.Contains(e.EntryId));
                    return new LaborLevel
                    {
                        LevelId = level.Id,
                        LevelName = level.Name,
                        EmployeeActualLevelEntryId = current?.EntryId ?? 0,
                        EmployeeActualLevelEntryName = current?.EntryName,
                        CanChange = level.CanChange,
                        LevelEntries = level.Entries.Select(e => new LaborLevelEntry { EntryId = e.EntryId, EntryName = e.EntryName }).ToArray()
                    };
                }).ToArray();
            }
        }

        /// <summary>Stores the transfer; its entries become the employee's current ones.</summary>
        public void AddEmployeeTransfer(int userId, string conectionString, int laboraccount1, int laboraccount2, int laboraccount3, int laboraccount4,
            int laboraccount5, int laboraccount6, int laboraccount7, string transferDateTime)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return;
                var ids = new[] { laboraccount1, laboraccount2, laboraccount3, laboraccount4, laboraccount5, laboraccount6, laboraccount7 }.Where(id => id != 0).ToList();
                user.Transfers.Add(new Transfer { Time = DateTime.ParseExact(transferDateTime, DateTimeFormat, Us), Entries = ids });
                foreach (var level in store.CompanyOf(user).LaborLevels)
                {
                    var chosen = level.Entries.FirstOrDefault(e => ids.Contains(e.EntryId));
                    if (chosen != null)
                    {
                        user.Entries.RemoveAll(id => level.Entries.Any(e => e.EntryId == id));
                        user.Entries.Add(chosen.EntryId);
                    }
                }
            }
        }

        public Request[] GetUserRequest(int userId, string conectionString, DateTime fromDate, DateTime toDate)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null)
                    return new Request[0];
                var types = store.CompanyOf(user).RequestTypes;
                return user.Requests.Where(r => r.Date >= fromDate.Date && r.Date <= toDate).OrderBy(r => r.Date).Select(r =>
                {
                    var status = store.StatusOf(r.StatusId);
                    return new Request
                    {
                        Id = r.Id,
                        Type = types.First(t => t.Id == r.TypeId).Name,
                        StatusId = r.StatusId,
                        Status = status.Name,
                        StatusImage = status.Image,
                        DateRequested = r.Date,
                        Hours = r.Hours,
                        DeleteVisibility = status.CanDelete ? "Visible" : "Collapsed",
                        CancelVisibility = status.CanCancel ? "Visible" : "Collapsed"
                    };
                }).ToArray();
            }
        }

        /// <summary>Only a request whose status allows it (a pending one) is deleted.</summary>
        public bool DeleteRequest(string conectionString, int requestId)
        {
            lock (store)
            {
                var user = store.Users.FirstOrDefault(u => store.CompanyOf(u).ConnectionString == conectionString && u.Requests.Any(r => r.Id == requestId));
                var request = user?.Requests.First(r => r.Id == requestId);
                if (request == null || !store.StatusOf(request.StatusId).CanDelete)
                    return false;
                user.Requests.Remove(request);
                return true;
            }
        }

        /// <summary>Only an approved request is cancelled: it becomes a pending cancellation.</summary>
        public bool CancelRequest(int userId, string conectionString, int requestId, string reason)
        {
            lock (store)
            {
                var request = store.User(userId, conectionString)?.Requests.FirstOrDefault(r => r.Id == requestId);
                if (request == null || !store.StatusOf(request.StatusId).CanCancel || string.IsNullOrEmpty(reason))
                    return false;
                request.StatusId = store.StatusOf(request.StatusId).CancelledStatusId;
                request.Reason = reason;
                return true;
            }
        }

        /// <summary>Stores a new request of one of the company's types, pending (status 1).</summary>
        public bool SaveRequest(int userId, string conectionString, int requestTypeId, DateTime dateRequested, decimal hours)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                if (user == null || hours <= 0 || !store.CompanyOf(user).RequestTypes.Any(t => t.Id == requestTypeId))
                    return false;
                user.Requests.Add(new RequestRow { Id = store.NextRequestId(), TypeId = requestTypeId, StatusId = 1, Date = dateRequested.Date, Hours = hours });
                return true;
            }
        }

        public RequestType[] GetRequestTypesByUser(int userId, string conectionString)
        {
            lock (store)
            {
                var user = store.User(userId, conectionString);
                return user == null ? new RequestType[0] : store.CompanyOf(user).RequestTypes.ToArray();
            }
        }
    }
}
