/*
 * Holds a cell value in two forms, a cached object and an encoded byte buffer, and converts
 * between them lazily. Assigning `Value` discards the bytes. `Data()` encodes the object on
 * demand, and `Data(byte[])` stores bytes and deserializes them at once. Strings that start with a
 * prefix from `RecordTableEnumerator.b` are treated as formula text and encoded against the owning
 * cell's top-left position. `Rebuild` copies another instance across workbook contexts, shifting
 * encoded references by row and column offsets.
 */
using System;

internal class CellValue3
{
    private byte[] rawData;
    private object cachedValue;
    private ValueKind3 kind;
    /// <summary>
    /// The bounds start at the full double range until a caller narrows them.
    /// </summary>
    internal double LowerBound = double.MinValue;
    internal double UpperBound = double.MaxValue;
    private bool enabled = true;
    /// <summary>
    /// The owning cell supplies the workbook context and the top-left position used for every
    /// encode and decode.
    /// </summary>
    private FormulaCell3 cell;

    internal void Rebuild(CellValue3 source, WorkbookContext sourceContext, WorkbookContext targetContext, PropertyBag properties, int rowOffset, int columnOffset)
    {
        cachedValue = source.cachedValue;
        enabled = source.enabled;
        kind = source.kind;
        if (source.rawData != null)
        {
            // Only the byte form is converted between contexts; the cached object is carried over
            // unchanged.
            rawData = CellFormulaCodec.ConvertBytesBetweenVersions(sourceContext, targetContext, source.rawData, -1, rowOffset, columnOffset);
            // Items are written to the registry only when the bag is attached and has a registry.
            if (properties != null && !properties.IsDetached && properties.Registry != null)
            {
                SerializerDispatch.WriteItems(rawData, -1, rawData.Length, properties.Registry, targetContext);
            }
        }
    }

    internal CellValue3(FormulaCell3 cell)
    {
        this.cell = cell;
    }

    internal CellValue3(FormulaCell3 cell, ValueKind3 kind, object value)
    {
        this.cell = cell;
        // Goes through the property setter so `rawData` starts out null and is encoded later on
        // demand.
        Value = value;
        this.kind = kind;
    }

    public object Value
    {
        get
        {
            // If decoding leaves the cache null, every later read decodes the bytes again.
            if (cachedValue != null)
            {
                return cachedValue;
            }
            DecodeValue();
            return cachedValue;
        }
        set
        {
            cachedValue = value;
            rawData = null;
        }
    }

    /// <summary>
    /// Leaves `rawData` as it is, so `Data()` keeps returning the old bytes if any exist.
    /// </summary>
    internal void SetNumber(double number)
    {
        cachedValue = number;
    }

    internal void EncodeValue()
    {
        if (cachedValue == null)
        {
            return;
        }
        // Prefixed strings are encoded as formula text; without a top-left position, `rawData` is
        // left unchanged.
        if (cachedValue is string && ((string)cachedValue).StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)))
        {
            string formula = (string)cachedValue;
            int[] position = cell.Host.GetTopLeft();
            if (position != null)
            {
                int row = position[0];
                int column = position[1];
                rawData = cell.GetContext().rhn().EncodeFormulaText(formula, row, column, GridlineMode.Default, OperandKind.Value, true, true);
            }
        }
        else
        {
            rawData = SerializerDispatch.Serialize(cell.GetContext(), cachedValue);
        }
    }

    internal void DecodeValue()
    {
        if (rawData == null)
        {
            return;
        }
        // A context flag picks the length treated as too short to decode, 4 or 2 bytes; such
        // buffers leave the cache untouched.
        if (cell.GetContext().rgl().adcb())
        {
            if (rawData.Length == 4)
            {
                return;
            }
        }
        else if (rawData.Length == 2)
        {
            return;
        }
        cachedValue = SerializerDispatch.Deserialize(cell.GetContext(), rawData, -1);
        // When deserialization yields null, the bytes are rendered back to formula text at the
        // cell's position instead.
        if (cachedValue == null)
        {
            int[] position = cell.Host.GetTopLeft();
            if (position != null)
            {
                int row = position[0];
                int column = position[1];
                cachedValue = cell.GetContext().rfp().EncodeBytes(-1, rawData, row, column, true);
            }
        }
    }

    internal string Text
    {
        get
        {
            if (rawData != null)
            {
                int[] position = cell.Host.GetTopLeft();
                // A missing position falls back to row 0, column 0.
                if (position == null)
                {
                    position = new int[2];
                }
                int row = position[0];
                int column = position[1];
                string formula = cell.GetContext().rfp().EncodeBytes(-1, rawData, row, column, true);
                // The first character of the rendered text is dropped.
                return formula.Substring(1);
            }
            if (cachedValue == null)
            {
                return null;
            }
            if (cachedValue is string)
            {
                string text = (string)cachedValue;
                if (text.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0)))
                {
                    return text.Substring(1);
                }
                return text;
            }
            return cachedValue.ToString();
        }
        set
        {
            // A prefix is prepended and the text is encoded; `Data(byte[])` then refreshes the
            // cached object from those bytes.
            string formula = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8) + value;
            int[] position = cell.Host.GetTopLeft();
            if (position == null)
            {
                position = new int[2];
            }
            int row = position[0];
            int column = position[1];
            Data(cell.GetContext().rhn().EncodeFormulaText(formula, row, column, GridlineMode.Default, OperandKind.Value, true, true));
        }
    }

    internal double Number
    {
        get
        {
            // Reads the cache directly without decoding; only int, double and DateTime give
            // non-zero results, and dates become serial numbers under a context setting.
            if (cachedValue == null)
            {
                return 0.0;
            }
            if (cachedValue is int)
            {
                return (int)cachedValue;
            }
            if (cachedValue is double)
            {
                return (double)cachedValue;
            }
            if (cachedValue is DateTime)
            {
                return FormatDetector.ToSerialDate((DateTime)cachedValue, cell.GetContext().rgl().adat().xip());
            }
            return 0.0;
        }
    }

    internal bool IsSpecial
    {
        get
        {
            if (rawData != null)
            {
                // With bytes present, the result is the negation of the serializer's flag.
                return !SerializerDispatch.ReadFlag(cell.GetContext(), rawData, -1, false);
            }
            if (cachedValue is string)
            {
                return ((string)cachedValue).StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 10));
            }
            return false;
        }
    }

    internal byte[] Data()
    {
        // Can still return null when the cached object is also null.
        if (rawData == null)
        {
            EncodeValue();
        }
        return rawData;
    }

    internal void Data(byte[] value)
    {
        rawData = value;
        cachedValue = SerializerDispatch.Deserialize(cell.GetContext(), value, -1);
    }

    internal void ApplyStyle(bool flag, int first, int second)
    {
        if (rawData != null)
        {
            // Only the byte form is transformed; the cached object is not updated.
            rawData = ByteProcessor.ProcessBytes(flag, rawData, -1, first, second, true);
        }
    }

    public ValueKind3 Kind()
    {
        return kind;
    }

    public void Kind(ValueKind3 value)
    {
        kind = value;
        if (value == ValueKind3.LowestValue || value == ValueKind3.HighestValue)
        {
            // These two kinds drop the cached object but keep any bytes.
            cachedValue = null;
        }
    }

    public bool IsEnabled
    {
        get { return enabled; }
        set { enabled = value; }
    }
}
