// Stands in for the smaller Android namespaces the app uses: Graphics, Net, Media, Provider, Text, Util, Webkit, Locations, Telephony.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

using Android.Content;
using Android.Device;

namespace Android.Graphics
{
	public struct Color
	{
		public Color(int iArgb)
		{
			Argb = iArgb;
		}

		public int Argb { get; private set; }

		public static readonly Color Black = new Color(unchecked((int)0xff000000));
		public static readonly Color White = new Color(unchecked((int)0xffffffff));
		public static readonly Color Red = new Color(unchecked((int)0xffff0000));
		public static readonly Color Green = new Color(unchecked((int)0xff00ff00));
		public static readonly Color Blue = new Color(unchecked((int)0xff0000ff));
		public static readonly Color Gray = new Color(unchecked((int)0xff888888));
		public static readonly Color Transparent = new Color(0);

		/// <summary>
		/// The hex digits are padded on the left with f to eight, so a short value gets full alpha
		/// or more, unlike Android, which takes only six or eight digits or a colour name and
		/// throws on anything else.
		/// </summary>
		public static Color ParseColor(string sColor)
		{
			return new Color(unchecked((int)Convert.ToUInt32(sColor.TrimStart('#').PadLeft(8, 'f'), 16)));
		}

		public static Color Rgb(int iRed, int iGreen, int iBlue)
		{
			return new Color(unchecked((int)0xff000000) | (iRed << 16) | (iGreen << 8) | iBlue);
		}
	}

	public enum TypefaceStyle
	{
		Normal = 0,
		Bold = 1,
		Italic = 2,
	}

	public class Typeface : Java.Lang.Object
	{
		public static readonly Typeface Default = new Typeface();
		public static readonly Typeface DefaultBold = new Typeface();
	}

	/// <summary>An image in memory: a size, its pixels (ARGB) and, when read from a file, that file.</summary>
	public class Bitmap : Java.Lang.Object
	{
		private readonly int[] m_iPixels;

		internal Bitmap(int iWidth, int iHeight, string sSource)
		{
			Width = iWidth;
			Height = iHeight;
			Source = sSource;
			m_iPixels = new int[iWidth * iHeight];
			for (int i = 0; i < m_iPixels.Length; i++)
			{
				m_iPixels[i] = unchecked((int)0xffffffff);
			}
		}

		internal Bitmap(byte[] yEncoded, string sSource)
			: this(1, 1, sSource)
		{
			Encoded = yEncoded;
			ReadSize(yEncoded);
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public bool IsRecycled { get; private set; }
		internal string Source { get; private set; }
		internal byte[] Encoded { get; private set; }

		public static Bitmap CreateBitmap(int iWidth, int iHeight, Config eConfig)
		{
			return new Bitmap(iWidth, iHeight, null);
		}

		/// <summary>
		/// A bitmap read from bytes keeps its one-pixel buffer, so its size does not match and
		/// every pixel reads 0, unlike Android, which returns the decoded pixels.
		/// </summary>
		public int GetPixel(int iX, int iY)
		{
			return m_iPixels.Length == Width * Height ? m_iPixels[iY * Width + iX] : 0;
		}

		public void SetPixel(int iX, int iY, int iColor)
		{
			if (iX >= 0 && iY >= 0 && iX < Width && iY < Height && m_iPixels.Length == Width * Height)
			{
				m_iPixels[iY * Width + iX] = iColor;
			}
		}

		/// <summary>
		/// Only sets the flag here; the pixels stay readable, unlike Android, where using a
		/// recycled bitmap throws.
		/// </summary>
		public void Recycle()
		{
			IsRecycled = true;
		}

		/// <summary>Writes the image: the bytes it was read from, or a PNG of its pixels.</summary>
		public bool Compress(CompressFormat eFormat, int iQuality, Stream oStream)
		{
			byte[] yBytes = Encoded ?? EncodePng();
			oStream.Write(yBytes, 0, yBytes.Length);
			oStream.Flush();
			return true;
		}

		private void ReadSize(byte[] yBytes)
		{
			// PNG: width and height in the IHDR chunk.
			if (yBytes.Length > 24 && yBytes[0] == 0x89 && yBytes[1] == 'P')
			{
				Width = (yBytes[16] << 24) | (yBytes[17] << 16) | (yBytes[18] << 8) | yBytes[19];
				Height = (yBytes[20] << 24) | (yBytes[21] << 16) | (yBytes[22] << 8) | yBytes[23];
				return;
			}
			// JPEG: the first start-of-frame marker.
			for (int i = 2; i + 9 < yBytes.Length; i++)
			{
				if (yBytes[i] == 0xff && yBytes[i + 1] >= 0xc0 && yBytes[i + 1] <= 0xc2)
				{
					Height = (yBytes[i + 5] << 8) | yBytes[i + 6];
					Width = (yBytes[i + 7] << 8) | yBytes[i + 8];
					return;
				}
			}
		}

		private byte[] EncodePng()
		{
			using (MemoryStream oRaw = new MemoryStream())
			{
				using (ZLibStream oZip = new ZLibStream(oRaw, CompressionLevel.Fastest, true))
				{
					for (int iY = 0; iY < Height; iY++)
					{
						oZip.WriteByte(0);
						for (int iX = 0; iX < Width; iX++)
						{
							int iPixel = GetPixel(iX, iY);
							oZip.WriteByte((byte)(iPixel >> 16));
							oZip.WriteByte((byte)(iPixel >> 8));
							oZip.WriteByte((byte)iPixel);
							oZip.WriteByte((byte)(iPixel >> 24));
						}
					}
				}
				using (MemoryStream oPng = new MemoryStream())
				{
					oPng.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 }, 0, 8);
					byte[] yHeader = new byte[13];
					WriteInt(yHeader, 0, Width);
					WriteInt(yHeader, 4, Height);
					yHeader[8] = 8;
					yHeader[9] = 6;
					WriteChunk(oPng, "IHDR", yHeader);
					WriteChunk(oPng, "IDAT", oRaw.ToArray());
					WriteChunk(oPng, "IEND", new byte[0]);
					return oPng.ToArray();
				}
			}
		}

