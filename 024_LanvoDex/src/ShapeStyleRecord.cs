/*
 * Holds a shape style as a brush record, an integer count, and four section blocks for outline,
 * shadow, highlight and border. It serializes them as a record. ReadRecord builds fresh objects
 * and reads them in the fixed order brush, count, outline, shadow, highlight, border. WriteRecord
 * uses the same order, and both must stay in step for written data to read back.
 */
using System.IO;
internal class ShapeStyleRecord : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal BrushRecord GetBrush()
    {
        return this.brush;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBrush(BrushRecord value)
    {
        this.brush = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCount()
    {
        return this.count;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCount(int value)
    {
        this.count = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SectionBlock GetOutline()
    {
        return this.outline;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOutline(SectionBlock value)
    {
        this.outline = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SectionBlock GetShadow()
    {
        return this.shadow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetShadow(SectionBlock value)
    {
        this.shadow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SectionBlock GetHighlight()
    {
        return this.highlight;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetHighlight(SectionBlock value)
    {
        this.highlight = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal SectionBlock GetBorder()
    {
        return this.border;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBorder(SectionBlock value)
    {
        this.border = value;
    }

    protected override void ReadRecord(System.IO.BinaryReader reader)
    {
        // Each read replaces any objects that were set before, instead of reading into them.
        this.SetBrush(new BrushRecord());
        this.GetBrush().Read(reader);
        // The count sits between the brush and the outline blocks and goes through the same
        // BinaryHelper used on write.
        this.SetCount(BinaryHelper.ReadInt(reader));
        this.SetOutline(new SectionBlock());
        this.GetOutline().Read(reader);
        this.SetShadow(new SectionBlock());
        this.GetShadow().Read(reader);
        this.SetHighlight(new SectionBlock());
        this.GetHighlight().Read(reader);
        this.SetBorder(new SectionBlock());
        this.GetBorder().Read(reader);
    }

    protected override void WriteRecord(System.IO.BinaryWriter writer)
    {
        // On a record that was never read or filled through the setters, these getters return
        // null, and writing throws NullReferenceException.
        this.GetBrush().Write(writer);
        BinaryHelper.WriteInt(writer, this.GetCount());
        this.GetOutline().Write(writer);
        this.GetShadow().Write(writer);
        this.GetHighlight().Write(writer);
        this.GetBorder().Write(writer);
    }

    private BrushRecord brush;

    /// <summary>
    /// Stored and written back exactly as read. This record gives it no other meaning.
    /// </summary>
    private int count;

    private SectionBlock outline;

    private SectionBlock shadow;

    private SectionBlock highlight;

    private SectionBlock border;
}
