// Stand-in for the company's ElysiumMobileServices web service: the SOAP contract of the operations
// that the app's DataServices calls, with the parameter names of the proxy in Elysium.DataServices.
using System.ServiceModel;

namespace Elysium
{
    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface IElysiumMobileServices
    {
        [OperationContract] UserConnected ValidateUser(string user, string password, string appVersion);
        [OperationContract] bool ChangeUserPassword(string login, int userId, string password);
        [OperationContract] TimeStampFenceData[] GetTimeFenceConfiguration(int companyId, string conectionString);
        [OperationContract] Balances[] GetUserHistoricalBalance(int userId, string conectionString, int month, int year);
        [OperationContract] PayrollRecord[] GetPayrollListByUser(int userId, string conectionString, int year);
        [OperationContract] EmployeePayrollRecord GetEmployeePayroll(string login, int userId, string conectionString, int payrollId);
        [OperationContract] LastPunchAndIntervalPunch GetLastPunchAndIntervalPunch(int userId, string conectionString);
        [OperationContract] DateTime GetLastTransferByDate(int userId, string conectionString, string date);
        [OperationContract] TimeSheetRecord[] GetPunchesByDate(int userId, string conectionString, string dateStart, string dateEnd);
        [OperationContract] int TimeStampPunch(string login, int userId, string conectionString, string punchDateTime);
        [OperationContract] int TimeStampPunchWithCoordinates(string login, int userId, string conectionString, string punchDateTime, string latitude, string longitude,
            decimal? distance, string latitude_fence, string longitude_fence, string applyFor_Fence, bool? restrict_Fence, decimal? radius_Fence, int? jobLevelEntryId_Fence);
        [OperationContract] LaborLevel[] GetJobsStructureToTransfer(int userId, string conectionString);
        [OperationContract] void AddEmployeeTransfer(int userId, string conectionString, int laboraccount1, int laboraccount2, int laboraccount3, int laboraccount4,
            int laboraccount5, int laboraccount6, int laboraccount7, string transferDateTime);
        [OperationContract] Request[] GetUserRequest(int userId, string conectionString, DateTime fromDate, DateTime toDate);
        [OperationContract] bool DeleteRequest(string conectionString, int requestId);
        [OperationContract] bool CancelRequest(int userId, string conectionString, int requestId, string reason);
        [OperationContract] bool SaveRequest(int userId, string conectionString, int requestTypeId, DateTime dateRequested, decimal hours);
        [OperationContract] RequestType[] GetRequestTypesByUser(int userId, string conectionString);
    }
}
