// Stands in for the other device libraries the app binds: SignaturePad (Xamarin.Controls), ZXing.Mobile's scanner and Xamarin.Mobile's Geolocator.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace Xamarin.Controls
{
	/// <summary>A pad a person signs on; the `sign` command draws strokes on it.</summary>
	public class SignaturePadView : ViewGroup
	{
		private readonly List<List<PointF>> m_oStrokes = new List<List<PointF>>();

		public SignaturePadView(Context oContext) : base(oContext) { Width = 480; Height = 200; }
		public SignaturePadView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { Width = 480; Height = 200; }

		public float StrokeWidth { get; set; } = 2;
		public Color StrokeColor { get; set; } = Color.Black;
		public Color BackgroundColor { get; set; } = Color.White;
		public string CaptionText { get; set; }
		public string SignaturePromptText { get; set; }

		public bool IsBlank
		{
			get { return m_oStrokes.Count == 0; }
		}

		public PointF[] Points
		{
			get { return m_oStrokes.SelectMany(o => o).ToArray(); }
		}

		public void Clear()
		{
			m_oStrokes.Clear();
		}

		/// <summary>Draws one stroke, as a finger would.</summary>
		internal void AddStroke(IEnumerable<PointF> oPoints)
		{
			m_oStrokes.Add(oPoints.ToList());
		}

		/// <summary>
		/// bShouldCrop and bKeepAspectRatio are ignored in this stub, so the bitmap is always the
		/// view's full Width by Height, whereas the real pad crops to the drawn strokes when asked.
		/// </summary>
		public Bitmap GetImage(bool bShouldCrop = true, bool bKeepAspectRatio = true)
		{
			Bitmap oBitmap = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
			int iInk = StrokeColor.Argb;
			int iHalf = Math.Max(0, (int)StrokeWidth / 2);
			foreach (List<PointF> oStroke in m_oStrokes)
			{
				for (int i = 1; i < oStroke.Count; i++)
				{
					PointF oFrom = oStroke[i - 1];
					PointF oTo = oStroke[i];
					int iSteps = (int)Math.Max(1, Math.Max(Math.Abs(oTo.X - oFrom.X), Math.Abs(oTo.Y - oFrom.Y)));
					for (int s = 0; s <= iSteps; s++)
					{
						int iX = (int)(oFrom.X + (oTo.X - oFrom.X) * s / iSteps);
						int iY = (int)(oFrom.Y + (oTo.Y - oFrom.Y) * s / iSteps);
						for (int dx = -iHalf; dx <= iHalf; dx++)
						{
							for (int dy = -iHalf; dy <= iHalf; dy++)
							{
								oBitmap.SetPixel(iX + dx, iY + dy, iInk);
							}
						}
					}
				}
			}
			return oBitmap;
		}

		internal override string Describe()
		{
			return IsBlank ? "signature: blank" : "signature: " + m_oStrokes.Count + " strokes";
		}
	}
}

namespace Android.Graphics
{
	public class PointF : Java.Lang.Object
	{
		public PointF(float fX, float fY)
		{
			X = fX;
			Y = fY;
		}

		public float X { get; set; }
		public float Y { get; set; }
	}
}

namespace ZXing.Mobile
{
	public class MobileBarcodeScanningOptions
	{
		public MobileBarcodeScanningOptions()
		{
			PossibleFormats = new List<ZXing.BarcodeFormat>();
		}

		public List<ZXing.BarcodeFormat> PossibleFormats { get; set; }
		public bool? TryHarder { get; set; }
		public bool? AutoRotate { get; set; }
		public bool? UseFrontCameraIfAvailable { get; set; }
	}

	/// <summary>Opens the scanner screen; the `scan TEXT` command answers it, `back` cancels it (null).</summary>
	public class MobileBarcodeScanner
	{
		public MobileBarcodeScanner()
		{
		}

		public static void Initialize(Android.App.Application oApplication)
		{
		}

		public string TopText { get; set; }
		public string BottomText { get; set; }

		public Task<ZXing.Result> Scan()
		{
			return Scan(new MobileBarcodeScanningOptions());
		}

