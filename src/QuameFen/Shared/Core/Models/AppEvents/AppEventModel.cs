/*
 * AppEventModel stores application events locally through an AppEventDataModel and sends log
 * entries to a remote event service. Each local method resolves the data model from the TinyIoC
 * container on every call and skips its storage work if nothing is resolved. RemoteLog builds a
 * request payload and passes it to ExecuteLogRangerEvent, which calls the web service through
 * ServiceInvoker. It then reduces the typed result to a plain ExecuteResult. UnitTest uses Add and
 * GetAppEvents together and only traces what it reads back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using QuameFen.Shared.Core.Database.Common;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.EventService.LogRangerEvent;

using TinyIoC;

namespace QuameFen.Shared.Core.Models.AppEvents
{
    public class AppEventModel : RangerModel
    {
        #region Constructors
        public AppEventModel()
        {
            Logger.Trace("[AppEventModel:AppEventModel]");
        } 
        #endregion

        #region Database methods
        /// <summary>
        /// Returns false when the data model cannot be resolved; otherwise it returns whatever
        /// InsertAppEvent reports.
        /// </summary>
        public async Task<bool> Add(string sSubject, string sDescription, AppEventCategoryType eCategory, AppEventPriorityType ePriority)
        {
            Boolean bSuccess = false;

            Logger.Trace("[AppEventModel:Add]");

            AppEventDataModel oAppEventDataModel = TinyIoCContainer.Current.Resolve<AppEventDataModel>();
            if (oAppEventDataModel != null)
            {
                bSuccess = await oAppEventDataModel.InsertAppEvent(sSubject, sDescription, eCategory, ePriority);

                // Truncate runs after every insert attempt, even when the insert reported failure,
                // and its count is only traced, never returned.
                int iTruncated = await oAppEventDataModel.Truncate();

                Logger.Trace("[AppEventModel:Add] iTruncated=" + iTruncated);
            }

            Logger.Trace("[AppEventModel:Add] bSuccess=" + bSuccess);

            return bSuccess;
        }

        /// <summary>
        /// With no argument the query uses Verbose priority.
        /// </summary>
        public async Task<List<AppEvent>> GetAppEvents(AppEventPriorityType ePriority = AppEventPriorityType.Verbose)
        {
            Logger.Trace("[AppEventModel:GetAppEvents]");

            List<AppEvent> oAppEvents = null;

            AppEventDataModel oAppEventDataModel = TinyIoCContainer.Current.Resolve<AppEventDataModel>();
            // Without a resolved data model oAppEvents stays null, so callers must handle a null
            // list as well as an empty one.
            if (oAppEventDataModel != null)
                oAppEvents = await oAppEventDataModel.QueryByPriority(ePriority, true);

            // Each event is followed by ", ", so two events trace as "A, B, " with a trailing
            // separator.
            Logger.Trace("[AppEventModel:GetAppEvents] oAppEvents=" + (oAppEvents != null ? string.Concat(oAppEvents.Select(o => o.ToString() + ", ")) : "NULL!!!"));

            return oAppEvents;
        }
        
        #endregion 

        #region Remote webservice methods
        public async Task<ExecuteResult> RemoteLog(string sSummary, string sDetail)
        {
            Logger.Trace("[AppEventModel:RemoteLog]");

            LogRangerEventRequestPayload oLogRangerEventRequestPayload = new LogRangerEventRequestPayload();
            // Every remote log entry carries this same fixed event code; only the summary and
            // detail vary per call.
            oLogRangerEventRequestPayload.EventLog.Code = "PH-BL-05000";
            oLogRangerEventRequestPayload.EventLog.Summary = sSummary;
            oLogRangerEventRequestPayload.EventLog.Detail = sDetail;
            // The company ID is read from configuration as an int on each call before the request
            // is sent.
            oLogRangerEventRequestPayload.SystemInfo.CompanyID = await GetConfigurationValue<int>("CompanyID");
            ExecuteResult<LogRangerEventResponsePayload> oLogRangerEventExecuteResult = await ExecuteLogRangerEvent(oLogRangerEventRequestPayload);
            // Only Success, ErrorCode and ErrorMessage are copied, so the response payload is
            // dropped and callers see just the outcome.
            ExecuteResult oExecuteResult = new ExecuteResult { Success = oLogRangerEventExecuteResult.Success, ErrorCode = oLogRangerEventExecuteResult.ErrorCode, ErrorMessage = oLogRangerEventExecuteResult.ErrorMessage };

            Logger.Trace("[AppEventModel:RemoteLog] oExecuteResult.Success=" + oLogRangerEventExecuteResult.Success);

            return oExecuteResult;
        }

        protected async Task<ExecuteResult<LogRangerEventResponsePayload>> ExecuteLogRangerEvent(LogRangerEventRequestPayload oRequestPayload)
        {
            ExecuteResult<LogRangerEventResponsePayload> oResult = new ExecuteResult<LogRangerEventResponsePayload>();

            try
            {
                Logger.Trace("[AppEventModel:ExecuteLogRangerEvent]");

                // ServiceInvoker receives oResult and returns the result that replaces it; the
                // callback is where Success is set true, so a call that never reaches the callback
                // leaves Success unset by this code.
                oResult = await new ServiceInvoker().InvokeWebServiceMethod<LogRangerEventRequest, LogRangerEventRequestPayload, LogRangerEventResponse, LogRangerEventResponsePayload, LogRangerEventService, LogRangerEventResponsePayload>
        (oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    Logger.Trace("[AppEventModel:ExecuteLogRangerEvent:Success] Success");
                    Logger.Trace("[AppEventModel:ExecuteLogRangerEvent:Success] oResponsePayload=" + oResponsePayload.ForceString());
                    oExecuteResult.Success = true;
                });

                Logger.Trace("[AppEventModel:ExecuteLogRangerEvent] Invoke complete");
            } catch (Exception E) {
                Logger.Trace("[AppEventModel:ExecuteLogRangerEvent] EXEPTION E=" + E.ToString());
            }

            Logger.Trace("[AppEventModel:ExecuteLogRangerEvent] oResult=" + oResult);

            return oResult;
        }
        #endregion

        #region Unit test
        /// <summary>
        /// Adds ten General, Informative events one after another. Each Add also runs Truncate. It
        /// then reads them back at the default Verbose priority, with no assertions, only a trace.
        /// </summary>
        public async Task UnitTest()
        {
            await this.Add("One", "One Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Two", "Two Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Three", "Three Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Four", "Four Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Five", "Five Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Six", "Six Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Seven", "Seven Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Eight", "Eight Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Nine", "Nine Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);
            await this.Add("Ten", "Ten Desc", AppEventCategoryType.General, AppEventPriorityType.Informative);

            List<AppEvent> oEvents = await this.GetAppEvents();

            Logger.Trace("[AppEventModel:UnitTest] oAppEvents=" + (oEvents != null ? string.Concat(oEvents.Select(o => o.ToString() + ", ")) : "NULL!!!"));
        } 
        #endregion
    }
}