		private static void WriteInt(byte[] yBuffer, int iOffset, int iValue)
		{
			yBuffer[iOffset] = (byte)(iValue >> 24);
			yBuffer[iOffset + 1] = (byte)(iValue >> 16);
			yBuffer[iOffset + 2] = (byte)(iValue >> 8);
			yBuffer[iOffset + 3] = (byte)iValue;
		}

		private static void WriteChunk(Stream oStream, string sType, byte[] yData)
		{
			byte[] yChunk = new byte[yData.Length + 12];
			WriteInt(yChunk, 0, yData.Length);
			for (int i = 0; i < 4; i++)
			{
				yChunk[4 + i] = (byte)sType[i];
			}
			Array.Copy(yData, 0, yChunk, 8, yData.Length);
			uint uCrc = 0xffffffff;
			for (int i = 4; i < yData.Length + 8; i++)
			{
				uCrc ^= yChunk[i];
				for (int k = 0; k < 8; k++)
				{
					uCrc = (uCrc & 1) != 0 ? 0xedb88320 ^ (uCrc >> 1) : uCrc >> 1;
				}
			}
			WriteInt(yChunk, yData.Length + 8, unchecked((int)(uCrc ^ 0xffffffff)));
			oStream.Write(yChunk, 0, yChunk.Length);
		}

		public enum CompressFormat
		{
			Jpeg = 0,
			Png = 1,
			Webp = 2,
		}

		public enum Config
		{
			Alpha8 = 1,
			Rgb565 = 3,
			Argb4444 = 4,
			Argb8888 = 5,
		}
	}

	public static class BitmapFactory
	{
		public static Bitmap DecodeFile(string sPath)
		{
			return File.Exists(sPath) ? new Bitmap(File.ReadAllBytes(sPath), sPath) : null;
		}

		/// <summary>
		/// Any bytes give a bitmap here, even bytes that are no image, unlike Android, which
		/// returns null when it cannot decode.
		/// </summary>
		public static Bitmap DecodeByteArray(byte[] yData, int iOffset, int iLength)
		{
			return yData == null ? null : new Bitmap(yData.Skip(iOffset).Take(iLength).ToArray(), null);
		}

		public static Bitmap DecodeStream(Stream oStream)
		{
			using (MemoryStream oBuffer = new MemoryStream())
			{
				oStream.CopyTo(oBuffer);
				return new Bitmap(oBuffer.ToArray(), null);
			}
		}
	}
}

namespace Android.Graphics.Drawables
{
	public class Drawable : Java.Lang.Object
	{
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable(Android.Content.Res.Resources oResources, Bitmap oBitmap)
		{
			Bitmap = oBitmap;
		}

		public Bitmap Bitmap { get; private set; }
	}
}

namespace Android.Net
{
	/// <summary>An Android uri: file, content, tel, mailto, geo, http...</summary>
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		private readonly string m_sUri;

		private Uri(string sUri)
		{
			m_sUri = sUri;
		}

		public static Uri Parse(string sUri)
		{
			return new Uri(sUri);
		}

		public static Uri FromFile(Java.IO.File oFile)
		{
			return new Uri("file://" + oFile.AbsolutePath);
		}

		public string Scheme
		{
			get { int i = m_sUri.IndexOf(':'); return i > 0 ? m_sUri.Substring(0, i) : null; }
		}

		/// <summary>The path of a file uri (or of any hierarchical uri).</summary>
		public string Path
		{
			get
			{
				if (m_sUri.StartsWith("file://"))
				{
					return System.Uri.UnescapeDataString(m_sUri.Substring(7));
				}
				System.Uri oUri;
				return System.Uri.TryCreate(m_sUri, UriKind.Absolute, out oUri) ? oUri.AbsolutePath : null;
			}
		}

		public override string ToString()
		{
			return m_sUri;
		}
	}
}

namespace Android.Media
{
	public enum RingerMode
	{
		Silent = 0,
		Vibrate = 1,
		Normal = 2,
	}

	public enum Stream
	{
		VoiceCall = 0,
		System = 1,
		Ring = 2,
		Music = 3,
		Alarm = 4,
		Notification = 5,
	}

