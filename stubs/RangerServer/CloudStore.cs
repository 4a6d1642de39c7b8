// Stands in for the cloud file storage the app's CloudStorage client talks to: account check, upload, list, download, thumbnails.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using StbImageSharp;
using StbImageWriteSharp;

namespace RangerServer
{
	/// <summary>
	/// Paths: GET /cloud/account, PUT|POST /cloud/files/{path}, GET /cloud/files/{path},
	/// GET /cloud/thumbnails/{path}?size=w128h128, GET /cloud/list?job=&amp;violation=&amp;temporary=&amp;folder=.
	/// Every call carries headers X-Cloud-Token and X-Cloud-Secret: the credentials getConfiguration issued to an open session.
	/// Files live under /Ranger/C&lt;companyID&gt;/..., a company only sees its own.
	/// </summary>
	public class CloudStore
	{
		public const string HEADER_TOKEN = "X-Cloud-Token";
		public const string HEADER_SECRET = "X-Cloud-Secret";
		private static readonly Regex c_oSize = new Regex(@"^w(\d{1,4})h(\d{1,4})$", RegexOptions.IgnoreCase);

		private readonly Store m_oStore;

		public CloudStore(Store oStore)
		{
			m_oStore = oStore;
		}

		public void Map(WebApplication oApp)
		{
			oApp.MapGet("/cloud/account", (Func<HttpContext, Task<IResult>>)(c => Run(c, Account)));
			oApp.MapMethods("/cloud/files/{**path}", new[] { "PUT", "POST" }, (HttpContext c, string path) => Run(c, o => Upload(c, o, path)));
			oApp.MapGet("/cloud/files/{**path}", (HttpContext c, string path) => Run(c, o => Download(c, o, path)));
			oApp.MapGet("/cloud/thumbnails/{**path}", (HttpContext c, string path) => Run(c, o => Thumbnail(c, o, path)));
			oApp.MapGet("/cloud/list", (Func<HttpContext, Task<IResult>>)(c => Run(c, o => List(c, o))));
		}

		private async Task<IResult> Run(HttpContext oContext, Func<SeedCompany, Task<IResult>> fAction)
		{
			var sToken = oContext.Request.Headers[HEADER_TOKEN].ToString();
			var sSecret = oContext.Request.Headers[HEADER_SECRET].ToString();
			SeedCompany oCompany;
			lock (m_oStore.Lock)
			{
				oCompany = m_oStore.Seed.companies.FirstOrDefault(c => c.cloud.token == sToken && c.cloud.secret == sSecret
					&& m_oStore.Sessions.Any(s => s.CompanyID == c.id && s.ClosedUtc == null && s.CloudCredentialsIssued));
			}
			if (oCompany == null)
			{
				return Results.Json(new { error = "invalid_access_token", error_description = "Unknown cloud credentials, or none issued to an open session." }, statusCode: 401);
			}
			return await fAction(oCompany);
		}

		private static string Normalize(string sPath) => "/" + (sPath ?? string.Empty).Replace('\\', '/').Trim('/');
		private static bool Owns(SeedCompany oCompany, string sPath) => sPath.StartsWith("/Ranger/C" + oCompany.id + "/", StringComparison.OrdinalIgnoreCase);

		private object Meta(CloudFile f) => new { path = f.Path, name = f.Path.Substring(f.Path.LastIndexOf('/') + 1), size = f.Size, uploaded = f.UploadedUtc };

		private Task<IResult> Account(SeedCompany oCompany)
		{
			lock (m_oStore.Lock)
			{
				return Task.FromResult(Results.Json(new { companyID = oCompany.id, name = oCompany.name, type = oCompany.cloud.type, files = m_oStore.CloudFiles.Count(f => f.CompanyID == oCompany.id) }));
			}
		}

		private async Task<IResult> Upload(HttpContext oContext, SeedCompany oCompany, string sRawPath)
		{
			var sPath = Normalize(sRawPath);
			if (!Owns(oCompany, sPath) || sPath.EndsWith("/") || sPath.Contains("/../"))
			{
				return Results.Json(new { error = "path_not_allowed", path = sPath }, statusCode: 403);
			}
			using var oBuffer = new MemoryStream();
			await oContext.Request.Body.CopyToAsync(oBuffer);
			lock (m_oStore.Lock)
			{
				m_oStore.CloudFiles.RemoveAll(f => string.Equals(f.Path, sPath, StringComparison.OrdinalIgnoreCase));
				var oFile = new CloudFile { CompanyID = oCompany.id, Path = sPath, Data = oBuffer.ToArray(), SessionToken = oContext.Request.Headers[HEADER_TOKEN], UploadedUtc = DateTime.UtcNow };
				m_oStore.CloudFiles.Add(oFile);
				return Results.Json(Meta(oFile));
			}
		}

		private CloudFile Find(SeedCompany oCompany, string sRawPath)
		{
			var sPath = Normalize(sRawPath);
			lock (m_oStore.Lock)
			{
				return m_oStore.CloudFiles.FirstOrDefault(f => f.CompanyID == oCompany.id && string.Equals(f.Path, sPath, StringComparison.OrdinalIgnoreCase));
			}
		}

