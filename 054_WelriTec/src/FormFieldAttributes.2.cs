/*
 * Keeps the settings of a form field (name, texts, macros, flags, sizes, drop-down list and text
 * type) as numbered attributes in the FormatBase attribute store, with one typed property per
 * attribute key. GetDefValue supplies a default for each key, and a static instance has every key
 * set explicitly to those same values. String setters reject null and then cut the value to a
 * fixed length with CheckString, so stored text never exceeds that limit. The field kind is held
 * in an ordinary field rather than in the store.
 */
using System.Security;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class FormFieldAttributes : FormatBase
{
    /// <summary>
    /// Default Width returned for key 21030; the static constructor writes the literal 20 for the
    /// same key.
    /// </summary>
    internal const int DefaultLength = 20;
    /// <summary>
    /// The setters pass literal limits to CheckString rather than these constants, for example
    /// HelpText truncates at 20 and Format at 64.
    /// </summary>
    internal const int MaxTextLength = 255;
    internal const int MaxHelpLength = 64;
    internal const int MaxStatusLength = 138;
    internal const int MaxNameLength = 255;
    internal const int MaxMacroLength = 32;

    /// <summary>
    /// Kept outside the attribute store, so GetDefValue and HasKey do not cover it; read and
    /// written through Kind.
    /// </summary>
    protected FormFieldType FieldKind;

    /// <summary>
    /// Instance whose every attribute key is set by the static constructor.
    /// </summary>
    private static readonly FormFieldAttributes EmptyFFData;

#region attrs
    /// <summary>
    /// Maps each key to its default: false for the flags except Enabled and AutoSize (true), 20 for
    /// Width, zero for the numbers, empty strings for text, RegularText for the text type, and null
    /// for the drop-down list (21060) and any key not listed.
    /// </summary>
    protected override object GetDefValue(int attr)
    {
        switch (attr)
        {
            case 21000:
                return false;
            case 21010:
                return false;
            case 21020:
                return false;
            case 21030:
                return DefaultLength;
            case 21040:
                return true;
            case 21050:
                return 0;
            case 21060:
                return null;
            case 21070:
                return 0;
            case 21080:
                return true;
            case 21090:
                return string.Empty;
            case 21100:
                return string.Empty;
            case 21110:
                return string.Empty;
            case 21112:
                return false;
            case 21120:
                return string.Empty;
            case 21130:
                return string.Empty;
            case 21132:
                return false;
            case 21140:
                return string.Empty;
            case 21150:
                return string.Empty;
            case 21160:
                return 0;
            case 21170:
                return TextFormFieldType.RegularText;
        }
        return null;
    }

    internal string HelpText
    {
        get
        {
            return (string)GetAttr(21120);
        }
        set
        {
            // Null is rejected before CheckString, which reads Length and would fail on null; a
            // 30-character help text is stored as its first 20 characters.
            StringHelper.CheckNotNull(value, "value");
            SetAttr(21120, CheckString(value, 20));
        }
    }

    internal bool Enabled
    {
        get
        {
            return (bool)GetAttr(21080);
        }
        set
        {
            SetAttr(21080, value);
        }
    }

    internal bool Locked
    {
        get
        {
            return (bool)GetAttr(21000);
        }
        set
        {
            SetAttr(21000, value);
        }
    }

    internal string EntryMacro
    {
        get
        {
            return (string)GetAttr(21090);
        }
        set
        {
            StringHelper.CheckNotNull(value, "value");
            // Entry and exit macro names share the limit of 32 characters.
            SetAttr(21090, CheckString(value, 32));
        }
    }

    internal string ExitMacro
    {
        get
        {
            return (string)GetAttr(21100);
        }
        set
        {
            StringHelper.CheckNotNull(value, "value");
            SetAttr(21100, CheckString(value, 32));
        }
    }

    internal bool Recalculate
    {
        get
        {
            return (bool)GetAttr(21112);
        }
        set
        {
            SetAttr(21112, value);
        }
    }

    internal string Name
    {
        get
        {
            return (string)GetAttr(21110);
        }
        set
        {
            StringHelper.CheckNotNull(value, "value");
            SetAttr(21110, CheckString(value, 255));
        }
    }

    internal bool Checked
    {
        get
        {
            return (bool)GetAttr(21132);
        }
        set
        {
            SetAttr(21132, value);
        }
    }

    internal string StatusText
    {
        get
        {
            return (string)GetAttr(21130);
        }
        set
        {
            StringHelper.CheckNotNull(value, "value");
            SetAttr(21130, CheckString(value, 138));
        }
    }

    internal int MaxLength
    {
        get
        {
            return (int)GetAttr(21160);
        }
        set
        {
            SetAttr(21160, value);
        }
    }

    internal TextFormFieldType TextType
    {
        get
        {
            return (TextFormFieldType)GetAttr(21170);
        }
        set
        {
            SetAttr(21170, value);
        }
    }

    internal string DefaultText
    {
        get
        {
            return (string)GetAttr(21140);
        }
        set
        {
            StringHelper.CheckNotNull(value, "value");
            SetAttr(21140, CheckString(value, 255));
        }
    }

    internal string Format
    {
        get
        {
            return (string)GetAttr(21150);
        }
        set
        {
            StringHelper.CheckNotNull(value, "value");
            SetAttr(21150, CheckString(value, 64));
        }
    }

    internal bool AutoSize
    {
        get
        {
            return (bool)GetAttr(21040);
        }
        set
        {
            SetAttr(21040, value);
        }
    }

    internal int Width
    {
        get
        {
            return (int)GetAttr(21030);
        }
        set
        {
            SetAttr(21030, value);
        }
    }

    internal bool Required
    {
        get
        {
            return (bool)GetAttr(21020);
        }
        set
        {
            SetAttr(21020, value);
        }
    }

    internal bool Visible
    {
        get
        {
            return (bool)GetAttr(21010);
        }
        set
        {
            SetAttr(21010, value);
        }
    }

    internal bool IsVisible
    {
        // Uses HasKey on the Visible key instead of reading its value, so it can differ from
        // Visible.
        get
        {
            return HasKey(21010);
        }
    }

    internal int ResultIndex
    {
        get
        {
            return (int)GetAttr(21050);
        }
        set
        {
            SetAttr(21050, value);
        }
    }

    internal int Spacing
    {
        get
        {
            return (int)GetAttr(21070);
        }
        set
        {
            SetAttr(21070, value);
        }
    }

    internal bool HasSpacing
    {
        // Like IsVisible, tests the Spacing key with HasKey instead of reading its value.
        get
        {
            return HasKey(21070);
        }
    }

    internal DropDownCollection DropDownItems
    {
        get
        {
            // The default for this key is null, so the first read creates a collection and stores
            // it back, letting a later read find it instead of creating another.
            DropDownCollection dropdownlist = (DropDownCollection)GetAttr(21060);
            if (dropdownlist == null)
            {
                // The new collection is tied to a fresh Document of its own.
                dropdownlist = new DropDownCollection(new Document());
                SetAttr(21060, dropdownlist);
            }
            return dropdownlist;
        }
    }

    internal FormFieldType Kind
    {
        get
        {
            return FieldKind;
        }
        set
        {
            FieldKind = value;
        }
    }

    /// <summary>
    /// Truncates to the first len characters, for example a 40-character string with len 32 keeps
    /// characters 0 to 31; shorter or equal strings come back unchanged. The caller must ensure str
    /// is not null.
    /// </summary>
    private static string CheckString(string str, int len)
    {
        if (str.Length > len)
            return str.Substring(0, len);
        else
            return str;
    }
    #endregion

    /// <summary>
    /// Sets every key that GetDefValue knows to the same value it returns, so the instance holds
    /// each default as an explicit attribute.
    /// </summary>
    static FormFieldAttributes()
    {
        EmptyFFData = new FormFieldAttributes();
        EmptyFFData.SetAttr(21000, false);
        EmptyFFData.SetAttr(21010, false);
        EmptyFFData.SetAttr(21020, false);
        // Literal 20, equal to DefaultLength.
        EmptyFFData.SetAttr(21030, 20);
        EmptyFFData.SetAttr(21040, true);
        EmptyFFData.SetAttr(21050, 0);
        EmptyFFData.SetAttr(21060, null);
        EmptyFFData.SetAttr(21070, 0);
        EmptyFFData.SetAttr(21080, true);
        EmptyFFData.SetAttr(21090, "");
        EmptyFFData.SetAttr(21100, "");
        EmptyFFData.SetAttr(21110, "");
        EmptyFFData.SetAttr(21112, false);
        EmptyFFData.SetAttr(21120, "");
        EmptyFFData.SetAttr(21130, "");
        EmptyFFData.SetAttr(21132, false);
        EmptyFFData.SetAttr(21140, "");
        EmptyFFData.SetAttr(21150, "");
        EmptyFFData.SetAttr(21160, 0);
        EmptyFFData.SetAttr(21170, TextFormFieldType.RegularText);
    }
}
