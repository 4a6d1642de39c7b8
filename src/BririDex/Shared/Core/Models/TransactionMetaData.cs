/*
 * Read-only record of one HTTP exchange that holds the request JSON, the response JSON and the
 * status code, all fixed by the constructor.
 */
namespace BririDex.Shared.Core.Models
{
	using System.Net;

	public class TransactionMetaData
	{
		public TransactionMetaData (string sRequestJson, string sResponseJson, HttpStatusCode eCode)
		{
			this.RequestJson = sRequestJson;
			this.ResponseJson = sResponseJson;	
			this.StatusCode = eCode;
		}

		public string RequestJson { get; }

		public string ResponseJson { get; }

		public HttpStatusCode StatusCode { get; }
	}
}
