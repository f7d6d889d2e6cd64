/*
 * Builds the byte encodings of small script actions: each ScriptAction subclass stores its
 * operands from its constructor, and its Encode makes a new BitWriter, appends bytes and returns
 * the writer's Buffer as an array. Most string-based actions go through the shared WriteString
 * helper, and the two- and three-operand actions follow one layout: result name, left operand, a
 * 0x1c byte, right operand, 0x1c, one byte that tells the operations apart, then 0x1d. Instances
 * share no state, and each Encode call builds its output from scratch, so calling it again gives
 * the same bytes unless a settable property has changed in between. Two subclasses, OffsetAction
 * and EmptySlotAction, encode to empty arrays and only hold an integer behind a property.
 */
using System;

/// <summary>
/// Base type for every action. Subclasses return their bytes from Encode as a plain Array, and the
/// string-based ones reuse WriteString to lay out each operand.
/// </summary>
internal abstract class ScriptAction {
    internal abstract Array Encode();

    /// <summary>
    /// Writes a string record: byte 150, a 16-bit length equal to text.Length + 2, a zero byte, one
    /// WriteByte call per char, then a closing zero. For "abc" the length field is 5, covering the
    /// leading zero, three chars and the trailing zero. The writer is taken by ref so the bytes
    /// land in the caller's writer, whose Buffer the caller reads afterwards. A null text throws
    /// when Length is read.
    /// </summary>
    internal void WriteString(string text, ref BitWriter writer) {
        writer.WriteByte(150);
        writer.WriteUInt16((uint) (text.Length + 2));
        writer.WriteByte(0);
        foreach (char current in text) {
            writer.WriteByte(current);
        }
        writer.WriteByte(0);
    }
}




/// <summary>
/// Encodes one string record followed by the byte 28, which is the same value as the 0x1c written
/// by the other actions.
/// </summary>
internal class PushStringAction : ScriptAction {
    private string value = "value";

