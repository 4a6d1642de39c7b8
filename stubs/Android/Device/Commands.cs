// Stands in for a person's hands and eyes on the phone: the typed commands and the printed screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

using Android.App;
using Android.Preferences;
using Android.Views;
using Android.Widget;

namespace Android.Device
{
	public sealed partial class Phone
	{
		#region Commands

		private void Execute(string sCommand)
		{
			string[] sParts = sCommand.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string sVerb = sParts.Length > 0 ? sParts[0] : "screen";
			string sArg1 = sParts.Length > 1 ? sParts[1] : null;
			string sRest = sParts.Length > 2 ? sParts[2] : null;
			switch (sVerb)
			{
				case "screen":
					break;
				case "wait":
					Thread.Sleep(int.Parse(Need(sArg1, "wait MS"), CultureInfo.InvariantCulture));
					break;
				case "type":
					Need(sArg1, "type ID TEXT");
					Loop.Invoke(() => Type(sArg1, sRest ?? ""));
					break;
				case "tap":
					Loop.Invoke(() => Tap(Need(sArg1, "tap ID")));
					break;
				case "ime":
					Loop.Invoke(() => ((TextView)FindView(Need(sArg1, "ime ID"))).PerformEditorAction(Android.Views.InputMethods.ImeAction.Go));
					break;
				case "pick":
					Loop.Invoke(() => Pick(Need(sArg1, "pick ID N"), int.Parse(Need(sRest, "pick ID N"), CultureInfo.InvariantCulture)));
					break;
				case "menu":
					Loop.Invoke(() => Menu(Need(sArg1, "menu ID")));
					break;
				case "dialog":
					Loop.Invoke(() => Dialog(Need(sArg1, "dialog BUTTON") + (sRest != null ? " " + sRest : "")));
					break;
				case "back":
					Loop.Invoke(Back);
					break;
				case "photo":
					Loop.Invoke(() => Photo(Need(sArg1, "photo FILE") + (sRest != null ? " " + sRest : "")));
					break;
				case "sign":
					Loop.Invoke(() => Sign(sArg1));
					break;
				case "scan":
					Loop.Invoke(() =>
					{
						if (m_oPendingScan == null) throw new InvalidOperationException("no scanner is open");
						EndScan(Need(sArg1, "scan TEXT") + (sRest != null ? " " + sRest : ""));
					});
					break;
				case "gps":
					Gps(double.Parse(Need(sArg1, "gps LAT LON"), CultureInfo.InvariantCulture), double.Parse(Need(sRest, "gps LAT LON"), CultureInfo.InvariantCulture));
					break;
				case "network":
					NetworkOn = Need(sArg1, "network on|off") == "on";
					break;
				default:
					throw new ArgumentException("unknown command: " + sVerb + " (screen, type, tap, ime, pick, menu, dialog, back, photo, sign, scan, gps, network, wait, quit)");
			}
		}

		private static string Need(string sValue, string sUsage)
		{
			if (string.IsNullOrEmpty(sValue))
			{
				throw new ArgumentException("usage: " + sUsage);
			}
			return sValue;
		}

		private Activity Top()
		{
			Activity oTop = CurrentActivity;
			if (oTop == null)
			{
				throw new InvalidOperationException("the app has ended");
			}
			return oTop;
		}

		/// <summary>A visible view by its id name: in the open dialog first, then on the screen.</summary>
		private View FindView(string sName)
		{
			int iID = ResourceTable.IdOf("id", sName);
			View oView = m_oDialogs.Select(o => o.FindViewById(iID)).LastOrDefault(o => o != null)
				?? Top().FindViewById(iID);
			if (oView == null)
			{
				throw new InvalidOperationException("no view " + sName + " on the screen");
			}
			if (!oView.IsShown)
			{
				throw new InvalidOperationException("view " + sName + " is not visible");
			}
			return oView;
		}

		private void Type(string sName, string sText)
		{
			if (Top() is PreferenceActivity oSettings && oSettings.FindPreference(sName) != null)
			{
				oSettings.FindPreference(sName).Enter(sText);
				return;
			}
			View oView = FindView(sName);
			TextView oText = oView as TextView;
			if (oText == null || oText is Button)
			{
				throw new InvalidOperationException("view " + sName + " is a " + oView.GetType().Name + ", not a text field");
			}
			if (!oText.Enabled)
			{
				throw new InvalidOperationException("view " + sName + " is disabled");
			}
			oText.RequestFocus();
			oText.Text = sText;
		}

