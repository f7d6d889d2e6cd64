/*
 * Holds a cell border's width, type, colour, spacing and two flags, and converts them to and from
 * one 32-bit word: width in bits 0–7, type in 8–15, colour in 16–23, spacing in 24–28, shadowed in
 * bit 29 and floating in bit 30. Read and the int constructor both go through Unpack, Write
 * rebuilds the same layout, and ToDescriptor copies the fields into a BorderSpec.
 */
using System.IO;
using System.Runtime.CompilerServices;

internal partial class CellBorder : ClipBase
{
    [SpecialName]
    internal short Width()
    {
        return this.toz;
    }

    [SpecialName]
    internal void SetWidth(short value)
    {
        this.toz = value;
    }

    [SpecialName]
    internal short BorderType()
    {
        return this.tpa;
    }

    [SpecialName]
    internal void SetBorderType(short value)
    {
        this.tpa = value;
    }

    [SpecialName]
    internal ByteFlags Color()
    {
        return this.tpb;
    }

    [SpecialName]
    internal void SetColor(ByteFlags value)
    {
        this.tpb = value;
    }

    [SpecialName]
    internal byte Spacing()
    {
        return this.tpc;
    }

    [SpecialName]
    internal void SetSpacing(byte value)
    {
        this.tpc = value;
    }

    [SpecialName]
    internal bool IsShadowed()
    {
        return this.tpd;
    }

    [SpecialName]
    internal void SetShadowed(bool value)
    {
        this.tpd = value;
    }

    [SpecialName]
    internal bool IsFloating()
    {
        return this.tpe;
    }

    [SpecialName]
    internal void SetFloating(bool value)
    {
        this.tpe = value;
    }

    internal CellBorder()
    {
        this.tpb = new ByteFlags();
    }

    internal CellBorder(short width, short borderType, short color, byte spacing, bool shadowed, bool floating)
    {
        this.tpb = new ByteFlags();
        this.toz = width;
        this.tpa = borderType;
        // Only the low 8 bits of color survive the cast to byte.
        this.tpb.pcx((byte) color);
        this.tpc = spacing;
        this.tpd = shadowed;
        this.tpe = floating;
    }

    internal CellBorder(int value)
    {
        this.tpb = new ByteFlags();
        this.Unpack(value);
    }

    /// <summary>
    /// Example: 0x20050102 unpacks to width 2, type 1, colour 5, spacing 0, shadowed true and
    /// floating false.
    /// </summary>
    private void Unpack(int value)
    {
        this.SetWidth((short) (value & 0xff));
        this.SetBorderType((short) ((value >> 8) & 0xff));
        this.Color().pcx((byte) ((value >> 0x10) & 0xff));
        this.SetSpacing((byte) ((value >> 0x18) & 0x1f));
        this.SetShadowed(((value >> 0x1d) & 1) == 1);
        this.SetFloating(((value >> 30) & 1) == 1);
    }

    /// <summary>
    /// BorderType is cast straight to BorderSpec.BrcType; the floating flag goes through pdm while
    /// the other values use pdj overloads.
    /// </summary>
    internal BorderSpec ToDescriptor()
    {
        BorderSpec descriptor = new BorderSpec();
        descriptor.pdj(this.Width());
        descriptor.pdj((BorderSpec.BrcType) this.BorderType());
        descriptor.pdj(this.Spacing());
        descriptor.pdj(this.IsShadowed());
        descriptor.pdm(this.IsFloating());
        descriptor.pdj(this.Color().pcx());
        return descriptor;
    }

    protected override void Read(BinaryReader reader)
    {
        this.Unpack(reader.ReadInt32());
    }

    protected override void Write(BinaryWriter writer)
    {
        // Fields are OR-ed without masking, so width and type must fit in 8 bits and spacing in 5
        // to keep the layout that Unpack expects.
        int num = (((this.Width() | (this.BorderType() << 8)) | (this.Color().pcw() << 0x10)) | (this.Spacing() << 0x18)) | ((this.IsShadowed() ? 1 : 0) << 0x1d) | ((this.IsFloating() ? 1 : 0) << 30);
        writer.Write(num);
    }
}
