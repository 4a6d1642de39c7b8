using System;
using System.Diagnostics;

using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Droid.Diagnostics
{
	/// <summary>
	/// AndroidLogger - Not sure if this is needed, have to dig into the depths of Droid. 
	/// Could be needed to differentiate build types though
	/// </summary>
	class AndroidLogger : IPlatformLogger 
	{
		/// <summary>
		/// Platform logger that writes every message to the console.
		/// </summary>
		public AndroidLogger()
		{
		}

		public void Trace( string sMessage)
		{
			Trace( sMessage, Core.Diagnostics.TraceLevel.Info);
		}

		

		public void Trace( string sMessage, Core.Diagnostics.TraceLevel eTraveLevel)
		{
			// The trace level is ignored; every level prints the same way.
			Console.WriteLine( sMessage);
		}
	
	}  // class
}