		public Task<ZXing.Result> Scan(MobileBarcodeScanningOptions oOptions)
		{
			return Phone.Current.BeginScan(oOptions);
		}

		public void Cancel()
		{
			Phone.Current.EndScan(null);
		}
	}
}

namespace Xamarin.Geolocation
{
	public enum GeolocationError
	{
		PositionUnavailable = 0,
		Unauthorized = 1,
	}

	public class Position
	{
		public Position()
		{
		}

		public Position(Position oPosition)
		{
			if (oPosition == null)
			{
				throw new ArgumentNullException("oPosition");
			}
			Timestamp = oPosition.Timestamp;
			Latitude = oPosition.Latitude;
			Longitude = oPosition.Longitude;
			Altitude = oPosition.Altitude;
			AltitudeAccuracy = oPosition.AltitudeAccuracy;
			Accuracy = oPosition.Accuracy;
			Heading = oPosition.Heading;
			Speed = oPosition.Speed;
		}

		public DateTimeOffset Timestamp { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public double Altitude { get; set; }
		public double AltitudeAccuracy { get; set; }
		public double Accuracy { get; set; }
		public double Heading { get; set; }
		public double Speed { get; set; }
	}

	public class PositionEventArgs : EventArgs
	{
		public PositionEventArgs(Position oPosition)
		{
			if (oPosition == null)
			{
				throw new ArgumentNullException("oPosition");
			}
			Position = oPosition;
		}

		public Position Position { get; private set; }
	}

	public class PositionErrorEventArgs : EventArgs
	{
		public PositionErrorEventArgs(GeolocationError eError)
		{
			Error = eError;
		}

		public GeolocationError Error { get; private set; }
	}

	/// <summary>The device's GPS: fixes come from the `gps LAT LON` command.</summary>
	public class Geolocator
	{
		public Geolocator(Context oContext)
		{
			Phone.Current.AddGeolocator(this);
		}

		public double DesiredAccuracy { get; set; } = 50;
		public bool IsListening { get; private set; }
		/// <summary>
		/// These are fixed values in this stub; the real Geolocator reads heading support and
		/// availability from the device's location providers.
		/// </summary>
		public bool SupportsHeading { get { return false; } }
		public bool IsGeolocationAvailable { get { return true; } }
		public bool IsGeolocationEnabled { get { return true; } }

		public event EventHandler<PositionEventArgs> PositionChanged;
		public event EventHandler<PositionErrorEventArgs> PositionError;

		public void StartListening(int iMinTime, double dMinDistance)
		{
			StartListening(iMinTime, dMinDistance, false);
		}

		/// <summary>
		/// This only sets IsListening in this stub: no updates are requested, and iMinTime and
		/// dMinDistance never filter what Deliver passes on.
		/// </summary>
		public void StartListening(int iMinTime, double dMinDistance, bool bIncludeHeading)
		{
			if (iMinTime < 0)
			{
				throw new ArgumentOutOfRangeException("iMinTime");
			}
			if (dMinDistance < 0)
			{
				throw new ArgumentOutOfRangeException("dMinDistance");
			}
			if (IsListening)
			{
				throw new InvalidOperationException("This Geolocator is already listening");
			}
			IsListening = true;
		}

		public void StopListening()
		{
			IsListening = false;
		}

		/// <summary>
		/// iTimeout is ignored here: the last fix returns at once, or with none the task faults at
		/// once with TaskCanceledException, where the real Geolocator waits up to the timeout for a
		/// fix.
		/// </summary>
		public Task<Position> GetPositionAsync(int iTimeout)
		{
			Position oLast = Phone.Current.LastFix;
			if (oLast != null)
			{
				return Task.FromResult(new Position(oLast));
			}
			return Task.FromException<Position>(new TaskCanceledException("no position fix yet"));
		}

		/// <summary>Hands a fix to listeners, on the UI thread as the location service does.</summary>
		internal void Deliver(Position oPosition)
		{
			if (IsListening)
			{
				PositionChanged?.Invoke(this, new PositionEventArgs(new Position(oPosition)));
			}
		}

		internal void DeliverError(GeolocationError eError)
		{
			PositionError?.Invoke(this, new PositionErrorEventArgs(eError));
		}
	}
}
