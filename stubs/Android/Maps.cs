// Stands in for Google Play Services Maps (Android.Gms.Maps) and the maps-utils marker clustering library.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Device;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		public LatLng(double dLatitude, double dLongitude)
		{
			Latitude = dLatitude;
			Longitude = dLongitude;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }

		public override string ToString()
		{
			return Latitude.ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture) + "," + Longitude.ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture);
		}
	}

	public class Marker : Java.Lang.Object
	{
		internal Marker(MarkerOptions oOptions)
		{
			Position = oOptions.Position;
			Title = oOptions.Title;
			Snippet = oOptions.Snippet;
		}

		public LatLng Position { get; set; }
		public string Title { get; set; }
		public string Snippet { get; set; }
		internal Java.Lang.Object Item { get; set; }

		/// <summary>
		/// Does nothing in this stub, unlike the Maps API, which opens the marker's info window.
		/// </summary>
		public void ShowInfoWindow()
		{
		}

		/// <summary>
		/// Does nothing in this stub: the marker stays in the map's list and in the screen
		/// description, unlike the Maps API, which takes it off the map.
		/// </summary>
		public void Remove()
		{
		}
	}

	public class MarkerOptions : Java.Lang.Object
	{
		internal LatLng Position { get; private set; }
		internal string Title { get; private set; }
		internal string Snippet { get; private set; }

		public MarkerOptions SetPosition(LatLng oPosition) { Position = oPosition; return this; }
		public MarkerOptions SetTitle(string sTitle) { Title = sTitle; return this; }
		public MarkerOptions SetSnippet(string sSnippet) { Snippet = sSnippet; return this; }
	}

	public class CameraPosition : Java.Lang.Object
	{
		internal CameraPosition(LatLng oTarget, float fZoom)
		{
			Target = oTarget;
			Zoom = fZoom;
		}

		public LatLng Target { get; private set; }
		public float Zoom { get; private set; }

		public class Builder : Java.Lang.Object
		{
			private LatLng m_oTarget = new LatLng(0, 0);
			private float m_fZoom;

			public Builder()
			{
			}

			public Builder Target(LatLng oTarget) { m_oTarget = oTarget; return this; }
			public Builder Zoom(float fZoom) { m_fZoom = fZoom; return this; }
			/// <summary>
			/// The bearing and tilt are dropped in this stub, so the built CameraPosition holds
			/// only target and zoom, unlike the Maps API, which keeps all four.
			/// </summary>
			public Builder Bearing(float fBearing) { return this; }
			public Builder Tilt(float fTilt) { return this; }

			public CameraPosition Build()
			{
				return new CameraPosition(m_oTarget, m_fZoom);
			}
		}
	}
}

namespace Android.Gms.Maps
{
	public interface IOnMapReadyCallback
	{
		void OnMapReady(GoogleMap oMap);
	}

	public class CameraUpdate : Java.Lang.Object
	{
		internal CameraUpdate(CameraPosition oPosition)
		{
			Position = oPosition;
		}

		internal CameraPosition Position { get; private set; }
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewCameraPosition(CameraPosition oPosition)
		{
			return new CameraUpdate(oPosition);
		}

		public static CameraUpdate NewLatLngZoom(LatLng oTarget, float fZoom)
		{
			return new CameraUpdate(new CameraPosition(oTarget, fZoom));
		}
	}

	public class UiSettings : Java.Lang.Object
	{
		public bool MapToolbarEnabled { get; set; }
		public bool ZoomControlsEnabled { get; set; }
		public bool MyLocationButtonEnabled { get; set; }
		public bool CompassEnabled { get; set; }
	}

	/// <summary>The map: keeps its camera and markers for the screen print; a marker tap is `pick MAP N`.</summary>
	public class GoogleMap : Java.Lang.Object
	{
		private readonly List<Marker> m_oMarkers = new List<Marker>();
		private IOnMarkerClickListener m_oMarkerClick;
		private IOnInfoWindowClickListener m_oInfoWindowClick;
		private IOnCameraChangeListener m_oCameraChange;

		internal GoogleMap()
		{
			UiSettings = new UiSettings();
			CameraPosition = new CameraPosition(new LatLng(0, 0), 2);
		}

		public UiSettings UiSettings { get; private set; }
		public bool MyLocationEnabled { get; set; }
		public CameraPosition CameraPosition { get; private set; }
		public int MapType { get; set; } = 1;
		internal IInfoWindowAdapter InfoWindowAdapter { get; private set; }

