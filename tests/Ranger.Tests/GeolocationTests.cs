/*
 * Checks two small helpers: the OTA coordinate text with its hemisphere prefix, both ways, and the
 * SQLite file path built from the app name.
 */
using System;
using System.IO;

using QuameFen.Shared.Core.Geolocation;
using SQLite;
using Xunit;

namespace Ranger.Tests
{
	public class GeolocationTests
	{
		[Fact]
		public void DegreesConverterWritesAndReadsTheHemispherePrefix()
		{
			// Expected text is built with the current culture's ToString, so the decimal separator
			// follows the machine running the test.
			Assert.Equal("S " + 33.5.ToString(), DegreesConverter.ToOTALatitude(-33.5));
			Assert.Equal("E " + 151.25.ToString(), DegreesConverter.ToOTALongitude(151.25));
			Assert.Equal(-33.5, DegreesConverter.FromOTALatitude("S " + 33.5.ToString()));
			Assert.Equal(-151.25, DegreesConverter.FromOTALongitude("W " + 151.25.ToString()));
			Assert.Equal(string.Empty, DegreesConverter.ToOTALatitude(null));
			// A prefix with no number after it yields null rather than zero.
			Assert.Null(DegreesConverter.FromOTALatitude("S "));
		}

		[Fact]
		public void DatabasePathIsTheAppNameInThePersonalFolder()
		{
			string sPersonal = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			var oUtils = new SQLiteUtils();

			Assert.Equal(Path.Combine(sPersonal, "Ranger.db3"), oUtils.GenerateDatabaseFilename("Ranger"));
			// A null name falls back to "MyDatabase".
			Assert.Equal(Path.Combine(sPersonal, "MyDatabase.db3"), oUtils.GenerateDatabaseFilename(null));
		}
	}
}
