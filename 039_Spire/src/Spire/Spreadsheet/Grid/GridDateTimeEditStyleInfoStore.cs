/*
 * Declares the 27 style keys of a date-time editor cell. They cover the calendar's width, brushes,
 * cursor, template and close behavior; the date and time values; the display pattern; visibility
 * flags for buttons and calendar parts; input options; and a divider text with its brushes. All
 * are registered in the static constructor on one StaticData descriptor, which StaticDataStore
 * returns for every instance. Clone builds a new store of this type and passes it to
 * CloneProperties, so the copy points at the same shared descriptor.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Spire.Windows.Controls;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[SerializeSetting("sd")]
	internal class GridDateTimeEditStyleInfoStore : StyleInfoStore
	{
		/// <summary>
		/// Does no work of its own. The descriptor and keys already exist, because the static
		/// constructor runs before any instance constructor.
		/// </summary>
		public GridDateTimeEditStyleInfoStore()
		{
		}

		protected override StaticData StaticDataStore
		{
			get
			{
				return GridDateTimeEditStyleInfoStore.StaticDataInfo;
			}
		}

		/// <summary>
		/// Constructs the copy as this concrete type and lets CloneProperties fill it; the original
		/// store is left as it was and is not returned.
		/// </summary>
		public override object Clone()
		{
			StyleInfoStore gridDateTimeEditStyleInfoStore = new GridDateTimeEditStyleInfoStore();
			this.CloneProperties(gridDateTimeEditStyleInfoStore);
			return gridDateTimeEditStyleInfoStore;
		}

		/// <summary>
		/// Runs once, before first use of the type. StaticDataInfo must be assigned first, because
		/// every later line calls RegisterProperty on it and would otherwise dereference a null
		/// field.
		/// </summary>
		static GridDateTimeEditStyleInfoStore()
		{
			// Ties the descriptor to both this store type and GridDateTimeEditStyleInfo.
			GridDateTimeEditStyleInfoStore.StaticDataInfo = new StaticData(typeof(GridDateTimeEditStyleInfoStore), typeof(GridDateTimeEditStyleInfo), true);
			GridDateTimeEditStyleInfoStore.CalendarWidth = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(double), "");
			GridDateTimeEditStyleInfoStore.TitleLabelForeground = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			GridDateTimeEditStyleInfoStore.TitleLabelCursor = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Cursor), "");
			GridDateTimeEditStyleInfoStore.CalendarHighlightBorderBrush = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			// SpecificDate and CalendarDate are both plain DateTime, not nullable, so neither
			// key's registered type admits null.
			GridDateTimeEditStyleInfoStore.SpecificDate = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(DateTime), "");
			GridDateTimeEditStyleInfoStore.CalendarDate = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(DateTime), "");
			// A typeof operand is looked up only among types, so TimeSpan here means
			// System.TimeSpan and not this class's static field of the same name, which is still
			// unassigned at this point.
			GridDateTimeEditStyleInfoStore.TimeSpan = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(TimeSpan), "");
			GridDateTimeEditStyleInfoStore.DateBackground = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			// DatePattern takes the DateTimePattern type; CustomPattern just below holds a
			// free-form string instead.
			GridDateTimeEditStyleInfoStore.DatePattern = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(DateTimePattern), "");
			GridDateTimeEditStyleInfoStore.CustomPattern = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridDateTimeEditStyleInfoStore.HasDropDownButton = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowButtonSpinner = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			// Typed as a WPF ControlTemplate, a framework object rather than a plain value like
			// the flags around it.
			GridDateTimeEditStyleInfoStore.CalendarTemplate = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(ControlTemplate), "");
			// The close-behavior key takes the CloseCalendarAction type from
			// Spire.Windows.Controls.
			GridDateTimeEditStyleInfoStore.CalendarCloseBehavior = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(CloseCalendarAction), "");
			GridDateTimeEditStyleInfoStore.AllowNullInput = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarBottomBar = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarTodayButton = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarHeader = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarNoneButton = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarWeekNumbers = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarLeadingDays = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.ShowCalendarTrailingDays = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.AllowKeyboardNavigation = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.AllowMouseWheel = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(bool), "");
			GridDateTimeEditStyleInfoStore.DividerText = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(string), "");
			GridDateTimeEditStyleInfoStore.DividerTextForeground = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
			GridDateTimeEditStyleInfoStore.DividerTextBackground = GridDateTimeEditStyleInfoStore.StaticDataInfo.RegisterProperty(typeof(Brush), "");
		}

		/// <summary>
		/// Shared by every instance through StaticDataStore. Being readonly, it is assigned only in
		/// the static constructor.
		/// </summary>
		internal static readonly StaticData StaticDataInfo;

		internal static readonly StyleInfoProperty CalendarWidth;

		internal static readonly StyleInfoProperty TitleLabelForeground;

		internal static readonly StyleInfoProperty TitleLabelCursor;

		internal static readonly StyleInfoProperty CalendarHighlightBorderBrush;

		internal static readonly StyleInfoProperty SpecificDate;

		internal static readonly StyleInfoProperty CalendarDate;

		/// <summary>
		/// Shares its name with System.TimeSpan. Inside this class an unqualified TimeSpan used as
		/// a value refers to this field, while in a type position it still means the System type.
		/// </summary>
		internal static readonly StyleInfoProperty TimeSpan;

		internal static readonly StyleInfoProperty DateBackground;

		internal static readonly StyleInfoProperty DatePattern;

		internal static readonly StyleInfoProperty CustomPattern;

		internal static readonly StyleInfoProperty HasDropDownButton;

		internal static readonly StyleInfoProperty ShowButtonSpinner;

		internal static readonly StyleInfoProperty CalendarTemplate;

		internal static readonly StyleInfoProperty CalendarCloseBehavior;

		internal static readonly StyleInfoProperty AllowNullInput;

		internal static readonly StyleInfoProperty ShowCalendarBottomBar;

		internal static readonly StyleInfoProperty ShowCalendarTodayButton;

		internal static readonly StyleInfoProperty ShowCalendarHeader;

		internal static readonly StyleInfoProperty ShowCalendarNoneButton;

		internal static readonly StyleInfoProperty ShowCalendarWeekNumbers;

		internal static readonly StyleInfoProperty ShowCalendarLeadingDays;

		internal static readonly StyleInfoProperty ShowCalendarTrailingDays;

		internal static readonly StyleInfoProperty AllowKeyboardNavigation;

		internal static readonly StyleInfoProperty AllowMouseWheel;

		internal static readonly StyleInfoProperty DividerText;

		internal static readonly StyleInfoProperty DividerTextForeground;

		internal static readonly StyleInfoProperty DividerTextBackground;
	}
}
