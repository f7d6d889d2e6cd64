/*
 * Copies settings in both directions between FormField objects and kb records, and holds the text
 * and number formatting helpers used while doing so. The first ᜀ overload fills a form field from
 * a record, and the second writes a form field into a record, picking the branch from the record's
 * field type or the form field's type. When writing regular text inputs, the text transform
 * ᜀ(TextFormat, string) is applied both to the stored default text and to the live TextRange text.
 * Currency culture and format string are captured once in the static constructor and shared by all
 * calls.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

/// <summary>
/// Helper class for converting FormFields to their internal field records
/// and vice versa
/// </summary>
internal class spr᭫
{
    /// <summary>
    /// Captured once when the type is initialised, so culture changes on the thread afterwards do
    /// not affect the currency symbol used here.
    /// </summary>
    private static CultureInfo currencyCulture;
    /// <summary>
    /// Built in the static constructor from the currency symbol taken twice; returned as the
    /// display name for NumberFormat.CurrencyFormat.
    /// </summary>
    private static string currencyFormat;

    static spr᭫()
    {
        currencyCulture = Thread.CurrentThread.CurrentCulture;
        currencyFormat = string.Concat(new string[]
        {
            "",
            currencyCulture.NumberFormat.CurrencySymbol,
            "",
            currencyCulture.NumberFormat.CurrencySymbol,
            ""
        });
    }

    #region ConvertingMethodsImplementation

    /// <summary>
    /// The caller must pass a form field whose subclass matches the record's field type, because
    /// each branch casts with 'as' and then sets properties on the result.
    /// </summary>
    public static void ᜀ(FormField formField, kb record)
    {
        #region Undefined...
        formField.Name = record.ᜂ();
        // When the record has no name, the method stops after assigning the null name, so help,
        // macros, value, params and type-specific settings keep their previous values.
        if (record.ᜂ() == null)
            return;

        formField.Help = record.ᜄ();
        formField.MacroOnEnd = record.ᜈ();
        formField.MacroOnStart = record.ᜅ();
        formField.StatusBarHelp = record.ᜏ();
        formField.InnerValue = record.ijv();
        formField.Params = (int)record.ijt();
        #endregion

        switch (record.ᜉ())
        {
            case FieldType.FieldFormCheckBox:
                {
                    CheckBoxFormField checkBoxField = formField as CheckBoxFormField;
                    // The record value is halved on read and doubled on write in the other
                    // overload, so a size of 10 is stored as 20 and read back as 10.
                    checkBoxField.CheckBoxSize = record.ᜋ() / 2;
                    checkBoxField.DefaultCheckBoxValue = record.ᜑ();
                }
                break;
            case FieldType.FieldFormDropDown:
                {
                    DropDownFormField dropDownField = formField as DropDownFormField;
                    dropDownField.DefaultDropDownValue = record.ᜐ();
                    dropDownField.DropDownSelectedIndex = record.ᜁ();
                    // Items are appended to whatever DropDownItems already holds; the list is not
                    // cleared first.
                    for (int i = 0; i < record.ᜌ().Count; i++)
                        dropDownField.DropDownItems.Add(record.ᜌ()[i]);

                    // The current value is read only when the record has at least one item.
                    if (record.ᜌ().Count > 0)
                        dropDownField.DropDownValue = record.ijw();
                }
                break;
            case FieldType.FieldFormTextInput:
                {
                    TextFormField textField = formField as TextFormField;
                    textField.MaximumLength = record.ᜍ();
                    textField.StringFormat = record.ᜎ();
                    textField.TextFieldType = record.ᜊ();
                    textField.DefaultText = record.ᜆ();
                    // Only regular text gets TextFormat; other input types keep the raw format
                    // string in StringFormat alone.
                    if (textField.TextFieldType == TextFormFieldType.RegularText)
                        textField.TextFormat = ParseTextFormat(record.ᜎ());
                }
                break;
        }
    }

    #endregion

    #region ConvertToDocMethodsImplementation

    /// <summary>
    /// Mirrors the reading overload: common properties first, then type-specific ones chosen by
    /// FormFieldType, which must agree with the runtime subclass for the 'as' casts.
    /// </summary>
    public static void ᜀ(kb record, FormField formField)
    {
        #region UndefinedProperties...
        record.ᜆ(formField.Help);
        record.ᜃ(formField.MacroOnEnd);
        record.ᜄ(formField.MacroOnStart);
        record.ᜀ((short)formField.Params);
        record.ᜁ(formField.Name);
        record.ᜇ(formField.StatusBarHelp);
        record.ᜀ(formField.InnerValue);
        #endregion

        switch (formField.FormFieldType)
        {
            case FormFieldType.CheckBox:
                {
                    CheckBoxFormField checkBoxField = formField as CheckBoxFormField;
                    // Doubled here and halved when read back, so the two overloads round-trip the
                    // size.
                    record.ᜄ(checkBoxField.CheckBoxSize * 2);
                    record.ᜂ(checkBoxField.DefaultCheckBoxValue);
                }
                break;
            case FormFieldType.DropDown:
                {
                    DropDownFormField dropDownField = formField as DropDownFormField;
                    // Only each item's Text is written, appended to the record's existing list.
                    for (int i = 0; i < dropDownField.DropDownItems.Count; i++)
                        record.ᜌ().Add(dropDownField.DropDownItems[i].Text);

                    record.ᜂ(dropDownField.DefaultDropDownValue);
                    record.ᜃ(dropDownField.DropDownSelectedIndex);

                    // With no items, the current value is not written; the default value and
                    // selected index above are still stored.
                    if (dropDownField.DropDownItems.Count <= 0)
                        return;

                    // A selected index equal to or past the item count is rejected, for example 3
                    // items with index 3 reaches the throw. This branch ends in return or throw,
                    // so it needs no break.
                    if (dropDownField.DropDownItems.Count > dropDownField.DropDownSelectedIndex)
                    {
                        record.ᜂ(dropDownField.DropDownValue);
                        return;
                    }

                    throw new ArgumentException(string.Concat("SelectedIndex ", dropDownField.DropDownSelectedIndex, " points to nonexistent element."));
                }
            case FormFieldType.TextInput:
                {
                    TextFormField textField = formField as TextFormField;
                    record.ᜁ(textField.MaximumLength);
                    record.ᜀ(textField.TextFieldType);
                    // Non-regular inputs store StringFormat and DefaultText unchanged; regular
                    // text stores a name derived from TextFormat and the transformed text instead.
                    if (textField.TextFieldType != TextFormFieldType.RegularText)
                    {
                        record.ᜅ(textField.StringFormat);
                        record.ᜀ(textField.DefaultText);
                    }
                    else
                    {
                        record.ᜅ(GetTextFormatName(textField));
                        record.ᜀ(ᜀ(textField.TextFormat, textField.DefaultText));
                        // Besides filling the record, this rewrites the form field's own TextRange
                        // text with the same transform, so the form field is changed by the
                        // conversion.
                        textField.TextRange.Text = ᜀ(textField.TextFormat, textField.TextRange.Text);
                    }
                }
                break;
        }
    }

    #endregion

    #region HelperMethods
    /// <summary>
    /// Converts from string value to WP.TextFormat
    /// </summary>
    /// <param name="value">String tp convert.</param>
    /// <returns>Conveterd TextFormat</returns>
    private static TextFormat ParseTextFormat(String value)
    {
        // Inverse of GetTextFormatName: each literal matches the string that method returns for
        // the same TextFormat. Any other value, including null, gives TextFormat.None.
        if (value == "╨Х╤В╨╛ ╨┐╨╡╤А╨▓╨░╤П ╨┐╤А╨╛╨┤╨╛╨╗╨╢╨╕╤В╨╡╨╗╤М╨╜╨░╤П ╤Б╤В╤А╨╛╨║╨░")
            return TextFormat.FirstCapital;

        if (value == "╨Х╤В╨╛ ╨▓╨╡╤А╤Е╨╜╨╕╨╣ ╤А╨╡╨│╨╕╤Б╤В╤А")
            return TextFormat.Uppercase;

        if (value == "╨Х╤В╨╛ ╨╜╨╕╨╢╨╜╨╕╨╣ ╤А╨╡╨│╨╕╤Б╤В╤А")
            return TextFormat.Lowercase;

        if (value == "╨Р╨▒╨▓╨│╨┤╨╡")
            return TextFormat.Titlecase;

        return TextFormat.None;
    }

    /// <summary>
    /// Converts from WP.TextFormat to string value
    /// </summary>
    /// <param name="field">The text form field.</param>
    /// <returns>String value</returns>
    private static string GetTextFormatName(TextFormField field)
    {
        // TextFormat.None and any unlisted value fall through to string.Empty.
        TextFormat textFormat = field.TextFormat;
        switch (textFormat)
        {
            case TextFormat.FirstCapital:
                return "╨Х╤В╨╛ ╨┐╨╡╤А╨▓╨░╤П ╨┐╤А╨╛╨┤╨╛╨╗╨╢╨╕╤В╨╡╨╗╤М╨╜╨░╤П ╤Б╤В╤А╨╛╨║╨░";

            case TextFormat.Uppercase:
                return "╨Х╤В╨╛ ╨▓╨╡╤А╤Е╨╜╨╕╨╣ ╤А╨╡╨│╨╕╤Б╤В╤А";

            case TextFormat.Lowercase:
                return "╨Х╤В╨╛ ╨╜╨╕╨╢╨╜╨╕╨╣ ╤А╨╡╨│╨╕╤Б╤В╤А";

            case TextFormat.Titlecase:
                return "╨Р╨▒╨▓╨│╨┤╨╡";
        }

        return string.Empty;
    }

    /// <summary>
    /// Converts from string to WP.NumberFormat
    /// </summary>
    /// <param name="value">String to convert</param>
    /// <returns>Converted value</returns>
    private static NumberFormat ParseNumberFormat(String value)
    {
        // Checked in order; only the currency case uses a prefix match, and it guards against null
        // first because StartsWith would otherwise be called on null.
        if (value == "═в╨╡╨╗╨╛╨╡ ╤З╨╕╤Б╨╗╨╛")
            return NumberFormat.WholeNumber;

        if (value == "╨б ╤З╨░╤Б╤В╤П╨╝╨╕")
            return NumberFormat.FloatingPoint;

        if (value == "═в╨╡╨╗╨╛╨╡ ╤З╨╕╤Б╨╗╨╛%")
            return NumberFormat.WholeNumberPercent;

        if (value == "╨б ╤З╨░╤Б╤В╤П╨╝╨╕ %")
            return NumberFormat.FloatingPointPercent;

        if (value == "╨в╨╡╨╗╨╛╨╡ ╤З╨╕╤Б╨╗╨╛ ╤Б╨┐╨╡╤Ж ")
            return NumberFormat.WholeNumberWithSpace;

        if (value == "╨б ╤З╨░╤Б╤В╤П╨╝╨╕ ╤Б╨┐╨╡╤Ж ")
            return NumberFormat.FloatingPointWithSpace;

        if (value != null && value.StartsWith("╨Ф╨╡╨╜╨╡╨╢╨╜╤Л╨╣"))
            return NumberFormat.CurrencyFormat;

        return NumberFormat.None;
    }

    /// <summary>
    /// Converts from WP.NumberFormat to string.
    /// </summary>
    /// <param name="format">Format to convert.</param>
    /// <returns>Converted string</returns>
    private static string GetNumberFormatName(NumberFormat format)
    {
        // Currency returns the culture-built currencyFormat field rather than a literal.
        switch (format)
        {
            case NumberFormat.WholeNumber:
                return "╨в╨╡╨╗╨╛╨╡ ╤З╨╕╤Б╨╗╨╛";

            case NumberFormat.FloatingPoint:
                return "╨б ╤З╨░╤Б╤В╤П╨╝╨╕";

            case NumberFormat.WholeNumberPercent:
                return "╨в╨╡╨╗╨╛╨╡ ╤З╨╕╤Б╨╗╨╛%";

            case NumberFormat.FloatingPointPercent:
                return "╨б ╤З╨░╤Б╤В╤П╨╝╨╕ %";

            case NumberFormat.WholeNumberWithSpace:
                return "╨в╨╡╨╗╨╛╨╡ ╤З╨╕╤Б╨╗╨╛ ╤Б╨┐╨╡╤Ж";

            case NumberFormat.FloatingPointWithSpace:
                return "╨б ╤З╨░╤Б╤В╤П╨╝╨╕ ╤Б╨┐╨╡╤Ж";

            case NumberFormat.CurrencyFormat:
                return currencyFormat;
        }

        return string.Empty;
    }

    /// <summary>
    /// Converts from WP.NumberFormat to string.
    /// </summary>
    /// <param name="format">Format to convert.</param>
    /// <returns>Converted string.</returns>
    private static string GetNumberFormatPattern(NumberFormat format)
    {
        // Returns custom format strings for double.ToString in FormatValue; the currency pattern
        // appends the captured culture's currency symbol.
        switch (format)
        {
            case NumberFormat.WholeNumber:
                return "0";

            case NumberFormat.FloatingPoint:
                return "0,00";

            case NumberFormat.WholeNumberPercent:
                return "0%";

            case NumberFormat.FloatingPointPercent:
                return "0,00%";

            case NumberFormat.WholeNumberWithSpace:
                return "0";

            case NumberFormat.FloatingPointWithSpace:
                return "0,00";

            case NumberFormat.CurrencyFormat:
                return "0,00" + currencyCulture.NumberFormat.CurrencySymbol;
        }

        return string.Empty;
    }

    /// <summary>
    /// Transforms string accroading with given format.
    /// </summary>
    /// <param name="format">Format for transformation.</param>
    /// <param name="text">String to be transformed.</param>
    internal static string ᜀ(TextFormat format, string text)
    {
        // Empty text is returned as is before any branch runs, so FirstCapital never indexes an
        // empty string.
        if (text == string.Empty)
            return text;

        switch (format)
        {

            case TextFormat.Titlecase:
                // Splitting on single spaces keeps empty pieces from repeated spaces; those stay
                // empty and are skipped by the length check.
                string[] stringsCollection = text.Split(' ');
                for (int i = 0; i < stringsCollection.Length; i++)
                {
                    string tmpStr = stringsCollection[i];
                    if (tmpStr.Length > 0)
                        tmpStr = tmpStr[0].ToString().ToUpper() + tmpStr.Remove(0, 1);
                    stringsCollection[i] = tmpStr;
                }

                text = string.Empty;
                int length = stringsCollection.Length;
                int index = 0;
                while (index < length)
                {
                    text += stringsCollection[index];
                    if (index < length - 1)
                        text += WelriTec.Collections.ColumnCollection.b("Sometimes ╨и▌б▐Ю▀Б", 7);

                    index++;
                }

                return text;

            case TextFormat.Uppercase:
                return text.ToUpper();

            case TextFormat.Lowercase:
                return text.ToLower();

            case TextFormat.FirstCapital:
                // Only the first character is upper-cased, so "abc def" becomes "Abc def".
                char firstLetter = text[0];
                return firstLetter.ToString().ToUpper() + text.Remove(0, 1);
        }

        return text;
    }

    /// <summary>
    /// Transforms string according with given format.
    /// </summary>
    /// <param name="pattern">Pattern for the result.</param>
    /// <param name="format">Number format.</param>
    /// <param name="value">String to be transformed.</param>
    private static string FormatNumber(string pattern, NumberFormat format, string value)
    {
        if (format == NumberFormat.None)
            return value;

        value = value.Replace('.', ',');
        double result = 0;
        string formatted = string.Empty;

        try
        {
            result = Convert.ToDouble(value);
        }
        catch
        {
            // Text that does not parse yields the pattern for the format instead of a number.
            return GetNumberFormatPattern(format);
        }

        switch (format)
        {
            case NumberFormat.WholeNumber:
            case NumberFormat.WholeNumberPercent:
                // Percent values keep two decimals of the fraction: 0.456 becomes 45.6, floors to
                // 45 and divides back to 0.45.
                if (format == NumberFormat.WholeNumberPercent)
                {
                    result *= 100;
                    result = Math.Floor(result);
                    result /= 100;
                }
                else
                {
                    result = Math.Floor(result);
                }

                return FormatValue(pattern, result);

            case NumberFormat.FloatingPoint:
            case NumberFormat.FloatingPointPercent:
                return FormatValue(pattern, result);

            case NumberFormat.WholeNumberWithSpace:
            case NumberFormat.FloatingPointWithSpace:
            case NumberFormat.CurrencyFormat:
                if (format == NumberFormat.WholeNumberWithSpace)
                    result = Math.Floor(result);

                formatted = FormatValue(pattern, result);
                // For results below 1000 the first character of the formatted string is dropped;
                // at 1000 and above the whole string is kept.
                if (result < 1000)
                    formatted = formatted.Substring(1, formatted.Length - 1);

                return formatted;
        }

        // Only formats not listed in the switch reach here.
        if (pattern == string.Empty)
            return string.Empty;

        return FormatValue(pattern, result);
    }

    /// <summary>
    /// Transforms pattern accroading wtih given double value.
    /// </summary>
    /// <param name="pattern">Pattern to be transformed</param>
    /// <param name="value">Double value for transformation.</param>
    private static string FormatValue(string pattern, double value)
    {
        double rounded = 0;

        // The last pattern character decides the path: patterns ending in '%' are scaled by 100
        // before rounding and scaled back afterwards.
        if (pattern[pattern.Length - 1] != '%')
        {
            // Rounding up is undone by subtracting 0.01, so 2.5678 rounds to 2.57, which is
            // larger, and ends as 2.56.
            rounded = Math.Round(value, 2);
            if (rounded > value)
                rounded -= 0.01;
        }
        else
        {
            value *= 100;
            // For example 0.12678 becomes 12.678, rounds to 12.68, drops to 12.67, and returns to
            // about 0.1267 before formatting.
            rounded = Math.Round(value, 2);
            if (rounded > value)
                rounded -= 0.01;

            rounded /= 100;
        }

        return rounded.ToString(pattern);
    }

    #endregion
}
