namespace Elysium {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.8.4084.0")]
    [WebServiceBinding(Name="ElysiumMobileServicesSoap", Namespace="http://tempuri.org/")]
    public partial class ElysiumMobileServices : SoapHttpClientProtocol {

        /// <summary>
        /// The address comes from the setting ELYSIUM_SERVICE_URL.
        /// </summary>
        public ElysiumMobileServices() {
            this.Url = Environment.GetEnvironmentVariable("ELYSIUM_SERVICE_URL") ?? "http://localhost:5080/ElysiumMobileServices.asmx";
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/ValidateUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public UserConnected ValidateUser(string user, string password, string appVersion) {
            object[] results = this.Invoke("ValidateUser", new object[] { user, password, appVersion });
            return ((UserConnected)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/ChangeUserPassword", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public bool ChangeUserPassword(string login, int userId, string password) {
            object[] results = this.Invoke("ChangeUserPassword", new object[] { login, userId, password });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetTimeFenceConfiguration", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public TimeStampFenceData[] GetTimeFenceConfiguration(int companyId, string conectionString) {
            object[] results = this.Invoke("GetTimeFenceConfiguration", new object[] { companyId, conectionString });
            return ((TimeStampFenceData[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetUserHistoricalBalance", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public Balances[] GetUserHistoricalBalance(int userId, string conectionString, int month, int year) {
            object[] results = this.Invoke("GetUserHistoricalBalance", new object[] { userId, conectionString, month, year });
            return ((Balances[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetPayrollListByUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public PayrollRecord[] GetPayrollListByUser(int userId, string conectionString, int year) {
            object[] results = this.Invoke("GetPayrollListByUser", new object[] { userId, conectionString, year });
            return ((PayrollRecord[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetEmployeePayroll", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public EmployeePayrollRecord GetEmployeePayroll(string login, int userId, string conectionString, int payrollId) {
            object[] results = this.Invoke("GetEmployeePayroll", new object[] { login, userId, conectionString, payrollId });
            return ((EmployeePayrollRecord)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetLastPunchAndIntervalPunch", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public LastPunchAndIntervalPunch GetLastPunchAndIntervalPunch(int userId, string conectionString) {
            object[] results = this.Invoke("GetLastPunchAndIntervalPunch", new object[] { userId, conectionString });
            return ((LastPunchAndIntervalPunch)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetLastTransferByDate", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public DateTime GetLastTransferByDate(int userId, string conectionString, string date) {
            object[] results = this.Invoke("GetLastTransferByDate", new object[] { userId, conectionString, date });
            return ((DateTime)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetPunchesByDate", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public TimeSheetRecord[] GetPunchesByDate(int userId, string conectionString, string dateStart, string dateEnd) {
            object[] results = this.Invoke("GetPunchesByDate", new object[] { userId, conectionString, dateStart, dateEnd });
            return ((TimeSheetRecord[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/TimeStampPunch", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public int TimeStampPunch(string login, int userId, string conectionString, string punchDateTime) {
            object[] results = this.Invoke("TimeStampPunch", new object[] { login, userId, conectionString, punchDateTime });
            return ((int)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/TimeStampPunchWithCoordinates", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public int TimeStampPunchWithCoordinates(string login, int userId, string conectionString, string punchDateTime, string latitude, string longitude,
            [XmlElement(IsNullable=true)] decimal? distance, string latitude_fence, string longitude_fence, string applyFor_Fence,
            [XmlElement(IsNullable=true)] bool? restrict_Fence, [XmlElement(IsNullable=true)] decimal? radius_Fence, [XmlElement(IsNullable=true)] int? jobLevelEntryId_Fence) {
            object[] results = this.Invoke("TimeStampPunchWithCoordinates", new object[] { login, userId, conectionString, punchDateTime, latitude, longitude,
                distance, latitude_fence, longitude_fence, applyFor_Fence, restrict_Fence, radius_Fence, jobLevelEntryId_Fence });
            return ((int)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetJobsStructureToTransfer", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public LaborLevel[] GetJobsStructureToTransfer(int userId, string conectionString) {
            object[] results = this.Invoke("GetJobsStructureToTransfer", new object[] { userId, conectionString });
            return ((LaborLevel[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/AddEmployeeTransfer", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public void AddEmployeeTransfer(int userId, string conectionString, int laboraccount1, int laboraccount2, int laboraccount3, int laboraccount4,
            int laboraccount5, int laboraccount6, int laboraccount7, string transferDateTime) {
            this.Invoke("AddEmployeeTransfer", new object[] { userId, conectionString, laboraccount1, laboraccount2, laboraccount3, laboraccount4,
                laboraccount5, laboraccount6, laboraccount7, transferDateTime });
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetUserRequest", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public Request[] GetUserRequest(int userId, string conectionString, DateTime fromDate, DateTime toDate) {
            object[] results = this.Invoke("GetUserRequest", new object[] { userId, conectionString, fromDate, toDate });
            return ((Request[])(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/DeleteRequest", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public bool DeleteRequest(string conectionString, int requestId) {
            object[] results = this.Invoke("DeleteRequest", new object[] { conectionString, requestId });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/CancelRequest", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public bool CancelRequest(int userId, string conectionString, int requestId, string reason) {
            object[] results = this.Invoke("CancelRequest", new object[] { userId, conectionString, requestId, reason });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/SaveRequest", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public bool SaveRequest(int userId, string conectionString, int requestTypeId, DateTime dateRequested, decimal hours) {
            object[] results = this.Invoke("SaveRequest", new object[] { userId, conectionString, requestTypeId, dateRequested, hours });
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [SoapDocumentMethod("http://tempuri.org/GetRequestTypesByUser", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/")]
        public RequestType[] GetRequestTypesByUser(int userId, string conectionString) {
            object[] results = this.Invoke("GetRequestTypesByUser", new object[] { userId, conectionString });
            return ((RequestType[])(results[0]));
        }
    }

    // The event arguments that the delegates in Reference.cs name.
    public class ValidateUserCompletedEventArgs : EventArgs { }
    public class ChangeUserPasswordCompletedEventArgs : EventArgs { }
    public class GetUserHistoricalBalanceCompletedEventArgs : EventArgs { }
    public class GetPunchesByDateCompletedEventArgs : EventArgs { }
    public class TimeStampPunchCompletedEventArgs : EventArgs { }
    public class TimeStampPunchWithCoordinatesCompletedEventArgs : EventArgs { }
    public class GetLastPunchAndIntervalPunchCompletedEventArgs : EventArgs { }
    public class GetTimeFenceConfigurationCompletedEventArgs : EventArgs { }
    public class GetJobsStructureToTransferCompletedEventArgs : EventArgs { }
    public class GetLastTransferByDateCompletedEventArgs : EventArgs { }
    public class GetPayrollListByUserCompletedEventArgs : EventArgs { }
    public class GetEmployeePayrollCompletedEventArgs : EventArgs { }
    public class ApproveReviewerRequestsCompletedEventArgs : EventArgs { }
    public class RejectReviewerRequestsCompletedEventArgs : EventArgs { }
    public class GetUserRequestCompletedEventArgs : EventArgs { }
    public class SaveRequestCompletedEventArgs : EventArgs { }
    public class DeleteRequestCompletedEventArgs : EventArgs { }
    public class CancelRequestCompletedEventArgs : EventArgs { }
    public class ValidateSupervisorCompletedEventArgs : EventArgs { }
    public class GetRequestTypesByUserCompletedEventArgs : EventArgs { }
    public class GetReviewerRequestsCompletedEventArgs : EventArgs { }
}
