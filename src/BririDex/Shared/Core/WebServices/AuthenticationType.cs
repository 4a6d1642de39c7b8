/*
 * Lists the web service authentication modes: none or Basic.
 */
namespace BririDex.Shared.Core.WebServices
{
	public enum AuthenticationType
	{
		None,
		Basic
	}
}
