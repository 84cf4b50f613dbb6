/*
 * Plain data classes that the ElysiumMobileServices proxy's SOAP calls return and that the pages
 * read. XmlSerializer fills each one from the response by matching elements in the tempuri
 * namespace to property names. If a property is renamed, its element no longer matches and the
 * value is left at its default. Nested lists, such as TimeStampFenceDataList or the three line
 * arrays of EmployeePayrollRecord, arrive as arrays of other classes here. Most payroll and time
 * sheet amounts, dates and times are strings, so any arithmetic on them needs parsing first.
 */
namespace Elysium {
    using System;
    using System.Xml.Serialization;

    // The data types of the ElysiumMobileServices proxy, with the members the app reads.

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class UserConnected {
        /// <summary>
        /// UserId and ConnectionString are what later calls take as userId and conectionString;
        /// RequestCreate passes both from App.UserConnected to SaveRequest.
        /// </summary>
        public int UserId { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public int CompanyId { get; set; }
        public int EmployeeId { get; set; }
        public string EmployeeFullName { get; set; }
        public string ConnectionString { get; set; }
        public string MenuRights { get; set; }
        public bool RequirePunchLocation { get; set; }
        public bool IsFirstLogin { get; set; }
        /// <summary>
        /// This is the same element type that GetTimeFenceConfiguration returns, so fences can come
        /// with the login or be fetched later by CompanyId and ConnectionString.
        /// </summary>
        public TimeStampFenceData[] TimeStampFenceDataList { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class TimeStampFenceData {
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        /// <summary>
        /// Radius is a decimal while the coordinates are strings. The fence parameters of
        /// TimeStampPunchWithCoordinates have the same types: string coordinates, decimal? radius,
        /// bool? restrict and int? entry id.
        /// </summary>
        public decimal Radius { get; set; }
        public bool Restrict { get; set; }
        public string ApplyTo { get; set; }
        public int JobLevelEntryId { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class Balances {
        public string Product_Type { get; set; }
        public decimal Usage_Hours { get; set; }
        public decimal Available_Hours { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class PayrollRecord {
        /// <summary>
        /// This is the only non-string member, an int key of the same type that GetEmployeePayroll
        /// takes as payrollId.
        /// </summary>
        public int PayrollId { get; set; }
        public string Date { get; set; }
        public string GrossPay { get; set; }
        public string NetPay { get; set; }
        public string TotalHours { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class EmployeePayrollRecord {
        public string PaymentDate { get; set; }
        public string PaymentAmount { get; set; }
        public string PayrollPeriod { get; set; }
        public string PayRate { get; set; }
        /// <summary>
        /// Earnings, Deductions and Payments are separate arrays of lines, with their totals as
        /// separate strings below. Nothing in this class ties a total to the sum of its lines.
        /// </summary>
        public Payroll[] Earnings { get; set; }
        public PayrollDeduction[] Deductions { get; set; }
        public PayrollBank[] Payments { get; set; }
        public string TotalEarningPeriod { get; set; }
        public string TotalEarningYtd { get; set; }
        public string TotalDeductionPeriod { get; set; }
        public string TotalDeductionYtd { get; set; }
        public string TotalBankAmount { get; set; }
    }

    /// <summary>
    /// One earnings line of a payroll statement.
    /// </summary>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class Payroll {
        public string Earning { get; set; }
        public string Hours { get; set; }
        public string Period { get; set; }
        public string Ytd { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class PayrollDeduction {
        public string Deduction { get; set; }
        public string Period { get; set; }
        public string Ytd { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class PayrollBank {
        public string BankName { get; set; }
        public string Account { get; set; }
        public string Amount { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class LastPunchAndIntervalPunch {
        /// <summary>
        /// LastPunch is a non-nullable DateTime, so a missing element reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime LastPunch { get; set; }
        public string LastPunchType { get; set; }
        public int IntervalPunch { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class TimeSheetRecord {
        /// <summary>
        /// Date is the only typed member, usable for sorting or comparing days; DateFormatted and
        /// every punch and colour field are text.
        /// </summary>
        public DateTime Date { get; set; }
        public string DateFormatted { get; set; }
        public string Hours { get; set; }
        /// <summary>
        /// There are slots for two in/out pairs a day, so a day with more than four punches has no
        /// place here for the rest.
        /// </summary>
        public string In1 { get; set; }
        public string Out1 { get; set; }
        public string In2 { get; set; }
        public string Out2 { get; set; }
        public string In1Color { get; set; }
        public string Out1Color { get; set; }
        public string In2Color { get; set; }
        public string Out2Color { get; set; }
        public bool Transfered { get; set; }
        /// <summary>
        /// TransferLaborLeves is a single string, so all of a day's transfers have to be joined
        /// into it.
        /// </summary>
        public string TransferLaborLeves { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class LaborLevel {
        public int LevelId { get; set; }
        public string LevelName { get; set; }
        public int EmployeeActualLevelEntryId { get; set; }
        public string EmployeeActualLevelEntryName { get; set; }
        public string EmployeeActualLevelEntryColor { get; set; }
        public bool CanChange { get; set; }
        /// <summary>
        /// The current entry comes both as an id and as a name and colour, separate from the full
        /// list of choices in LevelEntries.
        /// </summary>
        public LaborLevelEntry[] LevelEntries { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class LaborLevelEntry {
        public int EntryId { get; set; }
        public string EntryName { get; set; }
        public string EntryColor { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class Request {
        public int Id { get; set; }
        public string Type { get; set; }
        public int StatusId { get; set; }
        public string Status { get; set; }
        public string StatusImage { get; set; }
        public DateTime DateRequested { get; set; }
        /// <summary>
        /// Hours is a decimal, the same type SaveRequest sends.
        /// </summary>
        public decimal Hours { get; set; }
        /// <summary>
        /// These are strings rather than bools, so code that tests them must compare text.
        /// </summary>
        public string DeleteVisibility { get; set; }
        public string CancelVisibility { get; set; }
    }

    /// <remarks/>
    [Serializable]
    [XmlType(Namespace="http://tempuri.org/")]
    public partial class RequestType {
        /// <summary>
        /// RequestCreate lists these in its picker, sends Id to SaveRequest and hands Name back
        /// through its return handler.
        /// </summary>
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
