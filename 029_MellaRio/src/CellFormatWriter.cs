using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;

internal partial class CellFormatWriter : ValueWriterBase {
    internal CellFormatWriter(ColorTagParser parser, string format) : base(parser, format) {
    }

    internal override int[] GetColumnIndexes() {
        return columnIndexes;
    }

    internal int TotalLength {
        get {
            return totalLength;
        }
    }

    internal bool IsSingleSection {
        get {
            return sections.Length < 2;
        }
    }

    protected override void ParseFormat(char[] chars, int start, int end) {
        ArrayList sectionList = new ArrayList(3);
        ArrayList markerSections = null;
        ArrayList markerOffsets = null;
        ArrayList markerValues = null;
        StringBuilder current = new StringBuilder(end - start);

        while (start < end) {
            char c = chars[start];
            if (c == '@') {
                if (current.Length > 0) {
                    sectionList.Add(current.ToString());
                    current.Length = 0;
                } else {
                    sectionList.Add(null);
                }
            } else if (c == '[') {
                start = context.ParseColorTag(chars, start, end, null, true);
                continue;
            } else if (c == '\\') {
                start++;
                if (start < end) {
                    current.Append(chars[start]);
                }
            } else if (c == '"') {
                start++;
                while (start < end && chars[start] != '"') {
                    current.Append(chars[start]);
                    start++;
                }
            } else if (c == '*' || c == '_') {
                if (start + 1 < end) {
                    if (markerSections == null) {
                        markerSections = new ArrayList(3);
                        markerOffsets = new ArrayList(3);
                        markerValues = new ArrayList(3);
                    }
                    markerSections.Add(sectionList.Count);
                    markerOffsets.Add(current.Length);
                    markerValues.Add(StyledText.PackCell(chars[start] == '*', current.Length, chars[start + 1]));
                    start++;
                }
            } else {
                current.Append(chars[start]);
            }
            start++;
        }

        if (current.Length > 0) {
            sectionList.Add(current.ToString());
        } else {
            sectionList.Add(null);
        }

        sections = new char[sectionList.Count][];
        totalLength = 0;
        for (int i = 0; i < sections.Length; i++) {
            object section = sectionList[i];
            if (section != null) {
                sections[i] = ((string)section).ToCharArray();
                totalLength += sections[i].Length;
            }
        }

        if (markerValues == null) {
            return;
        }

        columnIndexes = new int[markerValues.Count];
        sectionIndexes = new int[columnIndexes.Length];
        offsets = new int[columnIndexes.Length];
        for (int i = 0; i < columnIndexes.Length; i++) {
            sectionIndexes[i] = (int)markerSections[i];
            offsets[i] = (int)markerOffsets[i];
            columnIndexes[i] = (int)markerValues[i];
        }
    }

    public override StyledText Format(ParseSettings settings, TypeCode typeCode, object value) {
        return FormatValue(settings, typeCode, value, false);
    }

    internal StyledText FormatValue(ParseSettings settings, TypeCode typeCode, object value, bool omitValue) {
        StyledText result = base.Format(settings, typeCode, value);
        if (result.Mode() != ProtectionLevel.Default) {
            return result;
        }

        switch (typeCode) {
        case TypeCode.Boolean:
            FormatText(settings, value.ToString().ToUpper(), result, omitValue);
            break;
        case TypeCode.Int32:
            FormatNumber(settings, (int)value, result, omitValue);
            break;
        case TypeCode.Double:
            FormatNumber(settings, (double)value, result, omitValue);
            break;
        case TypeCode.DateTime:
            ToSerialNumber((DateTime)value);
            FormatNumber(settings, ToSerialNumber((DateTime)value), result, omitValue);
            break;
        default:
            FormatText(settings, value.ToString(), result, omitValue);
            break;
        }
        return result;
    }

    private void FormatNumber(ParseSettings settings, double number, StyledText result, bool omitValue) {
        if (IsSingleSection) {
            if (context.Title != null && context.Title.ToLower().Equals(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))) {
                WriteGeneralNumber(result, number);
                return;
            }
            WriteSection(result, number < 0d);
            return;
        }

