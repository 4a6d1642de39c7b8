/*
 * Pairs a sent flag with the HTTP transaction metadata; the constructor sets both, and the
 * protected setters let only subclasses change them afterwards.
 */
namespace QuameFen.Shared.Core.Models.Common
{
	using BririDex.Shared.Core.Models;

	public class OutboxResult
	{
		public OutboxResult (bool bSent, TransactionMetaData oTransactionMetaData)
		{
			this.Sent = bSent;
			this.TransactionMetaData = oTransactionMetaData;
		}

		public bool Sent { get; protected set; }

		public TransactionMetaData TransactionMetaData { get; protected set; }
	}
}