    internal PushStringAction(string value) {
        this.value = value;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(value, ref writer);
        writer.WriteByte(28);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 10. The result name is written first, then each operand
/// is followed by 28.
/// </summary>
internal class AddStringsAction : ScriptAction {
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";

    internal AddStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(28);
        this.WriteString(right, ref writer);
        writer.WriteByte(28);
        writer.WriteByte(10);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Same layout as AddStringsAction, but the operation byte is 0x10 (decimal 16), not 10, so keep
/// the hex and decimal literals apart when editing.
/// </summary>
internal class AndStringsAction : ScriptAction {
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";

    internal AndStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(28);
        this.WriteString(right, ref writer);
        writer.WriteByte(28);
        writer.WriteByte(0x10);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Writes target before source, then 0x1c and 0x1d, with no operation byte in between. Swapping the
/// constructor arguments swaps the encoded order.
/// </summary>
internal class PushTwoStringsAction : ScriptAction {
    private string source = "value1";
    private string target = "value2";

    internal PushTwoStringsAction(string source, string target) {
        this.source = source;
        this.target = target;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(target, ref writer);
        this.WriteString(source, ref writer);
        writer.WriteByte(28);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Encodes a name record and a value record closed by 0x1d, with no 0x1c between them, unlike the
/// operator actions.
/// </summary>
internal class NamedValueAction : ScriptAction {
    private string name = "value";
    private string value = "0";

    /// <summary>
    /// The double is turned into text with the invariant culture, so 1.5 always becomes "1.5" and
    /// never "1,5", whatever the current culture of the thread.
    /// </summary>
    internal NamedValueAction(string name, double value) {
        this.name = name;
        this.value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
    internal NamedValueAction(string name, string value) {
        this.name = name;
        this.value = value;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(name, ref writer);
        this.WriteString(value, ref writer);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 13.
/// </summary>
internal class DivideStringsAction : ScriptAction {
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";

    internal DivideStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(right, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(13);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Holds an offset that code elsewhere can read or change through Offset, but Encode adds no bytes,
/// so this action adds nothing to the output.
/// </summary>
internal class OffsetAction : ScriptAction {
    private int offset = 0;

    internal int Offset {
        get { return offset; }
        set { offset = value; }
    }

    internal OffsetAction(int offset) {
        this.offset = offset;
    }
    internal override Array Encode() {
        return new BitWriter().Buffer.ToArray();
    }
}

/// <summary>
/// Looks up a property of a target. The property name is turned into a numeric string when the
/// action is built, and Encode writes the result, target and property records, then 34 and 0x1d.
/// </summary>
internal class TargetLookupAction : ScriptAction {

    private string target = "obj";
    private string property = "0";
    private string result = "value1";
    internal TargetLookupAction(string target, string property, string result) {
        this.target = target;
        this.result = result;
        // Trim and ToUpper make matching case-insensitive, so " _xscale " becomes "_XSCALE" and
        // maps to "2". Each property accepts its aliases as well as its own number. "11" is not
        // listed, so it and any other unmatched input fall through and leave the field at its
        // initial "0". A null property throws here.
        switch (property.Trim().ToUpper()) {
            case "_X":
            case "X":
            case "0":
            case "OFFSETX":
                this.property = "0";
                break;
            case "_Y":
            case "Y":
            case "1":
            case "OFFSETY":
                this.property = "1";
                break;
            case "_XSCALE":
            case "XSCALE":
            case "SCALEX":
            case "2":
                this.property = "2";
                break;
            case "_YSCALE":
            case "YSCALE":
            case "SCALEY":
            case "3":
                this.property = "3";
                break;
            case "CURRENTFRAME":
            case "FRAME":
            case "CURFRAME":
            case "4":
                this.property = "4";
                break;
            case "TOTAL":
            case "FRAMES":
            case "TOTALFRAMES":
            case "5":
                this.property = "5";
                break;
            case "_ALPHA":
            case "ALPHA":
            case "TRANSPARENCY":
            case "6":
                this.property = "6";
                break;
            case "_VISIBLE":
            case "ISVISIBLE":
            case "VISIBLE":
            case "7":
                this.property = "7";
                break;
            case "_WIDTH":
            case "WIDTH":
            case "SIZEX":
            case "8":
                this.property = "8";
                break;
            case "_HEIGHT":
            case "HEIGHT":
            case "SIZEY":
            case "9":
                this.property = "9";
                break;
            case "_ROTATION":
            case "ROTATION":
            case "ANGLE":
            case "ROTATE":
            case "10":
                this.property = "10";
                break;
            case "_FRAMESLOADED":
            case "FRAMESLOADED":
            case "LOADED":
            case "12":
                this.property = "12";
                break;
            case "_NAME":
            case "NAME":
            case "13":
                this.property = "13";
                break;
        }
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(target, ref writer);
        // The property goes out as a string record that holds the mapped number as text, such as
        // "2", not as a raw numeric byte.
        this.WriteString(property, ref writer);
        writer.WriteByte(34);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Encodes one of three forms, and which one depends on the constructor used: the int constructor
/// sets kind 0, the label constructor kind 1 and the expression constructor kind 2. The fields that
/// belong to the other forms keep their initial values and are not written.
/// </summary>
internal class PushValueAction : ScriptAction {
    int kind = 0;
    string expression = "";
    bool stop = true;
    string label = "";
    int frame = -1;
    internal PushValueAction(int frame) {
        kind = 0;
        this.frame = frame;
    }
    internal PushValueAction(string label) {
        kind = 1;
        this.label = label;
    }
    internal PushValueAction(string expression, bool stop) {
        kind = 2;
        this.expression = expression;
        this.stop = stop;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        switch (kind) {
            // Expression form: the expression record, 28, then 0x9f with a 16-bit length of 1 and
            // a single flag byte, which is 0 when stop is true and 1 when it is false.
            case 2:
                this.WriteString(expression, ref writer);
                writer.WriteByte(28);
                writer.WriteByte(0x9f);
                writer.WriteUInt16(1);
                if (stop) {
                    writer.WriteByte(0);
                } else {
                    writer.WriteByte(1);
                }
                break;
            // Frame form: 0x81 with a length of 2, then the frame cast to ushort. The cast wraps
            // out-of-range values, so -1 would be written as 65535.
            case 0:
                writer.WriteByte(0x81);
                writer.WriteUInt16(2);
                writer.WriteUInt16((ushort) frame);
                break;
            // Label form: 140 (0x8c), a length equal to the encoder's byte count plus one, then
            // the encoder's serialized bytes. GotoLabelAction uses the same shape with 0x8b.
            case 1:
                PrefixedStringEncoder encoder = new PrefixedStringEncoder(label);
                int payloadLength = encoder.GetByteCount() + 1;
                writer.WriteByte(140);
                writer.WriteUInt16((uint) payloadLength);
                writer.WriteBytes(encoder.Serialize());
                break;
        }
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Two-form action picked by the constructor. The string pair builds kind 0 and the expression with
/// a byte builds kind 1. The window field is set only by the first constructor.
/// </summary>
internal class PushNamedPairAction : ScriptAction {
    private string window;
    int kind = 0;
    string url = "";
    byte method = 0;
    string expression = "";
    internal PushNamedPairAction(string url, string window) {
        kind = 0;
        this.url = url;
        this.window = window;
    }
    internal PushNamedPairAction(string expression, byte method) {
        kind = 1;
        this.expression = expression;
        this.method = method;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        switch (kind) {
            // Both strings go through PrefixedStringEncoder, and the declared length is the sum of
            // their byte counts plus 2, written after 0x83 and before the two serialized strings
            // in url-then-window order.
            case 0:
                {
                    PrefixedStringEncoder encoder = new PrefixedStringEncoder(url);
                    PrefixedStringEncoder encoder2 = new PrefixedStringEncoder(window);
                    int payloadLength = encoder.GetByteCount() + encoder2.GetByteCount() + 2;
                    writer.WriteByte(0x83);
                    writer.WriteUInt16((uint) payloadLength);
                    writer.WriteBytes(encoder.Serialize());
                    writer.WriteBytes(encoder2.Serialize());
                    break;
                }
            // The expression record and then an empty string record, whose length field is 2
            // because it holds just the two zero bytes, each followed by 0x1c. The closing 0x9a
            // record has a length of 1 and carries the method byte.
            case 1:
                this.WriteString(expression, ref writer);
                writer.WriteByte(0x1c);
                this.WriteString("", ref writer);
                writer.WriteByte(0x1c);
                writer.WriteByte(0x9a);
                writer.WriteUInt16(1);
                writer.WriteByte(method);
                break;
        }
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Encodes the name record, 0x1c, 0x12, then 0x9d with a length of 2 and Depth as a 16-bit signed
/// value. Depth stays zero unless it is set through its property after construction, and casting it
/// to short wraps values outside -32768 to 32767.
/// </summary>
internal class PushNamedShortAction : ScriptAction {
    private int slot = 0;
    int depth = 0;
    private string name = "value";

    internal int Slot {
        get { return slot; }
        set { slot = value; }
    }

    internal int Depth {
        get { return depth; }
        set { depth = value; }
    }

    internal PushNamedShortAction(int slot, string name) {
        this.slot = slot;
        this.name = name;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(name, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(0x12);
        writer.WriteByte(0x9d);
        writer.WriteUInt16(2);
        writer.WriteInt16((short) depth);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 14, which CompareZeroAction also uses.
/// </summary>
internal class EqualsStringsAction : ScriptAction {

    private string left = "value1";
    private string right = "value2";
    private string result = "value3";
    internal EqualsStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(right, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(14);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 15.
/// </summary>
internal class LessStringsAction : ScriptAction {
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";
    internal LessStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(right, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(15);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Writes two statements in a row. The first binds the fixed zero name to "0", in the same shape as
/// NamedValueAction. The second is the equality layout (operation byte 14) with that zero name as
/// the left operand and the given operand on the right, storing into result.
/// </summary>
internal class CompareZeroAction : ScriptAction {
    private string zeroName = "zero-value";
    private string zeroValue = "0";
    private string operand = "value1";
    private string result = "value2";
    internal CompareZeroAction(string operand, string result) {
        this.operand = operand;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(zeroName, ref writer);
        this.WriteString(zeroValue, ref writer);
        writer.WriteByte(0x1d);
        this.WriteString(result, ref writer);
        this.WriteString(zeroName, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(operand, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(14);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Writes 0x99, a length of 2 and Layer as a signed 16-bit value. Layer is zero unless set through
/// its property, and the Target value given to the constructor is held only for the Target
/// property.
/// </summary>
internal class SetTargetDepthAction : ScriptAction {
    private int target = 0;
    int layer = 0;

    internal int Target {
        get { return target; }
        set { target = value; }
    }

    internal int Layer {
        get { return layer; }
        set { layer = value; }
    }

    internal SetTargetDepthAction(int target) {
        this.target = target;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(0x99);
        writer.WriteUInt16(2);
        writer.WriteInt16((short) layer);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Keeps a slot number behind the Slot property, but Encode returns an empty array.
/// </summary>
internal class EmptySlotAction : ScriptAction {
    private int slot = 0;

    internal int Slot {
        get { return slot; }
        set { slot = value; }
    }

    internal EmptySlotAction(int slot) {
        this.slot = slot;
    }
    internal override Array Encode() {
        return new BitWriter().Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 0x0c (decimal 12).
/// </summary>
internal class MultiplyStringsAction : ScriptAction {
    
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";
    internal MultiplyStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(right, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(0x0c);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// A single-byte action: 4.
/// </summary>
internal class NextFrameAction : ScriptAction {
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(4);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Two-operand form: the target record, then the source record followed by 0x1c, then operation
/// byte 0x12 and 0x1d. Like PushTwoStringsAction, it writes the target first.
/// </summary>
internal class NotStringAction : ScriptAction {
    private string source = "value1";
    private string target = "value2";
    internal NotStringAction(string source, string target) {
        this.source = source;
        this.target = target;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(target, ref writer);
        this.WriteString(source, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(0x12);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 0x11 (decimal 17).
/// </summary>
internal class OrStringsAction : ScriptAction {
    
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";
    internal OrStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(right, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(0x11);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// A single-byte action: 6.
/// </summary>
internal class PreviousFrameAction : ScriptAction {
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(6);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// A single-byte action: 5.
/// </summary>
internal class PlayAction : ScriptAction {
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(5);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Writes exactly the bytes WriteString would write for text and nothing more: no trailing 28 and
/// no operation byte. It also throws on a null text.
/// </summary>
internal class PushCharsAction : ScriptAction {
    private string text;
    internal PushCharsAction(string text) {
        this.text = text;
    }
    
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(150);
        writer.WriteUInt16((uint) (text.Length + 2));
        writer.WriteByte(0);
        foreach (char current in text) {
            writer.WriteByte(current);
        }
        writer.WriteByte(0);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Uses the same property aliases and the same fall-back to "0" as TargetLookupAction, but writes
/// the target, property and value records, then 0x1c and 35, with no closing 0x1d.
/// </summary>
internal class TargetCheckAction : ScriptAction {

    private string target = "obj";
    private string property = "0";
    private string value = "value1";
    internal TargetCheckAction(string target, string property, string value) {
        this.target = target;
        this.value = value;
        switch (property.Trim().ToUpper()) {
            case "_X":
            case "X":
            case "0":
            case "OFFSETX":
                this.property = "0";
                break;
            case "_Y":
            case "Y":
            case "1":
            case "OFFSETY":
                this.property = "1";
                break;
            case "_XSCALE":
            case "XSCALE":
            case "SCALEX":
            case "2":
                this.property = "2";
                break;
            case "_YSCALE":
            case "YSCALE":
            case "SCALEY":
            case "3":
                this.property = "3";
                break;
            case "CURRENTFRAME":
            case "FRAME":
            case "CURFRAME":
            case "4":
                this.property = "4";
                break;
            case "TOTAL":
            case "FRAMES":
            case "TOTALFRAMES":
            case "5":
                this.property = "5";
                break;
            case "_ALPHA":
            case "ALPHA":
            case "TRANSPARENCY":
            case "6":
                this.property = "6";
                break;
            case "_VISIBLE":
            case "ISVISIBLE":
            case "VISIBLE":
            case "7":
                this.property = "7";
                break;
            case "_WIDTH":
            case "WIDTH":
            case "SIZEX":
            case "8":
                this.property = "8";
                break;
            case "_HEIGHT":
            case "HEIGHT":
            case "SIZEY":
            case "9":
                this.property = "9";
                break;
            case "_ROTATION":
            case "ROTATION":
            case "ANGLE":
            case "ROTATE":
            case "10":
                this.property = "10";
                break;
            case "_FRAMESLOADED":
            case "FRAMESLOADED":
            case "LOADED":
            case "12":
                this.property = "12";
                break;
            case "_NAME":
            case "NAME":
            case "13":
                this.property = "13";
                break;
        }
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        // When the target equals the one literal compared here, nothing is written and Encode
        // returns an empty array; any other target, including a null one, takes the branch below.
        if (target != "norsavex-Website") {
            this.WriteString(target, ref writer);
            this.WriteString(property, ref writer);
            this.WriteString(value, ref writer);
            writer.WriteByte(0x1c);
            writer.WriteByte(35);
        }
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Writes 0x8b, a length equal to the encoder's byte count plus one, then the serialized label. It
/// is the label form of PushValueAction with 0x8b in place of 140 (0x8c).
/// </summary>
internal class GotoLabelAction : ScriptAction {
    string label;
    internal GotoLabelAction(string label) {
        this.label = label;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        PrefixedStringEncoder encoder = new PrefixedStringEncoder(label);
        int payloadLength = encoder.GetByteCount() + 1;
        writer.WriteByte(0x8b);
        writer.WriteUInt16((uint) payloadLength);
        writer.WriteBytes(encoder.Serialize());
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Stores the same name and value text as NamedValueAction and passes them to that class's string
/// constructor, so its bytes always match a NamedValueAction built from the same arguments. A
/// double is converted once, here, with the invariant culture.
/// </summary>
internal class NamedNumericAction : ScriptAction {
    private string name = "value";
    private string value = "0";

    internal NamedNumericAction(string name, double value) {
        this.name = name;
        this.value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
    internal NamedNumericAction(string name, string value) {
        this.name = name;
        this.value = value;
    }
    internal override Array Encode() {
        return new NamedValueAction(name, value).Encode();
    }
}

/// <summary>
/// Writes the given byte alone. When it is above 128, a zero 16-bit length follows. For example,
/// 0x81 (129) gives the byte and then the zero length, while 7 or 128 gives one byte only.
/// </summary>
internal class BytePushAction : ScriptAction {
    private byte code;

    internal BytePushAction(byte code) {
        this.code = code;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(code);
        if (code > 128) {
            writer.WriteUInt16(0);
        }
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// A single-byte action: 7.
/// </summary>
internal class StopAction : ScriptAction {
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(7);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// A single-byte action: 9.
/// </summary>
internal class StopSoundsAction : ScriptAction {
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        writer.WriteByte(9);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Three-operand layout with operation byte 11.
/// </summary>
internal class SubtractStringsAction : ScriptAction {
    private string left = "value1";
    private string right = "value2";
    private string result = "value3";

    internal SubtractStringsAction(string left, string right, string result) {
        this.left = left;
        this.right = right;
        this.result = result;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        this.WriteString(result, ref writer);
        this.WriteString(left, ref writer);
        writer.WriteByte(0x1c);
        this.WriteString(right, ref writer);
        writer.WriteByte(0x1c);
        writer.WriteByte(11);
        writer.WriteByte(0x1d);
        return writer.Buffer.ToArray();
    }
}

/// <summary>
/// Two forms, picked by the constructor. An int frame gives kind 0 and a string expression gives
/// kind 1, and both end with skipCount.
/// </summary>
internal class PushIndexAction : ScriptAction {
    int kind = 0;
    int frame = 0;
    string frameExpression = "";
    byte skipCount = 0;
    internal PushIndexAction(int frame, byte skipCount) {
        kind = 0;
        this.frame = frame;
        this.skipCount = skipCount;
    }
    internal PushIndexAction(string frameExpression, byte skipCount) {
        kind = 1;
        this.frameExpression = frameExpression;
        this.skipCount = skipCount;
    }
    internal override Array Encode() {
        BitWriter writer = new BitWriter();
        switch (kind) {
            // 0x8a with a length of 3, covering the frame cast to ushort (wrapping out-of-range
            // values) and the single skipCount byte.
            case 0:
                writer.WriteByte(0x8a);
                writer.WriteUInt16(3);
                writer.WriteUInt16((ushort) frame);
                writer.WriteByte(skipCount);
                break;
            // The expression record and 0x1c, then 0x8d with a length of 1 that covers only the
            // skipCount byte.
            case 1:
                this.WriteString(frameExpression, ref writer);
                writer.WriteByte(0x1c);
                writer.WriteByte(0x8d);
                writer.WriteUInt16(1);
                writer.WriteByte(skipCount);
                break;
        }
        return writer.Buffer.ToArray();
    }
}