		internal IReadOnlyList<Marker> Markers
		{
			get { return m_oMarkers; }
		}

		public Marker AddMarker(MarkerOptions oOptions)
		{
			Marker oMarker = new Marker(oOptions);
			m_oMarkers.Add(oMarker);
			return oMarker;
		}

		public void Clear()
		{
			m_oMarkers.Clear();
		}

		/// <summary>
		/// The camera jumps at once and the change listener runs before the call returns, unlike
		/// the Maps API, which moves the camera over time.
		/// </summary>
		public void AnimateCamera(CameraUpdate oUpdate)
		{
			MoveCamera(oUpdate);
		}

		public void MoveCamera(CameraUpdate oUpdate)
		{
			CameraPosition = oUpdate.Position;
			m_oCameraChange?.OnCameraChange(CameraPosition);
		}

		public void SetOnCameraChangeListener(IOnCameraChangeListener oListener) { m_oCameraChange = oListener; }
		public void SetOnMarkerClickListener(IOnMarkerClickListener oListener) { m_oMarkerClick = oListener; }
		public void SetInfoWindowAdapter(IInfoWindowAdapter oAdapter) { InfoWindowAdapter = oAdapter; }
		public void SetOnInfoWindowClickListener(IOnInfoWindowClickListener oListener) { m_oInfoWindowClick = oListener; }

		/// <summary>A tap on a marker, then on its info window.</summary>
		internal void TapMarker(int iIndex)
		{
			if (iIndex < 0 || iIndex >= m_oMarkers.Count)
			{
				throw new ArgumentOutOfRangeException("iIndex", "no marker " + iIndex + " (markers: " + m_oMarkers.Count + ")");
			}
			Marker oMarker = m_oMarkers[iIndex];
			bool bHandled = m_oMarkerClick != null && m_oMarkerClick.OnMarkerClick(oMarker);
			if (!bHandled)
			{
				if (InfoWindowAdapter != null)
				{
					InfoWindowAdapter.GetInfoWindow(oMarker);
					InfoWindowAdapter.GetInfoContents(oMarker);
				}
				// A marker tap that no listener consumes fires the info-window click right away in
				// this stub, where the Maps API fires it only when the user taps the open info
				// window.
				m_oInfoWindowClick?.OnInfoWindowClick(oMarker);
			}
		}

		internal string Describe()
		{
			return "camera " + CameraPosition.Target + " zoom " + CameraPosition.Zoom + ", markers: "
				+ (m_oMarkers.Count == 0 ? "none" : string.Join("; ", m_oMarkers.Select((o, i) => i + ": " + o.Position + (o.Title != null ? " " + o.Title : ""))));
		}

		public interface IInfoWindowAdapter
		{
			View GetInfoWindow(Marker oMarker);
			View GetInfoContents(Marker oMarker);
		}

		public interface IOnCameraChangeListener
		{
			void OnCameraChange(CameraPosition oPosition);
		}

		public interface IOnMarkerClickListener
		{
			bool OnMarkerClick(Marker oMarker);
		}

		public interface IOnInfoWindowClickListener
		{
			void OnInfoWindowClick(Marker oMarker);
		}
	}

	/// <summary>The view a map fragment shows.</summary>
	public class MapView : ViewGroup
	{
		public MapView(Context oContext)
			: base(oContext)
		{
			Map = new GoogleMap();
		}

		public MapView(Context oContext, Android.Util.IAttributeSet oAttributes)
			: this(oContext)
		{
		}

		internal GoogleMap Map { get; private set; }

		public void GetMapAsync(IOnMapReadyCallback oCallback)
		{
			Phone.Current.Loop.Post(() => oCallback.OnMapReady(Map));
		}

		internal override string Describe()
		{
			return Map.Describe();
		}
	}

	public class SupportMapFragment : Android.Support.V4.App.Fragment
	{
		private MapView m_oMapView;

		public SupportMapFragment()
		{
		}

		public static SupportMapFragment NewInstance()
		{
			return new SupportMapFragment();
		}

		public override View OnCreateView(LayoutInflater oInflater, ViewGroup oContainer, Bundle oSavedInstanceState)
		{
			if (m_oMapView == null)
			{
				m_oMapView = new MapView(Activity);
			}
			return m_oMapView;
		}

		public void GetMapAsync(IOnMapReadyCallback oCallback)
		{
			if (m_oMapView == null)
			{
				m_oMapView = new MapView(Activity);
			}
			m_oMapView.GetMapAsync(oCallback);
		}
	}
}

