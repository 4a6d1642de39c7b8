// Stands in for Android.Widget: text fields, buttons, images, layouts, lists, spinners, grids, adapters and toasts.
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Device;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Widget
{
	#region Text and buttons

	public class TextView : View
	{
		private string m_sText = "";

		public TextView(Context oContext) : base(oContext) { }
		public TextView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public virtual string Text
		{
			get { return m_sText; }
			set
			{
				string sOld = m_sText;
				m_sText = value ?? "";
				// Listeners fire only when the text really changes; Android calls its text
				// watchers on every set, even with the same text.
				if (sOld != m_sText)
				{
					TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(m_sText));
					AfterTextChanged?.Invoke(this, new Android.Text.AfterTextChangedEventArgs());
				}
			}
		}

		public Java.Lang.ICharSequence TextFormatted
		{
			get { return new Java.Lang.CharSequence(m_sText); }
			set { Text = value?.ToString(); }
		}

		public string Hint { get; set; }
		public Android.Text.InputTypes InputType { get; set; }
		public ImeAction ImeOptions { get; set; }
		public Android.Text.Method.IMovementMethod MovementMethod { get; set; }
		public GravityFlags Gravity { get; set; }
		public float TextSize { get; set; } = 14;

		public event EventHandler<EditorActionEventArgs> EditorAction;
		public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;
		public event EventHandler<Android.Text.AfterTextChangedEventArgs> AfterTextChanged;

		public void SetText(string sText, BufferType eType)
		{
			Text = sText;
		}

		public void SetText(int iResourceID)
		{
			Text = Context.GetString(iResourceID);
		}

		public void Append(string sText)
		{
			Text = m_sText + sText;
		}

		public void SetTextColor(Color oColor)
		{
		}

		public void SetTypeface(Typeface oTypeface, TypefaceStyle eStyle)
		{
		}

		/// <summary>What pressing the keyboard's action key does.</summary>
		internal bool PerformEditorAction(ImeAction eAction)
		{
			EditorActionEventArgs oArgs = new EditorActionEventArgs(true, eAction, null);
			EditorAction?.Invoke(this, oArgs);
			return EditorAction != null && oArgs.Handled;
		}

		internal override string Describe()
		{
			string sValue = "\"" + Text + "\"";
			if (Text.Length == 0 && !string.IsNullOrEmpty(Hint))
			{
				sValue += " (hint: " + Hint + ")";
			}
			return sValue;
		}

		public class EditorActionEventArgs : EventArgs
		{
			public EditorActionEventArgs(bool bHandled, ImeAction eActionId, KeyEvent oEvent)
			{
				Handled = bHandled;
				ActionId = eActionId;
				Event = oEvent;
			}

			public bool Handled { get; set; }
			public ImeAction ActionId { get; private set; }
			public KeyEvent Event { get; private set; }
		}

		public enum BufferType
		{
			Normal = 0,
			Spannable = 1,
			Editable = 2,
		}
	}

	public class EditText : TextView
	{
		public EditText(Context oContext) : base(oContext) { }
		public EditText(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		/// <summary>
		/// Selection is neither kept nor range-checked here; Android throws for an index past the
		/// end of the text.
		/// </summary>
		public void SetSelection(int iIndex)
		{
		}

		public void SelectAll()
		{
		}

		internal override string Describe()
		{
			bool bPassword = ((int)InputType & (int)Android.Text.InputTypes.TextVariationPassword) == (int)Android.Text.InputTypes.TextVariationPassword;
			if (bPassword && Text.Length > 0)
			{
				return "\"" + new string('*', Text.Length) + "\"";
			}
			return base.Describe();
		}
	}

	public class AutoCompleteTextView : EditText
	{
		public AutoCompleteTextView(Context oContext) : base(oContext) { }
		public AutoCompleteTextView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class Button : TextView
	{
		public Button(Context oContext) : base(oContext) { }
		public Button(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class CompoundButton : Button
	{
		private bool m_bChecked;

		public CompoundButton(Context oContext) : base(oContext) { }
		public CompoundButton(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public virtual bool Checked
		{
			get { return m_bChecked; }
			set
			{
				if (m_bChecked != value)
				{
					m_bChecked = value;
					CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
					(Parent as RadioGroup)?.ChildChecked(this as RadioButton);
				}
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		public override bool PerformClick()
		{
			if (Enabled)
			{
				Toggle();
			}
			return base.PerformClick();
		}

		internal override string Describe()
		{
			return (Checked ? "[x] " : "[ ] ") + Text;
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool bIsChecked)
			{
				IsChecked = bIsChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context oContext) : base(oContext) { }
		public CheckBox(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class Switch : CompoundButton
	{
		public Switch(Context oContext) : base(oContext) { }
		public Switch(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context oContext) : base(oContext) { }
		public ToggleButton(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context oContext) : base(oContext) { }
		public RadioButton(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public override void Toggle()
		{
			// A radio button is only ever checked by a tap, never unchecked.
			if (!Checked)
			{
				Checked = true;
			}
		}

		internal override string Describe()
		{
			return (Checked ? "(o) " : "( ) ") + Text;
		}
	}

	#endregion

	#region Images and progress

	public class ImageView : View
	{
		public ImageView(Context oContext) : base(oContext) { }
		public ImageView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		/// <summary>Where the shown image came from: a drawable name, a uri or "bitmap WxH".</summary>
		public string ImageSource { get; internal set; }

		public ScaleType ScaleType { get; set; }

		public void SetImageResource(int iResourceID)
		{
			ImageSource = iResourceID == 0 ? null : "@drawable/" + Phone.Current.ResourceTable.NameOf(iResourceID);
		}

		public void SetImageBitmap(Bitmap oBitmap)
		{
			ImageSource = oBitmap == null ? null : "bitmap " + oBitmap.Width + "x" + oBitmap.Height + (oBitmap.Source != null ? " " + oBitmap.Source : "");
		}

		public void SetImageURI(Android.Net.Uri oUri)
		{
			ImageSource = oUri?.ToString();
		}

		public void SetImageDrawable(Android.Graphics.Drawables.Drawable oDrawable)
		{
			ImageSource = oDrawable?.ToString();
		}

		internal override string Describe()
		{
			return "image=" + (ImageSource ?? "none");
		}
	}

	public enum ScaleType
	{
		Center = 0,
		CenterCrop = 1,
		CenterInside = 2,
		FitCenter = 3,
		FitXy = 4,
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context oContext) : base(oContext) { }
		public ImageButton(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context oContext) : base(oContext) { }
		public ProgressBar(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		/// <summary>
		/// Progress is not clamped in this stub; Android keeps it between 0 and Max.
		/// </summary>
		public int Progress { get; set; }
		public int Max { get; set; } = 100;
		public bool Indeterminate { get; set; } = true;

		internal override string Describe()
		{
			return Indeterminate ? "busy" : "progress " + Progress + "/" + Max;
		}
	}

	#endregion

	#region Layouts

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context oContext) : base(oContext) { }
		public FrameLayout(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context oContext) : base(oContext) { }
		public LinearLayout(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public Orientation Orientation { get; set; }
	}

	public enum Orientation
	{
		Horizontal = 0,
		Vertical = 1,
	}

	public class RadioGroup : LinearLayout
	{
		private bool m_bChanging;

		public RadioGroup(Context oContext) : base(oContext) { }
		public RadioGroup(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public int CheckedRadioButtonId
		{
			get
			{
				RadioButton oChecked = Children.OfType<RadioButton>().FirstOrDefault(o => o.Checked);
				return oChecked == null ? -1 : oChecked.Id;
			}
		}

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		/// <summary>
		/// Android treats -1 as ClearCheck; here -1 checks the first radio button still at the
		/// default Id of -1, and an id no child has changes nothing.
		/// </summary>
		public void Check(int iID)
		{
			RadioButton oButton = Children.OfType<RadioButton>().FirstOrDefault(o => o.Id == iID);
			if (oButton != null)
			{
				oButton.Checked = true;
			}
		}

		/// <summary>
		/// This raises no group CheckedChange here; Android's ClearCheck reports a change with id
		/// -1.
		/// </summary>
		public void ClearCheck()
		{
			foreach (RadioButton oButton in Children.OfType<RadioButton>())
			{
				oButton.Checked = false;
			}
		}

		internal void ChildChecked(RadioButton oButton)
		{
			if (oButton == null || !oButton.Checked || m_bChanging)
			{
				return;
			}
			m_bChanging = true;
			foreach (RadioButton oOther in Children.OfType<RadioButton>().Where(o => o != oButton))
			{
				oOther.Checked = false;
			}
			m_bChanging = false;
			CheckedChange?.Invoke(this, new CheckedChangeEventArgs(oButton.Id));
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(int iCheckedID)
			{
				CheckedId = iCheckedID;
			}

			public int CheckedId { get; private set; }
		}
	}

	#endregion

	#region Adapters

	public interface IAdapter
	{
		int Count { get; }
		int ViewTypeCount { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		Java.Lang.Object GetItem(int iPosition);
		long GetItemId(int iPosition);
		int GetItemViewType(int iPosition);
		View GetView(int iPosition, View oConvertView, ViewGroup oParent);
	}

	public interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled();
		bool IsEnabled(int iPosition);
	}

	public interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView(int iPosition, View oConvertView, ViewGroup oParent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		internal event EventHandler DataSetChanged;

		protected BaseAdapter()
		{
		}

		public abstract int Count { get; }
		public virtual int ViewTypeCount { get { return 1; } }
		public virtual bool HasStableIds { get { return false; } }
		public virtual bool IsEmpty { get { return Count == 0; } }
		public abstract Java.Lang.Object GetItem(int iPosition);
		public abstract long GetItemId(int iPosition);
		public virtual int GetItemViewType(int iPosition) { return 0; }
		public abstract View GetView(int iPosition, View oConvertView, ViewGroup oParent);
		public virtual View GetDropDownView(int iPosition, View oConvertView, ViewGroup oParent) { return GetView(iPosition, oConvertView, oParent); }
		public virtual bool AreAllItemsEnabled() { return true; }
		public virtual bool IsEnabled(int iPosition) { return true; }

		public virtual void NotifyDataSetChanged()
		{
			DataSetChanged?.Invoke(this, EventArgs.Empty);
		}

		public virtual void NotifyDataSetInvalidated()
		{
			DataSetChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int iPosition] { get; }

		public override Java.Lang.Object GetItem(int iPosition)
		{
			return this[iPosition] as Java.Lang.Object;
		}
	}

	/// <summary>An adapter whose rows (and drop-down rows) are inflated from a layout and then bound.</summary>
	public abstract class RowLayoutAdapter : BaseAdapter
	{
		private readonly Context m_oContext;
		private readonly int m_iResource;
		private int m_iDropDownResource;

		protected RowLayoutAdapter(Context oContext, int iResource)
		{
			m_oContext = oContext;
			m_iResource = iResource;
			m_iDropDownResource = iResource;
		}

		public override long GetItemId(int iPosition) { return iPosition; }

		public void SetDropDownViewResource(int iResource)
		{
			m_iDropDownResource = iResource;
		}

		public override View GetView(int iPosition, View oConvertView, ViewGroup oParent)
		{
			return Bind(iPosition, oConvertView ?? LayoutInflater.From(m_oContext).Inflate(m_iResource, oParent, false));
		}

		public override View GetDropDownView(int iPosition, View oConvertView, ViewGroup oParent)
		{
			return Bind(iPosition, oConvertView ?? LayoutInflater.From(m_oContext).Inflate(m_iDropDownResource, oParent, false));
		}

		protected abstract View Bind(int iPosition, View oRow);
	}

	/// <summary>Binds maps of values to the views of a row layout, by the given keys and ids.</summary>
	public class SimpleAdapter : RowLayoutAdapter
	{
		private readonly IList<IDictionary<string, object>> m_oData;
		private readonly string[] m_sFrom;
		private readonly int[] m_iTo;

		public SimpleAdapter(Context oContext, IList<IDictionary<string, object>> oData, int iResource, string[] sFrom, int[] iTo)
			: base(oContext, iResource)
		{
			m_oData = oData;
			m_sFrom = sFrom;
			m_iTo = iTo;
		}

		public override int Count { get { return m_oData?.Count ?? 0; } }
		public override Java.Lang.Object GetItem(int iPosition) { return m_oData[iPosition] as Java.Lang.Object; }

		protected override View Bind(int iPosition, View oRow)
		{
			IDictionary<string, object> oItem = m_oData[iPosition];
			for (int i = 0; i < m_iTo.Length && i < m_sFrom.Length; i++)
			{
				View oView = oRow.FindViewById(m_iTo[i]);
				object oValue;
				oItem.TryGetValue(m_sFrom[i], out oValue);
				// A view that is none of these three kinds is skipped here; Android's
				// SimpleAdapter throws for it.
				if (oView is CompoundButton oCheck && oValue is bool bChecked)
				{
					oCheck.Checked = bChecked;
				}
				else if (oView is TextView oText)
				{
					oText.Text = oValue?.ToString() ?? "";
				}
				else if (oView is ImageView oImage)
				{
					if (oValue is int iResourceID)
					{
						oImage.SetImageResource(iResourceID);
					}
					else
					{
						oImage.SetImageURI(oValue == null ? null : Android.Net.Uri.Parse(oValue.ToString()));
					}
				}
			}
			return oRow;
		}
	}

	public class ArrayAdapter<T> : RowLayoutAdapter
	{
		private readonly List<T> m_oItems;

		public ArrayAdapter(Context oContext, int iResource, IList<T> oItems)
			: base(oContext, iResource)
		{
			m_oItems = oItems.ToList();
		}

		public ArrayAdapter(Context oContext, int iResource, T[] oItems)
			: this(oContext, iResource, (IList<T>)oItems)
		{
		}

		public override int Count { get { return m_oItems.Count; } }
		public override Java.Lang.Object GetItem(int iPosition) { return m_oItems[iPosition] as Java.Lang.Object; }

		protected override View Bind(int iPosition, View oRow)
		{
			// A row that is neither a TextView nor holds a Text1 child comes back unbound;
			// Android's ArrayAdapter, given no field id, throws when the row is not a TextView.
			TextView oText = oRow as TextView ?? oRow.FindViewById<TextView>(Android.Resource.Id.Text1);
			if (oText != null)
			{
				oText.Text = m_oItems[iPosition]?.ToString() ?? "";
			}
			return oRow;
		}
	}

	#endregion

	#region Adapter views

	/// <summary>A view whose rows come from an adapter; rows are asked for whenever the screen is drawn.</summary>
	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView(Context oContext) : base(oContext) { }
		protected AdapterView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;
		public event EventHandler<NothingSelectedEventArgs> NothingSelected;

		internal abstract IAdapter RawAdapter { get; }

		public int Count
		{
			get { return RawAdapter?.Count ?? 0; }
		}

		public Java.Lang.Object GetItemAtPosition(int iPosition)
		{
			return RawAdapter?.GetItem(iPosition);
		}

		public long GetItemIdAtPosition(int iPosition)
		{
			return RawAdapter?.GetItemId(iPosition) ?? -1;
		}

		/// <summary>Builds the row view for a position, as drawing the list does.</summary>
		internal virtual View RowView(int iPosition)
		{
			return RawAdapter.GetView(iPosition, null, this);
		}

		internal bool PerformItemClick(int iPosition)
		{
			IAdapter oAdapter = RawAdapter;
			if (oAdapter == null || iPosition < 0 || iPosition >= oAdapter.Count)
			{
				throw new ArgumentOutOfRangeException("iPosition", "no row " + iPosition + " (rows: " + (oAdapter?.Count ?? 0) + ")");
			}
			View oRow = RowView(iPosition);
			ItemClick?.Invoke(this, new ItemClickEventArgs(this, oRow, iPosition, oAdapter.GetItemId(iPosition)));
			return ItemClick != null;
		}

		internal void RaiseItemSelected(int iPosition)
		{
			IAdapter oAdapter = RawAdapter;
			if (iPosition < 0 || oAdapter == null || iPosition >= oAdapter.Count)
			{
				NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
				return;
			}
			ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, iPosition, oAdapter.GetItemId(iPosition)));
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs(AdapterView oParent, View oView, int iPosition, long lId)
			{
				Parent = oParent;
				View = oView;
				Position = iPosition;
				Id = lId;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemLongClickEventArgs : ItemClickEventArgs
		{
			public ItemLongClickEventArgs(AdapterView oParent, View oView, int iPosition, long lId) : base(oParent, oView, iPosition, lId) { }

			public bool Handled { get; set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs(AdapterView oParent, View oView, int iPosition, long lId) : base(oParent, oView, iPosition, lId) { }
		}

		public class NothingSelectedEventArgs : EventArgs
		{
			public NothingSelectedEventArgs(AdapterView oParent)
			{
				Parent = oParent;
			}

			public AdapterView Parent { get; private set; }
		}
	}

	public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		private T m_oAdapter;

		protected AdapterView(Context oContext) : base(oContext) { }
		protected AdapterView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public virtual T Adapter
		{
			get { return m_oAdapter; }
			set
			{
				m_oAdapter = value;
				AdapterChanged();
			}
		}

		internal override IAdapter RawAdapter
		{
			get { return m_oAdapter; }
		}

		internal virtual void AdapterChanged()
		{
		}
	}

	public abstract class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView(Context oContext) : base(oContext) { }
		protected AbsListView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public ChoiceMode ChoiceMode { get; set; }

		/// <summary>
		/// The listener is dropped in this stub and never called; Android calls it as the list
		/// scrolls.
		/// </summary>
		public void SetOnScrollListener(IOnScrollListener oListener)
		{
		}

		public interface IOnScrollListener
		{
			void OnScroll(AbsListView oView, int iFirstVisibleItem, int iVisibleItemCount, int iTotalItemCount);
			void OnScrollStateChanged(AbsListView oView, ScrollState eScrollState);
		}
	}

	public enum ScrollState
	{
		Idle = 0,
		TouchScroll = 1,
		Fling = 2,
	}

	public enum ChoiceMode
	{
		None = 0,
		Single = 1,
		Multiple = 2,
	}

	public class ListView : AbsListView
	{
		public ListView(Context oContext) : base(oContext) { }
		public ListView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		/// <summary>
		/// This is only stored here; Android shows this view in place of the list while the adapter
		/// is empty.
		/// </summary>
		public View EmptyView { get; set; }
	}

	public class GridView : AbsListView
	{
		public GridView(Context oContext) : base(oContext) { }
		public GridView(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public int NumColumns { get; set; } = 1;

		public void SetNumColumns(int iColumns)
		{
			NumColumns = iColumns;
		}
	}

	/// <summary>A drop-down; like Android it reports its selection on the next pass of the loop.</summary>
	public class Spinner : AdapterView<ISpinnerAdapter>
	{
		private int m_iSelected = -1;
		private int m_iReported = -1;

		public Spinner(Context oContext) : base(oContext) { }
		public Spinner(Context oContext, IAttributeSet oAttributes) : base(oContext, oAttributes) { }

		public string Prompt { get; set; }

		public int SelectedItemPosition
		{
			get { return m_iSelected; }
		}

		public long SelectedItemId
		{
			get { return m_iSelected >= 0 && Adapter != null && m_iSelected < Adapter.Count ? Adapter.GetItemId(m_iSelected) : long.MinValue; }
		}

		public Java.Lang.Object SelectedItem
		{
			get { return m_iSelected >= 0 && Adapter != null && m_iSelected < Adapter.Count ? Adapter.GetItem(m_iSelected) : null; }
		}

		public View SelectedView
		{
			get { return m_iSelected >= 0 && Adapter != null && m_iSelected < Adapter.Count ? RowView(m_iSelected) : null; }
		}

		public void SetSelection(int iPosition)
		{
			SetSelection(iPosition, false);
		}

		public void SetSelection(int iPosition, bool bAnimate)
		{
			m_iSelected = iPosition;
			ScheduleReport();
		}

		internal override void AdapterChanged()
		{
			m_iSelected = Adapter != null && Adapter.Count > 0 ? 0 : -1;
			m_iReported = -1;
			if (Adapter is BaseAdapter oBase)
			{
				oBase.DataSetChanged -= HandleDataSetChanged;
				oBase.DataSetChanged += HandleDataSetChanged;
			}
			ScheduleReport();
		}

		private void HandleDataSetChanged(object oSender, EventArgs e)
		{
			if (Adapter != null && m_iSelected < 0 && Adapter.Count > 0)
			{
				m_iSelected = 0;
			}
			ScheduleReport();
		}

		internal override View RowView(int iPosition)
		{
			return Adapter.GetDropDownView(iPosition, null, this);
		}

		/// <summary>What picking a row in the open drop-down does.</summary>
		internal void Pick(int iPosition)
		{
			if (Adapter == null || iPosition < 0 || iPosition >= Adapter.Count)
			{
				throw new ArgumentOutOfRangeException("iPosition", "no row " + iPosition + " (rows: " + (Adapter?.Count ?? 0) + ")");
			}
			m_iSelected = iPosition;
			Report();
		}

		private void ScheduleReport()
		{
			Phone.Current.Loop.Post(Report);
		}

		private void Report()
		{
			if (m_iSelected != m_iReported)
			{
				m_iReported = m_iSelected;
				RaiseItemSelected(m_iSelected);
			}
		}
	}

	#endregion

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	/// <summary>A short message; the device records every one shown.</summary>
	public class Toast : Java.Lang.Object
	{
		private Toast(string sText, ToastLength eDuration)
		{
			Text = sText;
			Duration = eDuration;
		}

		public string Text { get; private set; }
		public ToastLength Duration { get; set; }

		public static Toast MakeText(Context oContext, string sText, ToastLength eDuration)
		{
			return new Toast(sText, eDuration);
		}

		public static Toast MakeText(Context oContext, int iResourceID, ToastLength eDuration)
		{
			return new Toast(oContext.GetString(iResourceID), eDuration);
		}

		public static Toast MakeText(Context oContext, Java.Lang.ICharSequence oText, ToastLength eDuration)
		{
			return new Toast(oText?.ToString(), eDuration);
		}

		public void SetText(string sText)
		{
			Text = sText;
		}

		/// <summary>
		/// This only records the text for the device; Duration is not used and Cancel does nothing.
		/// </summary>
		public void Show()
		{
			Phone.Current.AddToast(Text);
		}

		public void Cancel()
		{
		}
	}
}
