/*
 * Reports platform facts for Android: a fixed OS name, the OS release, and the manufacturer and
 * model, all from Android.OS.Build. GetIPAddress walks the Java network interfaces and their
 * addresses in order. It skips loopback addresses and anything that .NET IPAddress cannot parse,
 * and returns the first IPv4 address it finds, or the caller's default when there is none.
 */
using System;
using Android.Content;
using Android.OS;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Environment;
using BririDex.Shared.Core.Utilities;

namespace BririDex.Shared.Droid.Environment
{
	
	/// <summary>
	/// AndroidSystemInfo
	/// </summary>
	public class AndroidSystemInfo : IPlatformSystemInfo 
	{

		// --------------------------------------------------------------------------------
		/// <summary>
		/// AndroidSystemInfo - Constructor
		/// </summary>
		/// <param name="Context"></param>
		public AndroidSystemInfo( Context Context)
		{
			if (Context != null)
			{
			}
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// Name
		/// </summary>
		public string Name
		{
			get { return "Android";}
		}

		// --------------------------------------------------------------------------------
		/// <summary>
		/// Version - 
		/// </summary>
		public string Version
		{ 
			get { return Android.OS.Build.VERSION.Release; }
		}

		// --------------------------------------------------------------------------------
	    /// <summary>
		/// HardwareMake - 
	    /// </summary>
	    public string HardwareMake
	    {
			get { return Android.OS.Build.Manufacturer; }
	    }

	    // --------------------------------------------------------------------------------
	    /// <summary>
		/// HardwareModel - 
	    /// </summary>
		public string HardwareModel
	    {
	        get { return Android.OS.Build.Model;; }
	    }


		// --------------------------------------------------------------------------------
		/// <summary>
		/// GetIPAddress
		/// </summary>
		/// <returns></returns>
		/// <param name="sDefault"></param>
		public string GetIPAddress(string sDefault)
		{
			// sDefault comes back unchanged when no IPv4 address is found or an exception occurs,
			// and that includes a null default.
			string sIPAddress = sDefault;
			// Setting bComplete ends both the outer interface loop and the inner address loop, so
			// the first IPv4 match wins.
			bool bComplete = false;

			Logger.Trace( "[AndroidSystemInfo:GetIPAddressGeneric] sDefault=" + 
				StringUtilities.ForceString( sDefault));

			// ----- We do the Java Socket shiz - and use the .NET IPAddress class to normalize it -------
			try 
			{ 

				Java.Util.IEnumeration oInterfaces 
					= Java.Net.NetworkInterface.NetworkInterfaces;

				// Iterate over NetworkInterfaces ---------------------------
				if (oInterfaces != null)
				{
					while (oInterfaces.HasMoreElements && (bComplete == false))
					{
						Java.Net.NetworkInterface oNetworkInterface =
							(Java.Net.NetworkInterface) oInterfaces.NextElement();
						
						if (oNetworkInterface != null)
						{
							Logger.Trace( "[AndroidSystemInfo:GetIPAddress] oNetworkInterface=" + 
								oNetworkInterface.ToString());

							// Iterater over InetAddresses ------------------
							Java.Util.IEnumeration oInetAddresses = oNetworkInterface.InetAddresses;

							if (oInetAddresses != null)
							{
								while (oInetAddresses.HasMoreElements && (bComplete == false))
								{
									Java.Net.InetAddress oAddress = (Java.Net.InetAddress) oInetAddresses.NextElement();
									
									if (oAddress != null)
									{
										Logger.Trace( "[AndroidSystemInfo:GetIPAddress] oAddress=" + 
											oAddress.ToString());

										if (oAddress.IsLoopbackAddress == false)
										{
											string sAddress = oAddress.HostAddress.ToUpper();
											Logger.Trace( "[AndroidSystemInfo:GetIPAddress] sAddress=" + 
												sAddress);

											// Try to parse it though .NET class --------------
											System.Net.IPAddress oIPAddress = null;
											// Addresses that .NET cannot parse are skipped without
											// a log entry, and the search moves on.
											bool bParsed = System.Net.IPAddress.TryParse( sAddress, out oIPAddress);
											if (bParsed && (oIPAddress != null))
											{
												Logger.Trace( "[AndroidSystemInfo:GetIPAddress] oIPAddress=" + 
													oIPAddress);

												// ---- Strip off the Loopback addresses -----------
												// .NET Loopback will be 127.0.0.1 or [::]
												if (!oIPAddress.Equals( System.Net.IPAddress.Loopback))
												{
													// --- V4 - We want the first one - not bComplete is an OR ---
													if (oIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
													{
														Logger.Trace( "[AndroidSystemInfo:GetIPAddress] --> V4 sAddress=" + 
															oIPAddress.ToString());

														sIPAddress = oIPAddress.ToString(); 
														bComplete = true;
													}
													else if (oIPAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetworkV6)
													{
														// IPv6 addresses are logged only; they never become
														// the result, and the search continues past them.
														Logger.Trace( "[AndroidSystemInfo:GetIPAddress] --> V6 sAddress=" + 
															oIPAddress.ToString());
													}
												}
												else
												{
													// This branch is reached only when the parsed
													// address equals IPAddress.Loopback, which is
													// 127.0.0.1.
													Logger.Trace( "[AndroidSystemInfo:GetIPAddress] .NET LOOPBACK!");
												}
											}
										}  
										else
										{
											Logger.Trace( "[AndroidSystemInfo:GetIPAddress] JAVA LOOPBACK!");
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception E)
			{
				// On any exception, the method returns sIPAddress as it stood at that moment.
				Logger.Trace( "[AndroidSystemInfo:GetIPAddress] EXCEPTION E=" + E.ToString());
			}
			
			Logger.Trace( "[AndroidSystemInfo:GetIPAddress] sIPAddress=" + 
				StringUtilities.ForceString( sIPAddress));

			return sIPAddress;
		}


		// --------------------------------------------------------------------------------
		/// <summary>
		/// ToString
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// The text lists this object's properties through StringUtilities.GetProperties.
			return StringUtilities.GetProperties( this);
		}
	}
}