		private Task<IResult> Download(HttpContext oContext, SeedCompany oCompany, string sRawPath)
		{
			var oFile = Find(oCompany, sRawPath);
			if (oFile == null) return Task.FromResult(Results.Json(new { error = "not_found" }, statusCode: 404));
			var sExtension = Path.GetExtension(oFile.Path).ToLowerInvariant();
			var sType = sExtension == ".png" ? "image/png" : sExtension == ".jpg" || sExtension == ".jpeg" ? "image/jpeg" : sExtension == ".mp4" ? "video/mp4" : "application/octet-stream";
			return Task.FromResult(Results.Bytes(oFile.Data, sType));
		}

		private Task<IResult> Thumbnail(HttpContext oContext, SeedCompany oCompany, string sRawPath)
		{
			var oFile = Find(oCompany, sRawPath);
			if (oFile == null) return Task.FromResult(Results.Json(new { error = "not_found" }, statusCode: 404));
			var oSize = c_oSize.Match(oContext.Request.Query["size"].ToString() is { Length: > 0 } s ? s : "w128h128");
			if (!oSize.Success) return Task.FromResult(Results.Json(new { error = "bad_size" }, statusCode: 400));
			ImageResult oImage;
			try
			{
				oImage = ImageResult.FromMemory(oFile.Data, StbImageSharp.ColorComponents.RedGreenBlue);
			}
			catch (Exception)
			{
				return Task.FromResult(Results.Json(new { error = "not_an_image" }, statusCode: 415));
			}
			int iWidth = int.Parse(oSize.Groups[1].Value), iHeight = int.Parse(oSize.Groups[2].Value);
			var abyPixels = Downscale(oImage.Data, oImage.Width, oImage.Height, iWidth, iHeight);
			using var oOut = new MemoryStream();
			new ImageWriter().WriteJpg(abyPixels, iWidth, iHeight, StbImageWriteSharp.ColorComponents.RedGreenBlue, oOut, 85);
			return Task.FromResult(Results.Bytes(oOut.ToArray(), "image/jpeg"));
		}

		/// <summary>Centre crop to the target's aspect ratio, then area-average (box filter) down to the target size (RGB).</summary>
		public static byte[] Downscale(byte[] abySource, int iSrcW, int iSrcH, int iDstW, int iDstH)
		{
			double dScale = Math.Min((double)iSrcW / iDstW, (double)iSrcH / iDstH);
			double dCropW = iDstW * dScale, dCropH = iDstH * dScale;
			double dLeft = (iSrcW - dCropW) / 2, dTop = (iSrcH - dCropH) / 2;
			var abyResult = new byte[iDstW * iDstH * 3];
			for (int y = 0; y < iDstH; y++)
			{
				int iY0 = (int)(dTop + y * dScale), iY1 = Math.Max(iY0 + 1, (int)(dTop + (y + 1) * dScale));
				for (int x = 0; x < iDstW; x++)
				{
					int iX0 = (int)(dLeft + x * dScale), iX1 = Math.Max(iX0 + 1, (int)(dLeft + (x + 1) * dScale));
					long r = 0, g = 0, b = 0, n = 0;
					for (int sy = iY0; sy < Math.Min(iY1, iSrcH); sy++)
					{
						for (int sx = iX0; sx < Math.Min(iX1, iSrcW); sx++)
						{
							int i = (sy * iSrcW + sx) * 3;
							r += abySource[i]; g += abySource[i + 1]; b += abySource[i + 2]; n++;
						}
					}
					int o = (y * iDstW + x) * 3;
					n = Math.Max(n, 1);
					abyResult[o] = (byte)(r / n); abyResult[o + 1] = (byte)(g / n); abyResult[o + 2] = (byte)(b / n);
				}
			}
			return abyResult;
		}

		/// <summary>Files whose name carries _J&lt;job&gt;, _V&lt;violation&gt; or _T&lt;temporary id&gt; (exact segment), optionally under a folder.</summary>
		private Task<IResult> List(HttpContext oContext, SeedCompany oCompany)
		{
			var q = oContext.Request.Query;
			string sJob = q["job"], sViolation = q["violation"], sTemporary = q["temporary"], sFolder = q["folder"];
			lock (m_oStore.Lock)
			{
				var oFiles = m_oStore.CloudFiles.Where(f => f.CompanyID == oCompany.id).Where(f =>
				{
					var asSegments = Path.GetFileNameWithoutExtension(f.Path).Split('_');
					bool Has(string sPrefix, string sValue) => string.IsNullOrEmpty(sValue) || asSegments.Contains(sPrefix + sValue, StringComparer.OrdinalIgnoreCase);
					return Has("J", sJob) && Has("V", sViolation) && Has("T", sTemporary)
						&& (string.IsNullOrEmpty(sFolder) || f.Path.StartsWith(Normalize(sFolder) + "/", StringComparison.OrdinalIgnoreCase));
				}).OrderBy(f => f.Path).Select(Meta).ToList();
				return Task.FromResult(Results.Json(oFiles));
			}
		}
	}
}
