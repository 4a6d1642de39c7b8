// Stands in for the hosts of the Ranger servers: one ASP.NET Core process serving every service path, the push hub and cloud storage.
using System;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace RangerServer
{
	public static class Program
	{
		/// <summary>
		/// Builds the server (not started). Arguments: the usual ASP.NET Core ones (e.g. --urls http://127.0.0.1:5080)
		/// plus --seed PATH to read another seed file (default: seed.json built into the assembly).
		/// The new server's store is Store.Current and also app.Services.GetRequiredService&lt;Store&gt;().
		/// </summary>
		public static WebApplication Build(string[] args)
		{
			args ??= new string[0];
			var iSeed = Array.FindIndex(args, a => a == "--seed");
			var sSeedPath = iSeed >= 0 && iSeed + 1 < args.Length ? args[iSeed + 1] : null;
			var oStore = new Store(SeedData.Load(sSeedPath));

			var oBuilder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
			oBuilder.Logging.SetMinimumLevel(args.Contains("--verbose") ? LogLevel.Information : LogLevel.Warning);
			if (string.IsNullOrEmpty(oBuilder.Configuration["urls"]) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
			{
				oBuilder.WebHost.UseUrls("http://127.0.0.1:5080");
			}
			oBuilder.Services.AddSingleton(oStore);
			var oApp = oBuilder.Build();

			var oHub = new PushHub(oStore, oApp.Lifetime.ApplicationStopping);
			new RangerServices(oStore, oHub).Map(oApp);
			oHub.Map(oApp);
			new CloudStore(oStore).Map(oApp);
			MapAdmin(oApp, oStore, oHub);

			Store.Current = oStore;
			Hub = oHub;
			return oApp;
		}

		/// <summary>The push hub of the server built last (a test can push through it).</summary>
		public static PushHub Hub { get; private set; }

		public static void Main(string[] args)
		{
			var oApp = Build(args);
			oApp.Lifetime.ApplicationStarted.Register(() => Console.WriteLine("RangerServer listening on " + string.Join(", ", oApp.Urls)));
			oApp.Run();
		}

		/// <summary>POST /admin/push?session=ID&amp;code=PING&amp;params=a^b ; GET /admin/store (JSON snapshot of everything stored).</summary>
		private static void MapAdmin(WebApplication oApp, Store oStore, PushHub oHub)
		{
			oApp.MapPost("/admin/push", (HttpContext c) =>
			{
				var q = c.Request.Query;
				if (!long.TryParse(q["session"], out var lSessionID) || string.IsNullOrWhiteSpace(q["code"]))
				{
					return Results.BadRequest(new { error = "session (number) and code are required" });
				}
				lock (oStore.Lock)
				{
					if (oStore.OpenSession(lSessionID) == null) return Results.NotFound(new { error = "session " + lSessionID + " is not open" });
				}
				var oMessage = oHub.Push(lSessionID, q["code"].ToString().ToUpperInvariant(), q["params"]);
				return Results.Json(new { id = oMessage.ID, text = oMessage.Text, connections = oHub.ConnectionCount(lSessionID) });
			});
			oApp.MapGet("/admin/store", () => Results.Text(oStore.ToJson(), "application/json"));
		}
	}
}
