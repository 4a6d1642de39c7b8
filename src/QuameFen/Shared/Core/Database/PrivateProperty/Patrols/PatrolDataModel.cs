/*
 * Keeps a local SQLite table of Patrol records and gives callers create, seed, insert, update,
 * status change, delete, query and count operations on it. Every operation picks rows by a
 * predicate on PatrolJobID or CompanyLotID and hands the real database work to the inherited
 * RangerDataModel helpers. Overloads that take a Patrol object only pull out its key and call the
 * overload that takes a long. Failures come back as false, null or an empty list, and no exception
 * leaves this class. Each step is written to the trace log.
 */
using SQLite;

using QuameFen.Shared.Core.Database.Common;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace QuameFen.Shared.Core.Database.PrivateProperty.Patrols
    {
    /// <summary>
    /// Data model tied to the Patrol table, which the overrides below create and drop. It keeps no
    /// state of its own, so each call works through the inherited helpers alone.
    /// </summary>
    public class PatrolDataModel
        : RangerDataModel
        {
        public  PatrolDataModel()
            {
            Logger.Trace("[PatrolDataModel:PatrolDataModel]");
            }
        /// <summary>
        /// Creates the table from the Patrol type's mapping. CreateFlags.None keeps the default
        /// mapping with no extra flags.
        /// </summary>
        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
            {
            Logger.Trace("[PatrolDataModel:CreateTables]");

            return await oConn.CreateTablesAsync(CreateFlags.None, typeof(Patrol));
            }
        /// <summary>
        /// Drops the Patrol table and returns the integer that DropTableAsync gives back. Nothing
        /// runs between the two trace lines, so both log the same value.
        /// </summary>
        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
            {
            Logger.Trace("[PatrolDataModel:DropTables]");

            var iResult1 = await oConn.DropTableAsync<Patrol>();
            Logger.Trace("[PatrolDataModel:DropTables] iResult1=" + iResult1);

            Logger.Trace("[PatrolDataModel:DropTables] FINAL iResult1=" + iResult1);
            return iResult1;
            }

        /// <summary>
        /// Builds six sample patrols and sends them through the list overload, so the result is
        /// true only when the insert count reaches six. Job IDs 1 to 4 use LotID 1 and job IDs 5
        /// and 6 use LotID 2.
        /// </summary>
        public async Task<bool> Populate()
            {
            Logger.Trace("[PatrolDataModel:Populate:1]");

            List<Patrol> oPatrols = new List<Patrol>();
            oPatrols.Add(new Patrol { PatrolJobID = 1, LotID = 1, LotName = "Oak Court Residences" } );
            oPatrols.Add(new Patrol { PatrolJobID = 2, LotID = 1, LotName = "Harbor View Towers" } );
            oPatrols.Add(new Patrol { PatrolJobID = 3, LotID = 1, LotName = "Lakeside Commons" } );
            oPatrols.Add(new Patrol { PatrolJobID = 4, LotID = 1, LotName = "Cedar Grove Lofts" } );
            oPatrols.Add(new Patrol { PatrolJobID = 5, LotID = 2, LotName = "Maple Terrace Flats" } );
            // This lot name also appears for job 2 under LotID 1. A lot name alone therefore does
            // not identify one lot.
            oPatrols.Add(new Patrol { PatrolJobID = 6, LotID = 2, LotName = "Harbor View Towers" } );

            bool bResult = await this.Populate(oPatrols);
            return bResult;
            }
        /// <summary>
        /// Bulk-inserts the given patrols and reports whether the count the base class returned
        /// matches the list size. The list is handed to BulkInsert as a whole, with no per-item
        /// check for null entries.
        /// </summary>
        public async Task<bool> Populate(List<Patrol> oPatrols)
            {
            bool bResult = false;
            int iInserted = 0;
            int iExpected = 0;
            
            Logger.Trace("[PatrolDataModel:Populate:2]");

            // A null list leaves iExpected and iInserted both at 0. The comparison below then
            // returns true even though nothing was written.
            if (oPatrols != null)
                {
                iExpected = oPatrols.Count;
                
                // Any exception from BulkInsert is logged and swallowed. iInserted then stays 0,
                // so the result is false for a non-empty list.
                try
                    {
                    iInserted += await this.BulkInsert(oPatrols);
                    }
                catch (Exception E1)
                    {
                    Logger.Trace("[PatrolDataModel:Populate] EXCEPTION E1=" + E1);
                    }
                }

            // For example, six patrols with six rows reported inserted gives true, while five
            // reported gives false. An empty list gives 0 == 0, which is true.
            bResult = (iInserted == iExpected);

            Logger.Trace("[PatrolDataModel:Populate] iInserted=" + iInserted);
            Logger.Trace("[PatrolDataModel:Populate] iExpected=" + iExpected);
            Logger.Trace("[PatrolDataModel:Populate] bSuccess=" + bResult);

            return bResult;
            }
        /// <summary>
        /// Inserts one patrol. A null argument returns false without touching the database.
        /// </summary>
        public async Task<bool> InsertPatrol(Patrol oPatrol)
            {
            bool bResult = false;
            Logger.Trace("[PatrolDataModel:InsertPatrol]");

            if (oPatrol != null)
                {
                // The predicate on PatrolJobID goes to the base Insert together with the record,
                // and the boolean that Insert returns is passed straight back.
                bResult = await this.Insert(oPatrol, t => t.PatrolJobID == oPatrol.PatrolJobID);
                }

            Logger.Trace("[PatrolDataModel:InsertPatrol] bSuccess=" + bResult);
            return bResult;
            }
        /// <summary>
        /// Overwrites a stored patrol with the values from the given object, matching on
        /// PatrolJobID. A null argument returns false.
        /// </summary>
        public async Task<bool> UpdatePatrol(Patrol oPatrol)
            {
            bool bResult = false;
            Logger.Trace("[PatrolDataModel:UpdatePatrol]");

            if (oPatrol != null)
                {
                Logger.Trace("[PatrolDataModel:UpdatePatrol] oPatrol.PatrolJobID=" + oPatrol.PatrolJobID);
                // The match uses only PatrolJobID, and the key itself is never reassigned. The
                // action copies the listed fields onto the record that the base Update supplies.
                // Status and StatusTime are not in this list; they are changed only through
                // UpdatePatrolStatus.
                bResult = await this.Update<Patrol>(t => t.PatrolJobID == oPatrol.PatrolJobID,
                                            oPatrolRecord =>
                                                {
                                                    oPatrolRecord.LotName = oPatrol.LotName;
                                                    oPatrolRecord.PropertyName = oPatrol.PropertyName;
                                                    oPatrolRecord.JobDescription = oPatrol.JobDescription;
                                                    oPatrolRecord.Notes = oPatrol.Notes;
                                                    oPatrolRecord.AccountCode = oPatrol.AccountCode;
                                                    oPatrolRecord.AccountName = oPatrol.AccountName;
                                                    oPatrolRecord.AcctID = oPatrol.AcctID;
                                                    oPatrolRecord.AssignedSessionID = oPatrol.AssignedSessionID;
                                                    oPatrolRecord.AssignedUsername = oPatrol.AssignedUsername;
                                                    oPatrolRecord.AssignmentStatus = oPatrol.AssignmentStatus;
                                                    oPatrolRecord.CompanyID = oPatrol.CompanyID;
                                                    oPatrolRecord.CompanyLotID = oPatrol.CompanyLotID;
                                                    oPatrolRecord.CreateTime = oPatrol.CreateTime;
                                                    oPatrolRecord.CustomerPickupPreferredLot = oPatrol.CustomerPickupPreferredLot;
                                                    oPatrolRecord.IsDeleted = oPatrol.IsDeleted;
                                                    oPatrolRecord.JobDescription = oPatrol.JobDescription;
                                                    oPatrolRecord.LotID = oPatrol.LotID;
                                                    oPatrolRecord.LotName = oPatrol.LotName;
                                                    oPatrolRecord.LotNotes = oPatrol.LotNotes;
                                                    oPatrolRecord.LotSecurityFlag = oPatrol.LotSecurityFlag;
                                                    oPatrolRecord.MappingAvailableFlag = oPatrol.MappingAvailableFlag;
                                                    oPatrolRecord.Notes = oPatrol.Notes;
                                                    oPatrolRecord.NumberedSpacesFlag = oPatrol.NumberedSpacesFlag;
                                                    oPatrolRecord.NumberOfSpaces = oPatrol.NumberOfSpaces;
                                                    oPatrolRecord.NumberOfVehicles = oPatrol.NumberOfVehicles;
                                                    oPatrolRecord.ParkingGarageFlag = oPatrol.ParkingGarageFlag;
                                                    oPatrolRecord.ParkingGarageHeightFeet = oPatrol.ParkingGarageHeightFeet;
                                                    oPatrolRecord.ParkingGarageHeightInches = oPatrol.ParkingGarageHeightInches;
                                                    oPatrolRecord.PatrolFlag = oPatrol.PatrolFlag;
                                                    oPatrolRecord.PatrolPriority = oPatrol.PatrolPriority;
                                                    oPatrolRecord.PermitsRequiredFlag = oPatrol.PermitsRequiredFlag;
                                                    oPatrolRecord.PhysicalAddress = oPatrol.PhysicalAddress;
                                                    oPatrolRecord.PhysicalAddress1 = oPatrol.PhysicalAddress1;
                                                    oPatrolRecord.PhysicalCity = oPatrol.PhysicalCity;
                                                    oPatrolRecord.PhysicalLatitude = oPatrol.PhysicalLatitude;
                                                    oPatrolRecord.PhysicalLongitude = oPatrol.PhysicalLongitude;
                                                    oPatrolRecord.PhysicalPhone = oPatrol.PhysicalPhone;
                                                    oPatrolRecord.PhysicalState = oPatrol.PhysicalState;
                                                    oPatrolRecord.PhysicalZip = oPatrol.PhysicalZip;
                                                    oPatrolRecord.PoliceJurisdiction = oPatrol.PoliceJurisdiction;
                                                    oPatrolRecord.PoliceJurisdictionPhone = oPatrol.PoliceJurisdictionPhone;
                                                    oPatrolRecord.PropertyName = oPatrol.PropertyName;
                                                    oPatrolRecord.Reason = oPatrol.Reason;
                                                    oPatrolRecord.ReceivedDate = oPatrol.ReceivedDate;
                                                    oPatrolRecord.ScheduledDate = oPatrol.ScheduledDate;
                                                    oPatrolRecord.TruckEntryPreferredStreet = oPatrol.TruckEntryPreferredStreet;
                                                    oPatrolRecord.Username = oPatrol.Username;
                                                    oPatrolRecord.Zone = oPatrol.Zone;
                                                } );
                }

            Logger.Trace("[PatrolDataModel:UpdatePatrol] bSuccess=" + bResult);
            return bResult;
            }
        /// <summary>
        /// Convenience overload that passes the patrol's PatrolJobID to the ID-based overload. A
        /// null patrol returns false.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(Patrol oPatrol, string sNewStatus, DateTime dNewStatusTime)
            {
            bool bResult = false;
            Logger.Trace("[PatrolDataModel:UpdatePatrolStatus:2] ");

            if (oPatrol != null)
                {
                bResult = await this.UpdatePatrolStatus(oPatrol.PatrolJobID, sNewStatus, dNewStatusTime);
                }

            return bResult;
            }
        /// <summary>
        /// Sets only Status and StatusTime on the rows matching lPatrolJob and leaves every other
        /// field untouched. There is no null check on the status argument here.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(long lPatrolJob, string sNewStatus, DateTime dNewStatusTime)
            {
            bool bResult = false;
            Logger.Trace("[PatrolDataModel:UpdatePatrolStatus] lPatrolJob=" + lPatrolJob);
            // ForceString is an extension method, so this call is made even when sNewStatus is
            // null. The "NULL!!" argument is used only for this log line.
            Logger.Trace("[PatrolDataModel:UpdatePatrolStatus] sStatus=" + sNewStatus.ForceString("NULL!!"));

            bResult = await this.Update<Patrol>(m => m.PatrolJobID == lPatrolJob,
                                        oPatrolRecord =>
                                            {
                                                // The stored status comes from ForceString with no
                                                // argument, unlike the logged value just above.
                                                oPatrolRecord.Status = sNewStatus.ForceString();
                                                oPatrolRecord.StatusTime = dNewStatusTime;
                                            } );
            return bResult;
            }

        /// <summary>
        /// Deletes by the patrol's PatrolJobID. A null patrol returns false without calling the
        /// database.
        /// </summary>
        public async Task<bool> DeletePatrol(Patrol oPatrol)
            {
            bool bResult = false;
            if (oPatrol != null)
                {
                bResult = await this.DeletePatrol(oPatrol.PatrolJobID);
                }

            return bResult;
            }
        public async Task<bool> DeletePatrol(long lPatrolJobID)
            {
            bool bResult = false;

            // Deletes through the base Delete with a PatrolJobID predicate and passes its boolean
            // result straight back.
            bResult = await this.Delete<Patrol>(d => d.PatrolJobID == lPatrolJobID);

            return bResult;
            }

        /// <summary>
        /// Returns every stored patrol, ordered by ReceivedDate.
        /// </summary>
        public async Task<List<Patrol>> QueryAllPatrols()
            {
            List<Patrol> oResult;
            Logger.Trace("[PatrolDataModel:QueryAllPatrols]");

            // A null filter is passed, so no row condition comes from this method. The selector
            // chooses ReceivedDate as the sort key, and the true flag is passed on to the base
            // Query unchanged.
            oResult = await this.Query<Patrol, DateTime>(null, s => s.ReceivedDate, true);
            // A null query result is replaced with an empty list. Callers of this method therefore
            // never receive null and can read Count directly.
            if (oResult != null)
                {
                Logger.Trace("[PatrolDataModel:QueryAllPatrols] oQueryResult.Count=" + oResult.Count);
                }
            else
                {
                Logger.Trace("[PatrolDataModel:QueryAllPatrols] Not Found");

                oResult = new List<Patrol>();
                }

            Logger.Trace("[PatrolDataModel:QueryAllPatrols] Complete");
            return oResult;
            }

        /// <summary>
        /// Same query and null handling as QueryAllPatrols, but limited to rows whose CompanyLotID
        /// equals lCompanyLotID. The result is still ordered by ReceivedDate.
        /// </summary>
        public async Task<List<Patrol>> QueryByCompanyLotID(long lCompanyLotID)
            {
            List<Patrol> oResult;
            Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] lCompanyLotID=" + lCompanyLotID);

            oResult = await this.Query<Patrol, DateTime>(f => f.CompanyLotID == lCompanyLotID, s => s.ReceivedDate, true);
            if (oResult != null)
                {
                Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] oQueryResult.Count=" + oResult.Count);
                }
            else
                {
                Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] Not Found");

                oResult = new List<Patrol>();
                }

            Logger.Trace("[PatrolDataModel:QueryByCompanyLotID] Complete");
            return oResult;
            }

        public async Task<Patrol> QueryByPatrolID(long lPatrolJobID)
            {
            Patrol oPatrol;
            Logger.Trace("[PatrolDataModel:QueryByPatrolID] lPatrolJobID=" + lPatrolJobID);

            // Returns the first record matching the ID from QueryFirst. Unlike the list queries, a
            // miss is not replaced, so callers get null and must check for it.
            oPatrol = await this.QueryFirst<Patrol>(f => f.PatrolJobID == lPatrolJobID);
            if (oPatrol != null)
                {
                Logger.Trace("[PatrolDataModel:QueryByPatrolID] Found");
                }
            else
                {
                Logger.Trace("[PatrolDataModel:QueryByPatrolID] Not Found");
                }

            Logger.Trace("[PatrolDataModel:QueryByPatrolID] Complete");
            return oPatrol;
            }

        /// <summary>
        /// Counts the rows with this PatrolJobID and returns true when there is at least one. No
        /// assignment field such as AssignmentStatus or AssignedUsername is read.
        /// </summary>
        public async Task<bool> QueryIsPatrolAssigned(long lPatrolJobID)
            {
            bool bAssigned = false;
            int iCount;
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssigned] lPatrolJobID=" + lPatrolJobID);

            iCount = await this.QueryCount<Patrol>(f => f.PatrolJobID == lPatrolJobID);
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssigned] iCount=" + iCount);

            // A count of 0 gives false. A count of 1 or more, duplicates included, gives true.
            bAssigned = (iCount > 0);
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssigned] bAssigned=" + bAssigned);

            return bAssigned;
            }

        /// <summary>
        /// Same count rule applied to CompanyLotID. The result is true when any stored patrol row
        /// has the given company lot ID.
        /// </summary>
        public async Task<bool> QueryIsPatrolAssignedByCompanyLotID(long lCompanyLotID)
            {
            bool bAssigned = false;
            int iCount;
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssignedByCompanyLotID] lCompanyLotID=" + lCompanyLotID);

            iCount = await this.QueryCount<Patrol>(f => f.CompanyLotID == lCompanyLotID);
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssignedByCompanyLotID] iCount=" + iCount);

            bAssigned = (iCount > 0);
            Logger.Trace("[PatrolDataModel:QueryIsPatrolAssignedByCompanyLotID] bAssigned=" + bAssigned);

            return bAssigned;
            }
        /// <summary>
        /// Passes a PatrolJobID predicate to the inherited generic UpdateLastAlertDateTime and
        /// returns its boolean result. Which field is written and what value it gets is decided
        /// entirely by that base method.
        /// </summary>
        public async Task<bool> UpdateLastAlertDateTime(long lPatrolJobId)
            {
            bool bResult = false;
            Logger.Trace("[PatrolDataModel:UpdateLastAlertDateTime] lPatrolJobId=" + lPatrolJobId);

            bResult = await this.UpdateLastAlertDateTime<Patrol>(s => s.PatrolJobID == lPatrolJobId);

            return bResult;
            }
        }
    }
