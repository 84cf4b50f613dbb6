/*
 * Wraps each call to the remote mobile web service in a static method that builds a fresh client,
 * forwards the arguments and turns any exception into a fixed fallback value instead of letting it
 * reach the caller. Array results become lists, which are empty when the service sends null, sends
 * nothing or fails. Single results fall back to null, false, zero, DateTime.MinValue or an empty
 * record, depending on the method. No state is kept between calls except the process-wide HTTP
 * setting applied each time a client is made. Date-based queries compute their window from the
 * local clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Elysium
{



    public static class DataServices
    {
        /// <summary>
        /// Expect100Continue is set to false on every call before the client is created, so
        /// requests send their body at once instead of first waiting for the server's 100 Continue
        /// reply; the setting is global to the process, not tied to this client.
        /// </summary>
        public static ElysiumMobileServices GetDataServiceClient()
        {
            System.Net.ServicePointManager.Expect100Continue = false;
            ElysiumMobileServices client = new ElysiumMobileServices();
            return client;
        }

        #region login

        /// <summary>
        /// Returns the service's user record, or null whenever the call throws, so a null result
        /// stands for any kind of failed validation.
        /// </summary>
        public static UserConnected ValidateUser(string user, string password, string appVersion)
        {
            UserConnected uc = new UserConnected();
            try
            {
                uc = GetDataServiceClient().ValidateUser(user, password, appVersion);
            }
            catch (Exception)
            {
                uc = null;
            }
            return uc;

        }

        /// <summary>
        /// Gives false both when the service refuses the change and when the call throws.
        /// </summary>
        public static bool ChangeUserPassword(string login, int userId, string password)
        {
            bool changed = false;
            try
            {
                changed = GetDataServiceClient().ChangeUserPassword(login, userId,password);
            }
            catch (Exception)
            {
                changed = false;
            }
            return changed;
        }


        #region Time Fence

        
        /// <summary>
        /// Returns null rather than an empty array when the call fails, so callers must check for
        /// null before reading fence settings.
        /// </summary>
        public static TimeStampFenceData[] GetTimeFenceConfiguration(int companyId, string conectionString)
        {
            try
            {
                return GetDataServiceClient().GetTimeFenceConfiguration(companyId, conectionString);                
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion
        #endregion
        #region Balances
        public static List<Balances> GetUserHistoricalBalance(int userId, string conectionString, int month, int year)
        {
            List<Balances> list = new List<Balances>();
            try
            {
                Balances[] allbalances = GetDataServiceClient().GetUserHistoricalBalance(userId, conectionString, month, year);
                // A null or empty array leaves the preallocated empty list in place, so this
                // method never returns null.
                if (allbalances != null && allbalances.Count() > 0)
                {
                    list = allbalances.ToList();
                }
            }
            catch (Exception)
            {
                list = new List<Balances>();
            }
            return list;
        }
        #endregion
        #region Request
        #region Payroll
        /// <summary>
        /// Follows the same rule as the balance lookup: a null, empty or failed result yields an
        /// empty list.
        /// </summary>
        public static List<PayrollRecord> GetPayrollList(int userId, string conectionString, int year)
        {
            List<PayrollRecord> list = new List<PayrollRecord>();
            try
            {
                PayrollRecord[] allPayrolls = GetDataServiceClient().GetPayrollListByUser(userId, conectionString, year);
                if (allPayrolls != null && allPayrolls.Count() > 0)
                {
                    list = allPayrolls.ToList();
                }

            }
            catch (Exception)
            {
                list = new List<PayrollRecord>();
            }
            return list;

        }


        public static EmployeePayrollRecord GetEmployeePayroll(string login, int userId, string conectionString, int payrollId)
        {
            EmployeePayrollRecord payroll = new EmployeePayrollRecord();
            try
            {
                payroll = GetDataServiceClient().GetEmployeePayroll(login, userId, conectionString, payrollId);
            }
            catch (Exception)
            {
                // On failure a new blank record is returned instead of null.
                payroll = new EmployeePayrollRecord();
            }
            return payroll;

        }
        #endregion Payroll


        /// <summary>
        /// Null is the failure value.
        /// </summary>
        public static LastPunchAndIntervalPunch GetLastPunchAndIntervalPunch(int userId, string conectionString)
        {
            LastPunchAndIntervalPunch lastPunch = null;
            try
            {
                lastPunch = GetDataServiceClient().GetLastPunchAndIntervalPunch(userId, conectionString);
            }
            catch (Exception)
            {
                lastPunch = null;
            }
            return lastPunch;
        }


        public static DateTime GetLastTransferByDate(int userId, string conectionString)
        {
            DateTime time = DateTime.MinValue;
            try
            {
                // Sends today's local date as month/day/year text; DateTime.MinValue is returned
                // when the call throws.
                time = GetDataServiceClient().GetLastTransferByDate(userId, conectionString, DateTime.Now.ToString("MM/dd/yyyy"));
            }
            catch (Exception)
            {
                time = DateTime.MinValue;
            }
            return time;
        }

        #region TimeSheet
        public static List<TimeSheetRecord> GetPunches(string login, int userId, string conectionString, int datesCount)
        {
            List<TimeSheetRecord> list = new List<TimeSheetRecord>();
            try
            {
                ElysiumMobileServices client = GetDataServiceClient();
                // The window starts seven days before now and ends now, and only the date part is
                // sent, so the time of day does not shift it; with today as day 10, the service
                // receives day 3 and day 10.
                DateTime dateStart = DateTime.Now.AddDays(-7);
                DateTime dateEnd = DateTime.Now;
                TimeSheetRecord[] timesheet = client.GetPunchesByDate(userId, conectionString, dateStart.ToString("MM/dd/yyyy"), dateEnd.ToString("MM/dd/yyyy"));
                if (timesheet != null && timesheet.Count() > 0)
                {
                    // Orders punches newest date first; records that share a Date keep the
                    // service's order, because OrderByDescending is a stable sort.
                    list = timesheet.OrderByDescending(t => t.Date).ToList();
                }
            }
            catch (Exception)
            {
                list = new List<TimeSheetRecord>();
            }
            return list;
        }

        public static int TimeStampPunch(string login, int userId, string conectionString, string punchDateTime, string latitude, string longitude, decimal? distance, string latitude_fence,
         string longitude_fence,
         string applyFor_Fence, bool? restrict_Fence = null, decimal? radius_Fence = null, int? jobLevelEntryId_Fence = null)
        {
            int selectedPunchNumber = 0;
            try
            {
                ElysiumMobileServices client = GetDataServiceClient();
                // The plain punch is used only when both latitude and longitude are null or empty.
                // If either one is present, the coordinate call runs and the distance and fence
                // values go with it; on the plain path those values are dropped.
                if (string.IsNullOrEmpty(latitude) && string.IsNullOrEmpty(longitude))
                {
                    selectedPunchNumber = client.TimeStampPunch(login, userId, conectionString, punchDateTime);
                }
                else
                {

                    selectedPunchNumber = client.TimeStampPunchWithCoordinates(login, userId, conectionString, punchDateTime, latitude, longitude, distance,
                        latitude_fence, longitude_fence, applyFor_Fence, restrict_Fence, radius_Fence, jobLevelEntryId_Fence);
                }
            }
            catch (Exception)
            {
                // Zero is the value returned when either service call throws.
                selectedPunchNumber = 0;
            }
            return selectedPunchNumber;
        }
        #endregion TimeSheet

        #region Transfer

        public static List<LaborLevel> GetJobsStructureToTransfer(int userId, string conectionString)
        {
            List<LaborLevel> list = new List<LaborLevel>();
            try
            {
                LaborLevel[] alllevels = GetDataServiceClient().GetJobsStructureToTransfer(userId, conectionString);
                if (alllevels != null && alllevels.Count() > 0)
                {
                    list = alllevels.ToList();
                }
            }
            catch (Exception)
            {
                list = new List<LaborLevel>();
            }
            return list;
        }
        /// <summary>
        /// Returns false on any failure, so a caller learns that the transfer was not saved.
        /// </summary>
        public static bool AddEmployeeTransfer(int userId, string conectionString,
            int laboraccount1, int laboraccount2, int laboraccount3, int laboraccount4, int laboraccount5, int laboraccount6, int laboraccount7,
        string transferDateTime)
        {
            try
            {
                // The service call gives back no result, so success here only means it finished
                // without throwing.
                GetDataServiceClient().AddEmployeeTransfer(userId, conectionString, laboraccount1, laboraccount2, laboraccount3, laboraccount4,
                 laboraccount5, laboraccount6, laboraccount7, transferDateTime);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        #region Request
        public static List<Request> GetUserRequests(int userId, string conectionString)
        {
            List<Request> list = new List<Request>(); ;
            try
            {
                ElysiumMobileServices client = GetDataServiceClient();
                // Requests are fetched from one month before the local now to ten days after it;
                // AddMonths clamps the day, so from the 31st into a 30-day month it lands on the
                // 30th.
                DateTime fromDate = DateTime.Now.AddMonths(-1);
                DateTime toDate = DateTime.Now.AddDays(10);
                // A null array from the service makes ToList throw, and the catch below turns that
                // into the same empty list.
                List<Request> requests = client.GetUserRequest(userId, conectionString, fromDate, toDate).ToList();
                if (requests != null && requests.Count() > 0)
                {
                    list = requests.ToList();
                }
            }
            catch (Exception)
            {
                list = new List<Request>();
            }
            return list;
        }


        /// <summary>
        /// Returns the service's own success flag; a call that throws also yields false.
        /// </summary>
        public static bool DeleteRequest(string conectionString, int requestId)
        {
            bool sucess = false;
            try
            {               
                sucess = GetDataServiceClient().DeleteRequest(conectionString, requestId);
            }
            catch (Exception)
            {
                sucess = false;
            }
            return sucess;
        }


        /// <summary>
        /// Uses the same convention as DeleteRequest: false covers both a refusal and a failed
        /// call.
        /// </summary>
        public static bool CancelRequest(int userId, string conectionString, int requestId, string reason)
        {
            bool sucess = false;
            try
            {
                sucess = GetDataServiceClient().CancelRequest(userId, conectionString, requestId, reason);
            }
            catch (Exception)
            {
                sucess = false;
            }
            return sucess;
        }



        /// <summary>
        /// The requested date travels as a DateTime here, unlike the text dates used by the punch
        /// and transfer queries; the hours are passed on unchanged.
        /// </summary>
        public static bool SaveRequest(int userId, string conectionString, int requestTypeId, DateTime dateRequested, decimal hours)
        {
            bool sucess = false;
            try
            {
                sucess = GetDataServiceClient().SaveRequest(userId, conectionString, requestTypeId, dateRequested, hours);
            }
            catch (Exception)
            {
                sucess = false;
            }
            return sucess;
        }



        public static List<RequestType> GetRequestTypesByUser(int userId, string conectionString)
        {
            List<RequestType> list = new List<RequestType>(); ;
            try
            {
                ElysiumMobileServices client = GetDataServiceClient();
                List<RequestType> requestTypes = client.GetRequestTypesByUser(userId, conectionString).ToList();
                // As in GetUserRequests, a null result makes ToList throw, so every failure ends
                // with the empty list.
                if (requestTypes != null && requestTypes.Count() > 0)
                {
                    list = requestTypes.ToList();
                }
            }
            catch (Exception)
            {
                list = new List<RequestType>();
            }
            return list;
        }
        #endregion
        #endregion
    }
}
