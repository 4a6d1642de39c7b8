/*
 * Lists the web service operation kinds: Post or Get.
 */
namespace BririDex.Shared.Core.WebServices
{
	public enum OperationType
	{
		Post,
		Get
	}
}
