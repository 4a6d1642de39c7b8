/*
 * Tests the violation model and data model directly against a new database rather than through the
 * screens. The offline-create test registers in the container a messenger hub, a position source
 * with no fix and a started outbox, then stops the outbox in finally. The other two tests only
 * seed the database and configuration. Each test sets the configured lot or credential type it
 * needs before calling the model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Geolocation;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations.OutboxMessages;
using QuameFen.Shared.Core.Models.Session;
using TinyIoC;
using Xunit;

namespace Ranger.Tests
{
	public class ViolationTests
	{
		/// <summary>
		/// A phone that has no position yet: the payloads go out with an empty GPS block.
		/// </summary>
		private class NoFixYet : IGeolocationManager
		{
			/// <summary>
			/// There is never a position: StartListening always reports failure and PositionChanged
			/// ignores handlers.
			/// </summary>
			public IGeolocationPosition LastPosition { get { return null; } }
			public event System.EventHandler<GeolocationPositionChangedEventArgs> PositionChanged { add { } remove { } }
			public bool StartListening() { return false; }
			public bool StartListening(int iTimeoutInSeconds) { return false; }
			public void StopListening() { }
		}

		[Fact]
		public async Task AViolationCreatedOfflineGetsAnOfflineIdAndIsQueued()
		{
			FrameworkTests.UseNewDatabase();
			// Lot 7 is the configured lot, and the one the created violation is looked up under.
			await new ConfigurationDataModel().Set(ConfigurationDataModel.PP_COMPANY_LOT_ID, 7L);
			TinyIoCContainer.Current.Register<TinyMessenger.ITinyMessengerHub>(new TinyMessenger.TinyMessengerHub());
			TinyIoCContainer.Current.Register<IGeolocationManager>(new NoFixYet());
			var oOutbox = new OutboxBackgroundModel();
			oOutbox.Start();
			TinyIoCContainer.Current.Register<OutboxBackgroundModel>(oOutbox);
			try
			{
				var oModel = new ViolationModel();
				// None of these arguments is a lot id; the lot comes from configuration.
				ExecuteResult oResult = await oModel.CreateViolation("2015", "Red", "Ford", "Focus", "ABC123", "TX", "1FADP3F2", 3, "Fire lane", null);

				Assert.True(oResult.Success);
				Violation oViolation = Assert.Single(await oModel.GetViolations(7));
				// The offline id is "G" followed by 32 lower-case hex digits, and the server id is
				// still 0.
				Assert.Matches("^G[0-9a-f]{32}$", oViolation.OfflineID);
				Assert.Equal(0, oViolation.ViolationID);
				Assert.Equal("ABC123", oViolation.License);

				// The outbox task tries its first send beside this read (no sender is registered, so the
				// message stays); the read is retried while the two share the database.
				OutboxMessage oQueued = null;
				// Up to 50 tries 50 ms apart, about 2.5 s in all.
				for (int i = 0; (oQueued == null) && (i < 50); i++)
				{
					oQueued = await new BaseOutboxDataModel().Peek();
					if (oQueued == null) await Task.Delay(50);
				}
				Assert.NotNull(oQueued);
				Assert.Equal(typeof(ViolationCreatedOutboxMessage).FullName, oQueued.MessageTypeName);
				// The queued create's JSON carries the offline id as its clientToken.
				Assert.Contains("\"clientToken\":\"" + oViolation.OfflineID + "\"", oQueued.MessageJson);
			}
			finally
			{
				// Stops the started outbox whether or not the assertions passed.
				oOutbox.PleaseStop();
			}
		}

		[Fact]
		public async Task GetViolationsReturnsTheLotsViolationsFromTheDatabase()
		{
			FrameworkTests.UseNewDatabase();
			var oDataModel = new ViolationDataModel();
			Assert.True(await oDataModel.InsertViolations(7, new List<Violation> {
				new Violation { ViolationID = 11, CompanyLotID = 7, License = "AAA111" },
				new Violation { ViolationID = 12, CompanyLotID = 7, License = "BBB222" } }));
			Assert.True(await oDataModel.InsertViolations(8, new List<Violation> {
				new Violation { ViolationID = 21, CompanyLotID = 8, License = "CCC333" } }));
			// The configured lot, 8, is what the parameterless GetViolations reads.
			await new ConfigurationDataModel().Set(ConfigurationDataModel.PP_COMPANY_LOT_ID, 8L);

			var oModel = new ViolationModel();
			List<Violation> oLot7 = await oModel.GetViolations(7);
			// Lot 7 returns its two violations in id order, 11 then 12, and lot 9 has none.
			Assert.Equal(new[] { 11L, 12L }, oLot7.ConvertAll(v => v.ViolationID).ToArray());
			Assert.Equal("CCC333", Assert.Single(await oModel.GetViolations()).License);
			Assert.Empty(await oModel.GetViolations(9));
		}

		[Fact]
		public async Task OnlyADriverMayUpdateTheTowStatusOfAWaitingViolation()
		{
			FrameworkTests.UseNewDatabase();
			var oConfiguration = new ConfigurationDataModel();
			var oModel = new ViolationModel();
			var oWaiting = new Violation { ViolationID = 11, Status = "WAITING" };

			// Driver credentials with a WAITING violation allow the update, but a NEW status does
			// not.
			await oConfiguration.Set(ConfigurationDataModel.SESSION_CREDENTIALS_TYPE, (int)SessionCredentialsType.Driver);
			Assert.True(await oModel.IsTowJobStatusUpdatable(oWaiting));
			Assert.False(await oModel.IsTowJobStatusUpdatable(new Violation { ViolationID = 12, Status = "NEW" }));

			await oConfiguration.Set(ConfigurationDataModel.SESSION_CREDENTIALS_TYPE, (int)SessionCredentialsType.User);
			// User credentials refuse the update even for the WAITING violation.
			Assert.False(await oModel.IsTowJobStatusUpdatable(oWaiting));
		}
	}
}
