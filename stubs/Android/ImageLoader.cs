// Stands in for Universal Image Loader (Com.Nostra13.Universalimageloader): loads file and other-source images into image views in the background.
using System;
using System.IO;
using System.Threading.Tasks;

using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Com.Nostra13.Universalimageloader.Core
{
	using Com.Nostra13.Universalimageloader.Core.Assist;
	using Com.Nostra13.Universalimageloader.Core.Download;
	using Com.Nostra13.Universalimageloader.Core.Listener;

	/// <summary>Loads an image from its uri on a worker thread and shows it on the UI thread.</summary>
	public class ImageLoader : Java.Lang.Object
	{
		private static readonly ImageLoader c_oInstance = new ImageLoader();
		private ImageLoaderConfiguration m_oConfiguration;
		/// <summary>
		/// Unbounded, keyed by the uri alone and never evicted, unlike the size-limited cache of
		/// Universal Image Loader, whose keys also hold the target size.
		/// </summary>
		private readonly System.Collections.Concurrent.ConcurrentDictionary<string, Bitmap> m_oMemoryCache = new System.Collections.Concurrent.ConcurrentDictionary<string, Bitmap>();

		protected ImageLoader()
		{
		}

		public static ImageLoader Instance
		{
			get { return c_oInstance; }
		}

		public bool IsInited
		{
			get { return m_oConfiguration != null; }
		}

		public void Init(ImageLoaderConfiguration oConfiguration)
		{
			if (m_oConfiguration == null)
			{
				m_oConfiguration = oConfiguration;
			}
		}

		public void Destroy()
		{
			m_oConfiguration = null;
		}

		public void ClearMemoryCache()
		{
			m_oMemoryCache.Clear();
		}

		/// <summary>
		/// Empty here, as no disk cache is kept at all.
		/// </summary>
		public void ClearDiskCache()
		{
		}

		public void DisplayImage(string sUri, ImageView oImageView)
		{
			DisplayImage(sUri, oImageView, null, null, null);
		}

		public void DisplayImage(string sUri, ImageView oImageView, DisplayImageOptions oOptions)
		{
			DisplayImage(sUri, oImageView, oOptions, null, null);
		}

		public void DisplayImage(string sUri, ImageView oImageView, DisplayImageOptions oOptions, IImageLoadingListener oListener)
		{
			DisplayImage(sUri, oImageView, oOptions, oListener, null);
		}

		public void DisplayImage(string sUri, ImageView oImageView, DisplayImageOptions oOptions, IImageLoadingListener oListener, IImageLoadingProgressListener oProgressListener)
		{
			if (m_oConfiguration == null)
			{
				throw new InvalidOperationException("ImageLoader must be init with configuration before using");
			}
			oOptions = oOptions ?? new DisplayImageOptions.Builder().Build();
			UiLoop oLoop = Phone.Current.Loop;
			if (string.IsNullOrEmpty(sUri))
			{
				// With no empty-uri image set, the view keeps its old picture here; Universal
				// Image Loader clears it.
				if (oOptions.ImageForEmptyUri != 0)
				{
					oImageView.SetImageResource(oOptions.ImageForEmptyUri);
				}
				oListener?.OnLoadingStarted(sUri, oImageView);
				oListener?.OnLoadingComplete(sUri, oImageView, null);
				return;
			}
			if (oOptions.CacheInMemory && m_oMemoryCache.TryGetValue(sUri, out Bitmap oCached))
			{
				// A memory-cache hit is shown at once, as UIL does.
				oListener?.OnLoadingStarted(sUri, oImageView);
				oImageView.SetImageBitmap(oCached);
				oImageView.ImageSource = sUri;
				oListener?.OnLoadingComplete(sUri, oImageView, oCached);
				return;
			}
			if (oOptions.ImageOnLoading != 0)
			{
				oImageView.SetImageResource(oOptions.ImageOnLoading);
			}
			else if (oOptions.ResetViewBeforeLoading)
			{
				oImageView.ImageSource = null;
			}
			oListener?.OnLoadingStarted(sUri, oImageView);
			// The progress listener is never called and no thread-pool setting applies here; every
			// load is a separate Task.Run.
			BaseImageDownloader oDownloader = m_oConfiguration.Downloader;
			Task.Run(() =>
			{
				Bitmap oBitmap = null;
				FailReason oFailure = null;
				try
				{
					using (Stream oStream = oDownloader.GetStream(sUri, oOptions.ExtraForDownloader))
					{
						if (oStream == null)
						{
							oFailure = new FailReason(FailReason.FailType.IoError, null);
						}
						else
						{
							oBitmap = BitmapFactory.DecodeStream(oStream);
							if (oBitmap.Encoded.Length == 0)
							{
								oBitmap = null;
								oFailure = new FailReason(FailReason.FailType.DecodingError, null);
							}
						}
					}
				}
				catch (Exception oException)
				{
					oFailure = new FailReason(oException is IOException || oException is FileNotFoundException ? FailReason.FailType.IoError : FailReason.FailType.Unknown, oException);
				}
				// Unlike Universal Image Loader, nothing cancels or checks an earlier load for the
				// same view, so whichever load finishes last is shown.
				oLoop.Post(() =>
				{
					if (oBitmap != null)
					{
						if (oOptions.CacheInMemory)
						{
							m_oMemoryCache[sUri] = oBitmap;
						}
						oImageView.SetImageBitmap(oBitmap);
						oImageView.ImageSource = sUri;
						oListener?.OnLoadingComplete(sUri, oImageView, oBitmap);
					}
					else
					{
						if (oOptions.ImageOnFail != 0)
						{
							oImageView.SetImageResource(oOptions.ImageOnFail);
						}
						oListener?.OnLoadingFailed(sUri, oImageView, oFailure);
					}
				});
			});
		}
	}

	public class ImageLoaderConfiguration : Java.Lang.Object
	{
		internal BaseImageDownloader Downloader { get; private set; }

		public class Builder : Java.Lang.Object
		{
			private readonly ImageLoaderConfiguration m_oConfiguration = new ImageLoaderConfiguration();
			private readonly Context m_oContext;

			public Builder(Context oContext)
			{
				m_oContext = oContext;
			}

			/// <summary>
			/// These settings are accepted and ignored here, while Universal Image Loader applies
			/// them.
			/// </summary>
			public Builder ThreadPriority(int iPriority) { return this; }
			public Builder ThreadPoolSize(int iSize) { return this; }
			public Builder DenyCacheImageMultipleSizesInMemory() { return this; }
			public Builder DiskCacheFileNameGenerator(Cache.Disc.Naming.IFileNameGenerator oGenerator) { return this; }
			public Builder DiskCacheSize(int iSize) { return this; }
			public Builder MemoryCacheSize(int iSize) { return this; }
			public Builder TasksProcessingOrder(QueueProcessingType eType) { return this; }
			public Builder WriteDebugLogs() { return this; }
			/// <summary>
			/// A downloader not derived from BaseImageDownloader becomes null here and is replaced
			/// by the default one in Build; Universal Image Loader takes any IImageDownloader.
			/// </summary>
			public Builder ImageDownloader(IImageDownloader oDownloader) { m_oConfiguration.Downloader = oDownloader as BaseImageDownloader; return this; }

			public ImageLoaderConfiguration Build()
			{
				if (m_oConfiguration.Downloader == null)
				{
					m_oConfiguration.Downloader = new BaseImageDownloader(m_oContext);
				}
				return m_oConfiguration;
			}
		}
	}

	public class DisplayImageOptions : Java.Lang.Object
	{
		internal int ImageOnLoading { get; private set; }
		internal int ImageForEmptyUri { get; private set; }
		internal int ImageOnFail { get; private set; }
		internal bool ResetViewBeforeLoading { get; private set; }
		internal bool CacheInMemory { get; private set; }
		internal Java.Lang.Object ExtraForDownloader { get; private set; }

		public class Builder : Java.Lang.Object
		{
			private readonly DisplayImageOptions m_oOptions = new DisplayImageOptions();

			public Builder()
			{
			}

			public Builder ShowImageOnLoading(int iResourceID) { m_oOptions.ImageOnLoading = iResourceID; return this; }
			public Builder ShowImageForEmptyUri(int iResourceID) { m_oOptions.ImageForEmptyUri = iResourceID; return this; }
			public Builder ShowImageOnFail(int iResourceID) { m_oOptions.ImageOnFail = iResourceID; return this; }
			public Builder CacheInMemory(bool bCache) { m_oOptions.CacheInMemory = bCache; return this; }
			public Builder CacheOnDisk(bool bCache) { return this; }
			public Builder ConsiderExifParams(bool bConsider) { return this; }
			public Builder BitmapConfig(Bitmap.Config eConfig) { return this; }
			public Builder ResetViewBeforeLoading(bool bReset) { m_oOptions.ResetViewBeforeLoading = bReset; return this; }
			public Builder ImageScaleType(ImageScaleType eType) { return this; }
			/// <summary>
			/// Ignored, like the scale type and disk caching, so bitmaps are shown unscaled and
			/// without a fade.
			/// </summary>
			public Builder Displayer(Display.IBitmapDisplayer oDisplayer) { return this; }
			public Builder ExtraForDownloader(Java.Lang.Object oExtra) { m_oOptions.ExtraForDownloader = oExtra; return this; }

			public DisplayImageOptions Build()
			{
				return m_oOptions;
			}
		}
	}
}

