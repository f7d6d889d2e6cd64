/*
 * Stores a form field's settings in the AttrCollection store, keyed by the numbers in
 * FormFieldAttributeKeys. These include its enabled and checked flags, size, drop-down items,
 * label, tooltip, value, help, status text, entry macro and length limit. Each getter casts what
 * dbg returns for its key, and each setter passes its value to SetAttr. Text setters first call
 * StringHelper.nnn and then cut the text to a fixed length. GetDefValue supplies the value for a
 * key that has none, and the static constructor fills DefaultAttributes with the same values.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class FormFieldAttributes : AttrCollection
{
    /// <summary>
    /// Length limits for the text attributes; the setters pass the same numbers to Truncate as
    /// literals.
    /// </summary>
    internal const int FormatMaxLength = 20;
    internal const int TextMaxLength = 255;
    internal const int EntryMacroMaxLength = 64;
    internal const int HelpMaxLength = 138;
    internal const int StatusTextMaxLength = 255;
    internal const int LabelMaxLength = 32;
    /// <summary>
    /// Kept in a plain field and reached through GetCategory and SetCategory, apart from the
    /// attribute store and from the TextFormFieldType held under key 21170.
    /// </summary>
    protected FormFieldType FieldKind;
    private static readonly FormFieldAttributes DefaultAttributes;

    /// <summary>
    /// The checked, default-checked, locked and hidden keys break out of the switch to the final
    /// return false, so GetDefValue(21132) gives false. Keys 21111 and 21131 give null, as does any
    /// unlisted key other than 21170, which gives TextFormFieldType.RegularText.
    /// </summary>
    protected override object GetDefValue(int index)
    {
        switch (index)
        {
            case 21000:
                return false;
            case 21010:
            case 21020:
            case 21112:
            case 21132:
                break;
            case 21030:
                return 20;
            case 21040:
            case 21080:
                return true;
            case 21050:
            case 21070:
            case 21160:
                return 0;
            case 21060:
            case 21111:
            case 21131:
                return null;
            case 21090:
            case 21100:
            case 21110:
            case 21120:
            case 21130:
            case 21140:
            case 21150:
                return "";
            default:
                if (index != 21170)
                {
                    return null;
                }
                return TextFormFieldType.RegularText;
        }
        return false;
    }

    internal string GetFormat()
    {
        return (string)dbg(21120);
    }

    internal void SetFormat(string value)
    {
        StringHelper.nnn(value, "value of Owner cannot be null");
        // Format text is cut to 20 characters, so a 25-character value keeps its first 20.
        SetAttr(21120, Truncate(value, 20));
    }

    internal bool GetPrintable()
    {
        return (bool)dbg(21080);
    }

    internal void SetPrintable(bool value)
    {
        SetAttr(21080, value);
    }

    internal bool GetEnabled()
    {
        return (bool)dbg(21000);
    }

    internal void SetEnabled(bool value)
    {
        SetAttr(21000, value);
    }

    internal string GetLabel()
    {
        return (string)dbg(21090);
    }

    internal void SetLabel(string value)
    {
        StringHelper.nnn(value, "value of Result cannot be null");
        SetAttr(21090, Truncate(value, 32));
    }

    internal string GetTooltip()
    {
        return (string)dbg(21100);
    }

    internal void SetTooltip(string value)
    {
        StringHelper.nnn(value, "value of Tooltip ");
        // The tooltip is cut to 32 characters, the same limit the label uses.
        SetAttr(21100, Truncate(value, 32));
    }

    internal bool GetLocked()
    {
        return (bool)dbg(21112);
    }

    internal void SetLocked(bool value)
    {
        SetAttr(21112, value);
    }

    internal string GetValue()
    {
        return (string)dbg(21110);
    }

    internal void SetValue(string value)
    {
        StringHelper.nnn(value, "value of StatusText ");
        // The value text keeps at most 255 characters.
        SetAttr(21110, Truncate(value, 255));
    }

    internal bool GetHidden()
    {
        return (bool)dbg(21132);
    }

    internal void SetHidden(bool value)
    {
        SetAttr(21132, value);
    }

    internal string GetHelp()
    {
        return (string)dbg(21130);
    }

    internal void SetHelp(string value)
    {
        StringHelper.nnn(value, "value of HelpText cannot be null");
        // Help text keeps at most 138 characters.
        SetAttr(21130, Truncate(value, 138));
    }

    internal int GetMaxLength()
    {
        return (int)dbg(21160);
    }

    internal void SetMaxLength(int value)
    {
        SetAttr(21160, value);
    }

    internal TextFormFieldType GetFormFieldKind()
    {
        return (TextFormFieldType)dbg(21170);
    }

    internal void SetFormFieldKind(TextFormFieldType value)
    {
        SetAttr(21170, value);
    }

    internal string GetStatusText()
    {
        return (string)dbg(21140);
    }

    internal void SetStatusText(string value)
    {
        StringHelper.nnn(value, "value of EntryMacro cannot be null");
        SetAttr(21140, Truncate(value, 255));
    }

    internal string GetEntryMacro()
    {
        return (string)dbg(21150);
    }

    internal void SetEntryMacro(string value)
    {
        StringHelper.nnn(value, "value of ExitMacro cannot be null");
        // The entry macro keeps at most 64 characters.
        SetAttr(21150, Truncate(value, 64));
    }

    internal bool GetAutoSize()
    {
        return (bool)dbg(21040);
    }

    internal void SetAutoSize(bool value)
    {
        SetAttr(21040, value);
    }

    internal int GetSize()
    {
        return (int)dbg(21030);
    }

    internal void SetSize(int value)
    {
        SetAttr(21030, value);
    }

    internal bool GetDefaultChecked()
    {
        return (bool)dbg(21020);
    }

    internal void SetDefaultChecked(bool value)
    {
        SetAttr(21020, value);
    }

    internal bool GetChecked()
    {
        return (bool)dbg(21010);
    }

    internal void SetChecked(bool value)
    {
        SetAttr(21010, value);
    }

    internal bool HasChecked()
    {
        return jci(21010);
    }

    internal int GetIndex()
    {
        return (int)dbg(21050);
    }

    internal void SetIndex(int value)
    {
        SetAttr(21050, value);
    }

    internal int GetDefaultIndex()
    {
        return (int)dbg(21070);
    }

    internal void SetDefaultIndex(int value)
    {
        SetAttr(21070, value);
    }

    internal bool HasDefaultIndex()
    {
        return jci(21070);
    }

    internal DropDownCollection GetDropDownItems()
    {
        // The default for key 21060 is null, so the first call creates an empty DropDownCollection
        // tied to a new Document and stores it with SetAttr under that key before returning it.
        var items = (DropDownCollection)dbg(21060);
        if (items == null)
        {
            items = new DropDownCollection(new Document());
            SetAttr(21060, items);
        }
        return items;
    }

    internal FormFieldType GetCategory()
    {
        return FieldKind;
    }

    internal void SetCategory(FormFieldType value)
    {
        FieldKind = value;
    }

    /// <summary>
    /// Returns the first maxLength characters when the text is longer, and the same string
    /// otherwise; "abcdef" with a limit of 4 gives "abcd". A null value throws here, and each
    /// setter calls StringHelper.nnn before this.
    /// </summary>
    private static string Truncate(string value, int maxLength)
    {
        if (value.Length > maxLength)
        {
            return value.Substring(0, maxLength);
        }
        return value;
    }

    static FormFieldAttributes()
    {
        // Gives every key of FormFieldAttributeKeys the same value GetDefValue returns for it,
        // such as 20 for the size and true for auto-size and printable.
        DefaultAttributes = new FormFieldAttributes();
        DefaultAttributes.SetAttr(21000, false);
        DefaultAttributes.SetAttr(21010, false);
        DefaultAttributes.SetAttr(21020, false);
        DefaultAttributes.SetAttr(21030, 20);
        DefaultAttributes.SetAttr(21040, true);
        DefaultAttributes.SetAttr(21050, 0);
        DefaultAttributes.SetAttr(21060, null);
        DefaultAttributes.SetAttr(21070, 0);
        DefaultAttributes.SetAttr(21080, true);
        DefaultAttributes.SetAttr(21090, "");
        DefaultAttributes.SetAttr(21100, "");
        DefaultAttributes.SetAttr(21110, "");
        DefaultAttributes.SetAttr(21112, false);
        DefaultAttributes.SetAttr(21120, "");
        DefaultAttributes.SetAttr(21130, "");
        DefaultAttributes.SetAttr(21132, false);
        DefaultAttributes.SetAttr(21140, "");
        DefaultAttributes.SetAttr(21150, "");
        DefaultAttributes.SetAttr(21160, 0);
        DefaultAttributes.SetAttr(21170, TextFormFieldType.RegularText);
    }
}
