/*
 * Shifts a cell's row or column when rows or columns are inserted or removed, keeps any formula it
 * holds in step, and classifies the cell's stored value. The move methods update Row or Column
 * first, then hand a position to Apply, which picks a BinaryFieldCodec writer by direction and
 * resets the formula entry's Name. A cell holds a formula only when Value is a ResourceEntry, and
 * the type queries inspect that entry's Origin. The classification methods switch on the runtime
 * TypeCode of the value, and AnchorTag and ResourceEntry values are tested after the switch.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Cell3 {

    /// <summary>
    /// Moves the cell down by count when inserting at or above its row, then rewrites the formula's
    /// references for that span. start and end hold the row before and after the shift: Row 10 with
    /// index 5, count 3 and insert true gives start 10 and end 13, while with insert false Row
    /// stays put and start equals end.
    /// </summary>
    internal void WriteRange(int index, int count, SheetContext context, bool insert) {
        int start = this.Row;

        if (insert && this.Row >= index) {
            this.Row += count;
        }
        int end = this.Row;

        // Cells without a ResourceEntry value have no references to rewrite, so only the row shift
        // applies to them.
        if (!this.HasFormula())
            return;

        ResourceEntry entry = (ResourceEntry)this.Value;
        // Name is reset whenever the formula is rewritten, as it is in every branch of Apply.
        entry.Name = null;
        if (entry.Content != null) {
            // Content is optional, and only when present does it get the same span details as the
            // payload.
            entry.Content.aboj(context, insert, start, end, count, index);
        }
        BinaryFieldCodec.WriteFields(context, insert, index, count, start, end, -1, -1, entry.Payload);
    }

    /// <summary>
    /// Adds step to the row when Column lies between range.EndRow and range.EndColumn and Row is at
    /// or below range.StartRow. Apply then receives the row and column from before the move.
    /// </summary>
    internal void MoveWithinBounds(CellRange7 range, int step, SheetContext context, bool insert) {
        int row = this.Row;
        int column = this.Column;
        if (this.Column >= range.EndRow && this.Column <= range.EndColumn && this.Row >= range.StartRow) {
            this.Row += step;
        }
        this.Apply(Anchor4.Down, range, step, context, insert, row, column);
    }

    /// <summary>
    /// Returns 0 when the cell is outside the bounds and stays put, 1 when its row drops by step,
    /// and 2 when Row is at or above range.StartColumn. Example inside the column bounds with
    /// StartRow 2 and StartColumn 5: Row 4 returns 2, while Row 8 becomes 8 minus step and returns
    /// 1.
    /// </summary>
    internal int TakeStep(CellRange7 range, int step, SheetContext context, bool insert) {
        int result = 0;

        int row = this.Row;
        int column = this.Column;

        if (this.Column >= range.EndRow && this.Column <= range.EndColumn && this.Row >= range.StartRow) {
            // This early return skips Apply, so the formula of such a cell is not rewritten.
            if (this.Row <= range.StartColumn)
                return 2;
            this.Row -= step;
            result = 1;
        }

        this.Apply(Anchor4.Up, range, step, context, insert, row, column);
        return result;
    }

    /// <summary>
    /// Unlike the row methods, Apply here receives the position after the move. Column is a short,
    /// so the int sum is cast back.
    /// </summary>
    internal void MoveColumn(CellRange7 range, int step, SheetContext context, bool insert) {
        if (this.Row >= range.StartRow && this.Row <= range.StartColumn && this.Column >= range.EndRow) {
            this.Column = (short)(this.Column + step);
        }
        this.Apply(Anchor4.Right, range, step, context, insert, this.Row, (int)this.Column);
    }

    /// <summary>
    /// Returns true without moving or calling Apply when the cell is in the row band from StartRow
    /// to StartColumn and its column lies from range.EndRow to range.EndColumn. Columns past
    /// EndColumn in that band move left by step, and every cell other than the true case goes
    /// through Apply and returns false.
    /// </summary>
    internal bool TryRetreatColumn(CellRange7 range, int step, SheetContext context, bool insert) {
        if (this.Row >= range.StartRow && this.Row <= range.StartColumn) {
            if (this.Column <= range.EndColumn) {
                if (this.Column >= range.EndRow)
                    return true;
            }
            else {
                this.Column = (short)(this.Column - step);
            }
        }

        this.Apply(Anchor4.Left, range, step, context, insert, this.Row, (int)this.Column);
        return false;
    }

    /// <summary>
    /// row and column come from the caller, and only Down and Up forward them, with the current
    /// position, to Content.abog. Left rewrites only the payload. Right passes both the payload and
    /// Content's aboj() result through the same writer.
    /// </summary>
    internal void Apply(Anchor4 direction, CellRange7 range, int step, SheetContext context, bool insert, int row, int column) {
        ResourceEntry entry;
        switch (direction) {
            case Anchor4.Down:
                if (!this.HasFormula()) break;
                entry = (ResourceEntry)this.Value;
                BinaryFieldCodec.WriteSegment(range, step, context, insert, entry.Payload, -1, -1);
                entry.Name = null;
                if (entry.Content != null) {
                    entry.Content.abog(context, insert, range, step, Anchor4.Down, row, column, this.Row, (int)this.Column);
                }
                break;
            case Anchor4.Left:
                if (!this.HasFormula()) break;
                entry = (ResourceEntry)this.Value;
                BinaryFieldCodec.WriteSegmentBasic(range, step, context, insert, entry.Payload, -1, -1);
                entry.Name = null;
                break;
            case Anchor4.Right:
                if (!this.HasFormula()) break;
                entry = (ResourceEntry)this.Value;
                BinaryFieldCodec.WriteSegmentFull(range, step, context, insert, entry.Payload, -1, -1, 0, 0, 0, 0);
                entry.Name = null;
                if (entry.Content != null) {
                    BinaryFieldCodec.WriteSegmentFull(range, step, context, insert, entry.Content.aboj(), -1, -1, 0, 0, 0, 0);
                }
                break;
            case Anchor4.Up:
                if (!this.HasFormula()) break;
                entry = (ResourceEntry)this.Value;
                BinaryFieldCodec.WriteSegmentAlt(range, step, context, insert, entry.Payload, -1, -1);
                entry.Name = null;
                if (entry.Content != null) {
                    entry.Content.abog(context, insert, range, step, Anchor4.Up, row, column, this.Row, (int)this.Column);
                }
                break;
        }
    }

    public bool HasFormula() {
            if (this.Value == null)
                return false;
            return this.Value is ResourceEntry;
    }

    /// <summary>
    /// When other is non-null, the result is other's own check made with a null argument.
    /// </summary>
    internal bool MatchesCell(Cell3 other) {
        if (other != null) {
            return other.MatchesCell((Cell3)null);
        }

        // For the cell itself, reads a boolean marker from the formula, preferring Content's
        // aboj() output over Payload. It is false when the value is not a ResourceEntry or both
        // parts are null.
        if (this.Value == null || !(this.Value is ResourceEntry))
            return false;

        ResourceEntry entry = (ResourceEntry)this.Value;
        if (entry.Content != null)
            return BinaryFieldCodec.ParseBooleanMarker(this.Workbook.Workbook, entry.Content.aboj(), -1);
        if (entry.Payload != null)
            return BinaryFieldCodec.ParseBooleanMarker(this.Workbook.Workbook, entry.Payload, -1);

        return false;
    }

    /// <summary>
    /// Returns null for cells that hold no formula, so callers can test the result instead of
    /// casting.
    /// </summary>
    internal ResourceEntry Formula {
        get {
            if (this.Value == null || !(this.Value is ResourceEntry))
                return null;
            return (ResourceEntry)this.Value;
        }
    }

    /// <summary>
    /// For a formula, the Origin is classified instead of the entry itself, and a null Origin
    /// counts as Blank. Int32 and Double both give Number, and strings that ErrorConverter.vyg
    /// accepts give Error.
    /// </summary>
    internal CellType2 ComputeValueType() {
        if (this.Value == null)
            return CellType2.Blank;

        object value = this.Value;
        if (value is ResourceEntry) {
            value = ((ResourceEntry)this.Value).Origin;
            if (value == null)
                return CellType2.Blank;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());

        switch (typeCode) {
            case TypeCode.Boolean:
                return CellType2.Boolean;
            case TypeCode.Int32:
            case TypeCode.Double:
                return CellType2.Number;
            case TypeCode.DateTime:
                return CellType2.DateTime;
            case TypeCode.String:
                if (ErrorConverter.vyg((string)value))
                    return CellType2.Error;
                return CellType2.String;
        }

        // An AnchorTag counts as String; any other type not covered by the switch is Unknown.
        if (!(value is AnchorTag))
            return CellType2.Unknown;
        return CellType2.String;
    }

    /// <summary>
    /// Same as ComputeValueType except that Int32 and Double values become DateTime when
    /// GetRoot().amhu() returns true.
    /// </summary>
    public CellType2 ValueType()
    {
            if (this.Value == null)
                return CellType2.Blank;

            object value = this.Value;
            if (value is ResourceEntry) {
                value = ((ResourceEntry)this.Value).Origin;
                if (value == null)
                    return CellType2.Blank;
            }

            TypeCode typeCode = Type.GetTypeCode(value.GetType());

            switch (typeCode) {
                case TypeCode.Boolean:
                    return CellType2.Boolean;
                case TypeCode.Int32:
                case TypeCode.Double:
                    if (this.GetRoot().amhu())
                        return CellType2.DateTime;
                    return CellType2.Number;
                case TypeCode.DateTime:
                    return CellType2.DateTime;
                case TypeCode.String:
                    if (ErrorConverter.vyg((string)value))
                        return CellType2.Error;
                    return CellType2.String;
            }

            if (!(value is AnchorTag))
                return CellType2.Unknown;
            return CellType2.String;
    }

    /// <summary>
    /// Reads the raw Value without unwrapping formulas and returns both a category and a numeric
    /// form. true and false map to 1 and 0, and numbers that NumberConverter.ayjj rejects are
    /// reported Invalid while number still holds the value.
    /// </summary>
    internal CellType ParseNumber(out double number) {
        number = 0;

        if (this.Value == null)
            return CellType.Blank;

        TypeCode typeCode = Type.GetTypeCode(this.Value.GetType());

        if (typeCode == TypeCode.Boolean) {
            int flag = (bool)this.Value ? 1 : 0;
            number = (double)flag;
            return CellType.Boolean;
        }

        if (typeCode == TypeCode.Int32) {
            int integer = (int)this.Value;
            number = integer;
            if (!NumberConverter.ayjj(integer))
                return CellType.Invalid;
            return CellType.Number;
        }

        switch (typeCode) {
            case TypeCode.Double:
                number = (double)this.Value;
                if (!NumberConverter.ayjj(number))
                    return CellType.Invalid;
                return CellType.Number;
            case TypeCode.DateTime:
                // DateTime values become a number through DateConverter.asia, using a setting read
                // from the workbook, and then pass the same ayjj check.
                number = DateConverter.asia((System.DateTime)this.Value, this.Workbook.Workbook.rdq().acyd().xga());
                if (!NumberConverter.ayjj(number))
                    return CellType.Invalid;
                return CellType.Number;
            case TypeCode.String: {
                    string text = (string)this.Value;
                    if (text == null) {
                        number = -1;
                        return CellType.String;
                    }
                    // The lookup table is built on the first string value and kept in the static
                    // FunctionTable.azew, so later calls reuse it. Dictionary.Add throws if two
                    // keys are equal.
                    if (FunctionTable.azew == null) {
                        System.Collections.Generic.Dictionary<string, int> table = new Dictionary<string, int>(7);

                        table.Add((string)RecordTableEnumerator.b("", 15), 0);
                        table.Add((string)RecordTableEnumerator.b("", 15), 1);
                        table.Add((string)RecordTableEnumerator.b("", 15), 2);
                        table.Add((string)RecordTableEnumerator.b("", 15), 3);
                        table.Add((string)RecordTableEnumerator.b("", 15), 4);
                        table.Add((string)RecordTableEnumerator.b("", 15), 5);
                        table.Add((string)RecordTableEnumerator.b("", 15), 6);
                        FunctionTable.azew = table;
                    }
                    int code;
                    // A matched string maps by its code to a fixed number and Error. Unmatched
                    // strings return String with number set to -1.
                    if (FunctionTable.azew.TryGetValue(text, out code)) {
                        switch (code) {
                            case 0:
                                number = 7;
                                return CellType.Error;
                            case 1:
                                number = 42;
                                return CellType.Error;
                            case 2:
                                number = 29;
                                return CellType.Error;
                            case 3:
                                number = 0;
                                return CellType.Error;
                            case 4:
                                number = 36;
                                return CellType.Error;
                            case 5:
                                number = 23;
                                return CellType.Error;
                            case 6:
                                number = 15;
                                return CellType.Error;
                        }
                    }
                    number = -1;
                    return CellType.String;
                }
        }

        // AnchorTag values report their Flags as the number and count as String, matching Index
        // below.
        if (this.Value is AnchorTag) {
            number = ((AnchorTag)this.Value).Flags;
            return CellType.String;
        }
        // Formulas are reported as Formula with number left at 0.
        if (this.Value is ResourceEntry)
            return CellType.Formula;
        return CellType.Blank;
    }

    /// <summary>
    /// Unlike ComputeValueType, this keeps Int32 (Integer) apart from Double (Number), and both
    /// become DateTime when amhu() is true. Formulas are not unwrapped here.
    /// </summary>
    internal CellKind6 ValueKind()
    {
            if (this.Value == null)
                return CellKind6.Blank;

            TypeCode typeCode = Type.GetTypeCode(this.Value.GetType());

            switch (typeCode) {
                case TypeCode.Boolean:
                    return CellKind6.Boolean;
                case TypeCode.Int32:
                    if (this.GetRoot().amhu())
                        return CellKind6.DateTime;
                    return CellKind6.Integer;
                case TypeCode.Double:
                    if (this.GetRoot().amhu())
                        return CellKind6.DateTime;
                    return CellKind6.Number;
                case TypeCode.DateTime:
                    return CellKind6.DateTime;
                case TypeCode.String:
                    if (ErrorConverter.vyg((string)this.Value))
                        return CellKind6.Error;
                    return CellKind6.String;
            }

            if (this.Value is AnchorTag)
                return CellKind6.String;
            if (this.Value is ResourceEntry)
                return CellKind6.Formula;
            return CellKind6.Blank;
    }

    /// <summary>
    /// The AnchorTag's Flags, or -1 for any other value.
    /// </summary>
    internal int Index {
        get {
            if (this.Value is AnchorTag)
                return ((AnchorTag)this.Value).Flags;
            return -1;
        }
    }

    /// <summary>
    /// Formats Row and Column through a DateConverter.asia overload.
    /// </summary>
    public string Address() {
            return DateConverter.asia(this.Row, (int)this.Column);
    }

    /// <summary>
    /// True only for a formula whose Origin is a string that ErrorConverter.vyg accepts, the same
    /// test that classifies Error elsewhere in this class.
    /// </summary>
    public bool IsTextValue {
        get {
            if (!this.HasFormula())
                return false;

            ResourceEntry entry = (ResourceEntry)this.Value;
            object origin = entry.Origin;

            if (origin == null || !(origin is string))
                return false;

            return ErrorConverter.vyg((string)origin);
        }
    }
}
