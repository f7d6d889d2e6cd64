/*
 * Parses a container that begins with a header matching CreateContainerHeader. Up to six optional
 * children follow, and each is read only if the next bytes match that child's criteria. Children
 * are checked in a fixed order (shape, outline, fill, text, picture, theme) and written back in
 * the same order. The header's length is then patched once the children are in place.
 */
using System;
using System.IO;

internal class ShapeContainer : RecordBase
{
    internal OffsetRecord2 Shape;
    internal CountedArrayEntry Outline;
    internal HeaderElement Fill;
    internal DocumentStream Text;
    internal NestedRecord Picture;
    internal TerminatorRecord Theme;
    internal RecordHeader Data = new RecordHeader();
    public static MatchCriteria CreateContainerHeader()
    {
        MatchCriteria criteria = new MatchCriteria();
        criteria.SetShortFlag(15);
        criteria.SetShortCode((short)0);
        criteria.SetIntId(61442);
        return criteria;
    }
    protected override void ReadChildren(BinaryReader A_0)
    {
        int iraf = 5;
        if (!MatchCriteria.Matches(CreateContainerHeader(), A_0))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("", iraf));
        }
        this.Data.Load(A_0);
        if (MatchCriteria.Matches(OffsetRecord2.CreateFilter(), A_0))
        {
            this.Shape = new OffsetRecord2();
            this.Shape.Load(A_0);
        }
        if (MatchCriteria.Matches(CountedArrayEntry.CreateDefaultFilter(), A_0))
        {
            this.Outline = new CountedArrayEntry();
            this.Outline.Load(A_0);
        }
        if (MatchCriteria.Matches(HeaderElement.CreateHeader(), A_0))
        {
            this.Fill = new HeaderElement();
            this.Fill.Load(A_0);
        }
        if (MatchCriteria.Matches(DocumentStream.CreateDefaults(), A_0))
        {
            this.Text = new DocumentStream();
            this.Text.Load(A_0);
        }
        // Unlike the other children, whose criteria are static, the picture's criteria are built
        // from the reader itself.
        if (MatchCriteria.Matches(NestedRecord.CreateCriteria(A_0), A_0))
        {
            this.Picture = new NestedRecord();
            this.Picture.Load(A_0);
        }
        if (MatchCriteria.Matches(TerminatorRecord.CreateTerminator(), A_0))
        {
            this.Theme = new TerminatorRecord();
            this.Theme.Deserialize(A_0);
        }
    }
    protected override void WriteChildren(BinaryWriter A_0)
    {
        this.Data = CreateContainerHeader().BuildEntry();
        // The header is first written as a placeholder so the children can follow it. Its length
        // is known only after they are written.
        long position = A_0.BaseStream.Position;
        this.Data.Save(A_0);
        if (this.Shape != null)
        {
            this.Shape.Save(A_0);
        }
        if (this.Outline != null)
        {
            this.Outline.Save(A_0);
        }
        if (this.Fill != null)
        {
            this.Fill.Save(A_0);
        }
        if (this.Text != null)
        {
            this.Text.Save(A_0);
        }
        if (this.Picture != null)
        {
            this.Picture.Save(A_0);
        }
        if (this.Theme != null)
        {
            this.Theme.Serialize(A_0);
        }
        long end = A_0.BaseStream.Position;
        A_0.BaseStream.Position = position;
        // Offset covers only the bytes after the header. For example, a header starting at 100
        // with writing ending at 180 gives 180 - 100 - 8 = 72. The header is then rewritten at its
        // start, and the stream is returned to the end so later writes continue after the
        // container.
        this.Data.Offset = end - position - 8L;
        this.Data.Save(A_0);
        A_0.BaseStream.Position = end;
    }
}
