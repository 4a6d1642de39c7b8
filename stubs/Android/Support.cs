// Stands in for the Android Support Library v4: fragments, their manager and transactions, the fragment activity and the view pager.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Device;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	/// <summary>An activity that hosts support fragments and drives them through its own lifecycle.</summary>
	public class FragmentActivity : Android.App.Activity
	{
		private FragmentManager m_oFragmentManager;

		public FragmentActivity()
		{
		}

		public FragmentManager SupportFragmentManager
		{
			get
			{
				if (m_oFragmentManager == null)
				{
					m_oFragmentManager = new FragmentManager(this, null);
				}
				return m_oFragmentManager;
			}
		}

		public virtual void OnAttachFragment(Fragment oFragment)
		{
		}

		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate())
			{
				base.OnBackPressed();
			}
		}

		internal override void PerformCreate(Bundle oBundle)
		{
			SupportFragmentManager.MoveToState(FragmentManager.Created);
			base.PerformCreate(oBundle);
			if (!IsFinishing)
			{
				SupportFragmentManager.MoveToState(FragmentManager.ActivityCreated);
			}
		}

		internal override void PerformStart()
		{
			base.PerformStart();
			SupportFragmentManager.MoveToState(FragmentManager.Started);
		}

		internal override void PerformResume()
		{
			base.PerformResume();
			SupportFragmentManager.MoveToState(FragmentManager.Resumed);
		}

		internal override void PerformPause()
		{
			SupportFragmentManager.MoveToState(FragmentManager.Started);
			base.PerformPause();
		}

		internal override void PerformStop()
		{
			SupportFragmentManager.MoveToState(FragmentManager.ActivityCreated);
			base.PerformStop();
		}

		internal override void PerformDestroy()
		{
			SupportFragmentManager.MoveToState(FragmentManager.Initializing);
			base.PerformDestroy();
		}

		internal override IMenu BuildMenu()
		{
			if (m_oMenu == null)
			{
				Menu oMenu = new Menu(this);
				bool bShow = OnCreateOptionsMenu(oMenu);
				foreach (Fragment oFragment in SupportFragmentManager.AllActive().Where(o => o.HasOptionsMenu))
				{
					oFragment.OnCreateOptionsMenu(oMenu, MenuInflater);
				}
				if (bShow)
				{
					OnPrepareOptionsMenu(oMenu);
				}
				m_oMenu = oMenu;
			}
			return m_oMenu;
		}

		internal override bool PerformMenuItem(IMenuItem oItem)
		{
			if (OnOptionsItemSelected(oItem))
			{
				return true;
			}
			foreach (Fragment oFragment in SupportFragmentManager.AllActive().Where(o => o.HasOptionsMenu))
			{
				if (oFragment.OnOptionsItemSelected(oItem))
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>A part of a screen with its own lifecycle, driven by its manager.</summary>
	public class Fragment : Java.Lang.Object
	{
		private bool m_bHasOptionsMenu;
		private FragmentManager m_oChildManager;

		internal int m_iState;
		internal FragmentManager m_oManager;
		internal ViewGroup m_oContainer;
		internal bool m_bFromLayout;

		public Fragment()
		{
		}

		public FragmentActivity Activity { get; internal set; }
		public View View { get; internal set; }
		public int Id { get; internal set; }
		public string Tag { get; internal set; }
		public Bundle Arguments { get; set; }
		public bool RetainInstance { get; set; }
		public bool IsHidden { get; internal set; }
		public bool UserVisibleHint { get; set; } = true;

		public bool HasOptionsMenu
		{
			get { return m_bHasOptionsMenu; }
			set
			{
				m_bHasOptionsMenu = value;
				Activity?.InvalidateOptionsMenu();
			}
		}

		public void SetHasOptionsMenu(bool bHasMenu)
		{
			HasOptionsMenu = bHasMenu;
		}

		public bool IsAdded { get { return Activity != null && m_iState > FragmentManager.Initializing; } }
		public bool IsResumed { get { return m_iState == FragmentManager.Resumed; } }
		public bool IsVisible { get { return IsAdded && !IsHidden && View != null; } }
		public bool IsDetached { get { return Activity == null; } }

		public FragmentManager FragmentManager
		{
			get { return m_oManager; }
		}

		public FragmentManager ChildFragmentManager
		{
			get
			{
				if (m_oChildManager == null)
				{
					m_oChildManager = new FragmentManager(Activity, this);
				}
				return m_oChildManager;
			}
		}

		public Context Context
		{
			get { return Activity; }
		}

		public Android.Content.Res.Resources Resources
		{
			get { return Activity.Resources; }
		}

		public LayoutInflater LayoutInflater
		{
			get { return LayoutInflater.From(Activity); }
		}

		public string GetString(int iResourceID)
		{
			return Resources.GetString(iResourceID);
		}

		public string GetString(int iResourceID, params object[] oArgs)
		{
			return Resources.GetString(iResourceID, oArgs);
		}

		public void StartActivity(Intent oIntent)
		{
			Activity.StartActivity(oIntent);
		}

		public void StartActivityForResult(Intent oIntent, int iRequestCode)
		{
			Phone.Current.StartActivity(Activity, oIntent, iRequestCode, this);
		}

		#region Lifecycle (overridden by the app, driven by the manager)

		public virtual void OnAttach(Android.App.Activity oActivity) { }
		public virtual void OnCreate(Bundle oSavedInstanceState) { }
		public virtual View OnCreateView(LayoutInflater oInflater, ViewGroup oContainer, Bundle oSavedInstanceState) { return null; }
		public virtual void OnViewCreated(View oView, Bundle oSavedInstanceState) { }
		public virtual void OnActivityCreated(Bundle oSavedInstanceState) { }
		public virtual void OnStart() { }
		public virtual void OnResume() { }
		public virtual void OnPause() { }
		public virtual void OnStop() { }
		public virtual void OnDestroyView() { }
		public virtual void OnDestroy() { }
		public virtual void OnDetach() { }
		public virtual void OnSaveInstanceState(Bundle oOutState) { }
		public virtual void OnHiddenChanged(bool bHidden) { }
		public virtual void OnActivityResult(int iRequestCode, Android.App.Result eResultCode, Intent oData) { }
		public virtual void OnCreateOptionsMenu(IMenu oMenu, MenuInflater oInflater) { }
		public virtual void OnPrepareOptionsMenu(IMenu oMenu) { }
		public virtual bool OnOptionsItemSelected(IMenuItem oItem) { return false; }

		#endregion

		internal FragmentManager ChildManagerIfAny
		{
			get { return m_oChildManager; }
		}

		public override string ToString()
		{
			return GetType().Name + "{id=0x" + Id.ToString("x") + (Tag != null ? " " + Tag : "") + "}";
		}
	}

	public class ListFragment : Fragment
	{
		private ListView m_oListView;

		public ListView ListView
		{
			get { return m_oListView; }
		}

		public IListAdapter ListAdapter
		{
			get { return m_oListView?.Adapter; }
			set
			{
				if (m_oListView == null)
				{
					// The support ListFragment keeps an adapter set before its view exists and
					// applies it once the list is created; this stub throws instead.
					throw new InvalidOperationException("ListFragment has no list view yet");
				}
				m_oListView.Adapter = value;
			}
		}

		public override View OnCreateView(LayoutInflater oInflater, ViewGroup oContainer, Bundle oSavedInstanceState)
		{
			// Only a bare ListView is built, with none of the progress or empty views that the
			// support ListFragment's default layout has.
			m_oListView = new ListView(Activity) { Id = Android.Resource.Id.List };
			m_oListView.ItemClick += (oSender, e) => OnListItemClick(m_oListView, e.View, e.Position, e.Id);
			return m_oListView;
		}

		public virtual void OnListItemClick(ListView oList, View oView, int iPosition, long lId)
		{
		}
	}

	/// <summary>Keeps the fragments of an activity (or of a parent fragment) in step with their host.</summary>
	public class FragmentManager : Java.Lang.Object
	{
		internal const int Initializing = 0;
		internal const int Created = 1;
		internal const int ActivityCreated = 2;
		internal const int Started = 3;
		internal const int Resumed = 4;

		private readonly FragmentActivity m_oActivity;
		private readonly Fragment m_oParent;
		private readonly List<Fragment> m_oFragments = new List<Fragment>();
		private readonly Stack<List<Action>> m_oBackStack = new Stack<List<Action>>();
		private int m_iState;

		internal FragmentManager(FragmentActivity oActivity, Fragment oParent)
		{
			m_oActivity = oActivity;
			m_oParent = oParent;
		}

		public IList<Fragment> Fragments
		{
			get { return m_oFragments.ToList(); }
		}

		public int BackStackEntryCount
		{
			get { return m_oBackStack.Count; }
		}

		public Fragment FindFragmentById(int iID)
		{
			// A miss among this manager's own fragments also searches each fragment's child
			// manager; the support library's lookup stays within this manager.
			return m_oFragments.LastOrDefault(o => o.Id == iID)
				?? m_oFragments.Select(o => o.ChildManagerIfAny?.FindFragmentById(iID)).FirstOrDefault(o => o != null);
		}

		public Fragment FindFragmentByTag(string sTag)
		{
			return m_oFragments.LastOrDefault(o => o.Tag == sTag);
		}

		public FragmentTransaction BeginTransaction()
		{
			return new FragmentTransaction(this);
		}

		public bool ExecutePendingTransactions()
		{
			// Always false here because Commit runs its steps at once, so nothing is pending; the
			// support library runs queued transactions and returns true when there were some.
			return false;
		}

		public bool PopBackStackImmediate()
		{
			if (m_oBackStack.Count == 0)
			{
				return false;
			}
			foreach (Action oUndo in m_oBackStack.Pop())
			{
				oUndo();
			}
			return true;
		}

		public void PopBackStack()
		{
			Phone.Current.Loop.Post(() => PopBackStackImmediate());
		}

		internal void PushBackStack(List<Action> oUndo)
		{
			m_oBackStack.Push(oUndo);
		}

		/// <summary>Every fragment here and in child managers, parents first.</summary>
		internal IEnumerable<Fragment> AllActive()
		{
			foreach (Fragment oFragment in m_oFragments.ToList())
			{
				yield return oFragment;
				if (oFragment.ChildManagerIfAny != null)
				{
					foreach (Fragment oChild in oFragment.ChildManagerIfAny.AllActive())
					{
						yield return oChild;
					}
				}
			}
		}

		internal ViewGroup FindContainer(int iContainerID)
		{
			View oView = m_oParent != null ? m_oParent.View?.FindViewById(iContainerID) : m_oActivity.FindViewById(iContainerID);
			if (oView == null)
			{
				throw new ArgumentException("No view found for id 0x" + iContainerID.ToString("x") + " (" + Phone.Current.ResourceTable.NameOf(iContainerID) + ") for fragment");
			}
			return (ViewGroup)oView;
		}

		/// <summary>Adds a fragment named by a &lt;fragment&gt; element and returns its view.</summary>
		internal View AddFromLayout(Fragment oFragment, int iID, string sTag, ViewGroup oParent)
		{
			oFragment.Id = iID;
			oFragment.Tag = sTag;
			oFragment.m_bFromLayout = true;
			oFragment.m_oContainer = oParent;
			m_oFragments.Add(oFragment);
			MoveFragment(oFragment, Math.Max(m_iState, Created));
			if (oFragment.View == null)
			{
				throw new InvalidOperationException("Fragment " + oFragment.GetType().FullName + " did not create a view.");
			}
			if (iID != 0 && iID != -1)
			{
				oFragment.View.Id = iID;
			}
			return oFragment.View;
		}

		internal void Add(Fragment oFragment, int iContainerID, string sTag)
		{
			oFragment.Id = iContainerID;
			oFragment.Tag = sTag;
			oFragment.m_oContainer = iContainerID == 0 ? null : FindContainer(iContainerID);
			m_oFragments.Add(oFragment);
			MoveFragment(oFragment, m_iState);
		}

		internal void Remove(Fragment oFragment)
		{
			if (m_oFragments.Contains(oFragment))
			{
				MoveFragment(oFragment, Initializing);
				m_oFragments.Remove(oFragment);
			}
		}

		internal IEnumerable<Fragment> InContainer(int iContainerID)
		{
			return m_oFragments.Where(o => o.Id == iContainerID && !o.m_bFromLayout).ToList();
		}

		internal void MoveToState(int iState)
		{
			m_iState = iState;
			foreach (Fragment oFragment in m_oFragments.ToList())
			{
				MoveFragment(oFragment, iState);
			}
		}

		private void MoveFragment(Fragment oFragment, int iTarget)
		{
			while (oFragment.m_iState < iTarget)
			{
				switch (oFragment.m_iState)
				{
					case Initializing:
						oFragment.m_oManager = this;
						oFragment.Activity = m_oActivity;
						oFragment.OnAttach(m_oActivity);
						m_oActivity.OnAttachFragment(oFragment);
						// Saved state is null here: no bundle reaches OnCreate, OnActivityCreated,
						// OnCreateView or OnViewCreated, whereas the support library hands back
						// the state a fragment saved.
						oFragment.OnCreate(null);
						oFragment.m_iState = Created;
						CreateView(oFragment);
						oFragment.ChildManagerIfAny?.MoveToState(Created);
						break;
					case Created:
						oFragment.OnActivityCreated(null);
						oFragment.m_iState = ActivityCreated;
						oFragment.ChildManagerIfAny?.MoveToState(ActivityCreated);
						break;
					case ActivityCreated:
						oFragment.OnStart();
						oFragment.m_iState = Started;
						oFragment.ChildManagerIfAny?.MoveToState(Started);
						break;
					case Started:
						oFragment.OnResume();
						oFragment.m_iState = Resumed;
						oFragment.ChildManagerIfAny?.MoveToState(Resumed);
						break;
				}
			}
			while (oFragment.m_iState > iTarget)
			{
				switch (oFragment.m_iState)
				{
					case Resumed:
						oFragment.ChildManagerIfAny?.MoveToState(Started);
						oFragment.OnPause();
						oFragment.m_iState = Started;
						break;
					case Started:
						oFragment.ChildManagerIfAny?.MoveToState(ActivityCreated);
						oFragment.OnStop();
						oFragment.m_iState = ActivityCreated;
						break;
					case ActivityCreated:
						oFragment.ChildManagerIfAny?.MoveToState(Created);
						oFragment.m_iState = Created;
						break;
					case Created:
						oFragment.ChildManagerIfAny?.MoveToState(Initializing);
						if (oFragment.View != null)
						{
							oFragment.OnDestroyView();
							if (!oFragment.m_bFromLayout)
							{
								oFragment.View.Parent?.RemoveView(oFragment.View);
							}
							oFragment.View = null;
						}
						oFragment.OnDestroy();
						oFragment.OnDetach();
						oFragment.m_iState = Initializing;
						oFragment.Activity = null;
						break;
				}
			}
		}

		private void CreateView(Fragment oFragment)
		{
			if (oFragment.m_oContainer == null && !oFragment.m_bFromLayout)
			{
				return;
			}
			LayoutInflater oInflater = LayoutInflater.From(m_oActivity);
			View oView;
			using (Phone.Current.Inflater.Within(oFragment))
			{
				oView = oFragment.OnCreateView(oInflater, oFragment.m_oContainer, null);
			}
			oFragment.View = oView;
			if (oView != null)
			{
				if (!oFragment.m_bFromLayout && oView.Parent == null)
				{
					oFragment.m_oContainer.AddView(oView);
				}
				oFragment.OnViewCreated(oView, null);
			}
		}
	}

	/// <summary>Adds, replaces and removes fragments; carried out when committed.</summary>
	public class FragmentTransaction : Java.Lang.Object
	{
		private readonly FragmentManager m_oManager;
		private readonly List<Action<List<Action>>> m_oSteps = new List<Action<List<Action>>>();
		private bool m_bAddToBackStack;

		internal FragmentTransaction(FragmentManager oManager)
		{
			m_oManager = oManager;
		}

		public FragmentTransaction Add(int iContainerViewID, Fragment oFragment)
		{
			return Add(iContainerViewID, oFragment, null);
		}

		public FragmentTransaction Add(int iContainerViewID, Fragment oFragment, string sTag)
		{
			m_oSteps.Add(oUndo =>
			{
				m_oManager.Add(oFragment, iContainerViewID, sTag);
				oUndo.Add(() => m_oManager.Remove(oFragment));
			});
			return this;
		}

		public FragmentTransaction Add(Fragment oFragment, string sTag)
		{
			return Add(0, oFragment, sTag);
		}

		public FragmentTransaction Replace(int iContainerViewID, Fragment oFragment)
		{
			return Replace(iContainerViewID, oFragment, null);
		}

		public FragmentTransaction Replace(int iContainerViewID, Fragment oFragment, string sTag)
		{
			m_oSteps.Add(oUndo =>
			{
				foreach (Fragment oOld in m_oManager.InContainer(iContainerViewID))
				{
					m_oManager.Remove(oOld);
					string sOldTag = oOld.Tag;
					oUndo.Insert(0, () => m_oManager.Add(oOld, iContainerViewID, sOldTag));
				}
				m_oManager.Add(oFragment, iContainerViewID, sTag);
				oUndo.Insert(0, () => m_oManager.Remove(oFragment));
			});
			return this;
		}

		public FragmentTransaction Remove(Fragment oFragment)
		{
			m_oSteps.Add(oUndo =>
			{
				int iID = oFragment.Id;
				string sTag = oFragment.Tag;
				m_oManager.Remove(oFragment);
				oUndo.Add(() => m_oManager.Add(oFragment, iID, sTag));
			});
			return this;
		}

		public FragmentTransaction Show(Fragment oFragment)
		{
			m_oSteps.Add(oUndo => SetHidden(oFragment, false));
			return this;
		}

		public FragmentTransaction Hide(Fragment oFragment)
		{
			m_oSteps.Add(oUndo => SetHidden(oFragment, true));
			return this;
		}

		private static void SetHidden(Fragment oFragment, bool bHidden)
		{
			oFragment.IsHidden = bHidden;
			if (oFragment.View != null)
			{
				oFragment.View.Visibility = bHidden ? ViewStates.Gone : ViewStates.Visible;
			}
			oFragment.OnHiddenChanged(bHidden);
		}

		public FragmentTransaction AddToBackStack(string sName)
		{
			// The name is ignored; the back stack here holds only the undo steps of each committed
			// transaction.
			m_bAddToBackStack = true;
			return this;
		}

		public FragmentTransaction SetTransition(int iTransition)
		{
			// Transitions are ignored; nothing is animated.
			return this;
		}

		public int Commit()
		{
			// Steps run at once inside Commit; the support library queues the transaction and runs
			// it later on the main thread.
			List<Action> oUndo = new List<Action>();
			foreach (Action<List<Action>> oStep in m_oSteps)
			{
				oStep(oUndo);
			}
			if (m_bAddToBackStack)
			{
				m_oManager.PushBackStack(oUndo);
			}
			// The support library returns the back stack entry's id, or a negative number when the
			// transaction is not added to the back stack; this stub returns 0 either way.
			return 0;
		}

		public int CommitAllowingStateLoss()
		{
			return Commit();
		}
	}
}

namespace Android.Support.V4.View
{
	/// <summary>Shows one page of a pager adapter at a time; `pick` turns to a page.</summary>
	public class ViewPager : ViewGroup
	{
		private PagerAdapter m_oAdapter;
		private int m_iCurrent;
		private int m_iShown = -1;
		private Java.Lang.Object m_oShownItem;

		public ViewPager(Context oContext) : base(oContext) { }
		public ViewPager(Context oContext, Android.Util.IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public event EventHandler<PageSelectedEventArgs> PageSelected;

		/// <summary>
		/// Stored but unused: only the current page is instantiated here, while the real ViewPager
		/// keeps this many pages alive on each side of it.
		/// </summary>
		public int OffscreenPageLimit { get; set; } = 1;

		public PagerAdapter Adapter
		{
			get { return m_oAdapter; }
			set
			{
				ClearPage();
				if (m_oAdapter != null)
				{
					m_oAdapter.Changed -= HandleChanged;
				}
				m_oAdapter = value;
				m_iCurrent = 0;
				if (m_oAdapter != null)
				{
					m_oAdapter.Changed += HandleChanged;
				}
				Populate();
			}
		}

		public int CurrentItem
		{
			get { return m_iCurrent; }
			set { SetCurrentItem(value, false); }
		}

		public void SetCurrentItem(int iItem, bool bSmoothScroll)
		{
			// bSmoothScroll is ignored; the page changes at once, without the scroll animation the
			// real ViewPager shows.
			int iCount = m_oAdapter?.Count ?? 0;
			int iNew = Math.Max(0, Math.Min(iItem, iCount - 1));
			bool bChanged = iNew != m_iCurrent;
			m_iCurrent = iNew;
			Populate();
			if (bChanged)
			{
				PageSelected?.Invoke(this, new PageSelectedEventArgs(m_iCurrent));
			}
		}

		private void HandleChanged(object oSender, EventArgs e)
		{
			// The support ViewPager asks GetItemPosition which pages moved or vanished; this stub
			// never calls it and instead destroys the current page and instantiates it again when
			// the adapter has items.
			ClearPage();
			Populate();
		}

		private void ClearPage()
		{
			if (m_oAdapter != null && m_iShown >= 0)
			{
				m_oAdapter.DestroyItem(this, m_iShown, m_oShownItem);
			}
			m_iShown = -1;
			m_oShownItem = null;
		}

		private void Populate()
		{
			if (m_oAdapter == null || m_oAdapter.Count == 0 || m_iShown == m_iCurrent)
			{
				return;
			}
			ClearPage();
			m_oShownItem = m_oAdapter.InstantiateItem(this, m_iCurrent);
			m_iShown = m_iCurrent;
		}

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int iPosition)
			{
				Position = iPosition;
			}

			public int Position { get; private set; }
		}
	}

	public abstract class PagerAdapter : Java.Lang.Object
	{
		public const int PositionUnchanged = -1;
		public const int PositionNone = -2;

		internal event EventHandler Changed;

		public abstract int Count { get; }

		public abstract bool IsViewFromObject(Android.Views.View oView, Java.Lang.Object oObject);

		public virtual Java.Lang.Object InstantiateItem(ViewGroup oContainer, int iPosition)
		{
			throw new NotSupportedException("Required method InstantiateItem was not overridden");
		}

		public virtual void DestroyItem(ViewGroup oContainer, int iPosition, Java.Lang.Object oObject)
		{
			throw new NotSupportedException("Required method DestroyItem was not overridden");
		}

		public virtual int GetItemPosition(Java.Lang.Object oObject)
		{
			return PositionUnchanged;
		}

		public virtual IParcelable SaveState()
		{
			return null;
		}

		public virtual void RestoreState(IParcelable oState, Java.Lang.ClassLoader oLoader)
		{
		}

		public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int iPosition)
		{
			return null;
		}

		public virtual void NotifyDataSetChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>
	/// Only a plain view group: no drawers open, close or slide here, unlike the support
	/// DrawerLayout.
	/// </summary>
	public class DrawerLayout : ViewGroup
	{
		public DrawerLayout(Context oContext) : base(oContext) { }
		public DrawerLayout(Context oContext, Android.Util.IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}
}
