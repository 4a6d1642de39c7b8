/*
 * Unit checks that run the app's shared pieces directly, with no phone or server: the outbox's
 * queue order, the event limiter, the view coordinator and SimpleAES. Tests never run in parallel
 * because UseNewDatabase replaces registrations in the one static TinyIoCContainer.Current. If two
 * tests ran at once, one test's database could be swapped out under the other mid-test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Encryption;
using BririDex.Shared.Core.UI.EventLimiter;
using BririDex.Shared.Core.UI.ViewCoordination;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.PrivateProperty.Patrols;
using QuameFen.Shared.Core.Database.PrivateProperty.Properties;
using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using TinyIoC;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ranger.Tests
{
	public class FrameworkTests
	{
		/// <summary>
		/// Registers a database in a new temporary folder, and new data models on it, as the
		/// application registers its own.
		/// </summary>
		internal static void UseNewDatabase()
		{
			// A new GUID folder per call gives each test an empty database file of its own.
			string sFolder = Path.Combine(Path.GetTempPath(), "ranger-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(sFolder);
			// Each registration here replaces the one made for the same type by an earlier call,
			// so later resolves return these instances until the next call.
			TinyIoCContainer.Current.Register<DatabaseManager>(new DatabaseManager(Path.Combine(sFolder, "Ranger")));
			TinyIoCContainer.Current.Register(new ConfigurationDataModel());
			TinyIoCContainer.Current.Register(new PropertyDataModel());
			TinyIoCContainer.Current.Register(new PatrolDataModel());
			TinyIoCContainer.Current.Register(new ViolationDataModel());
			TinyIoCContainer.Current.Register(new VehicleMakeModelDataModel());
		}

		[Fact]
		public async Task OutboxPeeksByPriorityThenOrderAndKeepsAFailedMessage()
		{
			UseNewDatabase();
			var oOutbox = new BaseOutboxDataModel();

			Assert.True(await oOutbox.Enqueue("first", null, OutboxMessagePriority.Normal, "lot", null));
			Assert.True(await oOutbox.Enqueue("low", null, OutboxMessagePriority.Low, null, null));
			Assert.True(await oOutbox.Enqueue("urgent", null, OutboxMessagePriority.High, null, null));
			// Keeps the two Normal messages' enqueue times apart, so the order checked by the
			// lookup-token query below does not rest on a tie.
			Thread.Sleep(20);
			Assert.True(await oOutbox.Enqueue("second", null, OutboxMessagePriority.Normal, "lot", null));
			// A null message is refused and nothing is queued.
			Assert.False(await oOutbox.Enqueue(null));

			OutboxMessage oNext = await oOutbox.Peek();
			// MessageJson holds the JSON form, so the string comes back quoted; High is peeked
			// ahead of the earlier Normal and Low messages.
			Assert.Equal("\"urgent\"", oNext.MessageJson);
			Assert.True(await oOutbox.Dequeue(oNext));
			// The second dequeue of the same message reports false, as it is already gone.
			Assert.False(await oOutbox.Dequeue(oNext));

			oNext = await oOutbox.Peek();
			Assert.Equal("\"first\"", oNext.MessageJson);
			// SendFailed leaves the message at the head of the queue and counts the attempt, as
			// the next two asserts show.
			Assert.True(await oOutbox.SendFailed(oNext));
			oNext = await oOutbox.Peek();
			Assert.Equal("\"first\"", oNext.MessageJson);
			Assert.Equal(1, oNext.TotalAttempts);
			// Three remain: "first" (failed, still pending), "low" and "second"; only "urgent" was
			// dequeued.
			Assert.Equal(3, await oOutbox.QueryPendingCount());

			List<OutboxMessage> oByToken = await oOutbox.QueryByLookupToken("lot");
			// Both "lot" messages come back, the later one first.
			Assert.Equal(new[] { "\"second\"", "\"first\"" }, oByToken.ConvertAll(m => m.MessageJson));
		}

		[Fact]
		public void EventLimiterRefusesASecondEventWithinTheInterval()
		{
			var oLimiter = new EventLimiter(TimeSpan.FromMilliseconds(300));
			object oButton = new object();

			// The first event for an object passes; a second within 300 ms is refused, while
			// another object is tracked apart.
			Assert.False(oLimiter.IsEventTooSoon(oButton));
			Assert.True(oLimiter.IsEventTooSoon(oButton));
			Assert.False(oLimiter.IsEventTooSoon(new object()));
			Thread.Sleep(350);
			// After 350 ms, past the 300 ms interval, the same object passes again.
			Assert.False(oLimiter.IsEventTooSoon(oButton));
		}

		/// <summary>
		/// Records visibility so the test can see which group the coordinator showed or hid.
		/// </summary>
		private class FakeView : IPlatformView
		{
			public bool Visible;

			public bool Show() { Visible = true; return true; }

			public bool Hide() { Visible = false; return true; }

			public bool SamePlatformView(IPlatformView oView) { return ReferenceEquals(this, oView); }
		}

		[Fact]
		public void ViewCoordinatorShowsOneGroupAndHidesTheOthers()
		{
			var oContent = new FakeView();
			var oActivity = new FakeView();
			var oCoordinator = new ViewCoordinator<CoordinatedViewType>();
			oCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Content, oContent));
			oCoordinator.AddInferHidden(new CoordinatedViewGroup<CoordinatedViewType>(CoordinatedViewType.Activity, oActivity));

			Assert.True(oCoordinator.ShowGroup(CoordinatedViewType.Activity));
			Assert.True(oActivity.Visible);
			Assert.False(oContent.Visible);

			Assert.True(oCoordinator.ShowGroup(CoordinatedViewType.Content));
			Assert.True(oContent.Visible);
			Assert.False(oActivity.Visible);

			// Failure was never added, so showing it fails and the current group stays Content.
			Assert.False(oCoordinator.ShowGroup(CoordinatedViewType.Failure));
			Assert.Equal(CoordinatedViewType.Content, oCoordinator.CurrentID);
		}

		[Fact]
		public void SimpleAESRoundTripsThroughItsDigitString()
		{
			var oAES = new SimpleAES(SimpleAES.GenerateEncryptionKey(), SimpleAES.GenerateEncryptionInitializationVector());

			string sEncrypted = oAES.EncryptToString("pässword");

			// Each ciphertext byte is written as three decimal digits; the pattern asks for at
			// least 16 such groups, 48 digits.
			Assert.Matches("^([0-9]{3}){16,}$", sEncrypted);
			Assert.Equal("pässword", oAES.DecryptFromString(sEncrypted));
			// Assert.Throws matches the exact type, so these calls must throw Exception itself,
			// not a subclass.
			Assert.Throws<Exception>(() => oAES.DecryptFromString(string.Empty));
			Assert.Throws<Exception>(() => new SimpleAES().EncryptToString("x"));
		}
	}
}
