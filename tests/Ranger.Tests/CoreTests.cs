/*
 * Unit checks of the storage models, the status code tables, push-message parsing and the
 * duplicate-id filter, run in-process without the UI. Tests that touch storage call
 * FrameworkTests.UseNewDatabase first, so rows left by earlier tests can't change results such as
 * Assert.Single.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database;

using QuameFen.Shared.Core.CodeTables;
using QuameFen.Shared.Core.Communication.SignalR;
using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using TinyIoC;
using Xunit;

namespace Ranger.Tests
{
	public class CoreTests
	{
		[Fact]
		public async Task LotsAndPropertiesStoredByALoginSurvive()
		{
			// A fresh database is needed so that Assert.Single below sees only the one property
			// inserted here.
			FrameworkTests.UseNewDatabase();
			var oModel = new PropertyDataModel();
			var oProperties = new List<Property> { new Property { PropertyID = 7, Name = "Oak Court" } };
			var oLots = new List<Lot> { new Lot { CompanyLotID = 70, LotID = 700, PropertyID = 7, Name = "North" } };

			// Populate takes each list with a mapping function; identity lambdas are passed
			// because the items already are Property and Lot.
			Assert.True(await oModel.Populate(oProperties, p => p, oLots, l => l));

			Assert.Equal("Oak Court", Assert.Single(await oModel.QueryProperties()).Name);
			// QueryLot is looked up by CompanyLotID (70), not by LotID (700).
			Assert.Equal("North", (await oModel.QueryLot(70)).Name);
		}

		[Fact]
		public async Task PatrolsAreStoredAndReadBackByLot()
		{
			// a database that can't be opened (a folder stands at its file's path) stores nothing and says so
			string sName = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(sName + ".db3");
			// The models below are built without arguments and pick up the manager registered
			// here, so both writes go to the unopenable file.
			TinyIoCContainer.Current.Register<DatabaseManager>(new DatabaseManager(sName));
			Assert.False(await new PatrolDataModel().InsertPatrol(new Patrol { PatrolJobID = 3, CompanyLotID = 30 }));
			Assert.False(await new PatrolDataModel().UpdatePatrolStatus(3, "ENROUTE", DateTime.Now));

			// A working database must replace the broken registration, because the asserts that
			// follow expect every write to succeed.
			FrameworkTests.UseNewDatabase();
			var oModel = new PatrolDataModel();
			Assert.True(await oModel.InsertPatrol(new Patrol { PatrolJobID = 1, CompanyLotID = 10, LotName = "A" }));
			Assert.True(await oModel.InsertPatrol(new Patrol { PatrolJobID = 2, CompanyLotID = 20, LotName = "B" }));
			Assert.True(await oModel.UpdatePatrolStatus(2, "ENROUTE", System.DateTime.Now));

			Assert.Equal("A", Assert.Single(await oModel.QueryByCompanyLotID(10)).LotName);
			Assert.Equal("ENROUTE", (await oModel.QueryByPatrolID(2)).Status);
			// Lot 30 only ever got the failed insert, so no patrol is assigned to it.
			Assert.False(await oModel.QueryIsPatrolAssignedByCompanyLotID(30));
		}

		[Fact]
		public void CodeTablesOfferTheNextStatuses()
		{
			// The table is built from the lowercase current status "enroute" and still offers
			// Arrived, so the current code is matched regardless of case.
			Assert.Equal("Arrived", new LotPatrolStatusCodeTable("enroute").MatchCodeGetDisplay(LotPatrolStatusCodeTable.STATUS_ARRIVED));
			// From ARRIVED, ENROUTE is not offered as a next status.
			Assert.Null(new LotPatrolStatusCodeTable("ARRIVED").Match(LotPatrolStatusCodeTable.STATUS_ENROUTE));
			Assert.Null(new LotPatrolStatusCodeTable("CLEAR").Match(LotPatrolStatusCodeTable.STATUS_ASSIGNED));
			Assert.Equal("Quick Clear", new PPTowStatusCodeTable(PPTowStatusCodeTable.STATUS_HOOKED).MatchCodeGetDisplay(PPTowStatusCodeTable.STATUS_QUICKCLEAR));
			Assert.False(new PPTowStatusCodeTable(PPTowStatusCodeTable.STATUS_CLEAR).IsEditable());
		}

		[Fact]
		public void SignalRMessageSplitsIdCodeAndParameters()
		{
			// Caret-separated fields: message id first, then the type code, then any parameters.
			var oMessage = new SignalRMessage("17^PPSJA^A^B");

			Assert.Equal("17", oMessage.MessageID);
			Assert.Equal(SignalRMessageType.PrivatePropertySpotterJobAssigned, oMessage.MessageType);
			Assert.Equal(new[] { "A", "B" }, oMessage.MessageParameters);
			Assert.True(oMessage.IsAcknowledgementRequired());
		}

		[Fact]
		public async Task DuplicateFilterReportsARepeatedIdOnly()
		{
			FrameworkTests.UseNewDatabase();
			var oFilter = new RangerSignalRDuplicateFilter(new List<string> { "99" });

			// The first sighting of 17 is new; the second, passed as a whole message, is reported
			// as a repeat.
			Assert.False(await oFilter.IsDuplicateMessageID("17"));
			Assert.True(await oFilter.IsDuplicateMessageID(new SignalRMessage("17^PING")));
			// The id handed to the constructor reports false both times it is asked.
			Assert.False(await oFilter.IsDuplicateMessageID("99"));
			Assert.False(await oFilter.IsDuplicateMessageID("99"));
		}
	}
}
