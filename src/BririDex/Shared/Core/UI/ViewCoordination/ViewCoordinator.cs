using System;
using System.Collections.Generic;
using System.Linq;
using BririDex.Shared.Core.Diagnostics;


namespace BririDex.Shared.Core.UI.ViewCoordination
{
	/// <summary>
	/// Responsible for managing a hash of <see cref="CoordinatedViewGroup"/> so that views on different screens two can be easily hidden or shown. Follow on hiding is inferred.
	/// An example of how it can be used is to show and hide panels that need to be displayed in different app screens.
	/// </summary>
	public class ViewCoordinator<T>
	{

		/// <summary>
		/// The dictionary of <see cref="CoordinatedViewGroup"/> used to hide and/or show <see cref="IPlatformView"/>s
		/// </summary>
		protected Dictionary<T,CoordinatedViewGroup<T>> m_dictViewGroups;

		/// <summary>
		/// Initializes a new instance of the <see cref="BririDex.Shared.Core.UI.ViewCoordination.ViewCoordinator`1"/> class.
		/// </summary>
		public ViewCoordinator() : this(null) { }

		/// <summary>
		/// ID of the group that is currently displayed.
		/// </summary>
		protected T m_oCurrentID = default(T);

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewCoordinator`1"/> class.
		/// </summary>
		/// <param name="oPlatformNavigation">Platform navigation object.</param>
		public ViewCoordinator(IPlatformNavigation oPlatformNavigation)
		{
			// Null is accepted here; ShowGroup then skips the back-navigation step.
			PlatformNavigation = oPlatformNavigation;
			m_dictViewGroups = new Dictionary<T,CoordinatedViewGroup<T>>();
		}

		/// <summary>
		/// Get or Sets the platform navigation object.
		/// </summary>
		public IPlatformNavigation PlatformNavigation { get; set; }

		/// <summary>
		/// Gets the ID of the group that is currently displayed.
		/// </summary>
		public T CurrentID { get { return m_oCurrentID; } }

		/// <summary>
		/// Removes the coordinated view group from the dictionary of <see cref="CoordinatedViewGroup"/>.
		/// </summary>
		/// <returns><c>true</c>, if it was succesfully removed, <c>false</c> otherwise.</returns>
		/// <param name="oCoordinatedViewGroup">Object to remove.</param>
		public bool Remove(CoordinatedViewGroup<T> oCoordinatedViewGroup)
		{
			return Remove (oCoordinatedViewGroup.ID);
		}

		/// <summary>
		/// Removes the coordinated view group from the dictionary of <see cref="CoordinatedViewGroup"/>.
		/// </summary>
		/// <returns><c>true</c>, if it was succesfully removed, <c>false</c> otherwise.</returns>
		/// <param name="oID">Object to remove.</param>
		public bool Remove(T oID)
		{
			bool bSuccess = false;

			// Removing an ID that is not present is a no-op, and the result is still true.
			m_dictViewGroups.Remove (oID);
			bSuccess = true;

			Logger.Trace ("[ViewCoordinator:Remove] bSuccess=" + bSuccess);
			return bSuccess;
		}

		/// <summary>
		/// Add the specified coordinated view group.
		/// </summary>
		/// <returns><c>true</c>, if added, <c>false</c> otherwise.</returns>
		/// <param name="oViewGroup">coordinated view group to add.</param>
		public bool Add(CoordinatedViewGroup<T> oViewGroup)
		{
			bool bSuccess = false;
			
			Logger.Trace ("[ViewCoordinator:Add] ID=" + oViewGroup.ID);
			// Removing first lets a group replace one with the same ID instead of making
			// Dictionary.Add throw on a duplicate key.
			Remove (oViewGroup);
			m_dictViewGroups.Add (oViewGroup.ID, oViewGroup);
			bSuccess = true;

			Logger.Trace ("[ViewCoordinator:Add] bSuccess=" + bSuccess);
			return bSuccess;
		}

		/// <summary>
		/// Adds a coordinated view group and infers which views need to be hid when another group is shown.
		/// </summary>
		/// <returns><c>true</c>, if inferring and addition was successful, <c>false</c> otherwise.</returns>
		/// <param name="oViewGroup">Group of views to add.</param>
		public bool AddInferHidden(CoordinatedViewGroup<T> oViewGroup)
		{
			bool bSuccess = false;

			Logger.Trace ("[ViewCoordinator:AddInferHidden] ID=" + oViewGroup.ID);
			// The group is stored first so its ShowViews take part in the inference below.
			Add (oViewGroup); //oViewGroup: now in iteration are used to go through the views to hide
			List<IPlatformView>  lstAllShowViews = new List<IPlatformView> ();

			foreach (var keyValPair in m_dictViewGroups) 
			{
				if (keyValPair.Value.ShowViews != null)
				{
					lstAllShowViews.AddRange (keyValPair.Value.ShowViews); //List of ALL views to show
				}
			}

			Logger.Trace ("[ViewCoordinator:AddInferHidden] Total views to Show = " + lstAllShowViews.Count);

			// Every group is updated, not just the new one, so existing groups also learn to hide
			// the newcomer's views. For example, if A shows v1 and B shows v2, A hides v2 and B
			// hides v1. HideViews only grows here.
			foreach (var keyValPair in m_dictViewGroups) 
			{
				if (!keyValPair.Equals(default(KeyValuePair<T, CoordinatedViewGroup<T>>)))
				{
					foreach (IPlatformView oView in lstAllShowViews) 
					{
						if (oView != null)
						{
							// Views are matched with SamePlatformView, so a group never hides a
							// view it shows itself.
							if (keyValPair.Value.ShowViews == null || !keyValPair.Value.ShowViews.Any (plat => plat != null && plat.SamePlatformView (oView))) 
							{
								if (keyValPair.Value.HideViews == null) 
								{
									keyValPair.Value.HideViews = new List<IPlatformView> ();
								}	
								// This keeps HideViews free of duplicates when several groups show
								// the same view.
								if (!keyValPair.Value.HideViews.Any (plat => plat.SamePlatformView (oView)))
								{
									keyValPair.Value.HideViews.Add (oView);
								}
							}
						}
					}

					if (keyValPair.Key != null)
					{
						Logger.Trace ("[ViewCoordinator:AddInferHidden] Key T=" + keyValPair.Key);
					}
					if ((keyValPair.Value != null) && (keyValPair.Value.HideViews != null))
					{
						Logger.Trace ("[ViewCoordinator:AddInferHidden] Value HideViews.Count=" + keyValPair.Value.HideViews.Count);
					}
				}
			}

			bSuccess = true;
			
			Logger.Trace ("[ViewCoordinator:AddInferHidden] bSuccess=" + bSuccess);
			return bSuccess;
		}

		/// <summary>
		/// Show a view group and hide all the views in the remaining groups.
		/// </summary>
		/// <returns><c>true</c>, if group was shown , <c>false</c> otherwise.</returns>
		/// <param name="oID">ID of view group to show.</param>
		public bool ShowGroup(T oID)
		{
			bool bSuccess = false;

			Logger.Trace ("[ViewCoordinator:ShowGroup] oID=" + oID);

			//Easier to save as a property rather than catch the error.
			T oPreviousID = m_oCurrentID; 
			// The new ID is stored before Show runs and restored below when the ID is unknown or
			// Show returns false, so CurrentID changes only when a group is actually shown.
			m_oCurrentID = oID;

			CoordinatedViewGroup<T> oViewGroup = null;
			// Dictionary lookup throws if oID is null for a reference-type T, so callers must pass
			// a non-null ID.
			if (m_dictViewGroups.TryGetValue (oID, out oViewGroup)) 
			{
				Logger.Trace("[ViewCoordinator:ShowGroup] oViewGroup=" + oViewGroup.ToString());
				bSuccess = oViewGroup.Show ();
				// Back navigation follows the shown group's setting, and only after a successful
				// show; with no navigation object it is left alone.
				if (bSuccess && PlatformNavigation != null)
				{
					PlatformNavigation.EnableBackwardkNavigation(oViewGroup.BackNavigationEnabled);
				}
			}

			if (!bSuccess)
			{
				m_oCurrentID = oPreviousID; //Reset to previous
			}

			Logger.Trace ("[ViewCoordinator:ShowGroup] bSuccess=" + bSuccess);

			return bSuccess;
		}
	} //end of class
} //end of namespace
