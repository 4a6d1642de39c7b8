/*
 * Shows violations as clustered pins on a Google map. `UfInitializeForm` asks the nested map
 * fragment for its map. `OnMapReady` stores the map and runs `UfPopulateForm` on a thread-pool
 * thread, which loads one violation and hands it to `UpdateMap`. `UpdateMap` switches to the UI
 * thread, rebuilds the cluster manager, adds the pins and their listeners, and moves the camera.
 * The static item-click listener is the shared state that the inner info-window adapter reads to
 * decide which violation to describe. `UfPopulateForm` does nothing until `OnMapReady` has set
 * `GoogleMap`.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using Com.Google.Maps.Android.Clustering;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Core.Models;

using BririDex.Shared.Droid.UI;

using Shared.Droid;

using QuameFen.Shared.Core.Database.PrivateProperty.Violations;
using QuameFen.Shared.Core.Models.PrivateProperty.Violations;
using QuameFen.Shared.Core.Geolocation;

using QuameFen.Shared.Droid.UI.Common.Map;

namespace QuameFen.Shared.Droid.UI.PrivateProperty.ViolationDetail.ViolationLocation
{
    /// <summary>
    /// The fragment implements `IOnMapReadyCallback` so it can pass itself to `GetMapAsync`.
    /// </summary>
    public class RangerViolationLocationMapFragment : BaseFragment, IOnMapReadyCallback
    {
        #region Constructors
        public RangerViolationLocationMapFragment() : base()
		{
            Logger.Trace("[RangerViolationLocationMapFragment:PropertyMapFragment]");
        }
        #endregion

        //=========================================================================================
        // Google Map and Cluster Manager

        protected GoogleMap GoogleMap { get; set; }
        /// <summary>
        /// Each `UpdateMap` call replaces this with a new manager bound to the current map.
        /// </summary>
        protected ClusterManager ClusterManager { get; set; }

        /// <summary>
        /// Being static, this listener is shared by every instance of the fragment. The info-window
        /// adapter reads its `Selected` item instead of the clicked marker, and `UpdateMap`
        /// replaces it each time it runs.
        /// </summary>
        public static BaseClusterItemClickListener<Violation> ClusterItemClickListener { get; set; }

        //-----------------------------------------------------------------------------------------
        #region Inner Class - Violation Info Window Adapter Class

        public class ViolationInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
        {
            public ViolationInfoWindowAdapter(Context oContext, LayoutInflater oInflater, Dictionary<string, Violation> oMarkerDictionary)
            {
                this.AdapterContext = oContext;
                this.LayoutInflater = oInflater;
                this.MarkerDictionary = oMarkerDictionary;
            }

            protected Context AdapterContext { get; set; }
            protected LayoutInflater LayoutInflater { get; set; }
            protected Dictionary<string, Violation> MarkerDictionary { get; set; }

            /// <summary>
            /// Returning null here makes the map keep its default window frame and ask
            /// `GetInfoContents` for the inner view.
            /// </summary>
            public Android.Views.View GetInfoWindow(Marker marker)
            {
                return null;
            }

            /// <summary>
            /// The marker is only checked for null; the violation shown is taken from the shared
            /// click listener. When no violation is found, null is returned and the map falls back
            /// to its default contents.
            /// </summary>
            public Android.Views.View GetInfoContents(Marker marker)
            {
                Android.Views.View oView = null;
                Violation oViolation = null;

                Logger.Trace("[RangerViolationLocationMapFragment:LotInfoWindowAdapter:GetInfoContents]");

                if (marker != null)
                {
                    // This depends on `UpdateMap` having assigned `ClusterItemClickListener`
                    // before any info window opens.
                    oViolation = RangerViolationLocationMapFragment.ClusterItemClickListener.Selected.Item;
                    Logger.Trace("[RangerViolationLocationMapFragment:LotInfoWindowAdapter:GetInfoContents] oLot=" + StringUtilities.ForceString(oViolation, "NULL!!"));

                    if (oViolation != null)
                    {
                        oView = this.LayoutInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_violationlocation_map_fragment_marker, null);

                        TextView oMarkerTitle = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.properties_map_fragment_marker_title);
                        // Each text view is looked up separately, so a layout that lacks one of
                        // these ids just leaves that line out.
                        if (oMarkerTitle != null)
                        {
                            oMarkerTitle.Text = oViolation.GetFormattedVehicleDescription("No Vehicle Description");
                        }   // End of if (oMarkerTitle != null)

                        TextView oMarkerText1 = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.properties_map_fragment_marker_text1);
                        if (oMarkerText1 != null)
                        {
                            string sLicensePlate = oViolation.GetFormattedLicensePlate("No License Plate");

                            oMarkerText1.Text = "License Plate: " + sLicensePlate;
                        }   // End of if (oMarkerText1 != null)

                        TextView oMarkerText2 = oView.FindViewById<TextView>(global::Shared.Droid.Resource.Id.properties_map_fragment_marker_text2);
                        if (oMarkerText2 != null)
                        {
                            oMarkerText2.Text = "VIN: " + StringUtilities.ForceString(oViolation.Vin);
                        }   // End of if (oMarkerText2 != null)
                    }   // End of if (oViolation != null)
                }   // End of if (marker != null)

                return oView;
            }
        }
        #endregion
        //-----------------------------------------------------------------------------------------

        public override Android.Views.View UfPrepareForm(Android.Views.LayoutInflater oInflater, Android.Views.ViewGroup oContainer, Bundle oBundle)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UfPrepareForm]");

            // Passing `attachToRoot` as false leaves attaching the view to the fragment framework;
            // attaching it here as well would add it to the container twice.
            return oInflater.Inflate(global::Shared.Droid.Resource.Layout.ranger_pp_violationdetail_violationlocation_map_fragment, oContainer, false);
        }

        public override void UfInitializeForm(Android.Views.View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UfInitializeForm]");

            // The map lives in a fragment nested inside this fragment's layout, so it is found
            // through the child fragment manager. If it is missing, the map is never requested and
            // the form is never populated.
            SupportMapFragment oMapFragment = (SupportMapFragment)this.ChildFragmentManager.FindFragmentById(global::Shared.Droid.Resource.Id.properties_map_fragment_map);

            if (oMapFragment != null)
            {
                oMapFragment.GetMapAsync(this);
            }
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UfPopulateForm]");

            // When the map is not ready yet, nothing happens; `OnMapReady` calls this method again
            // once `GoogleMap` is set.
            if (this.GoogleMap != null)
            {
                // Only a single violation is loaded. A null result still reaches `UpdateMap`,
                // which skips it and shows the zoomed-out fallback view.
                ViolationModel oViolationModel = new ViolationModel();
                Violation oViolation = await oViolationModel.GetViolation();

                await this.UpdateMap(new List<Violation>() { oViolation });
            }
        }

        void IOnMapReadyCallback.OnMapReady(GoogleMap googleMap)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:IOnMapReadyCallback.OnMapReady]");

            // The map must be stored before population is queued, because `UfPopulateForm` checks
            // `GoogleMap` first.
            this.GoogleMap = googleMap;

#pragma warning disable 4014
            // Population runs on a thread-pool thread so the data load stays off the UI thread.
            // The async delegate is not awaited by anyone, so exceptions are caught and logged
            // here rather than left to escape from it.
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(async (cb) =>
            {
                try
                {
                    await this.UfPopulateForm();
                }
                catch (Exception oException)
                {
                    Logger.Trace("[RangerViolationLocationMapFragment:IOnMapReadyCallback.OnMapReady] EXCEPTION - " + oException.ToString());
                }
            }));
#pragma warning restore 4014
        }

        protected async Task UpdateMap(List<Violation> oViolations)
        {
            Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap]");

            // The activity is read once. A detached fragment has no activity, so the method
            // returns without touching the map.
            Android.App.Activity oActivity = this.Activity;
            if (oActivity == null)
            {
                Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] ACTIVITY IS NULL!");
                return;
            }

            // Map objects must be changed on the UI thread. Called from the thread pool, this
            // posts the work, so the returned task completes before the map has actually been
            // updated.
            oActivity.RunOnUiThread(() => 
            {
                if (this.GoogleMap != null)
                {
                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] Update the map");

                    // Clearing the map and building a new cluster manager means pins from an
                    // earlier call do not remain.
                    this.GoogleMap.Clear();

                    // Enabling the my-location layer requires location permission to have been
                    // granted already.
                    this.GoogleMap.MyLocationEnabled = true;
                    this.GoogleMap.UiSettings.MapToolbarEnabled = true;
                    this.GoogleMap.UiSettings.ZoomControlsEnabled = true;
                    // This holds the position of the first violation that could be mapped; it
                    // stays null when none can be.
                    LatLng oPosition = null;

                    this.ClusterManager = new ClusterManager(this.Activity, this.GoogleMap);

                    // Register a listener that renders the cluster manager and drops pins
                    this.GoogleMap.SetOnCameraChangeListener(this.ClusterManager);
                    // Camera changes let the cluster manager re-cluster at the new zoom, and
                    // marker clicks are routed to its cluster and item click listeners.
                    this.GoogleMap.SetOnMarkerClickListener(this.ClusterManager);

                    // Add the pins
                    if (oViolations != null)
                    {
                        foreach (Violation oViolation in oViolations)
                        {
                            if (oViolation != null)
                            {
                                // Stored coordinates are converted to degrees. When either value
                                // comes back without a value, the violation is logged and left off
                                // the map.
                                double? dLatitude = DegreesConverter.FromOTALatitude(oViolation.Latitude);
                                double? dLongitude = DegreesConverter.FromOTALongitude(oViolation.Longitude);
                                if (dLatitude.HasValue && dLongitude.HasValue)
                                {
                                    BaseClusterItem<Violation> oClusterItem = new BaseClusterItem<Violation>(oViolation, dLatitude.Value, dLongitude.Value);

                                    // Only the first mappable violation sets the camera target;
                                    // later ones are added as pins but do not move it.
                                    if (oPosition == null)
                                    {
                                        oPosition = oClusterItem.Position;
                                    }   // End of if (oPosition == null)

                                    this.ClusterManager.AddItem(oClusterItem);
                                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] oClusterItem=" + oClusterItem.ToString());
                                }   // End of if (dLatitude.HasValue && dLongitude.HasValue)
                                else
                                {
                                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] WARNING - CANNOT MAP VIOLATION.  oViolation=" + oViolation.ToString());
                                }   // End of else of if (dLatitude.HasValue && dLongitude.HasValue)
                            }   // End of if (oViolation != null)
                        }   // End of foreach (Violation oViolation in oViolations)
                    }   // End of if (oViolations != null)

                    // Handing info windows to the marker manager lets it pass each request to the
                    // adapter of the collection that owns the marker. That is how the adapter set
                    // on `MarkerCollection` below comes into use.
                    this.GoogleMap.SetInfoWindowAdapter(this.ClusterManager.MarkerManager);
                    this.GoogleMap.SetOnInfoWindowClickListener(this.ClusterManager);

                    this.ClusterManager.SetOnClusterItemInfoWindowClickListener(new BaseClusterItemInfoWindowClickListener<Violation>()
                    {
                        InfoWindowClicked = async (oBaseClusterItem) =>
                        {
                            Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap:InfoWindowClicked] oBaseClusterItem=" + StringUtilities.ForceString(oBaseClusterItem));

                            Violation oViolation = null;

                            if (oBaseClusterItem != null)
                            {
                                oViolation = oBaseClusterItem.Item;
                            }   // End of if (oBaseClusterItem != null)
                        },
                    });

                    // Set the item click listener
                    ClusterItemClickListener = new BaseClusterItemClickListener<Violation>();
                    this.ClusterManager.SetOnClusterItemClickListener(ClusterItemClickListener);

                    // Set a custom info window adapter for the marker collection
                    this.ClusterManager.MarkerCollection.SetOnInfoWindowAdapter(new ViolationInfoWindowAdapter(this.Activity, this.Activity.LayoutInflater, null));

                    // Zoom onto the first item
                    CameraPosition.Builder oCameraBuilder = new CameraPosition.Builder();

                    // With a mapped violation, the camera centres on it at street-level zoom 17.
                    // Otherwise it falls back to a fixed point at zoom 2, which shows a wide
                    // region.
                    if (oPosition != null)
                    {
                        oCameraBuilder.Target(oPosition);
                        oCameraBuilder.Zoom(17f);
                    }   // End of if (oPosition != null)
                    else
                    {
                        oCameraBuilder.Target(new LatLng(38.83, -98.58));
                        oCameraBuilder.Zoom(2f);
                    }   // End of else of if (oPosition != null)

                    CameraPosition oCameraPosition = oCameraBuilder.Build();
                    // The camera moves to the new position with an animation instead of jumping
                    // there.
                    GoogleMap.AnimateCamera(CameraUpdateFactory.NewCameraPosition(oCameraPosition));
                }   // End of if (GoogleMap != null)
                else
                {
                    Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] MAP IS NULL!");
                }   // End of else of if (GoogleMap != null)

                Logger.Trace("[RangerViolationLocationMapFragment:UpdateMap] Done");
            });
        }   // End of protected Task UpdateMap()
    }
}
