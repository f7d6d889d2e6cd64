/*
 * Holds one fill setting whose detail object in `part` depends on the current ColorKind: an
 * AlignmentRecord for Solid, a FillStyle for Gradient, a DocumentProtection for Texture, a
 * BorderRecord for Pattern, and null for Automatic or None. SetKind swaps the detail object, and
 * the typed accessors create it on demand or return null when the kind does not match. Most
 * setters then call Reset, which calls mum() on the parent when the parent is an Animator.
 * ApplyDescriptor turns a ByteSignatures descriptor into a kind plus detail settings, mapping
 * angle and focus values to a ColorMode2 style and a variant number. CreateDescriptor and
 * SerializeRecords parse a list of byte chunks, made of a header of 6-byte property entries and
 * data that may span chunks, into the PropertyTable behind a new descriptor.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class CellFormat9 {
    /// <summary>
    /// Detail object for the current kind; its runtime type is what the typed accessors test, and
    /// it may be null.
    /// </summary>
    private object part;
    internal Workbook3 workbook;
    private object parent;
    /// <summary>
    /// Changed only through SetKind in this class; every getter branches on it.
    /// </summary>
    private ColorKind kind;
    /// <summary>
    /// Set to true only in ApplyDescriptor's Default branch, when the fill becomes Automatic;
    /// nothing here sets it back to false.
    /// </summary>
    internal bool isCleared;

    public ColorKind Kind() {
        return this.kind;
    }

    /// <summary>
    /// The kind is stored before the switch, so an unknown value keeps the old part and skips
    /// Reset. A part already of the right type is kept, so selecting the same kind again keeps its
    /// settings. Automatic and None drop the part and return without calling Reset.
    /// </summary>
    public void SetKind(ColorKind value) {
        this.kind = value;
        switch (value) {
        case ColorKind.Automatic:
        case ColorKind.None:
            this.part = null;
            return;
        case ColorKind.Solid:
            if (!(this.part is AlignmentRecord)) {
                this.part = new AlignmentRecord(this.parent, this.workbook);
            }
            break;
        case ColorKind.Gradient:
            if (!(this.part is FillStyle)) {
                this.part = new FillStyle(this.parent, this.workbook);
            }
            break;
        case ColorKind.Texture:
            if (!(this.part is DocumentProtection)) {
                this.part = new DocumentProtection(this.parent, this.workbook);
            }
            break;
        case ColorKind.Pattern:
            if (!(this.part is BorderRecord)) {
                this.part = new BorderRecord(this.parent, this.workbook);
            }
            break;
        default:
            return;
        }
        this.Reset();
    }

    /// <summary>
    /// Returns null when the parent is not an Animator.
    /// </summary>
    internal Animator GetParentContainer() {
        return this.parent as Animator;
    }

    internal object Source() {
        return this.parent;
    }

    internal CellFormat9(object parent, Workbook3 workbook) {
        this.parent = parent;
        this.workbook = workbook;
    }

    /// <summary>
    /// Parent and workbook are assigned before ApplyDescriptor because the detail objects it
    /// creates are built from them.
    /// </summary>
    internal CellFormat9(ByteSignatures descriptor, object parent, Workbook3 workbook, bool force) {
        this.parent = parent;
        this.workbook = workbook;
        this.ApplyDescriptor(descriptor, force);
    }

    /// <summary>
    /// Solid, Automatic and None all report AccessMode.None.
    /// </summary>
    public AccessMode Mode() {
        switch (this.Kind()) {
        case ColorKind.Gradient:
            return AccessMode.Gradient;
        case ColorKind.Texture:
            return AccessMode.Texture;
        case ColorKind.Pattern:
            return AccessMode.Pattern;
        default:
            return AccessMode.None;
        }
    }

    /// <summary>
    /// AccessMode values other than the four listed leave the kind unchanged, and no mode selects
    /// Solid.
    /// </summary>
    public void SetMode(AccessMode value) {
        switch (value) {
        case AccessMode.Pattern:
            this.SetKind(ColorKind.Pattern);
            return;
        case AccessMode.Gradient:
            this.SetKind(ColorKind.Gradient);
            return;
        case AccessMode.Texture:
            this.SetKind(ColorKind.Texture);
            return;
        case AccessMode.None:
            this.SetKind(ColorKind.None);
            return;
        }
    }

    internal object GetValue() {
        return this.part;
    }

    /// <summary>
    /// Same pattern as the other three part accessors: null unless the kind matches, and the detail
    /// object is created if the stored part has another type.
    /// </summary>
    public FillStyle NumberPart() {
        if (this.Kind() != ColorKind.Gradient) {
            return null;
        }
        if (!(this.part is FillStyle)) {
            this.part = new FillStyle(this.parent, this.workbook);
        }
        return (FillStyle)this.part;
    }

    public DocumentProtection FontPart() {
        if (this.Kind() != ColorKind.Texture) {
            return null;
        }
        if (!(this.part is DocumentProtection)) {
            this.part = new DocumentProtection(this.parent, this.workbook);
        }
        return (DocumentProtection)this.part;
    }

    public AlignmentRecord AlignmentPart() {
        if (this.Kind() != ColorKind.Solid) {
            return null;
        }
        if (!(this.part is AlignmentRecord)) {
            this.part = new AlignmentRecord(this.parent, this.workbook);
        }
        return (AlignmentRecord)this.part;
    }

    public BorderRecord BorderPart() {
        if (this.Kind() != ColorKind.Pattern) {
            return null;
        }
        if (!(this.part is BorderRecord)) {
            this.part = new BorderRecord(this.parent, this.workbook);
        }
        return (BorderRecord)this.part;
    }

    internal void Reset() {
        Animator animator = this.parent as Animator;
        if (animator != null) {
            animator.mum();
        }
    }

    /// <summary>
    /// Like the other gradient readers below, this throws RecordException with InvalidOperation
    /// unless the kind is Gradient.
    /// </summary>
    public FrameKind Name() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 19));
        }
        return this.NumberPart().Render();
    }

    public ColorMode2 Format() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 4));
        }
        return this.NumberPart().CurrentColorMode();
    }

    public Color FillColor() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 1));
        }
        // Preset frames have no start color to report, so they are refused as well.
        if (this.NumberPart().Render() == FrameKind.Preset) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 1));
        }
        return this.NumberPart().StartColor();
    }

    public Color FontColor() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
        }
        FrameKind frame = this.NumberPart().Render();
        // Both Preset and OneColor frames are refused here; other frame kinds return the end
        // color.
        if (frame == FrameKind.Preset || frame == FrameKind.OneColor) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 6));
        }
        return this.NumberPart().EndColor();
    }

    public double Scale() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 10));
        }
        // Only OneColor frames carry a ratio; every other gradient frame reports 0.
        if (this.NumberPart().Render() == FrameKind.OneColor) {
            return this.NumberPart().Ratio();
        }
        return 0d;
    }

    public int Index() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 2));
        }
        return this.NumberPart().Level();
    }

    public LayoutMode Symbol() {
        if (this.Kind() != ColorKind.Gradient) {
            throw new RecordException(ErrorCode.InvalidOperation, RecordTableEnumerator.b("", 8));
        }
        return this.NumberPart().Mode();
    }

    /// <summary>
    /// Reset runs before the kind change, and SetKind calls Reset again when it sets Gradient, so
    /// the parent is notified twice before ApplyOneColor writes the values.
    /// </summary>
    public void ApplyFill(Color color, double ratio, ColorMode2 style, int variant) {
        this.Reset();
        this.SetKind(ColorKind.Gradient);
        this.NumberPart().ApplyOneColor(color, ratio, style, variant);
    }

    public void ApplyBorderColors(Color startColor, Color endColor, ColorMode2 style, int variant) {
        this.Reset();
        this.SetKind(ColorKind.Gradient);
        this.NumberPart().ApplyTwoColors(startColor, endColor, style, variant);
    }

    /// <summary>
    /// A NotSet preset is ignored entirely: the kind and the parent stay untouched.
    /// </summary>
    public void ApplySymbol(LayoutMode preset, ColorMode2 style, int variant) {
        if (preset == LayoutMode.NotSet) {
            return;
        }
        this.Reset();
        this.SetKind(ColorKind.Gradient);
        this.NumberPart().Configure(preset, style, variant);
    }

    public CodePageKind Hyperlink() {
        if (this.Kind() != ColorKind.Texture) {
            return CodePageKind.NotSet;
        }
        return this.FontPart().GetKind();
    }

    /// <summary>
    /// NotSet is ignored. Otherwise the kind is forced to Texture first, so FontPart is not null,
    /// and Reset runs after the new value is stored.
    /// </summary>
    public void SetHyperlink(CodePageKind value) {
        if (value == CodePageKind.NotSet) {
            return;
        }
        this.SetKind(ColorKind.Texture);
        this.FontPart().SetKind(value);
        this.Reset();
    }

    public CommentText Comment() {
        if (this.Kind() != ColorKind.Pattern) {
            return CommentText.NotSet;
        }
        return this.BorderPart().yqz();
    }

    /// <summary>
    /// Mirrors SetHyperlink for the Pattern kind.
    /// </summary>
    public void SetComment(CommentText value) {
        if (value == CommentText.NotSet) {
            return;
        }
        this.SetKind(ColorKind.Pattern);
        this.BorderPart().yqz(value);
        this.Reset();
    }

    /// <summary>
    /// SetKind runs first so that this object's accessor returns a part of the same type as the
    /// other object's. Each detail type then copies through its own method. For Automatic, None or
    /// an unknown kind, the part ends up null.
    /// </summary>
    internal void CopyFrom(CellFormat9 other) {
        this.SetKind(other.kind);
        switch (this.kind) {
        case ColorKind.Solid:
            this.AlignmentPart().arjq(other.AlignmentPart());
            return;
        case ColorKind.Gradient:
            this.NumberPart().CopyFrom(other.NumberPart());
            return;
        case ColorKind.Texture:
            this.FontPart().CopyFrom(other.FontPart());
            return;
        case ColorKind.Pattern:
            this.BorderPart().yqz(other.BorderPart());
            return;
        }
        this.part = null;
    }

    /// <summary>
    /// Returns default(FormulaKind) when the kind is not Texture or no CellFormat4 is attached.
    /// </summary>
    public FormulaKind Picture() {
        if (this.Kind() == ColorKind.Texture && this.FontPart().GetPasswordEncryptor() != null) {
            return this.FontPart().GetPasswordEncryptor().Fill;
        }
        return default(FormulaKind);
    }

    /// <summary>
    /// Ignored unless the kind is already Texture. A CellFormat4 is attached on first use, and no
    /// Reset follows.
    /// </summary>
    public void SetPicture(FormulaKind value) {
        if (this.Kind() != ColorKind.Texture) {
            return;
        }
        if (this.FontPart().GetPasswordEncryptor() == null) {
            this.FontPart().SetPasswordEncryptor(new CellFormat4());
        }
        this.FontPart().GetPasswordEncryptor().Fill = value;
    }

    /// <summary>
    /// 100 is reported when no CellFormat4 exists or the kind is not Texture.
    /// </summary>
    public double Opacity() {
        if (this.Kind() == ColorKind.Texture && this.FontPart().GetPasswordEncryptor() != null) {
            return this.FontPart().GetPasswordEncryptor().Scale;
        }
        return 100d;
    }

    public void SetOpacity(double value) {
        if (this.Kind() != ColorKind.Texture) {
            return;
        }
        if (this.FontPart().GetPasswordEncryptor() == null) {
            this.FontPart().SetPasswordEncryptor(new CellFormat4());
        }
        this.FontPart().GetPasswordEncryptor().Scale = value;
    }

    /// <summary>
    /// Null for every kind but Texture.
    /// </summary>
    public byte[] Payload() {
        if (this.Kind() == ColorKind.Texture) {
            return this.FontPart().GetSecretBytes();
        }
        return null;
    }

    /// <summary>
    /// Unlike SetPicture, this always switches the kind to Texture before storing the bytes.
    /// </summary>
    public void SetPayload(byte[] value) {
        this.SetKind(ColorKind.Texture);
        this.FontPart().SetBytes(value);
        this.Reset();
    }

    /// <summary>
    /// Does nothing for a null descriptor, or when descriptor.hjb.IsExcelFormat() is true and force
    /// is false. The Solid, Pattern, Texture, Picture and Default cases finish inside the switch;
    /// the shade cases only pick a style and then fall through to the gradient code after it.
    /// </summary>
    internal void ApplyDescriptor(ByteSignatures descriptor, bool force) {
        if (descriptor == null) {
            return;
        }
        if (descriptor.hjb.IsExcelFormat() && !force) {
            return;
        }
        ColorMode2 style = ColorMode2.Unknown;
        // The angle is truncated to an int and must match one of the listed values exactly. For
        // example, 30 falls to the default case and the method returns without changing anything.
        int angle = (int)descriptor.hjp();
        PrintScaleKind fillType = descriptor.hjd();
        switch (fillType) {
        case PrintScaleKind.Solid:
            if (!descriptor.hmo()) {
                this.SetKind(ColorKind.None);
                return;
            }
            this.SetKind(ColorKind.Solid);
            this.AlignmentPart().arjp(descriptor.hjf());
            this.AlignmentPart().arjq(descriptor.hjk());
            this.AlignmentPart().arjq(descriptor.hjh());
            return;
        case PrintScaleKind.Pattern:
            this.SetComment(descriptor.hkf());
            this.BorderPart().yqz(descriptor.hjf());
            this.BorderPart().yrb(descriptor.hjk());
            return;
        case PrintScaleKind.Texture:
            descriptor.hmc();
            this.SetKind(ColorKind.Texture);
            this.FontPart().SetEncryptionData(descriptor.hkb());
            this.FontPart().SetTransparency(descriptor.hjh());
            this.FontPart().SetCertificateEncryptor(new PageSetup7());
            return;
        case PrintScaleKind.Picture:
            this.SetKind(ColorKind.Texture);
            this.FontPart().SetEncryptionData(descriptor.hkb());
            this.FontPart().SetTransparency(descriptor.hjh());
            return;
        case PrintScaleKind.Shade:
        case PrintScaleKind.ShadeScale:
            // Opposite directions share a style: for example, both 135 and -45 give DiagonalDown,
            // and -90, 90 and 270 all give Vertical.
            switch (angle) {
            case -45:
            case 135:
                style = ColorMode2.DiagonalDown;
                break;
            case 0:
            case 180:
                style = ColorMode2.Horizontal;
                break;
            case -90:
            case 90:
            case 270:
                style = ColorMode2.Vertical;
                break;
            case -135:
            case 45:
                style = ColorMode2.DiagonalUp;
                break;
            default:
                return;
            }
            break;
        case PrintScaleKind.ShadeCenter:
            style = ColorMode2.FromCorner;
            break;
        case PrintScaleKind.ShadeShape:
            style = ColorMode2.FromCenter;
            break;
        case PrintScaleKind.Default:
            // Here hmo() false gives None, and hjq() false gives Automatic and marks the format as
            // cleared. Otherwise the same Solid setup as the Solid case is used.
            if (!descriptor.hmo()) {
                this.SetKind(ColorKind.None);
                return;
            }
            if (!descriptor.hjq()) {
                this.SetKind(ColorKind.Automatic);
                this.isCleared = true;
                return;
            }
            this.SetKind(ColorKind.Solid);
            this.AlignmentPart().arjp(descriptor.hjf());
            this.AlignmentPart().arjq(descriptor.hjk());
            this.AlignmentPart().arjq(descriptor.hjh());
            return;
        default:
            return;
        }

        // Gradient code for the shade cases. The kind is set before the variant is worked out, so
        // NumberPart is available in every path below.
        this.SetKind(ColorKind.Gradient);
        // A focus of 1 gives variant 1, with extra rules for FromCorner, and 0 gives 2. The values
        // 0.5 and -0.5 depend on the style and the sign of the angle. Any other focus leaves the
        // variant at 0.
        float focus = descriptor.hjs();
        int variant = 0;
        if (focus == 1f) {
            variant = 1;
            if (style == ColorMode2.FromCorner) {
                // When all four corner values are 0.5, FromCorner becomes FromCenter. Otherwise
                // hjt() and hju() pick the corner: for example, hjt 0.3 with hju 0 gives 2, and
                // hjt 0 with hju 0.7 gives 3.
                if (descriptor.hjt() == 0.5 && descriptor.hju() == 0.5 && descriptor.hjw() == 0.5 && descriptor.hjy() == 0.5) {
                    style = ColorMode2.FromCenter;
                    if (descriptor.hmk() && descriptor.hmf() == LayoutMode.NotSet) {
                        variant = 2;
                    }
                } else if (descriptor.hjt() == 0d) {
                    variant = descriptor.hju() != 0d ? 3 : 1;
                } else {
                    variant = descriptor.hju() != 0d ? 4 : 2;
                }
            }
        } else if (focus == 0f) {
            variant = 2;
        } else if (focus == 0.5f) {
            // For example, Vertical at angle -90 with focus 0.5 gives 4, unless hmk() is true and
            // hmf() is NotSet, which gives 3. Horizontal and the centered styles always give 3.
            if (style == ColorMode2.Vertical || style == ColorMode2.DiagonalDown || style == ColorMode2.DiagonalUp) {
                if (angle >= 0) {
                    variant = 3;
                } else {
                    variant = 4;
                    if (descriptor.hmk() && descriptor.hmf() == LayoutMode.NotSet) {
                        variant = 3;
                    }
                }
            } else {
                variant = 3;
            }
        } else if (focus == -0.5f) {
            // Mirror of the 0.5 case with variants 3 and 4 swapped.
            if (style == ColorMode2.Vertical || style == ColorMode2.DiagonalDown || style == ColorMode2.DiagonalUp) {
                if (angle >= 0) {
                    variant = 4;
                } else {
                    variant = 3;
                    if (descriptor.hmk() && descriptor.hmf() == LayoutMode.NotSet) {
                        variant = 4;
                    }
                }
            } else {
                variant = 4;
            }
        }

        Color color = descriptor.hjf();
        // A one-color fill is chosen for Standard records, or for Extended records whose hjl() has
        // all bits of 0x100000F0 set.
        if (descriptor.hmm() == RecordType.Standard
            || (descriptor.hmm() == RecordType.Extended && (descriptor.hjl() & 0x100000F0) == 0x100000F0)) {
            int flags = descriptor.hjl();
            double ratio;
            // Bits 16 to 23 of the flags, divided by 512, give a ratio from 0 to about 0.498; when
            // bit 0x100 is clear, the ratio is 1 minus that. For example, 0x800000 gives 128/512 =
            // 0.25 with the bit set, or 0.75 with it clear.
            if ((flags & 0x100) == 0) {
                ratio = 1d - ((flags & 0xFF0000) >> 16) / 512d;
            } else {
                ratio = ((flags & 0xFF0000) >> 16) / 512d;
            }
            this.ApplyFill(color, ratio, style, variant);
            return;
        }
        // With hmk() true, a NotSet preset loads the gradient from the raw bytes of hmj(); any
        // other preset goes through ApplySymbol.
        if (descriptor.hmk()) {
            LayoutMode preset = descriptor.hmf();
            if (preset == LayoutMode.NotSet) {
                this.NumberPart().LoadFromBytes(descriptor.hmj(), style, variant);
                return;
            }
            this.ApplySymbol(preset, style, variant);
            return;
        }
        // Remaining case: a two-color gradient using hjf() and hjk().
        this.ApplyBorderColors(color, descriptor.hjk(), style, variant);
    }

    /// <summary>
    /// A null or empty list yields null. The PropertyTable is filled after the descriptor has been
    /// built around it.
    /// </summary>
    internal ByteSignatures CreateDescriptor(ArrayList records) {
        if (records == null || records.Count == 0) {
            return null;
        }
        PropertyTable table = new PropertyTable(this);
        ByteSignatures descriptor = new ByteSignatures(null, table, this.workbook);
        SerializeRecords(records, table);
        return descriptor;
    }

    /// <summary>
    /// records[0] holds an 8-byte header followed by 6-byte entries, each a 2-byte id and a 4-byte
    /// value. Binary data for flagged entries starts right after the last entry and may continue
    /// into later chunks. Parsing stops quietly on a short header.
    /// </summary>
    internal static void SerializeRecords(ArrayList records, PropertyTable table) {
        byte[] header = (byte[])records[0];
        if (header == null || header.Length < 8) {
            return;
        }
        int offset = 0;
        // The top 12 bits of the first Int16 give the entry count; for example, 0x0033 gives 3. A
        // negative result means the loop never runs.
        int count = BitConverter.ToInt16(header, offset) >> 4;
        offset += 8;
        // The count is capped by what the header chunk can hold: a 26-byte chunk allows (26-8)/6 =
        // 3 entries.
        int maxCount = (header.Length - offset) / 6;
        if (count > maxCount) {
            count = maxCount;
        }
        int dataOffset = offset + count * 6;
        int recordIndex = 0;
        for (int index = 0; index < count; index++) {
            ushort id = BitConverter.ToUInt16(header, offset);
            int value = BitConverter.ToInt32(header, offset + 2);
            // With the id's high bit clear, the value itself is stored as an integer. With it set,
            // the value is a byte length: zero stores nothing, and a negative length or one beyond
            // the remaining bytes stops parsing, keeping the entries already stored.
            if ((id & 0x8000) == 0) {
                table.axoa(id, DefaultKey.Integer, (object)value);
            } else if (value != 0) {
                if (value < 0 || value > RemainingBytes(records, dataOffset, recordIndex)) {
                    break;
                }
                byte[] data = new byte[value];
                // The returned pair moves the data cursor, possibly into a later chunk, so the
                // next binary entry continues where this one ended.
                int[] position = CopyChunk(data, dataOffset, records, recordIndex);
                dataOffset = position[0];
                recordIndex = position[1];
                table.axoa(id, DefaultKey.Binary, (object)data);
            }
            offset += 6;
        }
    }

    /// <summary>
    /// Counts the bytes from the given offset in chunk `index` to the end of the list, counting
    /// null chunks as 0. An offset past the first chunk returns 0, and a long is used so large
    /// totals cannot overflow.
    /// </summary>
    private static long RemainingBytes(ArrayList records, int offset, int index) {
        long total = 0;
        for (int i = index; i < records.Count; i++) {
            byte[] chunk = (byte[])records[i];
            int length = chunk == null ? 0 : chunk.Length;
            if (i == index) {
                if (offset > length) {
                    return 0;
                }
                length -= offset;
            }
            total += length;
        }
        return total;
    }

    /// <summary>
    /// Fills the whole target, starting at `offset` in chunk `index` and continuing at offset 0 in
    /// later chunks. It returns the chunk offset and index just after the last byte read. For
    /// example, with a 10-byte target and a 6-byte chunk at offset 2, it copies 4 bytes, then 6
    /// from the next chunk, and returns [6, index+1].
    /// </summary>
    internal static int[] CopyChunk(byte[] target, int offset, ArrayList records, int index) {
        int written = 0;
        while (index < records.Count) {
            byte[] chunk = (byte[])records[index];
            int length = chunk.Length - offset;
            // When the bytes still needed exactly match the rest of the chunk, the cursor stays on
            // that chunk at its end instead of advancing to the next one.
            if (target.Length - written <= length) {
                length = target.Length - written;
                Array.Copy(chunk, offset, target, written, length);
                offset += length;
                break;
            }
            Array.Copy(chunk, offset, target, written, length);
            offset = 0;
            written += length;
            index++;
        }
        int[] position = new int[2];
        position[0] = offset;
        position[1] = index;
        return position;
    }
}