namespace Com.Nostra13.Universalimageloader.Core.Assist
{
	public class FailReason : Java.Lang.Object
	{
		public FailReason(FailType eType, Exception oCause)
		{
			Type = eType;
			Cause = oCause;
		}

		public FailType Type { get; private set; }
		public Exception Cause { get; private set; }

		public enum FailType
		{
			IoError,
			DecodingError,
			NetworkDenied,
			OutOfMemory,
			Unknown,
		}
	}

	public enum QueueProcessingType
	{
		Fifo,
		Lifo,
	}

	public enum ImageScaleType
	{
		None,
		NoneSafe,
		InSampleInt,
		InSamplePowerOf2,
		Exactly,
		ExactlyStretched,
	}
}

namespace Com.Nostra13.Universalimageloader.Core.Display
{
	public interface IBitmapDisplayer
	{
	}

	public class FadeInBitmapDisplayer : Java.Lang.Object, IBitmapDisplayer
	{
		public FadeInBitmapDisplayer(int iDurationMillis)
		{
		}
	}

}

namespace Com.Nostra13.Universalimageloader.Core.Download
{
	public interface IImageDownloader
	{
		Stream GetStream(string sImageUri, Java.Lang.Object oExtra);
	}

	/// <summary>Opens file:// and drawable:// images itself; http(s) over the network; anything else goes to GetStreamFromOtherSource.</summary>
	public class BaseImageDownloader : Java.Lang.Object, IImageDownloader
	{
		protected readonly Context Context;

