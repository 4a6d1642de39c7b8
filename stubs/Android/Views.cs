// Stands in for Android.Views and Android.Views.InputMethods: the view tree, inflaters, menus, the window and the soft keyboard.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Device;
using Android.OS;
using Android.Util;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum SoftInput
	{
		StateUnspecified = 0,
		StateHidden = 2,
		StateAlwaysHidden = 3,
		StateVisible = 4,
		AdjustResize = 16,
		AdjustPan = 32,
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 128,
		Fullscreen = 1024,
	}

	/// <summary>One element of the screen. Keeps its state; the device prints and drives it.</summary>
	public class View : Java.Lang.Object
	{
		private bool m_bFocused;

		public View(Context oContext)
		{
			Context = oContext;
			Enabled = true;
		}

		public View(Context oContext, IAttributeSet oAttributes)
			: this(oContext)
		{
		}

		public Context Context { get; private set; }
		public int Id { get; set; } = -1;
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; }
		public bool Focusable { get; set; } = true;
		public bool Clickable { get; set; } = true;
		public bool Selected { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public ViewGroup Parent { get; internal set; }
		/// <summary>
		/// These are settable with fixed defaults in this stub; in Android, Width and Height are
		/// read-only and come from layout.
		/// </summary>
		public int Width { get; set; } = 480;
		public int Height { get; set; } = 80;
		public float Alpha { get; set; } = 1;

		/// <summary>
		/// This is always the same token here, attached or not; Android gives null for a view not
		/// attached to a window.
		/// </summary>
		public IBinder WindowToken
		{
			get { return WindowTokenStandIn.Instance; }
		}

		public bool IsFocused
		{
			get { return m_bFocused; }
		}

		/// <summary>
		/// This reflects only this view's own focus here; Android's HasFocus is also true when a
		/// descendant holds focus.
		/// </summary>
		public bool HasFocus
		{
			get { return m_bFocused; }
		}

		public bool IsShown
		{
			get { return Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown); }
		}

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		private IOnClickListener m_oClickListener;

		public void SetOnClickListener(IOnClickListener oListener)
		{
			m_oClickListener = oListener;
		}

		/// <summary>What a tap does: raises Click (and the listener) when enabled.</summary>
		public virtual bool PerformClick()
		{
			// Android's performClick still calls the listener on a disabled view; here a disabled
			// view raises nothing and returns false.
			if (!Enabled)
			{
				return false;
			}
			bool bHandled = Click != null || m_oClickListener != null;
			Click?.Invoke(this, EventArgs.Empty);
			m_oClickListener?.OnClick(this);
			return bHandled;
		}

		/// <summary>
		/// With no LongClick handler this still returns true, because the args start handled;
		/// Android's performLongClick returns false when nothing handles it.
		/// </summary>
		public bool PerformLongClick()
		{
			LongClickEventArgs oArgs = new LongClickEventArgs(true);
			LongClick?.Invoke(this, oArgs);
			return oArgs.Handled;
		}

		public View FindViewById(int iID)
		{
			return FindViewTraversal(iID);
		}

		public T FindViewById<T>(int iID) where T : View
		{
			return (T)FindViewTraversal(iID);
		}

		internal virtual View FindViewTraversal(int iID)
		{
			return Id == iID ? this : null;
		}

		internal virtual View FindFocused()
		{
			return m_bFocused ? this : null;
		}

		/// <summary>
		/// Focusable and visibility are not checked and the result is always true; Android refuses
		/// focus, returning false, to a view that is not focusable or not shown.
		/// </summary>
		public bool RequestFocus()
		{
			View oRoot = this;
			while (oRoot.Parent != null)
			{
				oRoot = oRoot.Parent;
			}
			View oOld = oRoot.FindFocused();
			if (oOld != null && oOld != this)
			{
				oOld.ClearFocus();
			}
			if (!m_bFocused)
			{
				m_bFocused = true;
				FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
			}
			return true;
		}

		public void ClearFocus()
		{
			if (m_bFocused)
			{
				m_bFocused = false;
				FocusChange?.Invoke(this, new FocusChangeEventArgs(false));
			}
		}

		public bool Post(Action oAction)
		{
			Phone.Current.Loop.Post(oAction);
			return true;
		}

		public bool PostDelayed(Action oAction, long lDelayMillis)
		{
			Phone.Current.Loop.PostDelayed(oAction, lDelayMillis);
			return true;
		}

		public virtual void Invalidate()
		{
		}

		public void PostInvalidate()
		{
		}

		public void SetBackgroundColor(Android.Graphics.Color oColor)
		{
		}

		public void SetBackgroundResource(int iResourceID)
		{
		}

		public void SetPadding(int iLeft, int iTop, int iRight, int iBottom)
		{
		}

		public override bool Equals(object oOther)
		{
			return ReferenceEquals(this, oOther);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		/// <summary>The value the screen print shows for this view (null shows none).</summary>
		internal virtual string Describe()
		{
			return null;
		}

		public interface IOnClickListener
		{
			void OnClick(View oView);
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool bHandled)
			{
				Handled = bHandled;
			}

			public bool Handled { get; set; }
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool bHasFocus)
			{
				HasFocus = bHasFocus;
			}

			public bool HasFocus { get; private set; }
		}
	}

	internal sealed class WindowTokenStandIn : Java.Lang.Object, IBinder
	{
		internal static readonly WindowTokenStandIn Instance = new WindowTokenStandIn();
	}

	public class ViewGroup : View
	{
		private readonly List<View> m_oChildren = new List<View>();

		public ViewGroup(Context oContext)
			: base(oContext)
		{
		}

		public ViewGroup(Context oContext, IAttributeSet oAttributes)
			: base(oContext, oAttributes)
		{
		}

		public int ChildCount
		{
			get { return m_oChildren.Count; }
		}

		public View GetChildAt(int iIndex)
		{
			return iIndex >= 0 && iIndex < m_oChildren.Count ? m_oChildren[iIndex] : null;
		}

		public int IndexOfChild(View oChild)
		{
			return m_oChildren.IndexOf(oChild);
		}

		public virtual void AddView(View oChild)
		{
			AddView(oChild, -1);
		}

		public virtual void AddView(View oChild, int iIndex)
		{
			if (oChild.Parent != null)
			{
				throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
			}
			oChild.Parent = this;
			if (iIndex < 0 || iIndex > m_oChildren.Count)
			{
				m_oChildren.Add(oChild);
			}
			else
			{
				m_oChildren.Insert(iIndex, oChild);
			}
		}

		/// <summary>
		/// oParams is dropped in this stub.
		/// </summary>
		public void AddView(View oChild, LayoutParams oParams)
		{
			AddView(oChild, -1);
		}

		public virtual void RemoveView(View oChild)
		{
			if (m_oChildren.Remove(oChild))
			{
				oChild.Parent = null;
			}
		}

		public void RemoveViewAt(int iIndex)
		{
			RemoveView(m_oChildren[iIndex]);
		}

		public virtual void RemoveAllViews()
		{
			foreach (View oChild in m_oChildren)
			{
				oChild.Parent = null;
			}
			m_oChildren.Clear();
		}

		internal IReadOnlyList<View> Children
		{
			get { return m_oChildren; }
		}

		internal override View FindViewTraversal(int iID)
		{
			if (Id == iID)
			{
				return this;
			}
			foreach (View oChild in m_oChildren)
			{
				View oFound = oChild.FindViewTraversal(iID);
				if (oFound != null)
				{
					return oFound;
				}
			}
			return null;
		}

		internal override View FindFocused()
		{
			return base.FindFocused() ?? m_oChildren.Select(o => o.FindFocused()).FirstOrDefault(o => o != null);
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int iWidth, int iHeight)
			{
				Width = iWidth;
				Height = iHeight;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	/// <summary>Builds views from the app's layout files.</summary>
	public class LayoutInflater : Java.Lang.Object
	{
		private readonly Context m_oContext;

		protected LayoutInflater(Context oContext)
		{
			m_oContext = oContext;
		}

		public Context Context
		{
			get { return m_oContext; }
		}

		public static LayoutInflater From(Context oContext)
		{
			return new LayoutInflater(oContext);
		}

		public View Inflate(int iResourceID, ViewGroup oRoot)
		{
			return Inflate(iResourceID, oRoot, oRoot != null);
		}

		public View Inflate(int iResourceID, ViewGroup oRoot, bool bAttachToRoot)
		{
			return Phone.Current.Inflater.Inflate(m_oContext, iResourceID, oRoot, bAttachToRoot);
		}
	}

	public class MenuInflater : Java.Lang.Object
	{
		private readonly Context m_oContext;

		public MenuInflater(Context oContext)
		{
			m_oContext = oContext;
		}

		public void Inflate(int iMenuRes, IMenu oMenu)
		{
			Phone.Current.Inflater.InflateMenu(iMenuRes, oMenu);
		}
	}

	[Flags]
	public enum ShowAsAction
	{
		Never = 0,
		IfRoom = 1,
		Always = 2,
		WithText = 4,
	}

	public interface IMenu
	{
		int Size();
		IMenuItem GetItem(int iIndex);
		IMenuItem FindItem(int iID);
		IMenuItem Add(int iGroupID, int iItemID, int iOrder, string sTitle);
		IMenuItem Add(string sTitle);
		void RemoveItem(int iID);
		void Clear();
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		string TitleFormatted { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		IMenuItem SetTitle(string sTitle);
		IMenuItem SetVisible(bool bVisible);
		IMenuItem SetEnabled(bool bEnabled);
		IMenuItem SetIcon(int iResourceID);
		void SetShowAsAction(ShowAsAction eAction);
	}

	/// <summary>The options menu of the current screen.</summary>
	public class Menu : Java.Lang.Object, IMenu
	{
		private readonly List<IMenuItem> m_oItems = new List<IMenuItem>();

		internal Menu(Context oContext)
		{
		}

		public int Size() { return m_oItems.Count; }
		public IMenuItem GetItem(int iIndex) { return m_oItems[iIndex]; }
		public IMenuItem FindItem(int iID) { return m_oItems.FirstOrDefault(o => o.ItemId == iID); }
		public IMenuItem Add(string sTitle) { return Add(0, 0, 0, sTitle); }
		public void RemoveItem(int iID) { m_oItems.RemoveAll(o => o.ItemId == iID); }
		public void Clear() { m_oItems.Clear(); }

		/// <summary>
		/// iGroupID and iOrder are ignored here, so items stay in the order added rather than
		/// sorted by order as Android does.
		/// </summary>
		public IMenuItem Add(int iGroupID, int iItemID, int iOrder, string sTitle)
		{
			MenuItem oItem = new MenuItem(iItemID, sTitle);
			m_oItems.Add(oItem);
			return oItem;
		}

		internal IReadOnlyList<IMenuItem> Items
		{
			get { return m_oItems; }
		}
	}

	internal class MenuItem : Java.Lang.Object, IMenuItem
	{
		private string m_sTitle;
		private bool m_bVisible = true;
		private bool m_bEnabled = true;

		internal MenuItem(int iID, string sTitle)
		{
			ItemId = iID;
			m_sTitle = sTitle;
		}

		public int ItemId { get; private set; }
		public string TitleFormatted { get { return m_sTitle; } }
		public bool IsVisible { get { return m_bVisible; } }
		public bool IsEnabled { get { return m_bEnabled; } }
		public IMenuItem SetTitle(string sTitle) { m_sTitle = sTitle; return this; }
		public IMenuItem SetVisible(bool bVisible) { m_bVisible = bVisible; return this; }
		public IMenuItem SetEnabled(bool bEnabled) { m_bEnabled = bEnabled; return this; }
		public IMenuItem SetIcon(int iResourceID) { return this; }
		public void SetShowAsAction(ShowAsAction eAction) { }
	}

	public class Window : Java.Lang.Object
	{
		private readonly Android.App.Activity m_oActivity;

		internal Window(Android.App.Activity oActivity)
		{
			m_oActivity = oActivity;
		}

		public View DecorView
		{
			get { return m_oActivity.ContentRoot; }
		}

		/// <summary>
		/// The mode and flags below are not recorded in this stub.
		/// </summary>
		public void SetSoftInputMode(SoftInput eMode)
		{
		}

		public void AddFlags(WindowManagerFlags eFlags)
		{
		}

		public void ClearFlags(WindowManagerFlags eFlags)
		{
		}
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		Unspecified = 0,
		None = 1,
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6,
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2,
	}

	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2,
	}

	/// <summary>The soft keyboard: there is none to show, so requests only succeed.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager()
		{
		}

		public bool HideSoftInputFromWindow(IBinder oWindowToken, HideSoftInputFlags eFlags)
		{
			return oWindowToken != null;
		}

		public bool ShowSoftInput(View oView, ShowFlags eFlags)
		{
			return true;
		}

		public void ToggleSoftInput(ShowFlags eShow, HideSoftInputFlags eHide)
		{
		}
	}
}

namespace Android.Views
{
	[Flags]
	public enum GravityFlags
	{
		NoGravity = 0,
		Center = 17,
		Left = 3,
		Right = 5,
		Top = 48,
		Bottom = 80,
	}

	public class KeyEvent : Java.Lang.Object
	{
		public KeyEvent(KeyEventActions eAction, Keycode eCode)
		{
			Action = eAction;
			KeyCode = eCode;
		}

		public KeyEventActions Action { get; private set; }
		public Keycode KeyCode { get; private set; }
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1,
	}

	public enum Keycode
	{
		Back = 4,
		Enter = 66,
	}
}
