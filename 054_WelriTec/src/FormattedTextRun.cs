/// <summary>
/// A text run that extends FormattedText with its text, an integer length, an offset and a
/// multiplier, five boolean flags and three helper objects. Each member is a plain property over
/// its field with no validation, so a field holds whatever was last set. ResolveCharacterFormat in
/// the base class accepts a run like this one and reads its CharFormat.
/// </summary>
internal class FormattedTextRun : FormattedText
{
    private string? text;

    private int length;

    private int offset;

    private int multiplier;

    private bool isLocked;

    private bool isFlagged;

    private bool isEnabled;

    private bool isReadOnly;

    private bool isSealed;

    private PageMargins options;

    private BorderSpacing extras;

    private CellBorderInfo details;

    internal FormattedTextRun()
    {
        // The three helper objects are created here, so Details, Options and Extras return
        // non-null values until a setter assigns null.
        details = new CellBorderInfo();
        options = new PageMargins();
        extras = new BorderSpacing();
        // Offset starts at -1 and Multiplier at 1. Length and the IsFlagged, IsEnabled, IsReadOnly
        // and IsSealed flags keep their default 0 or false.
        offset = -1;
        multiplier = 1;
        isLocked = false;
    }

    internal int Multiplier
    {
        get
        {
            return multiplier;
        }
        set
        {
            multiplier = value;
        }
    }

    internal bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }

    internal int Offset
    {
        get
        {
            return offset;
        }
        set
        {
            offset = value;
        }
    }

    internal bool IsFlagged
    {
        get
        {
            return isFlagged;
        }
        set
        {
            isFlagged = value;
        }
    }

    internal bool IsEnabled
    {
        get
        {
            return isEnabled;
        }
        set
        {
            isEnabled = value;
        }
    }

    internal bool IsReadOnly
    {
        get
        {
            return isReadOnly;
        }
        set
        {
            isReadOnly = value;
        }
    }

    internal bool IsSealed
    {
        get
        {
            return isSealed;
        }
        set
        {
            isSealed = value;
        }
    }

    internal PageMargins Options
    {
        get
        {
            return options;
        }
        set
        {
            options = value;
        }
    }

    internal CellBorderInfo Details
    {
        get
        {
            return details;
        }
        set
        {
            details = value;
        }
    }

    internal BorderSpacing Extras
    {
        get
        {
            return extras;
        }
        set
        {
            extras = value;
        }
    }

    /// <summary>
    /// Length is not derived from Text. Setting one leaves the other unchanged, so the two can
    /// disagree.
    /// </summary>
    internal int Length
    {
        get
        {
            return length;
        }
        set
        {
            length = value;
        }
    }

    internal string? Text
    {
        get
        {
            return text;
        }
        set
        {
            text = value;
        }
    }
}
