using System;

namespace QuameFen.Shared.Core.Database.PrivateProperty.Common
{
	/// <summary>
	/// A stored row that remembers when it last raised an alert.
	/// </summary>
	public interface ILastAlertDateTime
	{
		DateTime LastAlertDateTime { get; set; }
	}
}
