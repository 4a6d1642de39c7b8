// Stands in for the back office's master data (companies, users, drivers, lots, violation types, catalogue), read from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace RangerServer
{
	public class SeedData
	{
		public int firstSessionID = 1000001;
		public int firstViolationID = 5001;
		public int firstPatrolJobID = 8001;
		public int firstTowJobID = 7001;
		public List<SeedCompany> companies = new List<SeedCompany>();
		public List<SeedMake> vehicleMakesAndModels = new List<SeedMake>();

		public static SeedData Load(string sPath)
		{
			string sJson;
			if (!string.IsNullOrEmpty(sPath))
			{
				sJson = File.ReadAllText(sPath);
			}
			else
			{
				using var oStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RangerServer.seed.json");
				using var oReader = new StreamReader(oStream);
				sJson = oReader.ReadToEnd();
			}
			return JsonConvert.DeserializeObject<SeedData>(sJson);
		}

		public IEnumerable<(SeedCompany oCompany, SeedProperty oProperty, SeedLot oLot)> AllLots()
		{
			return from c in companies from p in c.properties from l in p.lots select (c, p, l);
		}

		public (SeedCompany oCompany, SeedProperty oProperty, SeedLot oLot) FindLot(long lCompanyLotID)
		{
			return AllLots().FirstOrDefault(x => x.oLot.companyLotID == lCompanyLotID);
		}

		public SeedCompany FindCompany(long lID) => companies.FirstOrDefault(c => c.id == lID);
	}

	public class SeedCompany
	{
		public int id;
		public string code;
		public string name;
		public string signatureTerms;
		public SeedCloud cloud = new SeedCloud();
		public List<SeedImpoundLot> impoundLots = new List<SeedImpoundLot>();
		public List<SeedUser> users = new List<SeedUser>();
		public List<SeedDriver> drivers = new List<SeedDriver>();
		public List<SeedViolationType> violationTypes = new List<SeedViolationType>();
		public List<SeedProperty> properties = new List<SeedProperty>();
	}

	public class SeedCloud { public string type = "DROPBOX"; public string token; public string secret; }
	public class SeedImpoundLot { public int id; public string description; }
	public class SeedUser { public string username; public string password; public string fullName; }
	public class SeedDriver { public string truckNo; public string driverNo; public string pin; public string name; }

	public class SeedViolationType
	{
		public int id;
		public string description;
		public string category;
		public int? order;
		public string initialStatus = "INFRACTION";
		public bool warningTagRequired;
	}

	public class SeedProperty
	{
		public int id;
		public string name, address1, city, state, zip, phone;
		public double latitude, longitude;
		public int businessUnitID, corporationID;
		public string businessUnitName, corporationName;
		public List<SeedLot> lots = new List<SeedLot>();
	}

	public class SeedLot
	{
		public int id;
		public int companyLotID;
		public string name, address1, zone, accountCode, accountName, notes;
		public double latitude, longitude, radiusMeters = 805;
		public int priority, acctID;
		public int? numberOfSpaces;
		public bool parkingGarage, permitsRequired;
		public int? garageHeightFeet, garageHeightInches;
		public List<int> violationTypes = new List<int>();
	}

	public class SeedMake { public string make; public List<string> models = new List<string>(); }
}
