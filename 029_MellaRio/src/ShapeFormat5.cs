/// <summary>
/// Exposes a shape's lock flag, visibility, position and size as reads and writes on the property
/// table returned by the owner's view. Position and size are stored as integer EMU values under
/// separate property ids, and the public point-valued properties convert through
/// SpreadsheetConstants.EmusPerPoint on every access. When a property is absent, each getter falls
/// back to a fixed default of its own.
/// </summary>
internal class ShapeFormat5
{
    private CellStyle9 owner;

    internal ShapeFormat5(CellStyle9 owner)
    {
        this.owner = owner;
    }

    internal PropertyTable Options
    {
        get
        {
            // The table is fetched from the owner on every access, and this class caches nothing.
            return owner.GetView().GetProperties();
        }
    }

    public bool Locked
    {
        get
        {
            // Locked and Visible share property id 191 and differ only in the second argument, 1
            // versus 3; both default to false.
            return Options.GetBool((ushort)191, 1, false);
        }
        set
        {
            // Only the Locked setter reports a change to the owner, and it does so before writing
            // the value.
            owner.MarkChanged(CellFlags.TextMargins);
            Options.SetBool((ushort)191, 1, value);
        }
    }

    public bool Visible
    {
        get
        {
            return Options.GetBool((ushort)191, 3, false);
        }
        set
        {
            Options.SetBool((ushort)191, 3, value);
        }
    }

    internal int LeftEmu
    {
        get
        {
            // When absent, the default is 7.2 points converted to EMUs, and adding 0.5 before the
            // int cast rounds it to the nearest EMU.
            return Options.GetInt((ushort)129, (int)(7.2 * SpreadsheetConstants.EmusPerPoint + 0.5));
        }
        set
        {
            Options.SetValue((ushort)129, DefaultKey.None, value);
        }
    }

    public double Left
    {
        get
        {
            return LeftEmu / SpreadsheetConstants.EmusPerPoint;
        }
        set
        {
            // The cast truncates toward zero, so adding 0.5 rounds non-negative values to the
            // nearest EMU; a product of 10.4 gives 10, and 10.6 gives 11.
            LeftEmu = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
        }
    }

    internal int TopEmu
    {
        get
        {
            return Options.GetInt((ushort)131, (int)(7.2 * SpreadsheetConstants.EmusPerPoint + 0.5));
        }
        set
        {
            Options.SetValue((ushort)131, DefaultKey.None, value);
        }
    }

    public double Top
    {
        get
        {
            return TopEmu / SpreadsheetConstants.EmusPerPoint;
        }
        set
        {
            TopEmu = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
        }
    }

    internal int WidthEmu
    {
        get
        {
            // Width and height default to 3.6 points in EMUs, half the left and top default.
            return Options.GetInt((ushort)130, (int)(3.6 * SpreadsheetConstants.EmusPerPoint + 0.5));
        }
        set
        {
            Options.SetValue((ushort)130, DefaultKey.None, value);
        }
    }

    public double Width
    {
        get
        {
            return WidthEmu / SpreadsheetConstants.EmusPerPoint;
        }
        set
        {
            WidthEmu = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
        }
    }

    internal int HeightEmu
    {
        get
        {
            return Options.GetInt((ushort)132, (int)(3.6 * SpreadsheetConstants.EmusPerPoint + 0.5));
        }
        set
        {
            Options.SetValue((ushort)132, DefaultKey.None, value);
        }
    }

    public double Height
    {
        get
        {
            return HeightEmu / SpreadsheetConstants.EmusPerPoint;
        }
        set
        {
            HeightEmu = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
        }
    }
}
