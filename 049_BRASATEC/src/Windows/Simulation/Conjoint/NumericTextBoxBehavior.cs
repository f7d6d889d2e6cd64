using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Media;
using System.Globalization;
using BRASATEC.Application;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    /// <summary>
    /// Refuses any keystroke, space or paste that would leave the text box holding something other
    /// than an allowed number, and beeps instead.
    /// </summary>
    internal class NumericTextBoxBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// Creates a new instance of NumericTextBoxBehavior, which allows
        /// decimal numbers and disables negative numbers by default.
        /// </summary>
        public NumericTextBoxBehavior()
        {
            // Set here so that decimals are allowed unless XAML turns them off. The dependency
            // property metadata default is false.
            AllowDecimal = true;
            AllowNegative = false;
        }


        /// <summary>
        /// Indicates whether the text box will accept decimals.
        /// </summary>
        public bool AllowDecimal
        {
            get { return (bool)GetValue(AllowDecimalProperty); }
            set { SetValue(AllowDecimalProperty, value); }
        }

        /// <summary>
        /// Indicates whether the text box will accept negative values.
        /// </summary>
        public bool AllowNegative
        {
            get { return (bool)GetValue(AllowNegativeProperty); }
            set { SetValue(AllowNegativeProperty, value); }
        }

        private CultureInfo CurrentCulture
        {
            // Parsing follows the culture chosen in the application settings, not the thread
            // culture.
            get { return ((IApplicationSettings)SimulatorApp.AppSettings).CurrentCulture; }
        }

        // Uses the PreviewTextInput, PreviewKeyDown and pasting events to check for non-numeric text, or specified configurations
        // set by the developer.
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewTextInput += AssociatedObjectPreviewTextInput;
            AssociatedObject.PreviewKeyDown += AssociatedObjectPreviewKeyDown;
            // Pasting bypasses the key events, so clipboard text is checked through this handler.
            DataObject.AddPastingHandler(AssociatedObject, Pasting);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewTextInput -= AssociatedObjectPreviewTextInput;
            AssociatedObject.PreviewKeyDown -= AssociatedObjectPreviewKeyDown;
            DataObject.RemovePastingHandler(AssociatedObject, Pasting);
        }

        private void AssociatedObjectPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Checks the text as it would read after the input, not the input alone.
            string fullText = GetText(e.Text);

            if (!IsValidInput(fullText))
            {
                SystemSounds.Beep.Play();
                e.Handled = true;
            }
        }

        // Use the PreviewKeyDown event to check for spaces
        private void AssociatedObjectPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // WPF does not raise PreviewTextInput for the space key, so spaces are checked here.
            if (e.Key == Key.Space)
            {
                string fullText = GetText(" ");

                if (!IsValidInput(fullText))
                {
                    SystemSounds.Beep.Play();
                    e.Handled = true;
                }
            }
        }

        // Use the DataObject.Pasting event to check clipboard contents
        private void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Anything that is not plain text is refused outright.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipboard = e.DataObject.GetData(typeof(string)) as string;
                var fullText = GetText(clipboard);

                if (!IsValidInput(fullText))
                {
                    SystemSounds.Beep.Play();
                    e.CancelCommand();
                }
            }
            else
            {
                SystemSounds.Beep.Play();
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Builds the resulting text: removes the current selection, then inserts at the caret.
        /// Positions are clamped to the text length so Remove and Insert stay in range. Example:
        /// "12" with the caret at 1 and input "5" gives "152".
        /// </summary>
        private string GetText(string input)
        {
            var txt = this.AssociatedObject;

            var selectionStart = txt.SelectionStart;
            if (txt.Text.Length < selectionStart) selectionStart = txt.Text.Length;
            var selectionLength = txt.SelectionLength;
            if (txt.Text.Length < selectionStart + selectionLength) selectionLength = txt.Text.Length - selectionStart;
            var realtext = txt.Text.Remove(selectionStart, selectionLength);

            var caretIndex = txt.CaretIndex;
            if (realtext.Length < caretIndex) caretIndex = realtext.Length;
            var newtext = realtext.Insert(caretIndex, input);

            return newtext;
        }

        /// <summary>
        /// Determines if input string is valid.
        /// </summary>
        private bool IsValidInput(string input)
        {
            //Strictly decimal separators. These are the only entries that can come immediately
            //after a number.
            string decimalSeparator = this.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string negativeSign = this.CurrentCulture.NumberFormat.NegativeSign;

            // Where allowed, a lone decimal separator, a lone negative sign, or a negative sign
            // followed by a decimal separator is accepted as the start of a number even though it
            // does not parse yet.
            if ((AllowDecimal && ((input == decimalSeparator) || (AllowNegative && input == negativeSign + decimalSeparator)))
                || (AllowNegative && input == negativeSign))
            {
                return true;
            }

            if (!input.IsNumber(this.CurrentCulture))
            {
                return false;
            }

            if (!input.IsInteger() && !AllowDecimal)
            {
                return false;
            }

            // Converted with the settings culture so that separators are read the same way as in
            // the checks above.
            if (Convert.ToDouble(input, CurrentCulture) < 0 && !AllowNegative)
            {
                return false;
            }

            return true;
        }

        #region Dependency Properties

        /// <summary>
        /// <see cref="AllowDecimal"/>
        /// </summary>
        public static readonly DependencyProperty AllowDecimalProperty =
            DependencyProperty.Register("AllowDecimal", typeof(bool), typeof(NumericTextBoxBehavior),
            new FrameworkPropertyMetadata(false));

        /// <summary>
        /// <see cref="AllowNegative"/> property
        /// </summary>
        public static readonly DependencyProperty AllowNegativeProperty =
            DependencyProperty.Register("AllowNegative", typeof(bool), typeof(NumericTextBoxBehavior),
            new FrameworkPropertyMetadata(false));

        #endregion
    }
}