	public enum RingtoneType
	{
		Ringtone = 1,
		Notification = 2,
		Alarm = 4,
	}

	public enum Tone
	{
		Dtmf0 = 0,
		Dtmf9 = 9,
		PropBeep = 24,
		PropAck = 25,
	}

	public class AudioManager : Java.Lang.Object
	{
		internal AudioManager()
		{
		}

		public RingerMode RingerMode
		{
			get { return Phone.Current.RingerMode; }
			set { Phone.Current.RingerMode = value; }
		}
	}

	public static class RingtoneManager
	{
		public static Android.Net.Uri GetDefaultUri(RingtoneType eType)
		{
			// The key is the enum name plus "_sound", so the ringtone and alarm defaults differ
			// from Android's, which end in "ringtone" and "alarm_alert".
			return Android.Net.Uri.Parse("content://settings/system/" + eType.ToString().ToLowerInvariant() + "_sound");
		}
	}

	/// <summary>Plays a sound: the device records it and reports it done on the UI thread.</summary>
	public class MediaPlayer : Java.Lang.Object
	{
		private string m_sSource;

		public event EventHandler Completion;

		public void SetDataSource(Context oContext, Android.Net.Uri oUri)
		{
			m_sSource = oUri?.ToString();
		}

		public void SetDataSource(string sPath)
		{
			m_sSource = sPath;
		}

		public void SetAudioStreamType(Stream eStream)
		{
		}

		public void Prepare()
		{
		}

		/// <summary>
		/// Nothing is played: Completion is posted straight away, unlike Android, which raises it
		/// when playback ends.
		/// </summary>
		public void Start()
		{
			Phone.Current.Record("sound " + m_sSource);
			Phone.Current.Loop.Post(() => Completion?.Invoke(this, EventArgs.Empty));
		}

		public void Stop()
		{
		}

		public void Release()
		{
		}
	}

	public class ToneGenerator : Java.Lang.Object
	{
		public ToneGenerator(Stream eStream, int iVolume)
		{
		}

		public bool StartTone(Tone eTone, int iDurationMs)
		{
			Phone.Current.Record("tone " + eTone + " " + iDurationMs + " ms");
			return true;
		}

		public void Release()
		{
		}
	}
}

namespace Android.Provider
{
	public static class MediaStore
	{
		public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
		public const string ExtraOutput = "output";
	}

	public static class Settings
	{
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
	}
}

namespace Android.Text
{
	[Flags]
	public enum InputTypes
	{
		Null = 0,
		ClassText = 1,
		ClassNumber = 2,
		ClassPhone = 3,
		MaskClass = 15,
		MaskVariation = 4080,
		NumberVariationPassword = 16,
		TextVariationEmailAddress = 32,
		TextVariationPassword = 128,
		TextVariationVisiblePassword = 144,
		TextVariationWebPassword = 224,
	}

	public static class Html
	{
		/// <summary>Turns simple HTML into plain text (tags dropped, breaks kept).</summary>
		public static Java.Lang.ICharSequence FromHtml(string sSource)
		{
			string sText = System.Text.RegularExpressions.Regex.Replace(sSource ?? "", "<br\\s*/?>|</p>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
			sText = System.Text.RegularExpressions.Regex.Replace(sText, "<[^>]*>", "");
			return new Java.Lang.CharSequence(System.Net.WebUtility.HtmlDecode(sText));
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string sText)
		{
			Text = sText;
		}

		public IEnumerable<char> Text { get; private set; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod
	{
	}

	public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
	{
		public static readonly LinkMovementMethod Instance = new LinkMovementMethod();
	}
}

namespace Android.Util
{
	/// <summary>The attributes of a view element in a layout file.</summary>
	public interface IAttributeSet
	{
		int AttributeCount { get; }
		string GetAttributeName(int iIndex);
		string GetAttributeValue(int iIndex);
		string GetAttributeValue(string sNamespace, string sName);
	}

	public static class Log
	{
		public static int Debug(string sTag, string sMessage) { return Write("D", sTag, sMessage); }
		public static int Info(string sTag, string sMessage) { return Write("I", sTag, sMessage); }
		public static int Warn(string sTag, string sMessage) { return Write("W", sTag, sMessage); }
		public static int Error(string sTag, string sMessage) { return Write("E", sTag, sMessage); }
		public static int Verbose(string sTag, string sMessage) { return Write("V", sTag, sMessage); }

		/// <summary>
		/// Always returns 0 in this stub, unlike Android, which returns the number of bytes
		/// written.
		/// </summary>
		private static int Write(string sLevel, string sTag, string sMessage)
		{
			Phone.Current?.WriteLog(sLevel + "/" + sTag + ": " + sMessage);
			return 0;
		}
	}
}

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public Location(string sProvider)
		{
			Provider = sProvider;
		}

		public string Provider { get; private set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public float Accuracy { get; set; }
		public long Time { get; set; }
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		public string DeviceId
		{
			get { return Android.OS.Build.Serial; }
		}

		public string Line1Number
		{
			get { return "5550100"; }
		}
	}
}
