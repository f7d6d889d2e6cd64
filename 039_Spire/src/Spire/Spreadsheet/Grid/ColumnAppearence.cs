/*
 * Exposes eight Style-typed dependency properties, one per editor kind in each property's name,
 * and funnels a change to any of them into one notification. Each property is registered with its
 * own static change callback. Every callback casts the sender to ColumnAppearence and calls the
 * shared instance method OnVisibleColumnStyleChanged. That method forwards to
 * StyleManager.OnVisibleColumnStyleChanged when StyleManager is set. The forwarded call carries
 * neither the changed property nor its old or new value, so the receiver has to re-read whatever
 * styles it needs.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Appearence must be a DependencyObject, since GetValue and SetValue are called on this
    /// instance and every registration below names ColumnAppearence as the owner type.
    /// </summary>
    class ColumnAppearence : Appearence
    {

        /// <summary>
        /// WPF calls this after the effective value of CheckBoxVisibleColumnStyle changes on
        /// instance d. It does not call it when the same value is assigned again.
        /// </summary>
        private static void OnCheckBoxVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {

                (d as ColumnAppearence).OnVisibleColumnStyleChanged();


            }
        }
        /// <summary>
        /// Shared target of all eight change callbacks. When StyleManager is null the change is
        /// dropped, not queued, and nothing here replays it once StyleManager is assigned.
        /// </summary>
        private void OnVisibleColumnStyleChanged()
        {
            if (StyleManager != null)
            {


                StyleManager.OnVisibleColumnStyleChanged();
            }
        }


        /// <summary>
        /// CLR wrapper only. XAML and bindings call GetValue and SetValue directly, so logic added
        /// to this getter or setter would be skipped for them. Change handling belongs in the
        /// registered callback.
        /// </summary>
        public Style CheckBoxVisibleColumnStyle
        {
            get
            {

                // Returns null while no style has been set, because the metadata supplies no
                // default value.
                return (Style)GetValue(CheckBoxVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(CheckBoxVisibleColumnStyleProperty, value);
            }
        }



        /// <summary>
        /// Identical to the other seven callbacks. StyleManager cannot tell a currency style change
        /// from any other.
        /// </summary>
        private static void OnCurrencyEditVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {


                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        public Style CurrencyEditVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(CurrencyEditVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(CurrencyEditVisibleColumnStyleProperty, value);
            }
        }

        private static void OnDateTimeVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {

                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        public Style DateTimeVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(DateTimeVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(DateTimeVisibleColumnStyleProperty, value);
            }
        }


        private static void OnDouleEditVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {

                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        /// <summary>
        /// The DouleEdit spelling is part of the registered name, so XAML attributes and bindings
        /// must use it exactly as written.
        /// </summary>
        public Style DouleEditVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(DouleEditVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(DouleEditVisibleColumnStyleProperty, value);
            }
        }

        private static void OnIntegerEditVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {

                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        public Style IntegerEditVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(IntegerEditVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(IntegerEditVisibleColumnStyleProperty, value);
            }
        }

        private static void OnMaskEditVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {
                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        public Style MaskEditVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(MaskEditVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(MaskEditVisibleColumnStyleProperty, value);
            }
        }

        private static void OnPercentEditVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {

                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        public Style PercentEditVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(PercentEditVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(PercentEditVisibleColumnStyleProperty, value);
            }
        }

        private static void OnUpDownEditVisibleColumnStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d != null)
            {

                (d as ColumnAppearence).OnVisibleColumnStyleChanged();

            }
        }

        public Style UpDownEditVisibleColumnStyle
        {
            get
            {

                return (Style)GetValue(UpDownEditVisibleColumnStyleProperty);
            }
            set
            {
                SetValue(UpDownEditVisibleColumnStyleProperty, value);
            }
        }

        /// <summary>
        /// Static readonly fields are initialized in textual order on first use of the type.
        /// Declaring them after the callbacks works because they reference methods, not other
        /// fields. Each registered name must match its wrapper property's name for XAML and
        /// bindings to resolve it.
        /// </summary>
        public static readonly DependencyProperty CheckBoxVisibleColumnStyleProperty =
            DependencyProperty.Register("CheckBoxVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnCheckBoxVisibleColumnStyleChanged));

        public static readonly DependencyProperty CurrencyEditVisibleColumnStyleProperty =
            DependencyProperty.Register("CurrencyEditVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnCurrencyEditVisibleColumnStyleChanged));

        public static readonly DependencyProperty DateTimeVisibleColumnStyleProperty =
            DependencyProperty.Register("DateTimeVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnDateTimeVisibleColumnStyleChanged));

        public static readonly DependencyProperty DouleEditVisibleColumnStyleProperty =
            DependencyProperty.Register("DouleEditVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnDouleEditVisibleColumnStyleChanged));

        public static readonly DependencyProperty IntegerEditVisibleColumnStyleProperty =
            DependencyProperty.Register("IntegerEditVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnIntegerEditVisibleColumnStyleChanged));

        public static readonly DependencyProperty MaskEditVisibleColumnStyleProperty =
            DependencyProperty.Register("MaskEditVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnMaskEditVisibleColumnStyleChanged));

        public static readonly DependencyProperty PercentEditVisibleColumnStyleProperty =
            DependencyProperty.Register("PercentEditVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnPercentEditVisibleColumnStyleChanged));

        /// <summary>
        /// Adding another editor style needs a new field, wrapper and callback. That callback must
        /// still route to OnVisibleColumnStyleChanged, or StyleManager never hears of the change.
        /// </summary>
        public static readonly DependencyProperty UpDownEditVisibleColumnStyleProperty =
            DependencyProperty.Register("UpDownEditVisibleColumnStyle", typeof(Style),
                    typeof(ColumnAppearence), new PropertyMetadata(OnUpDownEditVisibleColumnStyleChanged));


    }
}