        string text;
        if (omitValue) {
            text = "";
        } else {
            text = context.Source.Proxy().Format(settings, TypeCode.Double, number).Text();
        }
        WriteText(result, text);
    }

    private void WriteGeneralNumber(StyledText target, double number) {
        string text = FormatGeneral(number);
        target.SetText(ProtectionLevel.Text, text);
    }

    private static string FormatGeneral(double number) {
        string text = number.ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        text = Regex.Replace(text, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14));
        string pattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 14);
        if (digitEvaluator == null) {
            digitEvaluator = new MatchEvaluator(MapDigit);
        }
        return Regex.Replace(text, pattern, digitEvaluator);
    }

    private void FormatText(ParseSettings settings, string text, StyledText result, bool omitValue) {
        if (IsSingleSection) {
            if (omitValue) {
                WriteSection(result, false);
                return;
            }
            WriteText(result, text);
            return;
        }

        if (columnIndexes != null) {
            result.SetAttributes(columnIndexes);
        }

        char[] textChars = text.ToCharArray();
        char[] buffer = new char[totalLength + textChars.Length * (sections.Length - 1)];
        writePosition = 0;
        markerIndex = 0;
        CopySection(buffer, 0, result);
        for (int i = 1; i < sections.Length; i++) {
            Array.Copy(textChars, 0, buffer, writePosition, textChars.Length);
            writePosition += textChars.Length;
            CopySection(buffer, i, result);
        }
        result.SetText(ProtectionLevel.Text, buffer);
    }

    private void WriteText(StyledText target, string text) {
        target.SetAttributes(null);
        target.SetBackColor(Color.Empty);
        target.SetText(ProtectionLevel.Text, text);
    }

    private void WriteSection(StyledText target, bool negative) {
        if (columnIndexes != null) {
            target.SetAttributes(columnIndexes);
            for (int i = 0; i < columnIndexes.Length; i++) {
                target.SetStyleBits(i, negative ? 1 + offsets[i] : offsets[i]);
            }
        }

        char[] chars;
        if (negative) {
            if (sections[0] != null) {
                chars = new char[sections[0].Length + 1];
                Array.Copy(sections[0], 0, chars, 1, sections[0].Length);
                chars[0] = '-';
            } else {
                chars = new char[] { '-' };
            }
        } else {
            chars = sections[0] != null ? sections[0] : new char[0];
        }
        target.SetText(ProtectionLevel.Text, chars);
    }

    private void CopySection(char[] buffer, int section, StyledText target) {
        if (columnIndexes != null) {
            while (markerIndex < sectionIndexes.Length && sectionIndexes[markerIndex] == section) {
                target.SetStyleBits(markerIndex, writePosition + offsets[markerIndex]);
                markerIndex++;
            }
        }

        char[] chars = sections[section];
        if (chars == null) {
            return;
        }
        Array.Copy(chars, 0, buffer, writePosition, chars.Length);
        writePosition += chars.Length;
    }

    public override ProtectionLevel Parser() {
        return ProtectionLevel.Text;
    }

    public override void Register(FormatContext options) {
    }

    private static string MapDigit(Match match) {
        char mapped = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16)[match.Value[0] - 45];
        return mapped.ToString().Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 16), "");
    }
}

#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
internal partial class BinaryFormula : PatternMatcher {
    public BinaryFormula(Node node, FormulaEvaluationCell cell, OperandKind kind) : base(cell, CreateOperands(node.LeftChild(), node.RightChild(), cell, kind)) {
        operandKind = kind;
        options = node.OptionFlags();
    }

    public BinaryFormula(byte flags, IRangeFormatter left, IRangeFormatter right, FormulaEvaluationCell cell, OperandKind kind) : base(cell, CreateOperands(left, right, cell, kind)) {
        operandKind = kind;
        options = flags;
    }

    private BinaryFormula(byte flags, FormulaEvaluationCell cell, IRowCollection left, IRowCollection right, OperandKind kind) : base(cell, new IRowCollection[] { left, right }) {
        operandKind = kind;
        options = flags;
    }

    private static IRowCollection[] CreateOperands(IRangeFormatter left, IRangeFormatter right, FormulaEvaluationCell cell, OperandKind kind) {
        IRowCollection[] operands = new IRowCollection[2];
        if (left != null) {
            operands[0] = left.ToRowCollection(cell, kind);
        }
        if (right != null) {
            operands[1] = right.ToRowCollection(cell, kind);
        }
        return operands;
    }

    public override SlotKind Kind73 {
        get {
            return SlotKind.Range;
        }
    }

    public override IRowCollection WithArgument(int index) {
        if (blockRows == 1) {
            return this;
        }
        return new BinaryFormula(options, Context, Elements[0] == null ? null : Elements[0].Slice(index), Elements[1] == null ? null : Elements[1].Slice(index), operandKind);
    }

    public override IRowCollection Resolve(int index) {
        if (blockCols == 1) {
            return this;
        }
        return new BinaryFormula(options, Context, Elements[0] == null ? null : Elements[0].Trim(index), Elements[1] == null ? null : Elements[1].Trim(index), operandKind);
    }
}

internal partial class NumberValue2 : NodeBase {
    public NumberValue2(double value) {
        number = value;
    }

    public double Value47 {
        get {
            return number;
        }
    }

    public override SlotKind Items {
        get {
            return SlotKind.Number;
        }
    }

    public override object Value {
        get {
            return number;
        }
    }

    public override byte TokenId {
        get {
            int whole = (int)number;
            if (number != whole || whole < 0 || whole > 65535) {
                return 31;
            }
            return 30;
        }
    }

    public override bool Matches(Cell cell) {
        return false;
    }

    public override bool CreateLink {
        get {
            return true;
        }
    }

    public override NumberValue2 Adjust(FormulaEvaluationCell cell, MarkerKind kind) {
        return this;
    }

    public override TextCriteria Lookup(FormulaEvaluationCell cell) {
        return new TextCriteria(number.ToString());
    }

    public override BoolToken ToBoolean(FormulaEvaluationCell cell) {
        return new BoolToken(!(number == 0d));
    }

    public override void AppendTo(StringBuilder builder, FormulaEvaluationCell cell) {
        if (number >= 1e+21 || Math.Abs(number) <= 1e-21) {
            builder.Append(number.ToString());
            return;
        }
        builder.Append(ValueConverter2.DoubleToLongString(number));
    }

    public override bool IsSameValue(IRangeFormatter other) {
        if (other.DataType() == SlotKind.Number) {
            return ((NumberValue2)other).number == number;
        }
        return false;
    }

    static NumberValue2() {
        Zero = new NumberValue2(0d);
    }
}
#endif