		private void Tap(string sName)
		{
			if (Top() is PreferenceActivity oSettings && oSettings.FindPreference(sName) is CheckBoxPreference oCheck)
			{
				oCheck.Checked = !oCheck.Checked;
				return;
			}
			View oView = FindView(sName);
			if (!oView.Enabled)
			{
				throw new InvalidOperationException("view " + sName + " is disabled");
			}
			oView.PerformClick();
		}

		private void Pick(string sName, int iPosition)
		{
			View oView = FindView(sName);
			switch (oView)
			{
				case Spinner oSpinner:
					oSpinner.Pick(iPosition);
					break;
				case AdapterView oList:
					oList.PerformItemClick(iPosition);
					break;
				case Android.Support.V4.View.ViewPager oPager:
					oPager.SetCurrentItem(iPosition, false);
					break;
				case Android.Gms.Maps.MapView oMap:
					oMap.Map.TapMarker(iPosition);
					break;
				case RadioGroup oGroup:
					RadioButton oButton = oGroup.Children.OfType<RadioButton>().ElementAtOrDefault(iPosition);
					if (oButton == null) throw new ArgumentOutOfRangeException("iPosition", "no radio button " + iPosition);
					oButton.PerformClick();
					break;
				default:
					throw new InvalidOperationException("view " + sName + " is a " + oView.GetType().Name + ": nothing to pick");
			}
		}

		private void Menu(string sName)
		{
			Activity oTop = Top();
			int iID = sName == "home" ? Android.Resource.Id.Home : ResourceTable.IdOf("id", sName);
			IMenuItem oItem = iID == Android.Resource.Id.Home ? new MenuItem(iID, "home") : oTop.BuildMenu().FindItem(iID);
			if (oItem == null || !oItem.IsVisible)
			{
				throw new InvalidOperationException("no menu item " + sName + " on the action bar");
			}
			if (!oItem.IsEnabled)
			{
				throw new InvalidOperationException("menu item " + sName + " is disabled");
			}
			oTop.PerformMenuItem(oItem);
		}

		private void Dialog(string sButton)
		{
			AlertDialog oDialog = m_oDialogs.OfType<AlertDialog>().LastOrDefault();
			if (oDialog == null)
			{
				throw new InvalidOperationException("no dialog is open");
			}
			if (!oDialog.Press(sButton))
			{
				throw new InvalidOperationException("the dialog has no button " + sButton + " (buttons: " + string.Join(", ", oDialog.ButtonTexts) + ")");
			}
		}

		private void Back()
		{
			Dialog oDialog = m_oDialogs.LastOrDefault();
			if (oDialog != null)
			{
				if (oDialog.Cancelable)
				{
					oDialog.Cancel();
				}
				return;
			}
			if (m_oPendingScan != null)
			{
				EndScan(null);
				return;
			}
			if (m_oPendingOutside != null)
			{
				AnswerOutside(Result.Canceled);
				return;
			}
			Top().OnBackPressed();
		}

