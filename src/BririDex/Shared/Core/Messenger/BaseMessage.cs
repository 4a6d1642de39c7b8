/*
 * Base of the app's hub messages. Subscribe, Unsubscribe and PublishAsync all go through Hub,
 * which resolves the messenger hub from the current TinyIoC container on every access, so the hub
 * must be registered before any message is used.
 */
#region Required Namespaces
using System;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using TinyIoC;
using TinyMessenger;
#endregion

namespace BririDex.Shared.Core.Messenger {
	/// <summary>
	/// Base of the app's messages, carried by the TinyMessenger hub that the application registers.
	/// </summary>
	public abstract class BaseMessage : ITinyMessage {
		#region Constructors
		protected BaseMessage(object oSender) {
			Logger.Trace("[BaseMessage:BaseMessage]");

			Sender = oSender;
		}
		#endregion

		#region Properties
		public object Sender { get; private set; }

		/// <summary>
		/// Nothing is cached here; each call resolves the hub again.
		/// </summary>
		protected static ITinyMessengerHub Hub {
			get { return TinyIoCContainer.Current.Resolve<ITinyMessengerHub>(); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// When a filter is given, it decides for each message of type T whether oDeliveryAction
		/// runs. Keep the returned token to pass to Unsubscribe.
		/// </summary>
		public static TinyMessageSubscriptionToken Subscribe<T>(Action<T> oDeliveryAction, Func<T, bool> oMessageFilter = null) where T : BaseMessage {
			Logger.Trace("[BaseMessage:Subscribe] " + typeof(T).Name);

			return Hub.Subscribe(oDeliveryAction, oMessageFilter);
		}

		public static void Unsubscribe(TinyMessageSubscriptionToken oToken) {
			Logger.Trace("[BaseMessage:Unsubscribe]");

			Hub.Unsubscribe(oToken);
		}

		public void PublishAsync() {
			Logger.Trace("[BaseMessage:PublishAsync] " + this);

			Hub.PublishAsync(this);
		}
		#endregion

		#region Overrides of Object
		/// <summary>
		/// PublishAsync's trace line prints this listing of the message's properties.
		/// </summary>
		public override string ToString() {
			return StringUtilities.GetProperties(this);
		}
		#endregion
	}
}
