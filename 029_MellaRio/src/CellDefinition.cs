/*
 * Bundles a cell's worksheet kind, index, name and value type, and derives a typed default value
 * from that value type, throwing when the type has no default listed.
 */
using MellaRio.Core.Spreadsheet.Collections;

using System;

class CellDefinition
{
    internal EntryKind Worksheet;

    internal int Index;

    internal string Name;

    internal ValueKind DataType;

    internal CellDefinition(EntryKind kind, int index, string name, ValueKind dataType)
    {
        this.Worksheet = kind;
        this.Index = index;
        this.Name = name;
        this.DataType = dataType;
    }

    internal object DefaultValue
    {
        get
        {
            switch (this.DataType)
            {
                case ValueKind.Boolean:
                    return false;
                case ValueKind.DateTime:
                    return System.DateTime.MinValue;
                case ValueKind.Double:
                    return 0.0;
                case ValueKind.Integer:
                    return 0;
                case ValueKind.String:
                    return string.Empty;
                // Empty is the one kind whose default is null; any value type not listed falls out
                // of the switch into the exception below.
                case ValueKind.Empty:
                    return null;
            }
            throw new CriteriaException(StatusCode.InvalidOperation, RecordTableEnumerator.b("", 3));
        }
    }
}