		private void Photo(string sFile)
		{
			PendingOutside oPending = m_oPendingOutside;
			if (oPending == null || oPending.Intent.Action != Android.Provider.MediaStore.ActionImageCapture)
			{
				throw new InvalidOperationException("no camera is open");
			}
			if (!File.Exists(sFile))
			{
				throw new FileNotFoundException("no photo file " + sFile);
			}
			Android.Net.Uri oOutput = oPending.Intent.Extras.Get(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
			if (oOutput != null)
			{
				string sTarget = oOutput.Path;
				Directory.CreateDirectory(Path.GetDirectoryName(sTarget));
				File.Copy(sFile, sTarget, true);
				Unprinted("photo saved to " + sTarget);
			}
			AnswerOutside(Result.Ok);
		}

		private void Sign(string sName)
		{
			View oRoot = Top().ContentRoot;
			Xamarin.Controls.SignaturePadView oPad = sName != null
				? FindView(sName) as Xamarin.Controls.SignaturePadView
				: Visible(oRoot).OfType<Xamarin.Controls.SignaturePadView>().FirstOrDefault();
			if (oPad == null)
			{
				throw new InvalidOperationException("no signature pad on the screen");
			}
			float fW = oPad.Width;
			float fH = oPad.Height;
			// The signature is always the same two strokes, scaled to the pad, whatever a person
			// would draw. The first stroke is 20 points along a sine curve: i = 0 gives (0.1·W,
			// 0.5·H) and i = 19 gives x = 0.86·W. The second is a straight line from (0.2·W,
			// 0.8·H) to (0.8·W, 0.8·H).
			oPad.AddStroke(Enumerable.Range(0, 20).Select(i => new Android.Graphics.PointF(fW * (0.1f + 0.04f * i), fH * (0.5f + 0.3f * (float)Math.Sin(i / 2.0)))));
			oPad.AddStroke(new[] { new Android.Graphics.PointF(fW * 0.2f, fH * 0.8f), new Android.Graphics.PointF(fW * 0.8f, fH * 0.8f) });
		}

		private void Gps(double dLatitude, double dLongitude)
		{
			// Only latitude and longitude come from the command. Every fix gets a fixed accuracy
			// of 5 and the current UTC time, unlike a real receiver, where both vary.
			Xamarin.Geolocation.Position oFix = new Xamarin.Geolocation.Position
			{
				Latitude = dLatitude,
				Longitude = dLongitude,
				Accuracy = 5,
				Timestamp = DateTimeOffset.UtcNow,
			};
			LastFix = oFix;
			List<Xamarin.Geolocation.Geolocator> oListeners;
			lock (m_oGeolocators)
			{
				oListeners = m_oGeolocators.Where(o => o.IsListening).ToList();
			}
			Unprinted("gps fix " + dLatitude.ToString(CultureInfo.InvariantCulture) + "," + dLongitude.ToString(CultureInfo.InvariantCulture) + (oListeners.Count == 0 ? " (nobody listening)" : ""));
			Loop.Invoke(() =>
			{
				foreach (Xamarin.Geolocation.Geolocator oGeolocator in oListeners)
				{
					oGeolocator.Deliver(oFix);
				}
			});
		}

		#endregion

		#region Screen

		private static IEnumerable<View> Visible(View oView)
		{
			if (oView.Visibility != ViewStates.Visible)
			{
				yield break;
			}
			yield return oView;
			if (oView is ViewGroup oGroup && !(oView is AdapterView))
			{
				foreach (View oChild in oGroup.Children.ToList())
				{
					foreach (View oDescendant in Visible(oChild))
					{
						yield return oDescendant;
					}
				}
			}
		}

		private string Print()
		{
			StringBuilder oOut = new StringBuilder();
			Activity oTop = CurrentActivity;
			if (oTop == null)
			{
				oOut.AppendLine("== (the app has ended)");
			}
			else
			{
				oOut.AppendLine("== " + oTop.GetType().Name + " \"" + oTop.Title + "\"" + (m_oPendingOutside != null ? "  (covered by an outside app: " + m_oPendingOutside.Intent.Action + ")" : ""));
				if (oTop is PreferenceActivity oSettings && oSettings.PreferenceScreen != null)
				{
					foreach (Preference oPreference in oSettings.PreferenceScreen.AllPreferences())
					{
						string sValue = oPreference.Describe();
						oOut.AppendLine("  " + (oPreference.Key != null ? "[" + oPreference.Key + "] " : "") + oPreference.GetType().Name + " \"" + oPreference.Title + "\""
							+ (sValue != null ? " = " + sValue : "") + (oPreference.Summary != null ? "  (" + oPreference.Summary + ")" : ""));
					}
				}
				PrintViews(oOut, oTop.ContentRoot, "  ");
				IMenu oMenu = Safe(() => oTop.BuildMenu(), oOut);
				if (oMenu is Android.Views.Menu oItems && oItems.Items.Any(o => o.IsVisible))
				{
					oOut.AppendLine("  menu: " + string.Join(", ", oItems.Items.Where(o => o.IsVisible).Select(o => "[" + ResourceTable.NameOf(o.ItemId) + "] \"" + o.TitleFormatted + "\"" + (o.IsEnabled ? "" : " (disabled)"))));
				}
			}
			foreach (Dialog oDialog in m_oDialogs)
			{
				AlertDialog oAlert = oDialog as AlertDialog;
				oOut.AppendLine("dialog: \"" + oDialog.Title + "\"" + (oAlert?.Message != null ? " \"" + oAlert.Message.Replace("\n", "\\n") + "\"" : "")
					+ (oAlert != null ? " " + string.Join(" ", oAlert.m_oButtons.Select(o => "[" + o.Item2 + "]")) : "")
					+ (oAlert?.m_sItems != null ? " items: " + string.Join(" | ", oAlert.m_sItems.Select((o, i) => i + ": " + o)) : ""));
				if (oAlert?.m_oView != null)
				{
					PrintViews(oOut, oAlert.m_oView, "  ");
				}
			}
			if (m_oPendingScan != null)
			{
				oOut.AppendLine("scanner: open");
			}
			lock (m_oUnprinted)
			{
				foreach (string sLine in m_oUnprinted)
				{
					oOut.AppendLine(sLine);
				}
				m_oUnprinted.Clear();
			}
			return oOut.ToString().TrimEnd();
		}

		private T Safe<T>(Func<T> oFunc, StringBuilder oOut) where T : class
		{
			try
			{
				return oFunc();
			}
			catch (Exception oException)
			{
				oOut.AppendLine("  crash while drawing: " + oException.GetType().Name + ": " + oException.Message);
				lock (m_oCrashes)
				{
					m_oCrashes.Add(oException.ToString());
				}
				return null;
			}
		}

		private void PrintViews(StringBuilder oOut, View oView, string sIndent)
		{
			if (oView.Visibility != ViewStates.Visible)
			{
				return;
			}
			string sValue = oView.Describe();
			bool bHasId = oView.Id != -1 && oView.Id != 0 && oView.Id != Android.Resource.Id.Content;
			if (oView is AdapterView oList)
			{
				PrintAdapterView(oOut, oList, sIndent);
				return;
			}
			if (bHasId && (sValue != null || !(oView is ViewGroup) || oView is Android.Support.V4.View.ViewPager))
			{
				oOut.AppendLine(sIndent + "[" + ResourceTable.NameOf(oView.Id) + "] " + oView.GetType().Name + (sValue != null ? " " + sValue : "") + (oView.Enabled ? "" : " (disabled)"));
			}
			else if (!bHasId && sValue != null && !(oView is TextView oText && oText.Text.Length == 0) && !(oView is ImageView))
			{
				oOut.AppendLine(sIndent + "- " + oView.GetType().Name + " " + sValue);
			}
			if (oView is ViewGroup oGroup)
			{
				foreach (View oChild in oGroup.Children.ToList())
				{
					PrintViews(oOut, oChild, sIndent);
				}
			}
		}

		private void PrintAdapterView(StringBuilder oOut, AdapterView oList, string sIndent)
		{
			string sName = oList.Id == -1 ? "-" : "[" + ResourceTable.NameOf(oList.Id) + "]";
			IAdapter oAdapter = oList.RawAdapter;
			if (oAdapter == null)
			{
				oOut.AppendLine(sIndent + sName + " " + oList.GetType().Name + " (no adapter)");
				return;
			}
			int iCount = oAdapter.Count;
			string sSelected = "";
			if (oList is Spinner oSpinner)
			{
				sSelected = oSpinner.SelectedItemPosition >= 0 && oSpinner.SelectedItemPosition < iCount
					? " selected " + oSpinner.SelectedItemPosition + ": " + Safe(() => RowText(oSpinner.RowView(oSpinner.SelectedItemPosition)), oOut)
					: " nothing selected";
			}
			oOut.AppendLine(sIndent + sName + " " + oList.GetType().Name + " " + iCount + " rows" + sSelected + (oList.Enabled ? "" : " (disabled)"));
			for (int i = 0; i < iCount && i < 100; i++)
			{
				int iRow = i;
				string sRow = Safe(() => RowText(oList.RowView(iRow)), oOut);
				oOut.AppendLine(sIndent + "  " + i + ": " + sRow);
			}
		}

		/// <summary>A row as one line: the values of its visible views, " | " between them.</summary>
		private static string RowText(View oRow)
		{
			List<string> oParts = new List<string>();
			foreach (View oView in Visible(oRow))
			{
				switch (oView)
				{
					case CompoundButton oCheck: oParts.Add(oCheck.Describe()); break;
					case TextView oText: if (oText.Text.Length > 0) oParts.Add(oText.Text.Replace("\n", "\\n")); break;
					case ImageView oImage: if (oImage.ImageSource != null) oParts.Add("image=" + oImage.ImageSource); break;
					case ViewGroup _: break;
					default: string sValue = oView.Describe(); if (sValue != null) oParts.Add(sValue); break;
				}
			}
			return string.Join(" | ", oParts);
		}

		#endregion
	}
}
