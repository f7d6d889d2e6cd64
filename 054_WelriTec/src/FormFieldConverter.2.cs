using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FormFieldConverter
{
    #region Fields

    static CultureInfo m_culture;
    static string m_currencyFormat;

    #endregion

    #region Constructor

    static FormFieldConverter()
    {
        m_culture = Thread.CurrentThread.CurrentCulture;
        m_currencyFormat = ColumnCollection.b("೟ሑᑾ\u176c\u1a8c⁄\u2242⍔⅗≀⍄ⱕ\u2f64⡕Ⅴ⹟⁅ⅅ⽔♡ぷ㯞㨐㊌侏㢀㵆㚈逘㞔㰲䶮䤸䵺䟼ᢞ\u0a80席ᷢ\u172e", 0)
            + m_culture.NumberFormat.CurrencySymbol
            + ColumnCollection.b("", 0)
            + m_culture.NumberFormat.CurrencySymbol
            + ColumnCollection.b("", 0);
    }
    #endregion

    #region Methods

#if FORMFIELDCONVERTER_2_UNUSED_FFDATA // ApplySettings/ExtractSettings: named by nothing built; their FieldSpan is the .doc form-field data (FFDATA: name, help, macros, drop-down items...), not the built FieldSpan struct (FieldSpan.cs: a field with its start/end ranges)
    public static void ApplySettings(FormField ff, FieldSpan data)
    {
        ff.Name = data.ign();
        if (data.ign() == null)
            return;

        ff.Help = data.igm();
        ff.MacroOnEnd = data.igw();
        ff.MacroOnStart = data.igt();
        ff.StatusBarHelp = data.igv();
        ff.InnerValue = data.igu();
        ff.Params = data.igh();


        switch (data.igg())
        {
            case FieldType.FieldFormDropDown:
                {
                    DropDownFormField dropDownFormField = ff as DropDownFormField;
                    dropDownFormField.DefaultDropDownValue = data.igq();
                    dropDownFormField.DropDownSelectedIndex = data.igk();

                    for (int i = 0; i < data.igy().Count; i++)
                        dropDownFormField.DropDownItems.Add(data.igy()[i]);

                    if (data.igy().Count > 0)
                        dropDownFormField.DropDownValue = data.igz();

                    break;
                }
            case FieldType.FieldFormCheckBox:
                {
                    CheckBoxFormField checkBoxFormField = ff as CheckBoxFormField;
                    checkBoxFormField.CheckBoxSize = data.igl() / 2;
                    checkBoxFormField.DefaultCheckBoxValue = data.igp();
                    break;
                }
            case FieldType.FieldFormTextInput:
                {
                    TextFormField textFormField = ff as TextFormField;
                    textFormField.MaximumLength = data.igj();
                    textFormField.StringFormat = data.igs();
                    textFormField.TextFieldType = data.ihb();
                    textFormField.DefaultText = data.igr();

                    if (textFormField.TextFieldType == TextFieldType.RegularText)
                        textFormField.TextFormat = ParseStringTextFormat(data.igs());
                    break;
                }
        }
    }

    public static void ExtractSettings(FieldSpan data, FormField ff)
    {
        data.igr(ff.Help);
        data.igx(ff.MacroOnEnd);
        data.igm(ff.MacroOnStart);

        data.igi((short)ff.Params);
        data.igk(ff.Name);
        data.igf(ff.StatusBarHelp);
        data.igi(ff.InnerValue);

        switch (ff.FormFieldType)
        {
            case FormFieldType.DropDown:
                {
                    DropDownFormField dropdownff = ff as DropDownFormField;
                    for (int i = 0; i < dropdownff.DropDownItems.Count; i++)
                        data.igy().Add(dropdownff.DropDownItems[i].Text);

                    data.ign(dropdownff.DefaultDropDownValue);
                    data.igx(dropdownff.DropDownSelectedIndex);
                    if (dropdownff.DropDownItems.Count > 0)
                    {
                        if (dropdownff.DropDownItems.Count > dropdownff.DropDownSelectedIndex)
                            data.ign(dropdownff.DropDownValue);
                        else
                            throw new ArgumentException(ColumnCollection.b("ჰᲮṰụṬᵪ\u0606Ἤộᜨ់⏶ᡮᯪ⡺⑌⩾", 1) + dropdownff.DropDownSelectedIndex + ColumnCollection.b("⣹⼛", 1));
                    }

                    break;
                }
            case FormFieldType.CheckBox:
                {
                    CheckBoxFormField checkBoxff = ff as CheckBoxFormField;
                    data.igm(checkBoxff.CheckBoxSize * 2);
                    data.ign(checkBoxff.DefaultCheckBoxValue);
                    break;
                }
            case FormFieldType.Text:
                {
                    TextFormField textff = ff as TextFormField;
                    data.igk(textff.MaximumLength);
                    data.igi(textff.TextFieldType);

                    if (textff.TextFieldType != TextFieldType.RegularText)
                    {
                        data.igt(textff.StringFormat);
                        data.igi(textff.DefaultText);
                    }
                    else
                    {
                        data.igt(ConvertFieldTitleCase(textff));
                        data.igi(ApplyTextFormat(textff.TextFormat, textff.DefaultText));
                        textff.TextRange.Text = ApplyTextFormat(textff.TextFormat, textff.TextRange.Text);
                    }
                    break;
                }
        }
    }
#endif

    //textformat
    private static TextFormat ParseStringTextFormat(string strTextFormat)
    {
        if (strTextFormat == null)
            return TextFormat.None;

        if (strTextFormat == ColumnCollection.b("ೞ᎐ᑨᱪṬầộᙸῨ⁌₮∜⍶⅄╰♀❸⁠⅄♀❸⍄Ⅴ≘⅞⍤∘❖ₔ⁺⍶ⅈ⅂⅐⍅", 17))
            return TextFormat.Uppercase;
        else if (strTextFormat == ColumnCollection.b("ೞ᎐ᑨᱪṬṾụṦῨ⁌₮∜⍶⅄╰♀❸⁠⅄♀❸⍄Ⅴ≘⅞⍤∘❖ₔ⁺⍶ⅈ⅂⅐⍅", 17))
            return TextFormat.Lowercase;
        else if (strTextFormat == ColumnCollection.b("ೞ᎐ᑨᱪṬầộᚰ⁈₮⍎≄ⅈ┈♴❞⁠ⅈ┈♴❞⍤€≔⅔⍦⍔➌♨❼♊", 17))
            return TextFormat.FirstCapital;
        else if (strTextFormat == ColumnCollection.b("ೞ᎐ᑨᱪṬầộᙸặ ∆␒ⅉ⅜⪳/␀⅏✥┭♕⍘∶≐ⅉ⅜•⌶⅑❾⍲❈❄▅\u0242╶⋀⍙", 17))
            return TextFormat.Titlecase;
        else
            return TextFormat.None;
    }

    private static string ConvertFieldTitleCase(TextFormField textff)
    {
        switch (textff.TextFormat)
        {
            case TextFormat.Uppercase:
                {
                    return ColumnCollection.b("್Ᏺᑮᰱ\u1a80“₊∽⅔┛♠⑙❼⍲⍦⍺⅄╫", 16);
                }
            case TextFormat.Lowercase:
                {
                    return ColumnCollection.b("್Ᏺᑮᰱ\u1a80″⅓⍢♩⌖␯⩥♕₎⁦┢⹙❤⍥≀⩊⅝⍅", 16);
                }
            case TextFormat.FirstCapital:
                {
                    return ColumnCollection.b("್Ᏺᑮᰱ\u1a80″⅓⍢♩⌖␯⩥♕₎⁦┢╯✡⍶≶⍀≆ⅆ♸❶♯♟⅒⍅", 16);
                }
            case TextFormat.Titlecase:
                {
                    return ColumnCollection.b("್Ᏺᑮᰱ\u1a80“₊∽⍞≔⅂≉ⅈ╱✹⅀ₘ⅐⌘⑸❋⩚₉⍺≉⍢≔⅜✥┱♀⡳♈“₊∽⍞≔⅂≉ⅈ╱♩⌖␯⩥♕₎⁦┳⺝⑆␘⽳⍚♰⁺┰♀⍥≄⅜✥◴␁⥶⅑⍳➙ⅉ₉┫⍦", 16);
                }
        };

        return String.Empty;
    }

    //numberformat
    private static NumberFormat ParseStringNumberFormat(string strNumberFormat)
    {
        if (strNumberFormat == ColumnCollection.b("್᎔ᑄᱎṀ⁘₮⅋≈≀┨♸⑟❺▩⡯⹳⁢⅔∶╱✹⅙⋳╯♈❸", 2))
            return NumberFormat.WholeNumber;
        else if (strNumberFormat == ColumnCollection.b("್᎔ᑄᱎṀ⁘\u206fⅇ₃⍓∱┽♷⹼❶╱☔ⅷ√ⅅ\u2fd8▁\u0243╶⋁⍙", 2))
            return NumberFormat.FloatingPoint;
        else if (strNumberFormat == ColumnCollection.b("್᎔ᑄᱎṀ⁘₮⅋≈≀┨♸⑟❺▩⡯⹳⁥⅄≈↾⍛⅑⑳▩♘❪⅒≶╱⊣❺♪≅⍄≭┖⅂♴♟▂⌒♞", 2))
            return NumberFormat.WholeNumberPercent;
        else if (strNumberFormat == ColumnCollection.b("್᎔ᑄᱎṀ⁘\u206fⅇ₃⍓∱┽♷⹼❶╱☔ⅷ√ⅅ⹟○❩♐⍲❤⡭≆⒜⃗❮▽∄▹⡯⹳⁥⅄≈↾⍛⅑⪉♑♻", 2))
            return NumberFormat.FloatingPointPercent;
        else if (strNumberFormat == ColumnCollection.b("್᎔ᑄᱎṀ⁘₮∱∶⅀⑥❸♟⍛⅑⑟⥳♕₎⁦┲▸✷⍁ⅆ⅂⅖✥┱♑", 2))
            return NumberFormat.WholeNumberWithSpace;
        else if (strNumberFormat == ColumnCollection.b("್᎔ᑄᱎṀ⁘\u206fⅇ₃⍓∱┽♷⹼❶╱☔ⅷ√ⅅ⹟✩⍏⅔⑮⅞┭♊❲♘❪⅒≶╱⊣❺♪≅⍄≭┖⅂♴♟▂⌒♞", 2))
            return NumberFormat.FloatingPointWithSpace;
        else if (strNumberFormat != null && strNumberFormat.StartsWith(ColumnCollection.b("್᎔ᑄᱎṀ⁘₮∱∶⅀⑥❸♟⍥≄⅜✥❵♖␊⅑⍃④♙⡱⹳⁤⅔≈≀┨♈^\u2486✵●♈✚♘⌖♑♜⍥♨❼♊", 2)))
            return NumberFormat.CurrencyFormat;
        else
            return NumberFormat.None;
    }

    private static string GetNumberFormatString(NumberFormat numberFormat)
    {
        switch (numberFormat)
        {
            case NumberFormat.WholeNumber:
                {
                    return ColumnCollection.b("", 8);
                }
            case NumberFormat.FloatingPoint:
                {
                    return ColumnCollection.b("", 8);
                }
            case NumberFormat.WholeNumberPercent:
                {
                    return ColumnCollection.b("", 8);
                }
            case NumberFormat.FloatingPointPercent:
                {
                    return ColumnCollection.b("", 8);
                }
            case NumberFormat.WholeNumberWithSpace:
                {
                    return ColumnCollection.b("", 8);
                }
            case NumberFormat.FloatingPointWithSpace:
                {
                    return ColumnCollection.b("", 8);
                }
            case NumberFormat.CurrencyFormat:
                {
                    return m_currencyFormat;
                }
        }

        return String.Empty;
    }

    private static string ParseNumberFormatString(NumberFormat numberFormat)
    {
        switch (numberFormat)
        {
            case NumberFormat.WholeNumber:
            case NumberFormat.WholeNumberWithSpace:
                {
                    return ColumnCollection.b("്᎔ᑄᱎṀ", 6);
                }
            case NumberFormat.WholeNumberPercent:
                {
                    return ColumnCollection.b("", 6);
                }
            case NumberFormat.FloatingPoint:
            case NumberFormat.FloatingPointWithSpace:
                {
                    return ColumnCollection.b("്᎔ᑄᱎṀầᚰ", 6);
                }
            case NumberFormat.FloatingPointPercent:
                {
                    return ColumnCollection.b("", 6);
                }
            case NumberFormat.CurrencyFormat:
                {
                    return ColumnCollection.b("്᎔ᑄᱎṀầᚰ‷ⅳへ⅊⁞┩╰♸⍢≐⅚⅀⑟⅒≈┱♕", 6) + m_culture.NumberFormat.CurrencySymbol;
                }
        }

        return String.Empty;
    }

    #endregion

    #region Helper

    //To Change String Format for TextField
    internal static string ApplyTextFormat(TextFormat FormatType, string sText)
    {
        string[] textArray;
        if (sText != String.Empty)
        {
            if (FormatType == TextFormat.Uppercase)
            {
                sText = sText.ToUpper();
                return sText;
            }
            else if (FormatType == TextFormat.Lowercase)
            {
                return sText.ToLower();
            }
            else if (FormatType == TextFormat.FirstCapital)
            {
                char t = sText[0];
                return t.ToString().ToUpper() + sText.Remove(0, 1);
            }
            else if (FormatType == TextFormat.Titlecase)
            {
                string RestTitle = sText;

                textArray = RestTitle.Split(new char[] { ' ' });//space               

                for (int i = 0; i < textArray.Length; i++)
                {

                    string word = textArray[i];
                    if (word.Length == 0)
                        continue;
                    char t = word[0];
                    word = t.ToString().ToUpper() + word.Substring(1);
                    textArray[i] = word;
                }


                sText = string.Empty;
                for (int i = 0; i < textArray.Length; i++)
                {
                    sText += textArray[i];
                    if (i < textArray.Length - 1)
                        sText += ColumnCollection.b("₀", 10);
                }
                return sText;
            }
        }
        return sText;
    }

    private static string FormatStringText(string text, NumberFormat numberFormat, string s)
    {
        if (numberFormat == NumberFormat.None)
            return s;

        s = s.Replace('.', ',');
        double value = 0;
        string returnText = string.Empty;
        try
        {
            value = Convert.ToDouble(s);
        }
        catch
        {
            return ParseNumberFormatString(numberFormat);
        }

        switch (numberFormat)
        {
            case NumberFormat.WholeNumber:
            case NumberFormat.WholeNumberPercent:
                {
                    if (numberFormat == NumberFormat.WholeNumberPercent)
                    {
                        value *= 100;
                        value = Math.Floor(value);
                        value /= 100;
                    }
                    else
                        value = Math.Floor(value);

                    return FormatStringText(text, value);
                }
            case NumberFormat.FloatingPoint:
            case NumberFormat.FloatingPointPercent:
                {
                    return FormatStringText(text, value);
                }
            case NumberFormat.WholeNumberWithSpace:
            case NumberFormat.FloatingPointWithSpace:
            case NumberFormat.CurrencyFormat:
                {
                    if (numberFormat == NumberFormat.WholeNumberWithSpace)
                        value = Math.Floor(value);

                    returnText = FormatStringText(text, value);
                    if (value < 1000)
                        returnText = returnText.Substring(1, returnText.Length - 1);
                    return returnText;
                }
            default:
                {
                    if (text != String.Empty)
                        return FormatStringText(text, value);
                    return string.Empty;
                }
        }
    }

    private static string FormatStringText(string text, double value)
    {
        double rounded = 0;
        if (text[text.Length - 1] == '%')
        {
            value *= 100;
            rounded = Math.Round(value, 2);
            if (rounded > value)
                rounded -= 0.01;
            rounded /= 100;
        }
        else
        {
            rounded = Math.Round(value, 2);
            if (rounded > value)
                rounded -= 0.01;
        }

        return rounded.ToString(text);
    }
    #endregion
}
