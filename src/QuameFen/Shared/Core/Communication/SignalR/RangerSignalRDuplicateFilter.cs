/*
 * Detects repeated SignalR message ids. It keeps a rolling history of recently seen ids in
 * ConfigurationDataModel under the key "SignalRMessageIDs". IsDuplicateMessageID loads that list
 * and either reports a hit or appends the new id, trimming the oldest entries. ForgetMessageID
 * removes an id again. Because the history lives in the configuration store and not in the
 * instance, every filter instance reads and writes the same list. Whitelisted ids skip the check
 * entirely and are never recorded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Database;

namespace QuameFen.Shared.Core.Communication.SignalR
{
    public class RangerSignalRDuplicateFilter
    {
        #region Protected Constants
        /// <summary>
        /// Cap on stored ids. With 20 ids already stored, a new distinct id first removes the
        /// oldest one, so the 21st id pushes out the first.
        /// </summary>
        protected const int HISTORY_COUNT = 20;
        #endregion

        #region Constructors
        /// <summary>
        /// A null whitelist means no id is exempt.
        /// </summary>
        public RangerSignalRDuplicateFilter(List<String> oWhitelist = null)
        {
            Logger.Trace("[RangerSignalRDuplicateFilter:RangerSignalRDuplicateFilter]");
            Whitelist = oWhitelist;
        }
        #endregion
        
        #region Protected Properties
        // Need to use a whitelist since we have Presence messages going in the past, but we don't want
        //         to throw them out because we go back to a Patrol callup from when we were at a different Lot.
        protected List<String> Whitelist { get; set; }
        #endregion
      
        #region Public Methods
        /// <summary>
        /// A null message is treated like a null id, so it yields false.
        /// </summary>
        public async Task<bool> IsDuplicateMessageID(SignalRMessage oMessage)
        {
            string sMessageID = null;
            if(oMessage != null)
            {
                sMessageID = oMessage.MessageID;
            }

            return await IsDuplicateMessageID(sMessageID);
        }

        public async Task<bool> IsDuplicateMessageID(string sMessageID)
        {
            bool bDuplicate = false;

            Logger.Trace("[RangerSignalRDuplicateFilter:IsDuplicateMessageID] sMessageID=" + sMessageID.ForceString("NULL!!"));

            // Null or empty ids are never reported as duplicates and are never stored.
            if(sMessageID != null && sMessageID.Length > 0)
            {
                if (IsWhitelisted(sMessageID) == false)
                {
                    // Resolved on each call. If it comes back null, the id is neither checked nor
                    // recorded, and the result is false.
                    ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                    if (oConfigDB != null)
                    {
                        // Load hands back an empty list when nothing is stored or the read fails.
                        // In that case every id counts as new.
                        List<string> oMessageIDs = await Load(oConfigDB);
                        if (oMessageIDs.Contains(sMessageID) == true)
                        {
                            bDuplicate = true;
                        }
                        else
                        {
                            // A loop is used, not a single removal, so a stored list longer than
                            // the cap is cut down to 19 before the add brings it back to 20.
                            while (oMessageIDs.Count >= HISTORY_COUNT)
                            {
                                Logger.Trace("[RangerSignalRDuplicateFilter:IsDuplicateMessageID] Remove Item");
                                oMessageIDs.RemoveAt(0);
                            }

                            oMessageIDs.Add(sMessageID);
                            // Writing the whole list back is what makes a later call with this id
                            // return true.
                            await Save(oConfigDB, oMessageIDs);
                        }
                    }
                }
            }

            Logger.Trace("[RangerSignalRDuplicateFilter:IsDuplicateMessageID] bDuplicate=" + bDuplicate);
            return bDuplicate; 
        }

        /// <summary>
        /// Drops an id recorded by IsDuplicateMessageID, for a message that was then not handled.
        /// </summary>
        public async Task<bool> ForgetMessageID(string sMessageID)
        {
            // True only when the id was in the stored history and the shortened list was saved.
            bool bSuccess = false;

            Logger.Trace("[RangerSignalRDuplicateFilter:ForgetMessageID] sMessageID=" + sMessageID.ForceString("NULL!!"));

            ConfigurationDataModel oConfigDB = TinyIoC.TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
            if (oConfigDB != null && sMessageID != null)
            {
                List<string> oMessageIDs = await Load(oConfigDB);
                // Removes only the first matching entry. If the id is absent, nothing is written.
                if (oMessageIDs.Remove(sMessageID) == true)
                {
                    bSuccess = await Save(oConfigDB, oMessageIDs);
                }
            }

            Logger.Trace("[RangerSignalRDuplicateFilter:ForgetMessageID] bSuccess=" + bSuccess);
            return bSuccess;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Uses List.Contains with default string equality, so matching is exact and
        /// case-sensitive.
        /// </summary>
        protected bool IsWhitelisted(string sMessageID)
        {
            bool bWhitelisted = false;

            if(Whitelist != null && sMessageID != null)
            {
                if(Whitelist.Contains(sMessageID) == true)
                {
                    bWhitelisted = true;
                }
            }

            Logger.Trace("[RangerSignalRDuplicateFilter:IsWhitelisted] bWhitelisted=" + bWhitelisted);
            return bWhitelisted;
        }

        protected async Task<List<String>> Load(ConfigurationDataModel oConfigDB)
        {
            List<string> oMessageIDs = null;

            Logger.Trace("[RangerSignalRDuplicateFilter:Load]");

            if(oConfigDB != null)
            {
                try
                {
                    // The same key is written by Save, so Load and Save must stay in step on it.
                    oMessageIDs = await oConfigDB.Get<List<string>>("SignalRMessageIDs");

                }
                catch (Exception e)
                {
                    // A read failure is logged and treated as an empty history, not rethrown.
                    Logger.Trace("[RangerSignalRDuplicateFilter:Load] EXCEPTION E=" + e.ToString());
                }
            }

            if (oMessageIDs == null)
            {
                oMessageIDs = new List<string>();
            }

            Logger.Trace("[RangerSignalRDuplicateFilter:Load] oMessageIDs=" + string.Join(", ", oMessageIDs.Select(t => t.ToString()).ToArray()));
            return oMessageIDs;
        }

        protected async Task<bool> Save(ConfigurationDataModel oConfigDB, List<String> oMessageIDs)
        {
            bool bSuccess = false;

            if(oConfigDB != null)
            {
                try
                {
                    // Replaces the whole stored list. Save returns false only when the store is
                    // null or the write throws.
                    await oConfigDB.Set<List<String>>("SignalRMessageIDs", oMessageIDs);
                    bSuccess = true;
                }
                catch (Exception e)
                {
                    Logger.Trace("[RangerSignalRDuplicateFilter:Save] EXCEPTION E=" + e.ToString());
                }
            }

            Logger.Trace("[RangerSignalRDuplicateFilter:Save] bSuccess=" + bSuccess);
            return bSuccess;
        }
        #endregion
    }
}
