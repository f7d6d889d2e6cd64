// Written from its callers (WT78): HeaderFooterPart, the header/footer story reader of the .doc import (the SubdocumentReader
// rendering that CompoundDocumentFile.OpenSubdocument, DocumentChunkReader and SubdocumentWriters name; src/HeaderFooterPart.cs
// is the ChunkBase rendering of it and is out of the build).
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class HeaderFooterPart : SubdocumentReader
{
    public HeaderFooterPart(CompoundDocumentFile document) : base(document)
    {
        this.Subdocument = WordSubdocument.HeaderFooter;
    }

    protected override void Reset()
    {
        this.PieceDescriptors = new HeaderCursor(this.Context.GetPieceTable());
        if (!this.HasHeaderStories())
        {
            this.MarkNoStories();
            return;
        }
        base.Reset();
    }

    /// <summary>
    /// Moves to the stories of a section (numbered from 1), starting at its even header; SeekTo then walks the
    /// section's six stories in turn. A file without header stories (no PlcfHdd) reports the document end at once.
    /// </summary>
    internal void SetSectionIndex(int sectionIndex)
    {
        if (!this.HasHeaderStories())
        {
            this.MarkNoStories();
            return;
        }
        (this.Cursor as HeaderCursor).SetHeaderLevel(sectionIndex - 1);
        this.HeaderKind2 = HeaderType.EvenHeader;
        this.SelectPiece((int)this.HeaderKind2);
        this.LoadRange();
        this.LoadParagraph();
    }

    private bool HasHeaderStories()
    {
        return this.Context.Styles.SectionTable != null;
    }

    private void MarkNoStories()
    {
        this.CurrentChunkType = WordChunkType.DocumentEnd;
        this.HeaderKind2 = HeaderType.InvalidValue;
    }
}

/// <summary>
/// Written from its callers (WT78): the base of the style-sheet nodes of the XML style reader (TextBase and its subclasses,
/// LabelSet, TextRecord2, SectionHeaderFooter, LayoutBox) that NodeCollection keeps and finds by name.
/// </summary>
internal abstract class ContainerNode
{
    private string name;

    // The node's name (style, list or label name) NodeCollection looks it up by.
    internal string dgr()
    {
        return name;
    }

    internal void dgr(string value)
    {
        name = value;
    }
}

/// <summary>
/// Written from its callers (WT78): the variant view (IVariantValue) of a property-set entry, over its value, type, name and id.
/// </summary>
internal partial class PropertyValue
{
    object IVariantValue.Value()
    {
        return this.Value;
    }

    System.Runtime.InteropServices.VarEnum IVariantValue.VarType()
    {
        return this.VarType;
    }

    string IVariantValue.Name()
    {
        return this.Text;
    }

    int IVariantValue.Id()
    {
        return this.RawCount;
    }
}
