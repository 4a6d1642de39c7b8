/*
 * Shape of the listLotsAndPropertiesByCompany reply: a list of lots and a list of properties.
 * LotDataObject carries address, coordinates, patrol, hold, garage, security, schedule and
 * approval fields for one lot, plus the property, business unit and corporation it sits under.
 * PropertyDataObject repeats the address and ownership fields for one property. Neither list is
 * initialized, so an absent list stays null. Property names are lower camel case, and __type is an
 * ordinary string field.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;

using BririDex.Shared.Core.WebServices;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.PrivateProperty.LotService.ListLotsAndPropertiesByCompany
{
    public class ListLotsAndPropertiesByCompanyResponsePayload : RangerResponsePayload
    {
        // ctor()
        public ListLotsAndPropertiesByCompanyResponsePayload()
        {
            Logger.Trace("[ListLotsAndPropertiesByCompanyResponsePayload:ListLotsAndPropertiesByCompanyResponsePayload]");
        }

        // properties
        public List<LotDataObject> Lots { get; set; }
        public List<PropertyDataObject> Properties { get; set; }

    } // ListLotsAndPropertiesByCompanyResponsePayload

    // class LotDataObject
    public class LotDataObject : BririDex.Shared.Core.WebServices.BaseJsonObject
    {
        // ctor()
        public LotDataObject()
        {
        }

        // properties
        public string __type { get; set; }
        public long id { get; set; }
        public long companyID { get; set; }
        public long companyLotID { get; set; }
        public int priority { get; set; }
        public string name { get; set; }
        public string physicalAddress { get; set; }
        public string physicalAddress1 { get; set; }
        public string physicalCity { get; set; }
        public string physicalState { get; set; }
        public string physicalZip { get; set; }
        public string physicalPhone { get; set; }
        /// <summary>
        /// Coordinates arrive as strings, so they must be parsed before any numeric use. An empty
        /// or malformed value fails that parse.
        /// </summary>
        public string physicalLatitude { get; set; }
        public string physicalLongitude { get; set; }
        public int acctID { get; set; }
        public bool patrolFlag { get; set; }
        public int patrolPriority { get; set; }
        public string zone { get; set; }
        public bool temporaryHoldFlag { get; set; }
        /// <summary>
        /// Nullable, so a lot without a hold can leave both dates null. Nothing here ties them to
        /// temporaryHoldFlag.
        /// </summary>
        public DateTime? temporaryHoldStartDate { get; set; }
        public DateTime? temporaryHoldEndDate { get; set; }
        public bool parkingGarageFlag { get; set; }
        /// <summary>
        /// Clearance is split into feet and inches, each nullable. For example, 7 ft 6 in is stored
        /// as 7 and 6, which is 7*12+6 = 90 inches in total.
        /// </summary>
        public int? parkingGarageHeightFeet { get; set; }
        public int? parkingGarageHeightInches { get; set; }
        public bool permitsRequiredFlag { get; set; }
        public bool lotSecurityFlag { get; set; }
        public bool camerasFlag { get; set; }
        public bool guardedFlag { get; set; }
        public bool gatedFlag { get; set; }
        public bool otherSecurityFlag { get; set; }
        public string truckEntryPreferredStreet { get; set; }
        public string customerPickupPreferredLot { get; set; }
        public string policeJurisdiction { get; set; }
        public string policeJurisdictionPhone { get; set; }
        public bool numberedSpacesFlag { get; set; }
        /// <summary>
        /// Space and vehicle counts are strings, not numbers, so they need parsing before
        /// comparison or math.
        /// </summary>
        public string numberOfSpaces { get; set; }
        public string numberOfVehicles { get; set; }
        public string notes { get; set; }
        public bool mappingAvailableFlag { get; set; }
        /// <summary>
        /// Free-form strings with no format check here.
        /// </summary>
        public string scheduleDaysOfWeek { get; set; }
        public string schedulePeriod { get; set; }
        public bool corporateApprovalFlag { get; set; }
        public bool businessUnitApprovalFlag { get; set; }
        public bool propertyApprovalFlag { get; set; }
        /// <summary>
        /// The property, business unit and corporation ids are int, while id, companyID and
        /// companyLotID are long.
        /// </summary>
        public int propertyID { get; set; }
        public string propertyName { get; set; }
        public int businessUnitID { get; set; }
        public string businessUnitName { get; set; }
        public int corporationID { get; set; }
        public string corporationName { get; set; }
    }

    // class PropertyDataObject
    public class PropertyDataObject : BririDex.Shared.Core.WebServices.BaseJsonObject
    {
        // ctor()
        public PropertyDataObject()
        {
        }

        // properties
        public string __type { get; set; }
        /// <summary>
        /// Typed object here, unlike long in LotDataObject, so it holds whatever JSON value arrives
        /// (a number, a string or null) and needs a type check before use.
        /// </summary>
        public object companyID { get; set; }
        public string physicalAddress { get; set; }
        public string physicalAddress1 { get; set; }
        public string physicalCity { get; set; }
        public string physicalState { get; set; }
        public string physicalZip { get; set; }
        public string physicalPhone { get; set; }
        public string physicalLatitude { get; set; }
        public string physicalLongitude { get; set; }
        /// <summary>
        /// Matches LotDataObject.propertyID in name and type.
        /// </summary>
        public int propertyID { get; set; }
        public string propertyName { get; set; }
        public int businessUnitID { get; set; }
        public string businessUnitName { get; set; }
        public int corporationID { get; set; }
        public string corporationName { get; set; }
    }
}
