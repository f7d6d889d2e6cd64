/*
 * Copies form field settings between a FormField and a dh instance in both directions, and
 * supplies the text-case and number-formatting helpers those settings use. FillFormField reads
 * values from the dh into the field, and SaveFormField writes them back. Each handles the
 * properties shared by every field first, then branches into drop-down, check-box or text-input
 * specifics. On save, a regular text field's case rule is applied through ChangeTextCase. The
 * number helpers share the culture and currency format string that the static constructor captures
 * once from the current thread.
 */
using System;
using System.Globalization;
using System.Threading;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FormFieldConverter
{
    /// <summary>
    /// Captured from the current thread's culture in the static constructor. Its currency symbol
    /// feeds both currencyFormatString and the currency pattern in GetNumberPattern, so a later
    /// change of thread culture is not seen here.
    /// </summary>
    private static CultureInfo culture;
    /// <summary>
    /// Built once by the static constructor from fixed pieces and the culture's currency symbol.
    /// GetNumberFormatString returns it for CurrencyFormat.
    /// </summary>
    private static string currencyFormatString;

    /// <summary>
    /// The name is assigned first, and the method stops when the next read of the same accessor
    /// yields null, leaving every other property untouched. The type branch is chosen from data.ᜉ()
    /// rather than from the field's own class. Because the field is cast with as, the caller must
    /// pass a field whose runtime class matches that type, or the cast gives null and the following
    /// assignment throws.
    /// </summary>
    public static void FillFormField(FormField field, dh data)
    {
        field.Name = data.ᜂ();
        if (data.ᜂ() == null)
        {
            return;
        }
        field.Help = data.ᜄ();
        field.MacroOnEnd = data.ᜈ();
        field.MacroOnStart = data.ᜅ();
        field.StatusBarHelp = data.ᜏ();
        field.InnerValue = data.ded();
        // Params is an int on the field, but SaveFormField writes it back cast to short, so only
        // values in the short range survive a round trip.
        field.Params = (int)data.deb();

        if (data.ᜉ() == FieldType.FieldFormDropDown)
        {
            DropDownFormField dropDownFormField = field as DropDownFormField;
            dropDownFormField.DefaultDropDownValue = data.ᜐ();
            dropDownFormField.DropDownSelectedIndex = data.ᜁ();
            // Items are appended to whatever the field's collection already holds; nothing clears
            // it first.
            for (int i = 0; i < data.ᜌ().Count; i++)
            {
                dropDownFormField.DropDownItems.Add(data.ᜌ()[i]);
            }
            // The current value is set only when at least one item was stored, so an empty list
            // leaves DropDownValue as the field already had it.
            if (data.ᜌ().Count > 0)
            {
                dropDownFormField.DropDownValue = data.dee();
            }
            return;
        }

        if (data.ᜉ() == FieldType.FieldFormCheckBox)
        {
            CheckBoxFormField checkBoxFormField = field as CheckBoxFormField;
            // The stored size is halved here and doubled in SaveFormField, so a stored 20 gives a
            // size of 10 and saves back as 20.
            checkBoxFormField.CheckBoxSize = data.ᜋ() / 2;
            checkBoxFormField.DefaultCheckBoxValue = data.ᜑ();
            return;
        }

        if (data.ᜉ() == FieldType.FieldFormTextInput)
        {
            TextFormField textFormField = field as TextFormField;
            textFormField.MaximumLength = data.ᜍ();
            textFormField.StringFormat = data.ᜎ();
            textFormField.TextFieldType = data.ᜊ();
            textFormField.DefaultText = data.ᜆ();
            // Only regular text fields derive TextFormat from the format string. Other text field
            // types keep StringFormat alone, which SaveFormField writes back unchanged.
            if (textFormField.TextFieldType == TextFormFieldType.RegularText)
            {
                textFormField.TextFormat = ParseTextFormat(data.ᜎ());
            }
        }
    }

    /// <summary>
    /// Writes the field's settings into the dh, mirroring FillFormField. Common properties come
    /// first, then type-specific ones selected by the field's own FormFieldType. Unlike
    /// FillFormField, it does not stop on a null name.
    /// </summary>
    public static void SaveFormField(dh data, FormField field)
    {
        data.ᜆ(field.Help);
        data.ᜃ(field.MacroOnEnd);
        data.ᜄ(field.MacroOnStart);
        data.ᜀ((short)field.Params);
        data.ᜁ(field.Name);
        data.ᜇ(field.StatusBarHelp);
        data.ᜀ(field.InnerValue);

        if (field.FormFieldType == FormFieldType.DropDown)
        {
            DropDownFormField dropDownFormField = field as DropDownFormField;
            for (int i = 0; i < dropDownFormField.DropDownItems.Count; i++)
            {
                // Only each item's Text is stored, appended to whatever the list returned from
                // data already holds.
                data.ᜌ().Add(dropDownFormField.DropDownItems[i].Text);
            }
            data.ᜂ(dropDownFormField.DefaultDropDownValue);
            data.ᜃ(dropDownFormField.DropDownSelectedIndex);
            // With no items, the method returns before storing a current value. This matches
            // FillFormField, which reads that value only when the list is non-empty.
            if (dropDownFormField.DropDownItems.Count <= 0)
            {
                return;
            }
            // A selected index equal to or beyond the item count throws an ArgumentException whose
            // message embeds the index. With three items, index 3 throws while index 2 stores
            // DropDownValue. The default value and index were already written, so a throw leaves
            // the data partly updated.
            if (dropDownFormField.DropDownItems.Count > dropDownFormField.DropDownSelectedIndex)
            {
                data.ᜂ(dropDownFormField.DropDownValue);
                return;
            }
            throw new ArgumentException(ColumnCollection.b("\ud05b\ud96f\ue8a9\uf527\ub883\uc365\ud518\ue2a7\uf59f\ubb21\ucea3", 0) + dropDownFormField.DropDownSelectedIndex + ColumnCollection.b("\ud05b\ud96f\ue8a9\uf527\ub883\uc365\ud518\ue2a7\uf59f\ubb21\ucea3", 0));
        }

        if (field.FormFieldType == FormFieldType.CheckBox)
        {
            CheckBoxFormField checkBoxFormField = field as CheckBoxFormField;
            // Doubles the size back into the stored scale that FillFormField halves.
            data.ᜄ(checkBoxFormField.CheckBoxSize * 2);
            data.ᜂ(checkBoxFormField.DefaultCheckBoxValue);
            return;
        }

        if (field.FormFieldType == FormFieldType.TextInput)
        {
            TextFormField textFormField = field as TextFormField;
            data.ᜁ(textFormField.MaximumLength);
            data.ᜀ(textFormField.TextFieldType);
            // For regular text, the stored format string is rebuilt from TextFormat instead of
            // copied from StringFormat. The case rule is applied both to the saved default text
            // and, in place, to the text already in the field's range, so saving changes the field
            // itself.
            if (textFormField.TextFieldType == TextFormFieldType.RegularText)
            {
                data.ᜅ(GetTextFormatString(textFormField));
                data.ᜀ(ChangeTextCase(textFormField.TextFormat, textFormField.DefaultText));
                textFormField.TextRange.Text = ChangeTextCase(textFormField.TextFormat, textFormField.TextRange.Text);
            }
            else
            {
                // Other text field types are stored exactly as given, with no case change.
                data.ᜅ(textFormField.StringFormat);
                data.ᜀ(textFormField.DefaultText);
            }
        }
    }

    /// <summary>
    /// Maps a stored string to a TextFormat by exact, case-sensitive comparison with fixed strings.
    /// A null or unmatched string gives None, which ChangeTextCase treats as leaving text
    /// unchanged.
    /// </summary>
    private static TextFormat ParseTextFormat(string textFormat)
    {
        if (textFormat == null)
        {
            return TextFormat.None;
        }
        if (textFormat == ColumnCollection.b("\ud050\ud96d\ue898\uf51a\ub886\uc36a\ud51d\ue2b0\uf590\ubb27", 10))
        {
            return TextFormat.Uppercase;
        }
        if (textFormat == ColumnCollection.b("\ud050\ud96d\ue898\uf51a\ub886\uc36a\ud51d\ue2b0\uf590\ubb27", 10))
        {
            return TextFormat.Lowercase;
        }
        if (textFormat == ColumnCollection.b("\ud050\ud96d\ue898\uf51a\ub886\uc36a\ud51d\ue2b0\uf590\ubb27", 10))
        {
            return TextFormat.FirstCapital;
        }
        if (textFormat == ColumnCollection.b("\ud050\ud96d\ue898\uf51a\ub886\uc36a\ud51d\ue2b0\uf590\ubb27", 10))
        {
            return TextFormat.Titlecase;
        }
        return TextFormat.None;
    }

    /// <summary>
    /// Produces the stored format string for the field's TextFormat, used by SaveFormField for
    /// regular text fields. None or any other value gives an empty string.
    /// </summary>
    private static string GetTextFormatString(TextFormField field)
    {
        switch (field.TextFormat)
        {
            case TextFormat.Uppercase:
                return ColumnCollection.b("\ud057\ud96c\ue899\uf500\ub885\uc364\ud510\ue2b7\uf592\ubb02\ucebb", 3);
            case TextFormat.Lowercase:
                return ColumnCollection.b("\ud044\ud967\ue88b\uf521\ub881\uc36b\ud51b\ue2ae\uf59b\ubb15\ucebb", 3);
            case TextFormat.FirstCapital:
                return ColumnCollection.b("\ud057\ud96f\ue882\uf501\ub885\uc36e\ud51f\ue2a6\uf592\ubb0b\ucea8\ud283\u8545\u9a15\ue831\ud1d2\ud967\ue88b\uf521\ub881\uc36b\ud51b\ue2ae\uf59b\ubb15\ucebb\ud056\ud96c\ue899\uf500\ub885\uc364\ud510\ue2b7\uf592\ubb02\ucebb\ud056", 3);
            case TextFormat.Titlecase:
                return ColumnCollection.b("\ud044\ud967\ue88b\uf521\ub881\uc36b\ud51b\ue2ae\uf59b\ubb15\ucebb", 3);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Maps a stored number format string to a NumberFormat by exact comparison with fixed strings.
    /// It then falls back to a prefix test that yields CurrencyFormat; anything else gives None.
    /// </summary>
    private static NumberFormat ParseNumberFormat(string numberFormat)
    {
        if (numberFormat != null)
        {
            if (numberFormat == ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7))
            {
                return NumberFormat.WholeNumber;
            }
            if (numberFormat == ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7))
            {
                return NumberFormat.FloatingPoint;
            }
            if (numberFormat == ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7))
            {
                return NumberFormat.WholeNumberPercent;
            }
            if (numberFormat == ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7))
            {
                return NumberFormat.FloatingPointPercent;
            }
            if (numberFormat == ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7))
            {
                return NumberFormat.WholeNumberWithSpace;
            }
            if (numberFormat == ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7))
            {
                return NumberFormat.FloatingPointWithSpace;
            }
        }
        if (numberFormat.StartsWith(ColumnCollection.b("\ud048\ud968\ue897\uf506\ub87d\uc365\ud500\ue2a1\uf598\ubb05", 7)))
        {
            return NumberFormat.CurrencyFormat;
        }
        return NumberFormat.None;
    }

    /// <summary>
    /// Gives the format string for each NumberFormat. CurrencyFormat returns the culture-dependent
    /// string built in the static constructor, and None or unknown values give an empty string.
    /// </summary>
    private static string GetNumberFormatString(NumberFormat numberFormat)
    {
        switch (numberFormat)
        {
            case NumberFormat.WholeNumber:
                return ColumnCollection.b("", 6);
            case NumberFormat.FloatingPoint:
                return ColumnCollection.b("\ud049\ud968\ue80f\uf501\ub873\uc37b\ud50b\ue2b7\uf596\ubb05\ucec5", 6);
            case NumberFormat.WholeNumberPercent:
                return ColumnCollection.b("\ud049\ud968\ue80f\uf501\ub873\uc372\ud509\ue2a4\uf592\ubb00\ucec5\ud240\u855c\u9a15\ue855\ud1c3\ud968\ue80f\uf501\ub873\uc37b\ud50b\ue2b7\uf596\ubb05\ucec5", 6);
            case NumberFormat.FloatingPointPercent:
                return ColumnCollection.b("\ud049\ud968\ue80f\uf501\ub873\uc372\ud509\ue2a4\uf592\ubb00\ucec5\ud240\u855c\u9a15\ue855\ud1c3\ud968\ue80f\uf501\ub873\uc361\ud50c\ue2a2\uf592\ubb1f\ucec5\ud230\u8554\u9a1c\ue843\ud1cc", 6);
            case NumberFormat.WholeNumberWithSpace:
                return ColumnCollection.b("\ud049\ud968\ue80f\uf501\ub873\uc372\ud509\ue2a4\uf592\ubb00\ucec5\ud240\u855c\u9a15\ue855\ud1c3\ud968\ue80f\uf501\ub873\uc370\ud505\ue2be\uf596\ubb04\ucec5\ud240\u8546\u9a11\ue850\ud1cb\ud968\ue80f\uf501\ub873\uc37d\ud502\ue2a3\uf59b\ubb19\ucee1\ud241", 6);
            case NumberFormat.FloatingPointWithSpace:
                return ColumnCollection.b("\ud049\ud968\ue80f\uf501\ub873\uc372\ud509\ue2a4\uf592\ubb00\ucec5\ud240\u855c\u9a15\ue855\ud1c3\ud968\ue80f\uf501\ub873\uc361\ud50c\ue2a2\uf592\ubb1f\ucec5\ud230\u8554\u9a1c\ue843\ud1cc\ud968\ue80f\uf501\ub873\uc362\ud509\ue2a2\uf053\ubb45\ucebb\ud049\ud968\ue80f\uf501\ub873\uc37d\ud502\ue2a6\uf053\ubb4b\ucec9\ud241\u8554\u9a1b\ue842\ud1dc", 6);
            case NumberFormat.CurrencyFormat:
                return currencyFormatString;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Gives the pattern that FormatNumber returns in place of a value that cannot be parsed. Only
    /// the currency pattern depends on the culture, by appending its currency symbol.
    /// </summary>
    private static string GetNumberPattern(NumberFormat numberFormat)
    {
        switch (numberFormat)
        {
            case NumberFormat.WholeNumber:
                return ColumnCollection.b("\ud04a\ud961\ue89a\uf500\ub87d\uc36d\ud51c\ue2a4\uf580\ubb05\ucebd\ud249\u8557\u9a1d\ue849\ud1c2", 18);
            case NumberFormat.FloatingPoint:
                return ColumnCollection.b("\ud04a\ud961\ue89a\uf500\ub87d\uc36d\ud51c\ue2a4\uf580\ubb05\ucebd\ud249\u8557\u9a1d\ue849\ud1c2\ud049\ud961\ue89a\uf500\ub885\uc36f\ud507\ue2a6\uf582\ubb00\ucebb\ud249\u8557\u9a1d\ue849\ud1c2", 18);
            case NumberFormat.WholeNumberPercent:
                return ColumnCollection.b("\ud04a\ud961\ue89a\uf500\ub87d\uc36d\ud51c\ue2a4\uf580\ubb05\ucebd\ud249\u8557\u9a1d\ue845\ud1d8", 18);
            case NumberFormat.FloatingPointPercent:
                return ColumnCollection.b("\ud04b\ud96e\ue29b\uf59d\ub891\uc336\ud508\ue2a4\uf59d\ubb43\ucef8\ud253\u8507\u9a1d\ue855\ud1ee", 18);
            case NumberFormat.WholeNumberWithSpace:
                return ColumnCollection.b("\ud04a\ud961\ue89a\uf500\ub87d\uc36d\ud51c\ue2a4\uf580\ubb05\ucebd\ud249\u8557\u9a1d\ue849\ud1c2", 18);
            case NumberFormat.FloatingPointWithSpace:
                return ColumnCollection.b("\ud04a\ud961\ue89a\uf500\ub87d\uc36d\ud51c\ue2a4\uf580\ubb05\ucebd\ud249\u8557\u9a1d\ue849\ud1c2\ud049\ud961\ue89a\uf500\ub885\uc36f\ud507\ue2a6\uf582\ubb00\ucebb\ud249\u8557\u9a1d\ue849\ud1c2", 18);
            case NumberFormat.CurrencyFormat:
                return ColumnCollection.b("\ud04a\ud961\ue89a\uf500\ub87d\uc370\ud50c\ue2b7\uf593\ubb05\ucebd\ud258\u8515\u9a0b\ue84f\ud1cc", 18) + culture.NumberFormat.CurrencySymbol;
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Applies a TextFormat using the current culture's casing. An empty string is returned at
    /// once, which keeps the FirstCapital branch from indexing past the end. FirstCapital
    /// upper-cases only the first character and leaves the rest alone, so "hello world" becomes
    /// "Hello world".
    /// </summary>
    internal static string ChangeTextCase(TextFormat textFormat, string text)
    {
        if (text == string.Empty)
        {
            return text;
        }
        if (textFormat == TextFormat.Uppercase)
        {
            return text.ToUpper();
        }
        if (textFormat == TextFormat.Lowercase)
        {
            return text.ToLower();
        }
        if (textFormat == TextFormat.FirstCapital)
        {
            char first = text[0];
            return first.ToString().ToUpper() + text.Remove(0, 1);
        }
        if (textFormat != TextFormat.Titlecase)
        {
            return text;
        }

        // Title case splits on single spaces, so consecutive spaces give empty words, which are
        // kept as they are. Each non-empty word has only its first character upper-cased, so
        // "the", "big", "dog" become "The", "Big", "Dog".
        char[] separator = new char[1] { ' ' };
        string[] words = text.Split(separator);
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            if (word.Length > 0)
            {
                char c = word[0];
                word = string.Concat(c.ToString().ToUpper(), word.Remove(0, 1));
            }
            words[i] = word;
        }

        // The words are rejoined with the fixed separator placed only between them, never after
        // the last, so n words get n minus 1 separators.
        text = string.Empty;
        int count = words.Length;
        for (int j = 0; j < count; j++)
        {
            text += words[j];
            if (j < count - 1)
            {
                text += ColumnCollection.b("\ud04b\ud963\ue89a\uf507\ub87a", 10);
            }
        }
        return text;
    }

    private static string FormatNumber(string format, NumberFormat numberFormat, string value)
    {
        if (numberFormat == NumberFormat.None)
        {
            return value;
        }

        value = value.Replace('.', ',');
        double number = 0.0;
        string result = string.Empty;
        try
        {
            number = System.Convert.ToDouble(value);
        }
        catch
        {
            return GetNumberPattern(numberFormat);
        }

        switch (numberFormat)
        {
            case NumberFormat.WholeNumber:
            case NumberFormat.WholeNumberPercent:
                // WholeNumberPercent is cut to two decimals by scaling by 100, flooring and
                // scaling back, so 0.4567 becomes 0.45. Plain WholeNumber is floored to an
                // integer, so 3.9 gives 3 and -3.1 gives -4.
                if (numberFormat == NumberFormat.WholeNumberPercent)
                {
                    number *= 100.0;
                    number = System.Math.Floor(number);
                    number /= 100.0;
                }
                else
                {
                    number = System.Math.Floor(number);
                }
                return FormatValue(format, number);
            case NumberFormat.FloatingPoint:
            case NumberFormat.FloatingPointPercent:
                return FormatValue(format, number);
            case NumberFormat.WholeNumberWithSpace:
            case NumberFormat.FloatingPointWithSpace:
            case NumberFormat.CurrencyFormat:
                if (numberFormat == NumberFormat.WholeNumberWithSpace)
                {
                    number = System.Math.Floor(number);
                }
                result = FormatValue(format, number);
                // Below 1000, the first character of the formatted text is dropped, so a
                // six-character result keeps its last five characters.
                if (number < 1000.0)
                {
                    result = result.Substring(1, result.Length - 1);
                }
                return result;
            default:
                // An empty format string returns an empty result here instead of reaching
                // FormatValue, which reads the format's last character.
                if (format == string.Empty)
                {
                    return string.Empty;
                }
                return FormatValue(format, number);
        }
    }

    /// <summary>
    /// Rounds to two decimals, never upward, then formats. Math.Round uses banker's rounding, and
    /// when it rounds up, 0.01 is subtracted, so 2.346 becomes 2.35 and then 2.34. A format ending
    /// in % is scaled by 100 around this step, because the .NET % specifier multiplies by 100
    /// itself. For example, 0.12345 becomes 12.345, then 12.34, then 0.1234. The format must be
    /// non-empty.
    /// </summary>
    private static string FormatValue(string format, double value)
    {
        double rounded = 0.0;
        if (format[format.Length - 1] == '%')
        {
            value *= 100.0;
            rounded = System.Math.Round(value, 2);
            if (rounded > value)
            {
                rounded -= 0.01;
            }
            rounded /= 100.0;
        }
        else
        {
            rounded = System.Math.Round(value, 2);
            if (rounded > value)
            {
                rounded -= 0.01;
            }
        }
        return rounded.ToString(format);
    }

    /// <summary>
    /// Runs once, before the class is first used, capturing the culture of whichever thread
    /// triggers it. The currency format string alternates three fixed pieces with the currency
    /// symbol twice.
    /// </summary>
    static FormFieldConverter()
    {
        int key = 13;
        culture = Thread.CurrentThread.CurrentCulture;
        string[] parts = new string[5]
        {
            ColumnCollection.b("\ud053\ud962\ue89d\uf50c\ub856\uc376\ud507\ue2be\uf589\ubb00\ucea1", key),
            culture.NumberFormat.CurrencySymbol,
            ColumnCollection.b("\ud053\ud962\ue89d\uf50c\ub856\uc376\ud507\ue2be\uf589\ubb00\ucea1", key),
            culture.NumberFormat.CurrencySymbol,
            ColumnCollection.b("\ud053\ud962\ue89d\uf50c\ub856\uc376\ud507\ue2be\uf589\ubb00\ucea1", key)
        };
        currencyFormatString = string.Concat(parts);
    }
}
