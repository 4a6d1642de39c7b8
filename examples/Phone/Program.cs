// The host's part: starts the stand-in phone with the app; commands come on standard input.
using System;

namespace Phone
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			return Android.Device.Phone.Run(typeof(Shared.Droid.Resource).Assembly, args, Console.In, Console.Out);
		}
	}
}
