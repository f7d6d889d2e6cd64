internal partial class CellValue2 {
    private RecordWriter7 writer;

    private CellStyle8 style;

    /// <summary>
    /// Bit 24 (16777216, 0x01000000) is read on its own by HasExtendedFlag and cleared by
    /// FlagsMasked; the other bits pass through unchanged.
    /// </summary>
    private int flags;

    private string text;

    private object cellValue;

    private bool isShared;

    /// <summary>
    /// Stores every argument as given; only the Value setter rejects null, and GetValueKind and
    /// ToString throw when the stored value is null.
    /// </summary>
    internal CellValue2(RecordWriter7 writer, CellStyle8 style, int flags, string text, object value, bool isShared)
    {
        this.writer = writer;
        this.style = style;
        this.flags = flags;
        this.text = text;
        this.cellValue = value;
        this.isShared = isShared;
    }

    public string Text
    {
        get { return text; }
    }

    public object Value
    {
        get { return cellValue; }
        set
        {
            if (value == null)
            {
                throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4));
            }

            cellValue = value;
        }
    }

    public bool HasContent
    {
        get { return kki() != null; }
    }

    /// <summary>
    /// Maps the boxed runtime type to a kind, with int and uint both reported as Integer; null or
    /// any other type, such as long, float or decimal, reaches the throw, because is matches only
    /// these exact boxed types.
    /// </summary>
    public CellValueKind2 GetValueKind()
    {
        if (cellValue is string)
        {
            return CellValueKind2.String;
        }

        if (cellValue is bool)
        {
            return CellValueKind2.Boolean;
        }

        if (cellValue is System.DateTime)
        {
            return CellValueKind2.DateTime;
        }

        if (cellValue is int)
        {
            return CellValueKind2.Integer;
        }

        if (cellValue is uint)
        {
            return CellValueKind2.Integer;
        }

        if (cellValue is double)
        {
            return CellValueKind2.Number;
        }

        if (cellValue is byte[])
        {
            return CellValueKind2.Bytes;
        }

        throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
    }

    public bool IsShared
    {
        get { return isShared; }
    }

    internal int Flags
    {
        get { return flags; }
    }

    internal int FlagsMasked
    {
        // -16777217 is the complement of 0x01000000, so only bit 24 is cleared: flags 0x01000005
        // gives 5.
        get { return flags & -16777217; }
    }

    internal bool HasExtendedFlag
    {
        get { return (flags & 16777216) != 0; }
    }

    internal CellStyle8 Style
    {
        get { return style; }
    }

    public override string ToString()
    {
        switch (GetValueKind())
        {
            case CellValueKind2.Boolean:
                if ((bool)cellValue)
                {
                    return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
                }

                return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3);
            case CellValueKind2.DateTime:
                System.DateTime date = (System.DateTime)cellValue;
                // ToShortDateString follows the current culture, while the Number case uses the
                // invariant culture so its decimal separator is a period on every machine.
                return date.ToShortDateString();
            case CellValueKind2.Number:
                double number = (double)cellValue;
                return number.ToString((System.IFormatProvider)System.Globalization.CultureInfo.InvariantCulture);
            case CellValueKind2.Integer:
                return cellValue.ToString();
            case CellValueKind2.String:
                return (string)cellValue;
            case CellValueKind2.Bytes:
                // A byte array has no ToString override, so this returns the type name rather than
                // the bytes.
                return cellValue.ToString();
        }

        throw new System.Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
    }

    /// <summary>
    /// A uint above int.MaxValue wraps in the default unchecked context, for example 4294967295
    /// becomes -1; any boxed type other than int or uint throws InvalidCastException on unboxing.
    /// </summary>
    public int GetInt()
    {
        if (Value is uint)
        {
            return (int)(uint)Value;
        }

        return (int)Value;
    }

    /// <summary>
    /// Unlike GetInt, a uint widens to long without loss, so 4294967295 stays 4294967295.
    /// </summary>
    internal long GetLong()
    {
        if (Value is uint)
        {
            return (uint)Value;
        }

        return (int)Value;
    }

    /// <summary>
    /// Unboxing needs the exact type, so a boxed int here throws InvalidCastException instead of
    /// converting; GetDateTime and GetBool behave the same way.
    /// </summary>
    public double GetDouble()
    {
        return (double)Value;
    }

    public System.DateTime GetDateTime()
    {
        return (System.DateTime)Value;
    }

    public bool GetBool()
    {
        return (bool)Value;
    }

    /// <summary>
    /// MemberwiseClone is shallow: the copy shares writer, style and the same boxed value or byte
    /// array with this instance.
    /// </summary>
    internal CellValue2 Clone()
    {
        CellValue2 copy = (CellValue2)this.MemberwiseClone();
        return copy;
    }
}
