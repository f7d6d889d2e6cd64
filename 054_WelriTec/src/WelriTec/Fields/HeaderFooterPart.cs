// Written from its callers: HeaderFooterPart, the header/footer story reader of the .doc import (the SubdocumentReader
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
/// Written from its callers: the base of the style-sheet nodes of the XML style reader (TextBase and its subclasses,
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
/// Written from its callers: the variant view (IVariantValue) of a property-set entry, over its value, type, name and id.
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

namespace WelriTec.Fields
{
    /// <summary>
    /// Written from its callers: the text body a picture carries (a .doc picture whose shape has a text box shares
    /// that box's body; the .doc export writes it after the picture).
    /// </summary>
    public partial class DocPicture
    {
        private WelriTec.Body m_embedBody;

        internal WelriTec.Body EmbedBody
        {
            get { return m_embedBody; }
            set { m_embedBody = value; }
        }
    }
}

/// <summary>
/// Written from its caller (TextBoxReader) after its neighbours ImageCursor/LineCursor: cursor for the main text-box
/// story (after the main, footnote, header, comment and endnote stories), split at the text-box positions of PlcftxbxTxt.
/// </summary>
[CLSCompliant(false)]
internal class TextBoxCursor : RangeCursorBase
{
    internal TextBoxCursor(ChunkReader context) : base(context)
    {
    }

    internal override int GetAdjustment(int index)
    {
        Index = index;
        int baseCp = StoryStart();
        if (Anchor == 0)
        {
            Anchor = (int)Context.peh().ConvertCpToFileOffset((uint)baseCp);
            RangeEnd = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.pee().omy()));
        }
        RangeStart = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().ShapeTable.ResolveCharacterOffset(false, Index)));
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(baseCp + Context.peh().ShapeTable.ResolveCharacterOffset(false, Index + 1)));
        Refresh();
        return RangeStart;
    }

    /// <summary>
    /// Moves one text box forward per crossing of EndOffset.
    /// </summary>
    internal override bool ContainsOffset(long offset)
    {
        if (offset < EndOffset)
        {
            return false;
        }
        Index++;
        EndOffset = (int)Context.peh().ConvertCpToFileOffset((uint)(StoryStart() + Context.peh().ShapeTable.ResolveCharacterOffset(false, Index + 1)));
        return true;
    }

    private int StoryStart()
    {
        return Context.pee().onr() + Context.pee().ont() + Context.pee().onv() + Context.pee().onz() + Context.pee().oob();
    }
}
