/*
 * Uploads one file through a DropboxBackgroundModel by walking a Stateless state machine from
 * Disconnected through Login, Upload and Delete to Successful or Failed, then to Complete and back
 * to Disconnected. Upload starts the machine on a thread-pool thread and then waits on a
 * cancellable delay of up to three minutes. Each state's entry action runs its Handle method and
 * fires the trigger that method returns, so the machine advances on its own. HandleComplete
 * cancels the delay to wake Upload early. The shared m_bUploadSuccess flag, cleared at login and
 * set in HandleSuccessful or HandleFailed, carries the outcome back to Upload.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;
using Stateless;

namespace QuameFen.Shared.Core.Models.Dropbox.Upload
{
	public class DropboxFileUpload
	{
		#region Member Definitions

		/// <summary>
		/// Built once in the constructor. It must be back in Disconnected before Upload will start
		/// another run.
		/// </summary>
		protected StateMachine<UploadState, UploadTrigger> m_oStateMachine;
		/// <summary>
		/// Non-null only while an Upload call is waiting. It serves both as the in-progress guard
		/// and as the handle HandleComplete cancels to end that wait.
		/// </summary>
		protected CancellationTokenSource m_oCancellationTokenSource;
		protected string m_sFilename;
		protected DropboxBackgroundModel m_oDropboxModel;
		/// <summary>
		/// Written on the state machine's side and read by Upload when its wait ends. A run that
		/// times out returns whatever value the flag holds at that moment.
		/// </summary>
		protected bool m_bUploadSuccess;

		/// <summary>
		/// States in run order. Successful and Failed both lead to Complete, which leads back to
		/// Disconnected.
		/// </summary>
		protected enum UploadState
		{
			Disconnected,
			Login,
			Upload,
			Delete,
			Successful,
			Failed,
			Complete,
		}

		/// <summary>
		/// Start leaves Disconnected. Every later state is left by the Success or Failure trigger
		/// its handler returns.
		/// </summary>
		protected enum UploadTrigger
		{
			Start,
			Success,
			Failure,
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Nothing runs until Upload is called; the new machine starts in Disconnected.
		/// </summary>
		public DropboxFileUpload(string sFilename, DropboxBackgroundModel oDropboxModel)
		{
			Logger.Trace ("[DropboxFileUpload:DropboxFileUpload]");
			m_sFilename = sFilename;
			m_oDropboxModel = oDropboxModel;
			m_oStateMachine = this.CreateStateMachine ();
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns false at once if a run is already waiting, the filename is null, or the machine
		/// is not in Disconnected. Otherwise it fires Start on a thread-pool thread so the handlers
		/// run off the caller, then waits on a 180000 ms delay. A run that reaches Complete cancels
		/// that delay and returns early; a stalled run returns after the full three minutes.
		/// </summary>
		public async Task<bool> Upload()
		{
			bool bSuccess = false;

			Logger.Trace ("[DropboxFileUpload:Upload] Start Now=" + DateTime.Now.ToLongTimeString ());
			if ((m_oCancellationTokenSource == null) && (m_sFilename != null) && (m_oStateMachine.State == UploadState.Disconnected)) {
				m_oCancellationTokenSource = new CancellationTokenSource ();
				ThreadPool.QueueUserWorkItem( o => this.m_oStateMachine.Fire(UploadTrigger.Start) );

				try {
					// Cancellation ends this wait with an exception, which the empty catch
					// swallows because it is the normal way the wait finishes.
					await Task.Delay (180000, m_oCancellationTokenSource.Token);
				} catch (Exception) {}

				// Clearing the field reopens the guard above for the next call.
				m_oCancellationTokenSource.Dispose ();
				m_oCancellationTokenSource = null;

				bSuccess = m_bUploadSuccess;
			}

			Logger.Trace ("[DropboxFileUpload:Upload] Finish Now=" + DateTime.Now.ToLongTimeString ());
			Logger.Trace ("[DropboxFileUpload:Upload] bSuccess=" + bSuccess);
			return bSuccess;
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// Each entry action awaits its handler and fires the returned trigger, so one Start walks
		/// the whole chain. Example: if login succeeds and the upload fails, the path is Login,
		/// Upload, Failed, Complete, Disconnected.
		/// </summary>
		protected StateMachine<UploadState, UploadTrigger> CreateStateMachine()
		{
			Logger.Trace ("[DropboxFileUpload:CreateStateMachine]");
			var oStateMachine = new StateMachine<UploadState, UploadTrigger>(UploadState.Disconnected);

			oStateMachine.Configure(UploadState.Disconnected)
				.Permit(UploadTrigger.Start, UploadState.Login);

			oStateMachine.Configure(UploadState.Login)
				.OnEntry(async t => this.m_oStateMachine.Fire(await HandleLogin()))
				.Permit(UploadTrigger.Success, UploadState.Upload)
				.Permit(UploadTrigger.Failure, UploadState.Failed);

			oStateMachine.Configure(UploadState.Upload)
				.OnEntry(async t => this.m_oStateMachine.Fire(await HandleUpload()))
				.Permit(UploadTrigger.Success, UploadState.Delete)
				.Permit(UploadTrigger.Failure, UploadState.Failed);

			oStateMachine.Configure(UploadState.Delete)
				.OnEntry(async t => this.m_oStateMachine.Fire(await HandleDelete()))
				.Permit(UploadTrigger.Success, UploadState.Successful)
				.Permit(UploadTrigger.Failure, UploadState.Failed);

			// Both triggers lead to Complete, so the handler's result here only decides how the
			// state is left.
			oStateMachine.Configure(UploadState.Successful)
				.OnEntry(async t => this.m_oStateMachine.Fire(await HandleSuccessful()))
				.Permit(UploadTrigger.Success, UploadState.Complete)
				.Permit(UploadTrigger.Failure, UploadState.Complete);
			
			oStateMachine.Configure(UploadState.Failed)
				.OnEntry(async t => this.m_oStateMachine.Fire(await HandleFailed()))
				.Permit(UploadTrigger.Success, UploadState.Complete)
				.Permit(UploadTrigger.Failure, UploadState.Complete);

			// Only Success is permitted here. HandleComplete returns Success unless its own body
			// throws.
			oStateMachine.Configure(UploadState.Complete)
				.OnEntry(async t => this.m_oStateMachine.Fire(await HandleComplete()))
				.Permit(UploadTrigger.Success, UploadState.Disconnected);

			return oStateMachine;
		}

		/// <summary>
		/// Queued by HandleSuccessful and passes only the file-name part of m_sFilename to the
		/// model. Its result is only logged, because Upload does not wait for it.
		/// </summary>
		protected async Task<bool> CloudSaveExecute()
		{
			bool bSuccess = false;

			Logger.Trace ("[DropboxFileUpload:CloudSaveExecute]");
			try {
				Logger.Trace ("[DropboxFileUpload:CloudSaveExecute] ===============================================================");
				Logger.Trace ("[DropboxFileUpload:CloudSaveExecute] Execute Cloud Save...");
				bSuccess = await m_oDropboxModel.Execute ("1", Path.GetFileName (m_sFilename), "File Upload", "File Upload");
				Logger.Trace ("[DropboxFileUpload:CloudSaveExecute] ...CloudSave Complete!!");
				Logger.Trace ("[DropboxFileUpload:CloudSaveExecute] ===============================================================");
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:CloudSaveExecute] EXCEPTION E= " + e.ToString ());
			}

			Logger.Trace ("[DropboxFileUpload:CloudSaveExecute] bCloudSaveSuccess= " + bSuccess);
			return bSuccess;
		}

		/// <summary>
		/// Clears m_bUploadSuccess so a value left from an earlier run cannot carry over. A false
		/// login or any exception maps to Failure.
		/// </summary>
		protected async Task<UploadTrigger> HandleLogin()
		{
			UploadTrigger oResult = UploadTrigger.Failure;

			Logger.Trace ("[DropboxFileUpload:HandleLogin]");
			try {
				m_bUploadSuccess = false;
				bool bSuccess = await m_oDropboxModel.Login ();
				if (bSuccess) {
					oResult = UploadTrigger.Success;
				}
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:HandleLogin] EXCEPTION E=" + e.ToString ());
			}
			Logger.Trace ("[DropboxFileUpload:HandleLogin] oResult=" + oResult);
			return oResult;
		}

		protected async Task<UploadTrigger> HandleUpload()
		{
			UploadTrigger oResult = UploadTrigger.Failure;

			Logger.Trace ("[DropboxFileUpload:HandleUpload]");
			try {
				// The model uploads and deletes its FilePath, so it is pointed at this run's file.
				m_oDropboxModel.FilePath = m_sFilename;
				bool bSuccess = await m_oDropboxModel.UploadImage ();
				if (bSuccess) {
					oResult = UploadTrigger.Success;
				}
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:HandleUpload] EXCEPTION E=" + e.ToString ());
			}
			Logger.Trace ("[DropboxFileUpload:HandleUpload] oResult=" + oResult);
			return oResult;
		}

		/// <summary>
		/// Runs synchronously despite its async signature. A false result or any exception maps to
		/// Failure.
		/// </summary>
		protected async Task<UploadTrigger> HandleDelete()
		{
			UploadTrigger oResult = UploadTrigger.Failure;

			Logger.Trace ("[DropboxFileUpload:HandleDelete]");
			try {
				bool bSuccess = m_oDropboxModel.DeleteImage ();
				if (bSuccess) {
					oResult = UploadTrigger.Success;
				}
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:HandleDelete] EXCEPTION E=" + e.ToString ());
			}
			Logger.Trace ("[DropboxFileUpload:HandleDelete] oResult=" + oResult);
			return oResult;
		}

		/// <summary>
		/// Sets the flag before queueing CloudSaveExecute, so Upload can report success even if
		/// that later step fails.
		/// </summary>
		protected async Task<UploadTrigger> HandleSuccessful()
		{
			UploadTrigger oResult = UploadTrigger.Failure;

			Logger.Trace ("[DropboxFileUpload:HandleSuccessful]");
			try {
				m_bUploadSuccess = true;

				oResult = UploadTrigger.Success;
				ThreadPool.QueueUserWorkItem(o => this.CloudSaveExecute());
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:HandleSuccessful] EXCEPTION E=" + e.ToString ());
			}
			Logger.Trace ("[DropboxFileUpload:HandleSuccessful] oResult=" + oResult);
			return oResult;
		}

		/// <summary>
		/// Returns Success unless the assignment throws; either trigger leads to Complete.
		/// </summary>
		protected async Task<UploadTrigger> HandleFailed()
		{
			UploadTrigger oResult = UploadTrigger.Failure;

			Logger.Trace ("[DropboxFileUpload:HandleFailed]");
			try {
				m_bUploadSuccess = false;

				oResult = UploadTrigger.Success;
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:HandleFailed] EXCEPTION E=" + e.ToString ());
			}
			Logger.Trace ("[DropboxFileUpload:HandleFailed] oResult=" + oResult);
			return oResult;
		}

		protected async Task<UploadTrigger> HandleComplete()
		{
			UploadTrigger oResult = UploadTrigger.Failure;

			Logger.Trace ("[DropboxFileUpload:HandleComplete]");
			try {
				// Copies the field to a local because Upload may set it to null after its wait
				// times out.
				CancellationTokenSource oSource = m_oCancellationTokenSource;
				if (oSource != null) {
					try {
						// An ObjectDisposedException is ignored because Upload may already have
						// disposed the source.
						oSource.Cancel ();
					} catch (ObjectDisposedException) {}
				}

				oResult = UploadTrigger.Success;
			} catch (Exception e) {
				Logger.Trace ("[DropboxFileUpload:HandleComplete] EXCEPTION E=" + e.ToString ());
			}
			Logger.Trace ("[DropboxFileUpload:HandleComplete] oResult=" + oResult);
			return oResult;
		}

		#endregion
	}
}