		public BaseImageDownloader(Context oContext)
		{
			Context = oContext;
		}

		public Stream GetStream(string sImageUri, Java.Lang.Object oExtra)
		{
			if (sImageUri.StartsWith("file://"))
			{
				return GetStreamFromFile(sImageUri, oExtra);
			}
			if (sImageUri.StartsWith("http://") || sImageUri.StartsWith("https://"))
			{
				return GetStreamFromNetwork(sImageUri, oExtra);
			}
			// Universal Image Loader also opens content, assets and drawable uris itself; here
			// they all reach GetStreamFromOtherSource, which throws unless overridden.
			return GetStreamFromOtherSource(sImageUri, oExtra);
		}

		protected virtual Stream GetStreamFromFile(string sImageUri, Java.Lang.Object oExtra)
		{
			return File.OpenRead(Android.Net.Uri.Parse(sImageUri).Path);
		}

		protected virtual Stream GetStreamFromNetwork(string sImageUri, Java.Lang.Object oExtra)
		{
			using (System.Net.Http.HttpClient oClient = new System.Net.Http.HttpClient())
			{
				return new MemoryStream(oClient.GetByteArrayAsync(sImageUri).GetAwaiter().GetResult());
			}
		}

		protected virtual Stream GetStreamFromOtherSource(string sImageUri, Java.Lang.Object oExtra)
		{
			throw new NotSupportedException("UIL doesn't support scheme(protocol) by default [" + sImageUri + "]");
		}
	}
}

namespace Com.Nostra13.Universalimageloader.Core.Listener
{
	using Com.Nostra13.Universalimageloader.Core.Assist;

	public interface IImageLoadingListener
	{
		void OnLoadingStarted(string sImageUri, View oView);
		void OnLoadingFailed(string sImageUri, View oView, FailReason oFailReason);
		void OnLoadingComplete(string sImageUri, View oView, Bitmap oLoadedImage);
		void OnLoadingCancelled(string sImageUri, View oView);
	}

	public interface IImageLoadingProgressListener
	{
		void OnProgressUpdate(string sImageUri, View oView, int iCurrent, int iTotal);
	}

	public class SimpleImageLoadingListener : Java.Lang.Object, IImageLoadingListener
	{
		public virtual void OnLoadingStarted(string sImageUri, View oView) { }
		public virtual void OnLoadingFailed(string sImageUri, View oView, FailReason oFailReason) { }
		public virtual void OnLoadingComplete(string sImageUri, View oView, Bitmap oLoadedImage) { }
		public virtual void OnLoadingCancelled(string sImageUri, View oView) { }
	}

	public class PauseOnScrollListener : Java.Lang.Object, AbsListView.IOnScrollListener
	{
		public PauseOnScrollListener(Core.ImageLoader oLoader, bool bPauseOnScroll, bool bPauseOnFling)
		{
		}

		/// <summary>
		/// Both do nothing here, so scrolling never pauses loading as it does in Universal Image
		/// Loader.
		/// </summary>
		public void OnScroll(AbsListView oView, int iFirstVisibleItem, int iVisibleItemCount, int iTotalItemCount) { }
		public void OnScrollStateChanged(AbsListView oView, ScrollState eScrollState) { }
	}
}

namespace Com.Nostra13.Universalimageloader.Cache.Disc.Naming
{
	public interface IFileNameGenerator
	{
		string Generate(string sImageUri);
	}

	public class Md5FileNameGenerator : Java.Lang.Object, IFileNameGenerator
	{
		public string Generate(string sImageUri)
		{
			using (System.Security.Cryptography.MD5 oMd5 = System.Security.Cryptography.MD5.Create())
			{
				return Convert.ToHexString(oMd5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(sImageUri))).ToLowerInvariant();
			}
		}
	}
}

namespace Com.Nostra13.Universalimageloader.Utils
{
	public static class L
	{
		public static void EnableLogging() { }
		public static void DisableLogging() { }
	}
}