namespace Com.Google.Maps.Android.Clustering
{
	using global::Android.Gms.Maps;
	using Context = global::Android.Content.Context;
	using View = global::Android.Views.View;

	public interface IClusterItem
	{
		LatLng Position { get; }
	}

	/// <summary>Puts cluster items on the map as markers and routes marker events back to items.</summary>
	public class ClusterManager : Java.Lang.Object, GoogleMap.IOnCameraChangeListener, GoogleMap.IOnMarkerClickListener, GoogleMap.IOnInfoWindowClickListener
	{
		private readonly GoogleMap m_oMap;
		private IOnClusterItemClickListener m_oItemClick;
		private IOnClusterItemInfoWindowClickListener m_oItemInfoWindowClick;

		public ClusterManager(Context oContext, GoogleMap oMap)
		{
			m_oMap = oMap;
			MarkerManager = new MarkerManager();
			MarkerCollection = new MarkerManager.Collection(MarkerManager);
		}

		public MarkerManager MarkerManager { get; private set; }
		public MarkerManager.Collection MarkerCollection { get; private set; }

		/// <summary>
		/// Each item becomes its own marker at once, never grouped, unlike maps-utils, which
		/// clusters items and draws markers only after Cluster runs.
		/// </summary>
		public void AddItem(Java.Lang.Object oItem)
		{
			IClusterItem oClusterItem = (IClusterItem)oItem;
			Marker oMarker = m_oMap.AddMarker(new MarkerOptions().SetPosition(oClusterItem.Position));
			oMarker.Item = oItem;
			MarkerManager.Track(oMarker, MarkerCollection);
		}

		/// <summary>
		/// Clears the whole map here, markers that were added directly included, unlike maps-utils,
		/// which removes only the manager's own items.
		/// </summary>
		public void ClearItems()
		{
			m_oMap.Clear();
		}

		/// <summary>
		/// Does nothing in this stub, unlike maps-utils, which recomputes clusters and redraws
		/// them.
		/// </summary>
		public void Cluster()
		{
		}

		public void SetOnClusterItemClickListener(IOnClusterItemClickListener oListener) { m_oItemClick = oListener; }
		public void SetOnClusterItemInfoWindowClickListener(IOnClusterItemInfoWindowClickListener oListener) { m_oItemInfoWindowClick = oListener; }

		/// <summary>
		/// Empty here, unlike maps-utils, which reclusters when the zoom changes.
		/// </summary>
		public void OnCameraChange(CameraPosition oPosition)
		{
		}

		public bool OnMarkerClick(Marker oMarker)
		{
			return oMarker.Item != null && m_oItemClick != null && m_oItemClick.OnClusterItemClick(oMarker.Item);
		}

		public void OnInfoWindowClick(Marker oMarker)
		{
			if (oMarker.Item != null)
			{
				m_oItemInfoWindowClick?.OnClusterItemInfoWindowClick(oMarker.Item);
			}
		}

		public interface IOnClusterItemClickListener
		{
			bool OnClusterItemClick(Java.Lang.Object oItem);
		}

		public interface IOnClusterItemInfoWindowClickListener
		{
			void OnClusterItemInfoWindowClick(Java.Lang.Object oItem);
		}
	}

	/// <summary>Hands info-window requests on to the adapter of the marker's collection.</summary>
	public class MarkerManager : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
	{
		private readonly Dictionary<Marker, Collection> m_oCollections = new Dictionary<Marker, Collection>();

		internal void Track(Marker oMarker, Collection oCollection)
		{
			m_oCollections[oMarker] = oCollection;
		}

		public View GetInfoWindow(Marker oMarker)
		{
			Collection oCollection;
			return m_oCollections.TryGetValue(oMarker, out oCollection) ? oCollection.Adapter?.GetInfoWindow(oMarker) : null;
		}

		public View GetInfoContents(Marker oMarker)
		{
			Collection oCollection;
			return m_oCollections.TryGetValue(oMarker, out oCollection) ? oCollection.Adapter?.GetInfoContents(oMarker) : null;
		}

		public class Collection : Java.Lang.Object
		{
			internal Collection(MarkerManager oManager)
			{
			}

			internal GoogleMap.IInfoWindowAdapter Adapter { get; private set; }

			public void SetOnInfoWindowAdapter(GoogleMap.IInfoWindowAdapter oAdapter)
			{
				Adapter = oAdapter;
			}
		}
	}
}
