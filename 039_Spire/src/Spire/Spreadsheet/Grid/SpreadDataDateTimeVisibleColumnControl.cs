/*
 * Holds the date-time editor settings for a visible spreadsheet column as WPF dependency
 * properties and pushes them onto a column style's date editor. Each setting is registered once as
 * a static DependencyProperty, read and written through a plain CLR wrapper, and copied member by
 * member onto SpreadDataColumnStyle.SprDateEditor when ApplyStyle runs. Most defaults are taken
 * from GridDateTimeEditStyleInfo.Default. Four properties use literal defaults instead:
 * AutoCorrectedHighlightDuration, CorrectForeground, Cursor and IsEditable. No registration
 * supplies a change callback, so the editor sees new values only on the next ApplyStyle call.
 */
using Spire.Windows.Controls;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Column control for date-time cells. It adds the date editor settings on top of
    /// SpreadDataVisibleColumnControl and forwards them to the style's SprDateEditor in ApplyStyle.
    /// </summary>
    internal class SpreadDataDateTimeVisibleColumnControl : SpreadDataVisibleColumnControl
    {
        #region Property

        /// <summary>
        /// Register requires the default value to be exactly the registered type. The literal 1.0
        /// is a double and passes; writing 1 would box an int, make Register throw while the static
        /// fields initialize, and break every use of this class. Property names must also stay
        /// unique per owner type, so a second registration of any name here would fail the same
        /// way.
        /// </summary>
        public static readonly DependencyProperty AutoCorrectedHighlightDurationProperty = DependencyProperty.Register("AutoCorrectedHighlightDuration", typeof(double),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(1.0));
        /// <summary>
        /// Uses a literal Brushes.Blue default rather than the shared style default. A
        /// reference-type default is a single object handed to every instance that never sets its
        /// own value.
        /// </summary>
        public static readonly DependencyProperty CorrectForegroundProperty = DependencyProperty.Register("CorrectForeground", typeof(Brush),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(Brushes.Blue));
        /// <summary>
        /// FrameworkPropertyMetadata is given only a default value, with no option flags. This
        /// property therefore behaves like the ones registered with plain PropertyMetadata.
        /// </summary>
        public static readonly DependencyProperty CursorProperty = DependencyProperty.Register("Cursor", typeof(Cursor),
            typeof(SpreadDataDateTimeVisibleColumnControl), new FrameworkPropertyMetadata(System.Windows.Input.Cursors.Arrow));
        /// <summary>
        /// Defaults taken from GridDateTimeEditStyleInfo.Default are read once, when this class's
        /// static fields initialize. Reassigning a member of that default object afterwards does
        /// not change the defaults registered here.
        /// </summary>
        public static readonly DependencyProperty CustomPatternProperty = DependencyProperty.Register("CustomPattern", typeof(string),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.CustomPattern));
		/// <summary>
		/// The DependencyProperty field is public while its typed wrapper below is internal. Code
		/// outside the assembly can reach this value only through GetValue and SetValue with this
		/// field.
		/// </summary>
		public static readonly DependencyProperty DateTimePatternProperty = DependencyProperty.Register("DateTimePattern", typeof(DateTimePattern),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.DateTimePattern));
        public static readonly DependencyProperty IncorrectForegroundProperty = DependencyProperty.Register("IncorrectForeground", typeof(Brush),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IncorrectForeground));
        public static readonly DependencyProperty IsAnimationProperty = DependencyProperty.Register("IsAnimation", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsAnimation));
        public static readonly DependencyProperty IsAutoCorrectProperty = DependencyProperty.Register("IsAutoCorrect", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsAutoCorrect));
        public static readonly DependencyProperty IsButtonPopUpEnabledProperty = DependencyProperty.Register("IsButtonPopUpEnabled", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsButtonPopUpEnabled));
        public static readonly DependencyProperty IsCalendarEnabledProperty = DependencyProperty.Register("IsCalendarEnabled", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsCalendarEnabled));
        /// <summary>
        /// A literal true default rather than a value from the shared style default, so the editor
        /// is editable unless this property is set otherwise.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(true));
        public static readonly DependencyProperty IsEmptyDateEnabledProperty = DependencyProperty.Register("IsEmptyDateEnabled", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsEmptyDateEnabled));
        public static readonly DependencyProperty IsEnabledRepeatButtonProperty = DependencyProperty.Register("IsEnabledRepeatButton", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsEnabledRepeatButton));
        public static readonly DependencyProperty IsHoldMaxWidthProperty = DependencyProperty.Register("IsHoldMaxWidth", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsHoldMaxWidth));
        public static readonly DependencyProperty IsPopupEnabledProperty = DependencyProperty.Register("IsPopupEnabled", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsPopupEnabled));
        public static readonly DependencyProperty IsScrollingOnCircleProperty = DependencyProperty.Register("IsScrollingOnCircle", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsScrollingOnCircle));
        public static readonly DependencyProperty IsVisibleRepeatButtonProperty = DependencyProperty.Register("IsVisibleRepeatButton", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsVisibleRepeatButton));
        public static readonly DependencyProperty IsWatchEnabledProperty = DependencyProperty.Register("IsWatchEnabled", typeof(bool),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.IsWatchEnabled));
        /// <summary>
        /// Stored without coercion or validation, as the metadata registers no callbacks. A
        /// MaxDateTime below MinDateTime is kept as given and copied to the editor unchanged.
        /// </summary>
        public static readonly DependencyProperty MaxDateTimeProperty = DependencyProperty.Register("MaxDateTime", typeof(DateTime),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.MaxDateTime));
        public static readonly DependencyProperty MinDateTimeProperty = DependencyProperty.Register("MinDateTime", typeof(DateTime),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.MinDateTime));
        public static readonly DependencyProperty NoneDateTextProperty = DependencyProperty.Register("NoneDateText", typeof(string),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.NoneDateText));
        public static readonly DependencyProperty RepeatButtonBackgroundProperty = DependencyProperty.Register("RepeatButtonBackground", typeof(Brush),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.RepeatButtonBackground));
        public static readonly DependencyProperty RepeatButtonBorderBrushProperty = DependencyProperty.Register("RepeatButtonBorderBrush", typeof(Brush),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.RepeatButtonBorderBrush));
        public static readonly DependencyProperty UncertainForegroundProperty = DependencyProperty.Register("UncertainForeground", typeof(Brush),
            typeof(SpreadDataDateTimeVisibleColumnControl), new PropertyMetadata(GridDateTimeEditStyleInfo.Default.UncertainForeground));
        #endregion

        /// <summary>
        /// Applies the base column styling, then overwrites the date editor's settings with this
        /// control's current property values. The style argument must be a SpreadDataColumnStyle,
        /// because only that type exposes SprDateEditor.
        /// </summary>
        public override void ApplyStyle(GridStyleInfo style) {
            var infoBase = style as SpreadDataColumnStyle;
            // The "as" cast yields null both for a null style and for a style of another type, so
            // both cases throw here. Because the check comes before base.ApplyStyle, a plain
            // GridStyleInfo is rejected with no styling applied. The exception message is the text
            // "style", since nameof supplies the message rather than a parameter name.
            if (infoBase is null) throw new InvalidCastException(nameof(style));

            // The base styling runs first. Any value it writes to the same SprDateEditor members
            // is then replaced by the assignments below.
            base.ApplyStyle(style);

            // Each assignment copies the value the property holds at this moment, either a set
            // value or the registered default. The copy is a one-time snapshot: changing, for
            // example, IsCalendarEnabled later leaves the editor unchanged until ApplyStyle is
            // called again.
            infoBase.SprDateEditor.IsCalendarEnabled = this.IsCalendarEnabled;
            infoBase.SprDateEditor.IsPopupEnabled = this.IsPopupEnabled;
            infoBase.SprDateEditor.IsEditable = this.IsEditable;
            infoBase.SprDateEditor.NoneDateText = this.NoneDateText;
            infoBase.SprDateEditor.AutoCorrectedHighlightDuration = this.AutoCorrectedHighlightDuration;
            infoBase.SprDateEditor.CorrectForeground = this.CorrectForeground;
            infoBase.SprDateEditor.Cursor = this.Cursor;
            infoBase.SprDateEditor.CustomPattern = this.CustomPattern;
            infoBase.SprDateEditor.DateTimePattern = this.DateTimePattern;
            infoBase.SprDateEditor.IncorrectForeground = this.IncorrectForeground;
            infoBase.SprDateEditor.IsAnimation = this.IsAnimation;
            infoBase.SprDateEditor.IsAutoCorrect = this.IsAutoCorrect;
            infoBase.SprDateEditor.IsButtonPopUpEnabled = this.IsButtonPopUpEnabled;
            infoBase.SprDateEditor.IsCalendarEnabled = this.IsCalendarEnabled;
            infoBase.SprDateEditor.IsEditable = this.IsEditable;
            infoBase.SprDateEditor.IsEmptyDateEnabled = this.IsEmptyDateEnabled;
            infoBase.SprDateEditor.IsEnabledRepeatButton = this.IsEnabledRepeatButton;
            infoBase.SprDateEditor.IsHoldMaxWidth = this.IsHoldMaxWidth;
            infoBase.SprDateEditor.IsPopupEnabled = this.IsPopupEnabled;
            infoBase.SprDateEditor.IsScrollingOnCircle = this.IsScrollingOnCircle;
            infoBase.SprDateEditor.IsVisibleRepeatButton = this.IsVisibleRepeatButton;
            infoBase.SprDateEditor.IsWatchEnabled = this.IsWatchEnabled;
            infoBase.SprDateEditor.MaxDateTime = this.MaxDateTime;
            infoBase.SprDateEditor.MinDateTime = this.MinDateTime;
            infoBase.SprDateEditor.NoneDateText = this.NoneDateText;
            infoBase.SprDateEditor.RepeatButtonBackground = this.RepeatButtonBackground;
            infoBase.SprDateEditor.RepeatButtonBorderBrush = this.RepeatButtonBorderBrush;
            infoBase.SprDateEditor.UncertainForeground = this.UncertainForeground;
        }
        #region Wrapper
        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue. WPF bindings, styles and XAML set
        /// the dependency property directly and skip the wrapper, so logic added to a setter would
        /// not run for those paths.
        /// </summary>
        public double AutoCorrectedHighlightDuration
        {
            get
            {
                return (double)GetValue(AutoCorrectedHighlightDurationProperty);
            }
            set
            {
                SetValue(AutoCorrectedHighlightDurationProperty, value);
            }
        }
        public System.Windows.Media.Brush CorrectForeground
        {
            get
            {
                // The cast expects a Brush. A null value passes the cast and reaches the editor as
                // null when ApplyStyle copies it.
                return (System.Windows.Media.Brush)GetValue(CorrectForegroundProperty);
            }
            set
            {
                SetValue(CorrectForegroundProperty, value);
            }
        }
        /// <summary>
        /// Declares a member named Cursor on this class, so any call made through a reference typed
        /// as this class resolves to this property. ApplyStyle reads this value and assigns it to
        /// the editor's Cursor.
        /// </summary>
        public System.Windows.Input.Cursor Cursor
        {
            get
            {
                return (System.Windows.Input.Cursor)GetValue(CursorProperty);
            }
            set
            {
                SetValue(CursorProperty, value);
            }
        }
        public string CustomPattern
        {
            get
            {
                return (string)GetValue(CustomPatternProperty);
            }
            set
            {
                SetValue(CustomPatternProperty, value);
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly gets the typed DateTimePattern access.
        /// ApplyStyle copies this value to the editor together with CustomPattern, which is a
        /// separate property.
        /// </summary>
        internal Spire.Windows.Controls.DateTimePattern DateTimePattern
        {
            get
            {
                return (Spire.Windows.Controls.DateTimePattern)GetValue(DateTimePatternProperty);
            }
            set
            {
                SetValue(DateTimePatternProperty, value);
            }
        }
        public System.Windows.Media.Brush IncorrectForeground
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(IncorrectForegroundProperty);
            }
            set
            {
                SetValue(IncorrectForegroundProperty, value);
            }
        }
        public bool IsAnimation
        {
            get
            {
                return (bool)GetValue(IsAnimationProperty);
            }
            set
            {
                SetValue(IsAnimationProperty, value);
            }
        }
        public bool IsAutoCorrect
        {
            get
            {
                return (bool)GetValue(IsAutoCorrectProperty);
            }
            set
            {
                SetValue(IsAutoCorrectProperty, value);
            }
        }
        public bool IsButtonPopUpEnabled
        {
            get
            {
                return (bool)GetValue(IsButtonPopUpEnabledProperty);
            }
            set
            {
                SetValue(IsButtonPopUpEnabledProperty, value);
            }
        }
        public bool IsCalendarEnabled
        {
            get
            {
                return (bool)GetValue(IsCalendarEnabledProperty);
            }
            set
            {
                SetValue(IsCalendarEnabledProperty, value);
            }
        }
        /// <summary>
        /// Reads the property registered with a literal true default. A control that never sets
        /// IsEditable therefore passes true to the editor in ApplyStyle.
        /// </summary>
        public bool IsEditable
        {
            get
            {
                return (bool)GetValue(IsEditableProperty);
            }
            set
            {
                SetValue(IsEditableProperty, value);
            }
        }
        public bool IsEmptyDateEnabled
        {
            get
            {
                return (bool)GetValue(IsEmptyDateEnabledProperty);
            }
            set
            {
                SetValue(IsEmptyDateEnabledProperty, value);
            }
        }
        public bool IsEnabledRepeatButton
        {
            get
            {
                return (bool)GetValue(IsEnabledRepeatButtonProperty);
            }
            set
            {
                SetValue(IsEnabledRepeatButtonProperty, value);
            }
        }
        public bool IsHoldMaxWidth
        {
            get
            {
                return (bool)GetValue(IsHoldMaxWidthProperty);
            }
            set
            {
                SetValue(IsHoldMaxWidthProperty, value);
            }
        }
        public bool IsPopupEnabled
        {
            get
            {
                return (bool)GetValue(IsPopupEnabledProperty);
            }
            set
            {
                SetValue(IsPopupEnabledProperty, value);
            }
        }
        public bool IsScrollingOnCircle
        {
            get
            {
                return (bool)GetValue(IsScrollingOnCircleProperty);
            }
            set
            {
                SetValue(IsScrollingOnCircleProperty, value);
            }
        }
        public bool IsVisibleRepeatButton
        {
            get
            {
                return (bool)GetValue(IsVisibleRepeatButtonProperty);
            }
            set
            {
                SetValue(IsVisibleRepeatButtonProperty, value);
            }
        }
        public bool IsWatchEnabled
        {
            get
            {
                return (bool)GetValue(IsWatchEnabledProperty);
            }
            set
            {
                SetValue(IsWatchEnabledProperty, value);
            }
        }
        /// <summary>
        /// Unboxes the stored DateTime, so reading this value cannot yield null. A control that
        /// never sets it returns the value read from GridDateTimeEditStyleInfo.Default.MaxDateTime
        /// during static initialization.
        /// </summary>
        public DateTime MaxDateTime
        {
            get
            {
                return (DateTime)GetValue(MaxDateTimeProperty);
            }
            set
            {
                SetValue(MaxDateTimeProperty, value);
            }
        }
        /// <summary>
        /// Read alongside MaxDateTime in ApplyStyle. Neither wrapper compares the two values, so
        /// each setter accepts any DateTime.
        /// </summary>
        public DateTime MinDateTime
        {
            get
            {
                return (DateTime)GetValue(MinDateTimeProperty);
            }
            set
            {
                SetValue(MinDateTimeProperty, value);
            }
        }
        /// <summary>
        /// Holds a string that the editor receives through ApplyStyle. A null value passes the cast
        /// and is copied as null.
        /// </summary>
        public string NoneDateText
        {
            get
            {
                return (string)GetValue(NoneDateTextProperty);
            }
            set
            {
                SetValue(NoneDateTextProperty, value);
            }
        }
        public System.Windows.Media.Brush RepeatButtonBackground
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(RepeatButtonBackgroundProperty);
            }
            set
            {
                SetValue(RepeatButtonBackgroundProperty, value);
            }
        }
        public System.Windows.Media.Brush RepeatButtonBorderBrush
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(RepeatButtonBorderBrushProperty);
            }
            set
            {
                SetValue(RepeatButtonBorderBrushProperty, value);
            }
        }
        /// <summary>
        /// The last value ApplyStyle copies to the editor. Like the other Brush properties, its
        /// default is the single instance read from the shared style default at static
        /// initialization.
        /// </summary>
        public System.Windows.Media.Brush UncertainForeground
        {
            get
            {
                return (System.Windows.Media.Brush)GetValue(UncertainForegroundProperty);
            }
            set
            {
                SetValue(UncertainForegroundProperty, value);
            }
        }
        #endregion
    }
}
