namespace QuameFen.Shared.Core.UI.Alert
{
	/// <summary>
	/// The navigation value the app's alerts carry (IAlertManager&lt;RangerAlertType&gt;).
	/// </summary>
	public enum RangerAlertType
	{
		None = 0,
		Home,
		Ping,
		Timed,
		TimedAndLogged
	}
}
