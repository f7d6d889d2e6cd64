internal partial class CellStyle4
{
    /// <summary>
    /// Used only by CopyFrom, where a copied color is built from owner.GetParent().
    /// </summary>
    private OutlineFormat owner;
    private MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color;
    private EntryCollection5 properties;
    /// <summary>
    /// Left and Right hold values scaled by EmusPerPoint and Top holds a value scaled by
    /// MillisecondsPerMinute; the get_ and set_ methods below convert them to and from doubles.
    /// </summary>
    internal int Left;
    internal int Top;
    internal int Right;

    internal CellStyle4(OutlineFormat owner)
    {
        this.owner = owner;
    }

    internal MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetColor()
    {
        return color;
    }

    internal void SetColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor value)
    {
        color = value;
    }

    /// <summary>
    /// Unlike Properties, this returns the field as it is, so it stays null until Properties or
    /// CopyFrom creates the collection.
    /// </summary>
    internal EntryCollection5 GetProperties()
    {
        return properties;
    }

    internal EntryCollection5 Properties
    {
        get
        {
            if (properties == null)
            {
                properties = new EntryCollection5();
            }
            return properties;
        }
    }

    /// <summary>
    /// Stored under the Width key, multiplied by 1000: setting 5 stores 5000, and reading gives
    /// 5000 / 1000 = 5. A stored 1500 reads as 1 because of integer division, and a missing entry
    /// reads as 100.
    /// </summary>
    internal int Priority
    {
        get
        {
            object value = Properties.GetValue(PropertyKey.Width);
            if (value != null)
            {
                return (int)value / 1000;
            }
            return 100;
        }
        set
        {
            Properties.Put(PropertyKey.Width, value * 1000);
        }
    }

    /// <summary>
    /// Reads and writes the same Width entry with no scaling, so after Priority = 5 this returns
    /// 5000. When the entry exists, its Tag is overwritten in place rather than Put again.
    /// </summary>
    internal int RawPriority
    {
        get
        {
            object value = Properties.GetValue(PropertyKey.Width);
            if (value != null)
            {
                return (int)value;
            }
            return 100;
        }
        set
        {
            TaggedValue entry = Properties.FindEntry(PropertyKey.Width);
            if (entry == null)
            {
                Properties.Put(PropertyKey.Width, value);
                return;
            }
            entry.Tag = value;
        }
    }

    internal double get_Left()
    {
        return Left / SpreadsheetConstants.EmusPerPoint;
    }

    internal void set_Left(double value)
    {
        // The int cast truncates toward zero, so any fraction of one scaled unit is lost.
        Left = (int)(value * SpreadsheetConstants.EmusPerPoint);
    }

    internal double get_Top()
    {
        return (double)Top / (double)SpreadsheetConstants.MillisecondsPerMinute;
    }

    internal void set_Top(double value)
    {
        Top = (int)(value * SpreadsheetConstants.MillisecondsPerMinute);
    }

    internal double get_Right()
    {
        return Right / SpreadsheetConstants.EmusPerPoint;
    }

    internal void set_Right(double value)
    {
        Right = (int)(value * SpreadsheetConstants.EmusPerPoint);
    }

    /// <summary>
    /// Makes a deep copy: color and properties get fresh objects filled from the source. A null in
    /// the source clears the matching field here, so nothing is shared.
    /// </summary>
    internal void CopyFrom(CellStyle4 source)
    {
        if (source.color == null)
        {
            color = null;
        }
        else
        {
            color = new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(owner.GetParent());
            color.bagm.CopyFrom(source.color.bagm);
        }
        Left = source.Left;
        Top = source.Top;
        Right = source.Right;
        if (source.properties == null)
        {
            properties = null;
            return;
        }
        properties = new EntryCollection5();
        properties.CopyFrom(source.properties);
    }
}
