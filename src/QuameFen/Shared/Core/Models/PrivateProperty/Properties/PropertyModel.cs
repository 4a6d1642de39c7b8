/*
 * Downloads a company's properties and lots from a web service, stores them through
 * PropertyDataModel, and reads them back for callers. ListLotsAndPropertiesByCompany takes the
 * company ID from configuration and sends it in the request. Its callback passes both response
 * lists, each with its own converter method, to PropertyDataModel.Populate, and the outcome of
 * that storage step becomes the result's Success flag. Each of the other methods resolves the same
 * PropertyDataModel from the TinyIoC container at call time and leaves its result null or false
 * when that resolve yields null. SessionClosed calls Destroy on that data model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Client;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Geolocation;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany;
using TinyIoC;

namespace QuameFen.Shared.Core.Models.PrivateProperty.Properties
{
    /// <summary>
    /// Has no fields, so calls share no state in this class; they share only the PropertyDataModel
    /// instance that TinyIoCContainer.Current hands back.
    /// </summary>
    public class PropertyModel : RangerModel
    {
        public async Task<ExecuteResult<ListLotsAndPropertiesByCompanyResponsePayload>> ListLotsAndPropertiesByCompany()
        {
            // Created before the try so it can be returned even when an exception is thrown. The
            // same object goes into the invoker, which passes it to the callback as
            // oExecuteResult.
            ExecuteResult<ListLotsAndPropertiesByCompanyResponsePayload> oResult = new ExecuteResult<ListLotsAndPropertiesByCompanyResponsePayload>();

            try
            {
                Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany]");

                ConfigurationDataModel oCDM = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();

                // The session ID is read here only for the trace below, and that trace writes only
                // whether it is non-zero.
                long lSessionID = await oCDM.Get<long>("SessionID");
                long lCompanyID = await oCDM.Get<long>("CompanyID");

                Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] lSessionID=" + (lSessionID != 0 ? "(set)" : "0"));
                Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] lCompanyID=" + lCompanyID);

                var oRequestPayload = new ListLotsAndPropertiesByCompanyRequestPayload();
                // The company ID is the only value the request payload carries.
                oRequestPayload.id = lCompanyID;

                // The invoker receives the payload, the result object and a callback that is given
                // the response payload; its return value replaces oResult.
                ServiceInvoker oServiceInvoker = new ServiceInvoker();

                /* Invoke the web service method */

                oResult = await oServiceInvoker.InvokeWebServiceMethod<
                    ListLotsAndPropertiesByCompanyRequest, ListLotsAndPropertiesByCompanyRequestPayload,
                    ListLotsAndPropertiesByCompanyResponse, ListLotsAndPropertiesByCompanyResponsePayload,
                    ListLotsAndPropertiesByCompanyService, ListLotsAndPropertiesByCompanyResponsePayload>
                    (oRequestPayload, oResult, async delegate(ListLotsAndPropertiesByCompanyResponsePayload oResponsePayload, ExecuteResult<ListLotsAndPropertiesByCompanyResponsePayload> oExecuteResult)
                    {
                        Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");
                        Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");
                        Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!! !!!");

                        Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] Successful");
                        Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] oResponsePayload=" + oResponsePayload);

                        // Resolved inside the callback, so storing uses whichever data model the
                        // container holds when the response arrives.
                        PropertyDataModel oDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();

                        // When the data model cannot be resolved, the callback leaves Success as
                        // the invoker set it.
                        if (oDM != null)
                        {
                            // Properties and lots are stored in a single Populate call, each list
                            // paired with the method that maps one server object to one local row.
                            bool bSuccess = await oDM.Populate<PropertyDataObject, LotDataObject>(
                                oResponsePayload.Properties,
                                PropertyConverterForBulkInsert,
                                oResponsePayload.Lots,
                                LotConverterForBulkInsert
                            );

                            // Success tracks the storage step, so a response that arrived but
                            // could not be stored is reported as a failure.
                            oExecuteResult.Success = bSuccess;
                        }
                    }
                );

                Logger.Trace("[PatrolModel:ListLotsAndPropertiesByCompany] Invoke complete");
            }
            catch (Exception e)
            {
                // The exception is logged and swallowed; the caller gets oResult as it stood when
                // the throw happened, which is the initial object if the invoker never returned.
                Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] EXEPTION E=" + e.ToString());
            }

            Logger.Trace("[PropertyModel:ListLotsAndPropertiesByCompany] oResult=" + oResult);

            return oResult;
        }

        public async Task<List<Property>> GetProperties()
        {
            Logger.Trace("[PropertyModel:GetProperties]");

            // Stays null when the data model cannot be resolved, and callers must handle that.
            List<Property> oProperties = null;

            PropertyDataModel oDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();

            if (oDM != null)
            {
                oProperties = await oDM.QueryProperties();
            }

            // The items' ToString outputs are joined with no separator.
            Logger.Trace("[PropertyModel:GetProperties] oProperties=" + 
                (oProperties != null ? string.Concat(oProperties.Select(delegate(Property o) { return o.ToString(); })) : "NULL!!!"));

            return oProperties;
        }

        public async Task<List<Lot>> GetLots()
        {
            Logger.Trace("[PropertyModel:GetLots]");

            // Stays null when the data model cannot be resolved.
            List<Lot> oLots = null;

            PropertyDataModel oDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();

            if (oDM != null)
            {
                oLots = await oDM.QueryLots();
            }

            // As in GetProperties, the items' ToString outputs are joined with no separator.
            Logger.Trace("[PropertyModel:GetLots] oLots=" +
                (oLots != null ? string.Concat(oLots.Select(delegate(Lot o) { return o.ToString(); })) : "NULL!!!"));

            return oLots;
        }

        public async Task<Lot> GetLot()
        {
            Logger.Trace("[PropertyModel:GetLot]");

            /* NOTE:  This returns the Lot associated with the configuration value "PPCompanyLotID" */

            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            // The configured value is passed straight to the overload, which looks the lot up by
            // company lot ID, not by LotID.
            Lot oLot = await GetLot(lCompanyLotID);

            return oLot;
        }

        public async Task<Lot> GetLot(long lCompanyLotID)
        {
            // Returned as null when the data model cannot be resolved.
            Lot oResult = null;

            Logger.Trace("[PropertyModel:GetLot] lCompanyLotID=" + lCompanyLotID);

            PropertyDataModel oDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();

            if (oDM != null)
            {
                oResult = await oDM.QueryLot(lCompanyLotID);
            }

            // ForceString is used here because oResult may be null.
            Logger.Trace("[PropertyModel:GetLot] oResult=" + StringUtilities.ForceString(oResult));

            return oResult;
        }

        /// <summary>
        /// Passed to Populate as a delegate and called once for each property in the response. It
        /// renames server fields to local ones and copies only the first physical address line.
        /// </summary>
        protected Property PropertyConverterForBulkInsert(PropertyDataObject oPropertyDataObject)
        {
            Logger.Trace("[PropertyModel:PropertyConverterForBulkInsert]");

            return new Property()
            {
                PropertyID = oPropertyDataObject.propertyID,
                Name = oPropertyDataObject.propertyName,
                PhysicalAddressLine1 = oPropertyDataObject.physicalAddress1,
                PhysicalCity = oPropertyDataObject.physicalCity,
                PhysicalState = oPropertyDataObject.physicalState,
                PhysicalZip = oPropertyDataObject.physicalZip,
                PhysicalLatitude = DegreesConverter.FromOTALatitude(oPropertyDataObject.physicalLatitude),
                PhysicalLongitude = DegreesConverter.FromOTALongitude(oPropertyDataObject.physicalLongitude),
                BusinessUnitID = oPropertyDataObject.businessUnitID,
                BusinessUnitName = oPropertyDataObject.businessUnitName,
                CorporationID = oPropertyDataObject.corporationID,
                CorporationName = oPropertyDataObject.corporationName
            };
        }

        /// <summary>
        /// Passed to Populate for each lot in the response. It copies fields one for one, except
        /// AccountID, which is run through ForceString, and the coordinates, which are converted as
        /// in the property converter.
        /// </summary>
        protected Lot LotConverterForBulkInsert(LotDataObject oLotDataObject)
        {
            Logger.Trace("[PropertyModel:LotConverterForBulkInsert]");

            return new Lot()
            {
                LotID = oLotDataObject.id,
                CompanyLotID = oLotDataObject.companyLotID,
                CompanyID = oLotDataObject.companyID,
                PropertyID = oLotDataObject.propertyID,
                Priority = oLotDataObject.priority,
                Name = oLotDataObject.name,
                AccountID = StringUtilities.ForceString(oLotDataObject.acctID),
                PatrolFlag = oLotDataObject.patrolFlag,
                PatrolPriority = oLotDataObject.patrolPriority,
                Zone = oLotDataObject.zone,
                TemporaryHoldFlag = oLotDataObject.temporaryHoldFlag,
                TemporaryHoldStartDate = oLotDataObject.temporaryHoldStartDate,
                TemporaryHoldEndDate = oLotDataObject.temporaryHoldEndDate,
                ParkingGarageFlag = oLotDataObject.parkingGarageFlag,
                ParkingGarageHeightFeet = oLotDataObject.parkingGarageHeightFeet,
                ParkingGarageHeightInches = oLotDataObject.parkingGarageHeightInches,
                PermitsRequiredFlag = oLotDataObject.permitsRequiredFlag,
                LotSecurityFlag = oLotDataObject.lotSecurityFlag,
                CamerasFlag = oLotDataObject.camerasFlag,
                GuardedFlag = oLotDataObject.guardedFlag,
                GatedFlag = oLotDataObject.gatedFlag,
                OtherSecurityFlag = oLotDataObject.otherSecurityFlag,
                TruckEntryPreferredStreet = oLotDataObject.truckEntryPreferredStreet,
                CustomerPickupPreferredLot = oLotDataObject.customerPickupPreferredLot,
                PoliceJurisdiction = oLotDataObject.policeJurisdiction,
                PoliceJurisdictionPhone = oLotDataObject.policeJurisdictionPhone,
                NumberedSpacesFlag = oLotDataObject.numberedSpacesFlag,
                NumberOfSpaces = oLotDataObject.numberOfSpaces,
                NumberOfVehicles = oLotDataObject.numberOfVehicles,
                Notes = oLotDataObject.notes,
                MappingAvailableFlag = oLotDataObject.mappingAvailableFlag,
                ScheduleDaysOfWeek = oLotDataObject.scheduleDaysOfWeek,
                SchedulePeriod = oLotDataObject.schedulePeriod,
                PhysicalAddress = oLotDataObject.physicalAddress,
                PhysicalAddress1 = oLotDataObject.physicalAddress1,
                PhysicalCity = oLotDataObject.physicalCity,
                PhysicalState = oLotDataObject.physicalState,
                PhysicalZip = oLotDataObject.physicalZip,
                PhysicalPhone = oLotDataObject.physicalPhone,
                PhysicalLatitude = DegreesConverter.FromOTALatitude(oLotDataObject.physicalLatitude),
                PhysicalLongitude = DegreesConverter.FromOTALongitude(oLotDataObject.physicalLongitude),
                CorporateApprovalFlag = oLotDataObject.corporateApprovalFlag,
                BusinessUnitApprovalFlag = oLotDataObject.businessUnitApprovalFlag,
                PropertyApprovalFlag = oLotDataObject.propertyApprovalFlag,
                PropertyName = oLotDataObject.propertyName,
                BusinessUnitID = oLotDataObject.businessUnitID,
                BusinessUnitName = oLotDataObject.businessUnitName,
                CorporationID = oLotDataObject.corporationID,
                CorporationName = oLotDataObject.corporationName
            };
        }

        /// <summary>
        /// Diagnostic method that writes every stored property, lot and space to the trace log.
        /// </summary>
        public async Task<bool> DumpAll()
        {
            PropertyDataModel oDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();

            if (oDM != null)
            {
                List<Property> oProperties = await oDM.QueryProperties();

                Logger.Trace("[PropertyModel:DumpAll] oProperties=" + 
                    (oProperties != null ? string.Concat(oProperties.Select(delegate(Property o) { return o.ToString(); })) : "NULL!!!"));

                List<Lot> oLots = await oDM.QueryLots();

                Logger.Trace("[PropertyModel:DumpAll] oLots=" + 
                    (oLots != null ? string.Concat(oLots.Select(delegate(Lot o) { return o.ToString(); })) : "NULL!!!"));

                // Spaces are read here even though ListLotsAndPropertiesByCompany stores only
                // properties and lots.
                List<Space> oSpaces = await oDM.QuerySpaces();

                Logger.Trace("[PropertyModel:DumpAll] oSpaces=" + 
                    (oSpaces != null ? string.Concat(oSpaces.Select(delegate(Space o) { return o.ToString(); })) : "NULL!!!"));
            }

            // Returns true in every case, including when the data model cannot be resolved.
            return true;
        }

        public async Task<bool> SessionClosed()
        {
            // Stays false when the data model cannot be resolved. Otherwise the method returns
            // what Destroy reports.
            bool bSuccess = false;

            Logger.Trace("[PropertyModel:SessionClosed]");

            PropertyDataModel oDM = TinyIoCContainer.Current.Resolve<PropertyDataModel>();

            if (oDM != null)
            {
                // Destroy is called on the same container-resolved instance the read methods
                // query.
                bSuccess = await oDM.Destroy();
            }

            Logger.Trace("[PropertyModel:SessionClosed] bSuccess=" + bSuccess);

            return bSuccess;
        }
    }
}
