/*
 * Copies form-field settings between a WelriTec.Fields.FormField and a FormField2 record in both
 * directions, with one branch each for check box, drop-down and text input. ApplyFormFieldData
 * fills the field from the record, and ReadFormFieldData fills the record from the field and also
 * rewrites a regular-text field's visible text. Text case formats travel as fixed strings that
 * GetTextFormat and GetFormat translate, and ApplyTextFormat changes the letter case of strings.
 * The number-format helpers map pattern strings to NumberFormat values and round or format
 * numbers, using a currency pattern built from the culture of the thread that first uses the
 * class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;

using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using WelriTec;
using WelriTec.Drawing.Charts;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Documents;
using WelriTec.TableOfContent;
using Spire.CompoundFile.Doc;
using Spire.CompoundFile.Doc.Net.Ole;

    /// <summary>
    /// Copies properties from one form field to other.
    /// </summary>
    internal class FormFieldMapper
    {
        /// <summary>
        /// Fills the destension property.
        /// </summary>
        /// <param name="src">The source.</param>
        public static void ApplyFormFieldData(WelriTec.Fields.FormField dest, FormField2 src)
        {
            // Name is assigned before the null check, so a record with no bookmark name sets
            // dest.Name to null and returns with every other property left as it was.
            dest.Name = src.BookmarkName;
            if (null == src.BookmarkName)
                return;
            // These pairings are mirrored in ReadFormFieldData, for example Help takes ExitMacro
            // and MacroOnEnd takes ToolTip here while ExitMacro takes Help there, so changing a
            // pair on one side requires the same change on the other to keep a round trip stable.
            dest.Help = src.ExitMacro;
            dest.MacroOnEnd = src.ToolTip;
            dest.MacroOnStart = src.StatusText;
            dest.StatusBarHelp = src.HelpText;
            dest.InnerValue = src.Category;
            dest.Params = src.Flags;
            // The record's kind picks the branch and dest is cast with "as"; if dest is not the
            // matching subclass, form is null and the next assignment throws
            // NullReferenceException.
            if (src.FieldKind == FieldType.FieldFormCheckBox)
            {
                CheckBoxFormField form = dest as CheckBoxFormField;
                // EndIndex holds twice the check box size, matching the multiplication by 2 in
                // ReadFormFieldData, so an EndIndex of 20 gives a CheckBoxSize of 10 and reads
                // back as 20.
                form.CheckBoxSize = src.EndIndex / 2;
                form.DefaultCheckBoxValue = src.IsChecked;
                return;
            }
            if (src.FieldKind == FieldType.FieldFormDropDown)
            {
                DropDownFormField form = dest as DropDownFormField;
                form.DefaultDropDownValue = src.DropDownIndex;
                form.DropDownSelectedIndex = src.Index;
                // Items are appended to whatever form.DropDownItems already holds rather than
                // replacing it.
                for (int i = 0; i < src.DropDownItems.Count; i++)
                {
                    form.DropDownItems.Add(src.DropDownItems[i]);
                }
                // DropDownValue is set only when at least one item exists; with an empty list it
                // keeps its previous value.
                if (src.DropDownItems.Count > 0)
                    form.DropDownValue = src.SelectedItem;
            }
            else
            if (src.FieldKind == FieldType.FieldFormTextInput)
            {
                TextFormField form = dest as TextFormField;
                // For text inputs, StartIndex carries the maximum length and EntryMacro carries
                // the format string.
                form.MaximumLength = src.StartIndex;
                form.StringFormat = src.EntryMacro;
                form.TextFieldType = src.TextFieldType;
                form.DefaultText = src.DefaultText;
                // Only regular text derives a case format from EntryMacro; other text field types
                // keep just StringFormat.
                if (form.TextFieldType == TextFormFieldType.RegularText)
                    form.TextFormat = GetTextFormat(src.EntryMacro);
            }
        }

        /// <summary>
        /// Fills the source with destension property.
        /// </summary>
        /// <param name="src">The source.</param>
        /// <param name="dest">The dest.</param>
        public static void ReadFormFieldData(FormField2 src, WelriTec.Fields.FormField dest)
        {
            // Same property pairs as ApplyFormFieldData in reverse, with Params cast to short for
            // Flags.
            src.ExitMacro = dest.Help;
            src.ToolTip = dest.MacroOnEnd;
            src.StatusText = dest.MacroOnStart;
            src.Flags = (short)dest.Params;
            src.BookmarkName = dest.Name;
            src.HelpText = dest.StatusBarHelp;
            src.Category = dest.InnerValue;
            // This method branches on the field's own FormFieldType, and unlike ApplyFormFieldData
            // it has no early return on a null name.
            if (dest.FormFieldType == FormFieldType.CheckBox)
            {
                CheckBoxFormField form = dest as CheckBoxFormField;
                src.EndIndex = form.CheckBoxSize * 2;
                src.IsChecked = form.DefaultCheckBoxValue;
                return;
            }
            if (dest.FormFieldType == FormFieldType.DropDown)
            {
                DropDownFormField form = dest as DropDownFormField;
                // Only each item's Text is copied, appended to src.DropDownItems without clearing
                // it first.
                for (int i = 0; i < form.DropDownItems.Count; i++)
                {
                    src.DropDownItems.Add(form.DropDownItems[i].Text);
                }
                src.DropDownIndex = form.DefaultDropDownValue;
                src.Index = form.DropDownSelectedIndex;
                if (form.DropDownItems.Count > 0)
                {
                    // The selected index is checked against the item count before DropDownValue is
                    // read: with 3 items an index of 3 or more throws ArgumentException, while an
                    // empty list skips both.
                    if (form.DropDownItems.Count > form.DropDownSelectedIndex)
                        src.SelectItem = form.DropDownValue;
                    else
                        throw new ArgumentException("Invalid DropDownSelectedIndex: " + form.DropDownSelectedIndex + "Result string must exist!");
                }
            }
            else
            if (dest.FormFieldType == FormFieldType.TextInput)
            {
                TextFormField form = dest as TextFormField;
                src.StartIndex = form.MaximumLength;
                src.TextFieldType = form.TextFieldType;
                // For regular text the case format is stored as its fixed string and applied to
                // both the default text and the field's TextRange text, so reading the record also
                // changes the field itself; Uppercase turns "abc" into "ABC" in both places.
                if (form.TextFieldType == TextFormFieldType.RegularText)
                {
                    src.EntryMacro = GetFormat(form);
                    src.DefaultText = ApplyTextFormat(form.TextFormat, form.DefaultText);
                    form.TextRange.Text = ApplyTextFormat(form.TextFormat, form.TextRange.Text);
                }
                else
                {
                    // Other text types pass StringFormat and DefaultText through unchanged.
                    src.EntryMacro = form.StringFormat;
                    src.DefaultText = form.DefaultText;
                }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Uppercase", an empty string or null all give
        /// TextFormat.None.
        /// </summary>
        private static TextFormat GetTextFormat(string format)
        {
            switch (format)
            {
                case "lower case": return TextFormat.Lowercase;
                case "UPPERCASE": return TextFormat.Uppercase;
                case "First capital": return TextFormat.FirstCapital;
                case "Title Case": return TextFormat.Titlecase;
                default: return TextFormat.None;
            }
        }

        /// <summary>
        /// Inverse of GetTextFormat; None and any other value give an empty string, which
        /// GetTextFormat maps back to None.
        /// </summary>
        private static string GetFormat(WelriTec.Fields.TextFormField form)
        {
            switch (form.TextFormat)
            {
                case TextFormat.Uppercase: return "UPPERCASE";
                case TextFormat.Lowercase: return "lower case";
                case TextFormat.FirstCapital: return "First capital";
                case TextFormat.Titlecase: return "Title Case";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Exact patterns are tried first, then any other string starting with "0.00", such as the
        /// Currency pattern below, counts as currency; a null format falls through the switch and
        /// throws at StartsWith.
        /// </summary>
        private static NumberFormat GetNumberFormat(string format)
        {
            switch (format)
            {
                case "0": return NumberFormat.WholeNumber;
                case "0.00": return NumberFormat.FloatingPoint;
                case "0%": return NumberFormat.WholeNumberPercent;
                case "0.00%": return NumberFormat.FloatingPointPercent;
                case "0_": return NumberFormat.WholeNumberWithSpace;
                case "0.00_": return NumberFormat.FloatingPointWithSpace;
            }
            if (format.StartsWith("0.00"))
                return NumberFormat.CurrencyFormat;
            return NumberFormat.None;
        }

        /// <summary>
        /// Inverse of the string overload; the Currency pattern begins with "0.00", so the other
        /// overload maps it back to CurrencyFormat.
        /// </summary>
        private static string GetNumberFormat(NumberFormat format)
        {
            switch (format)
            {
                case NumberFormat.WholeNumber: return "0";
                case NumberFormat.FloatingPoint: return "0.00";
                case NumberFormat.WholeNumberPercent: return "0%";
                case NumberFormat.FloatingPointPercent: return "0.00%";
                case NumberFormat.WholeNumberWithSpace: return "0_";
                case NumberFormat.FloatingPointWithSpace: return "0.00_";
                case NumberFormat.CurrencyFormat: return Currency;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Supplies the text used when a value cannot be parsed: an empty string for every case
        /// except CurrencyFormat, which gives the culture's currency symbol alone.
        /// </summary>
        private static string GetDefaultValue(NumberFormat format)
        {
            switch (format)
            {
                case NumberFormat.WholeNumber:
                case NumberFormat.WholeNumberWithSpace: return "";
                case NumberFormat.FloatingPoint:
                case NumberFormat.FloatingPointWithSpace: return "";
                case NumberFormat.WholeNumberPercent: return "";
                case NumberFormat.FloatingPointPercent: return "";
                case NumberFormat.CurrencyFormat: return "" + Culture.NumberFormat.CurrencySymbol;
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, and Currency reads Culture, so Culture must
        /// stay declared first or Currency's initializer would see null and throw.
        /// </summary>
        private static CultureInfo Culture = Thread.CurrentThread.CurrentCulture;
        /// <summary>
        /// Two-section pattern: the part before ";" formats positive values and the part after
        /// formats negative ones with a leading minus, each ending in the currency symbol and an
        /// underscore.
        /// </summary>
        private static string Currency = "0.00" + Culture.NumberFormat.CurrencySymbol + "_;-0.00" + Culture.NumberFormat.CurrencySymbol + "_";

        /// <summary>
        /// Only the empty string short-circuits; null reaches the switch and throws for every
        /// case-changing format, while the default branch returns it as is.
        /// </summary>
        internal static string ApplyTextFormat(TextFormat format, string text)
        {
            if (string.Empty == text)
                return text;
            switch (format)
            {
                case WelriTec.Documents.TextFormat.Uppercase: return text.ToUpper();
                case WelriTec.Documents.TextFormat.Lowercase: return text.ToLower();
                // Only the first character is uppercased and the rest keeps its case, so "hello
                // World" becomes "Hello World".
                case WelriTec.Documents.TextFormat.FirstCapital: return text[0].ToString().ToUpper() + text.Remove(0, 1);
                case WelriTec.Documents.TextFormat.Titlecase:
                    // Splits on single spaces only, so consecutive spaces yield empty words that
                    // are skipped and restored on rejoin: "a  b" splits to "a", "", "b" and
                    // becomes "A  B"; tabs and line breaks do not separate words.
                    string[] words = text.Split(new Char[] { ' ' });
                    for (int i = 0; i < words.Length; i++)
                    {
                        string substring = words[i];
                        if (substring.Length == 0)
                            continue;
                        string firstUpper = substring[0].ToString().ToUpper() + substring.Remove(0, 1);
                        words[i] = firstUpper;
                    }
                    // The rejoin puts exactly one space between consecutive words, keeping the
                    // original spacing.
                    text = string.Empty;
                    for (int j = 0; j < words.Length; j++)
                    {
                        text += words[j];
                        if (j < words.Length - 1)
                        {
                            text += ' ';
                        }
                    }
                    return text;
                default: return text;
            }
        }

        private static string GetFormat(string format, WelriTec.Documents.NumberFormat num, string value)
        {
            double number;
            string retVal;
            if (num == WelriTec.Documents.NumberFormat.None)
                return value;
            value = value.Replace('.', ',');
            number = 0;
            retVal = string.Empty;
            try
            {
                number = Convert.ToDouble(value);
            }
            catch
            {
                return GetDefaultValue(num);
            }
            switch (num)
            {
                case WelriTec.Documents.NumberFormat.WholeNumber:
                case WelriTec.Documents.NumberFormat.WholeNumberPercent:
                    // For WholeNumberPercent the value is scaled by 100, floored and scaled back,
                    // so 0.456 becomes 45.6, then 45, then 0.45, leaving a whole percent for the
                    // pattern's own multiplication by 100.
                    if (num == WelriTec.Documents.NumberFormat.WholeNumberPercent)
                    {
                        number *= 100;
                        number = Math.Floor(number);
                        number /= 100;
                    }
                    else
                        number = Math.Floor(number);
                    return GetFormat(format, number);
                case WelriTec.Documents.NumberFormat.FloatingPoint:
                case WelriTec.Documents.NumberFormat.FloatingPointPercent:
                    return GetFormat(format, number);
                case WelriTec.Documents.NumberFormat.WholeNumberWithSpace:
                case WelriTec.Documents.NumberFormat.FloatingPointWithSpace:
                case WelriTec.Documents.NumberFormat.CurrencyFormat:
                    if (num == WelriTec.Documents.NumberFormat.WholeNumberWithSpace)
                        number = Math.Floor(number);
                    retVal = GetFormat(format, number);
                    // For numbers under 1000 the first character of the formatted string is
                    // removed.
                    if (number < 1000)
                        retVal = retVal.Substring(1, retVal.Length - 1);
                    return retVal;
                default:
                    if (string.Empty == format)
                        return string.Empty;
                    return GetFormat(format, number);
            }
        }

        /// <summary>
        /// Rounds to two decimals but never upward: when Math.Round lands above the input, 0.01 is
        /// subtracted, so 1.236 goes to 1.24 and then 1.23, and -1.234 goes to -1.23 and then
        /// -1.24. Patterns ending in "%" are scaled by 100 first and back afterwards, so 0.12346
        /// becomes 12.35, then 12.34, then 0.1234. An empty format throws IndexOutOfRangeException
        /// at the last-character check.
        /// </summary>
        private static string GetFormat(string format, double number)
        {
            double rounded = 0;
            string retVal;
            if ((format[format.Length - 1] == '%'))
            {
                number *= 100;
                rounded = Math.Round(number, 2);
                if ((rounded > number))
                {
                    rounded -= 0.01;
                }
                rounded /= 100;
            }
            else
            {
                rounded = Math.Round(number, 2);
                if ((rounded > number))
                {
                    rounded -= 0.01;
                }
            }
            // ToString applies the pattern with the current culture's separators and symbols, and
            // a "%" in it multiplies by 100 again, so 0.1234 with "0.00%" shows as 12.34%.
            retVal = rounded.ToString(format);
            return retVal;
        }
    }
