using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class RtfExporter : LayoutConstants, IDisposable
{
    private void WriteBookmarkStart(BookmarkStart bookmark)
    {
        int i = 14;
        RtfBuffer sb = new RtfBuffer();
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(controlPrefix + BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.AppendText(EncodeRtfText(bookmark.Name));
        if (bookmark.ColumnFirst >= 0)
        {
            sb.AppendText(string.Concat(controlPrefix, BookmarkStart.b("отеӔ", i), bookmark.ColumnFirst));
        }
        if (bookmark.ColumnLast >= 0)
        {
            sb.AppendText(string.Concat(controlPrefix, BookmarkStart.b("отеӔ", i), bookmark.ColumnLast + 1));
        }
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(Environment.NewLine);
        GetPageBuffer().AppendAll(sb);
    }

    private void WritePermissionStart(PermissionStart perm)
    {
        int i = 9;
        string tmpID = perm.Id;
        int id = NextPermissionId();
        if (aern.ContainsKey(tmpID))
        {
            aern[tmpID] = id;
        }
        else
        {
            aern.Add(tmpID, id);
        }
        RtfBuffer sb = new RtfBuffer();
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(controlPrefix + BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.AppendText(EncodeRtfText(id.ToString()));
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(Environment.NewLine);
        GetPageBuffer().AppendAll(sb);
    }

    private void WritePermissionEnd(PermissionEnd permEnd)
    {
        int i = 15;
        if (!aern.ContainsKey(permEnd.Id))
        {
            return;
        }
        RtfBuffer sb = new RtfBuffer();
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(controlPrefix + BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        int pairID = aern[permEnd.Id];
        sb.AppendText(EncodeRtfText(pairID.ToString()));
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(Environment.NewLine);
        GetPageBuffer().AppendAll(sb);
    }

    private int NextPermissionId()
    {
        return ++this.aerl;
    }

    private void WriteTableOfContents(TableOfContent toc)
    {
        int i = 15;
        GetStateStack().Push(toc);
        RtfBuffer sb = new RtfBuffer();
        sb.AppendText(Environment.NewLine);
        sb.AppendText(BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        if (toc.TOCField.IsLocked)
        {
            sb.AppendText(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        sb.AppendText(controlPrefix + BookmarkStart.b("отеӔ", i));
        string[] values = new string[5] {
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i) };
        sb.AppendText(string.Concat(values));
        sb.Append(CharacterFormatToRtf(toc.TOCField.CharacterFormat));
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(toc.TOCField.Value);
        sb.AppendText(toc.FormattingString.Replace(controlPrefix, controlPrefix + controlPrefix));
        GetPageBuffer().AppendAll(sb);
    }

    private RtfBuffer BuildOleObject(DocOleObject ole)
    {
        int i = 10;
        RtfBuffer sb = new RtfBuffer();
        if (ole == null || ole.OlePicture == null || ole.NativeData == null)
        {
            sb.AppendText(string.Empty);
            return sb;
        }

        Field field = new Field(document);
        field.Type = FieldType.FieldEmbed;
        GetFieldStack().Push(field);
        sb.AppendText(string.Concat(BookmarkStart.b("отеӔ", i), controlPrefix, BookmarkStart.b("отеӔ", i)));
        if (ole.LinkType == OleLinkType.Embed)
        {
            sb.AppendText(string.Concat(controlPrefix, BookmarkStart.b("отеӔ", i)));
        }
        sb.AppendText(string.Concat(controlPrefix, BookmarkStart.b("отеӔ", i), Math.Round((double)(ole.OlePicture.Width * 20f))));
        sb.AppendText(string.Concat(controlPrefix, BookmarkStart.b("отеӔ", i), Math.Round((double)(ole.OlePicture.Height * 20f))));
        string type = ole.ProgId;
        if (!string.IsNullOrEmpty(type))
        {
            sb.AppendText(string.Concat(new string[7] {
                BookmarkStart.b("отеӔ", i),
                controlPrefix,
                BookmarkStart.b("отеӔ", i),
                controlPrefix,
                BookmarkStart.b("отеӔ", i),
                type,
                BookmarkStart.b("отеӔ", i) }));
        }
        sb.AppendText(string.Concat(new string[5] {
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i) }));
#if WELRITEC_UNSETTLED_OLEOBJDATA // DocOleObject.zm (the object's bytes written as \objdata) held nowhere; twins DocumentTextExporter.15:72 / RtfExporter2.12:54 zr, DocumentTextExporter2.11:182 dgq, DocumentDescriber_334:153 dha, none readable or held; the object cannot be written without its data
        sb.AppendText(BytesToHexString(ole.zm()));
#else
        throw new NotSupportedException("Writing an OLE object as RTF is not supported yet.");
#endif
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(string.Concat(BookmarkStart.b("отеӔ", i), controlPrefix, BookmarkStart.b("отеӔ", i)));
        sb.Append(BuildPicture(ole.OlePicture));
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(BookmarkStart.b("отеӔ", i));
        sb.AppendText(Environment.NewLine);
        return sb;
    }

    internal static string BytesToHexString(byte[] byteValue)
    {
        if (byteValue == null || byteValue.Length == 0)
        {
            return string.Empty;
        }
        BufferedTextWriter sb = new BufferedTextWriter();
        for (int can = 0, end = byteValue.Length; can < end; can++)
        {
            sb.Append(byteValue[can].ToString(BookmarkStart.b("отеӔ", 3)));
        }
        return sb.ToString();
    }

    private BufferedTextWriter BuildPicture(DocPicture docPicture)
    {
        if (docPicture.SkipDocxItem || !docPicture.HasImage)
        {
            return new BufferedTextWriter();
        }
        if (docPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            return BuildInlinePicture(docPicture);
        }
        return BuildFloatingPicture(docPicture);
    }

    private BufferedTextWriter BuildFloatingPicture(DocPicture docPicture)
    {
        int i = 10;
        BufferedTextWriter sb = new BufferedTextWriter();
        sb.Append(BookmarkStart.b("отеӔ", i));
        sb.Append(CharacterFormatToRtf(docPicture.CharacterFormat));
        sb.Append(BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(string.Concat(new string[5] {
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i) }));
        int width = (int)Math.Round((double)(docPicture.Width * 20f * docPicture.WidthScale / 100f));
        int height = (int)Math.Round((double)(docPicture.Height * 20f * docPicture.HeightScale / 100f));
        sb.Append(WritePosition(docPicture.HorizontalPosition, docPicture.VerticalPosition, width, height));

        if (docPicture.IsHeaderPicture)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        else
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }

        if (docPicture.HorizontalOrigin == HorizontalOrigin.Page)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        else if (docPicture.HorizontalOrigin == HorizontalOrigin.Margin)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        else if (docPicture.HorizontalOrigin == HorizontalOrigin.Column)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }

        if (docPicture.VerticalOrigin == VerticalOrigin.Page)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        else if (docPicture.VerticalOrigin == VerticalOrigin.Margin)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        else if (docPicture.VerticalOrigin == VerticalOrigin.Paragraph)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }

        sb.Append(FormatWrapping(docPicture.TextWrappingStyle, docPicture.TextWrappingType));
        if (docPicture.IsUnderText)
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }
        else
        {
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        }

        sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), BookmarkStart.b("отеӔ", i)));
        sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), this.FormatToggle(docPicture.IsUnderText)));
        sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), this.FormatToggle(docPicture.LayoutInCell)));
        sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), this.FormatToggle(!docPicture.Borders.NoBorder)));
        sb.Append(WriteElement(BookmarkStart.b("отеӔ", i), this.BuildPictureContent(docPicture)));
        sb.Append(BookmarkStart.b("отеӔ", i));
        sb.Append(Environment.NewLine);
        return sb;
    }

    private BufferedTextWriter BuildInlinePicture(DocPicture docPicture)
    {
        int i = 17;
        BufferedTextWriter sb = new BufferedTextWriter();
        sb.Append(BookmarkStart.b("отеӔ", i));
        sb.Append(CharacterFormatToRtf(docPicture.CharacterFormat));
        if (!docPicture.IsMetaFile)
        {
            sb.Append(BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
            sb.Append(BuildPictureProperties(docPicture));
            sb.Append(BookmarkStart.b("отеӔ", i));
            sb.Append(BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
            WritePicture(docPicture, sb);
            sb.Append(BookmarkStart.b("отеӔ", i));
        }
        else
        {
            WritePicture(docPicture, sb);
        }
        sb.Append(BookmarkStart.b("отеӔ", i));
        return sb;
    }

    private BufferedTextWriter BuildPictureProperties(DocPicture docPicture)
    {
        int i = 18;
        BufferedTextWriter sb = new BufferedTextWriter(5000);
        sb.Append(BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(string.Concat(new string[5] {
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i),
            controlPrefix,
            BookmarkStart.b("отеӔ", i) }));
        sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), BookmarkStart.b("отеӔ", i)));

        string layoutName = BookmarkStart.b("отеӔ", i);
        string layoutValue;
        if (docPicture.LayoutInCell)
        {
            layoutValue = BookmarkStart.b("отеӔ", i);
        }
        else
        {
            layoutValue = BookmarkStart.b("отеӔ", i);
        }
        sb.Append(this.WrapElement(layoutName, layoutValue));

        if (!docPicture.Borders.NoBorder)
        {
            sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), BookmarkStart.b("отеӔ", i)));
        }
        else
        {
            sb.Append(this.WrapElement(BookmarkStart.b("отеӔ", i), BookmarkStart.b("отеӔ", i)));
        }

        sb.Append(FormatHorizontalAlignment(docPicture.HorizontalAlignment));
        sb.Append(FormatHorizontalOrigin(docPicture.HorizontalOrigin));
        sb.Append(FormatVerticalAlignment(docPicture.VerticalAlignment));
        sb.Append(FormatVerticalOrigin(docPicture.VerticalOrigin));
        sb.Append(BookmarkStart.b("отеӔ", i));
        sb.Append(BuildPictureSizing(docPicture));
        sb.Append(controlPrefix + PictureToText(docPicture));
        if (docPicture.OrderIndex != 0L)
        {
            long position = HashPosition(docPicture.OrderIndex);
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i) + position.ToString());
        }
        sb.Append(Environment.NewLine);
        sb.Append(ToHexBuilder(docPicture.ImageBytes));
        sb.Append(BookmarkStart.b("отеӔ", i));
        sb.Append(Environment.NewLine);
        return sb;
    }

    private BufferedTextWriter BuildPictureSizing(DocPicture docPicture)
    {
        int i = 16;
        BufferedTextWriter sb = new BufferedTextWriter();
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(docPicture.WidthScale <= 0f ? 1f : docPicture.WidthScale);
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(docPicture.HeightScale <= 0f ? 1f : docPicture.HeightScale);
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.CropFromLeft * 20f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.CropFromRight * 20f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.CropFromTop * 20f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.CropFromBottom * 20f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.Width * 35.3f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.Height * 35.3f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.Width * 20f)));
        sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(Math.Round((double)(docPicture.Height * 20f)));
        return sb;
    }

    private BufferedTextWriter BuildPictureContent(DocPicture docPicture)
    {
        int i = 1;
        BufferedTextWriter sb = new BufferedTextWriter(5000);
        sb.Append(BookmarkStart.b("отеӔ", i) + controlPrefix + BookmarkStart.b("отеӔ", i));
        sb.Append(BuildPictureSizing(docPicture));
        sb.Append(controlPrefix + PictureToText(docPicture));
        if (docPicture.OrderIndex != 0L)
        {
            long position = HashPosition(docPicture.OrderIndex);
            sb.Append(controlPrefix + BookmarkStart.b("отеӔ", i) + position.ToString());
        }
        sb.Append(Environment.NewLine);
        sb.Append(ToHexBuilder(docPicture.ImageBytes));
        sb.Append(BookmarkStart.b("отеӔ", i));
        sb.Append(Environment.NewLine);
        return sb;
    }
}
