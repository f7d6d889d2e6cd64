using System;

using System.Xml;

#if WELRITEC_UNREACHED_SPRREADER // the paragraph copier of the sprῪ reader family (DocumentTraverser, VbaProjectReader: out): named by no built file
internal class ParagraphCopier
{
    private ParagraphCopier() { }

    internal static bool CopyParagraph(sprῪ reader, System.Collections.Generic.List<WelriTec.BookmarkStart> bookmarkStarts, System.Collections.Generic.List<WelriTec.BookmarkEnd> bookmarkEnds, System.Collections.Generic.List<WelriTec.PermissionStart> permissionStarts, System.Collections.Generic.List<WelriTec.PermissionEnd> permissionEnds)
    {
        bool hasContent = false;
        WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(reader.__n72e339a6c48df2d7f70e5ceb());
        if (reader.__n72e339a6c48df2d7f70e5ceb().Styles.DefaultParaStyle != null)
        {
            paragraph.ᜀ((WelriTec.Interface.IParagraphStyle)reader.__n72e339a6c48df2d7f70e5ceb().Styles.DefaultParaStyle);
        }
        AppendItems(paragraph, bookmarkStarts);
        AppendItems(paragraph, bookmarkEnds);
        AppendItems(paragraph, permissionStarts);
        AppendItems(paragraph, permissionEnds);
        reader.AppendObject((WelriTec.DocumentObject)paragraph);
        reader.FlushToParagraph();
        spr᳦ source = reader.Source();
        while (source.ᜃ(WelriTec.BookmarkStart.b("", 16)))
        {
            if (ReadChild(reader, paragraph))
            {
                hasContent = true;
            }
        }
        reader.MoveUpTo(WelriTec.Documents.DocumentObjectType.Paragraph);
        return hasContent;
    }

    private static void AppendItems(WelriTec.Documents.Paragraph paragraph, System.Collections.Generic.List<WelriTec.BookmarkStart> list)
    {
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                paragraph.Items.Add(list[i]);
            }
            list.Clear();
        }
    }

    private static void AppendItems(WelriTec.Documents.Paragraph paragraph, System.Collections.Generic.List<WelriTec.BookmarkEnd> list)
    {
        if (list != null)
        {
            foreach (WelriTec.BookmarkEnd current in list)
            {
                paragraph.Items.Add(current);
            }
            list.Clear();
        }
    }

    private static void AppendItems(WelriTec.Documents.Paragraph paragraph, System.Collections.Generic.List<WelriTec.PermissionStart> list)
    {
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                paragraph.Items.Add(list[i]);
            }
            list.Clear();
        }
    }

    private static void AppendItems(WelriTec.Documents.Paragraph paragraph, System.Collections.Generic.List<WelriTec.PermissionEnd> list)
    {
        if (list != null)
        {
            foreach (WelriTec.PermissionEnd current in list)
            {
                paragraph.Items.Add(current);
            }
            list.Clear();
        }
    }

    private static bool IsPreservedElement(sprῪ reader)
    {
        VbaProjectReader vbaReader = reader as VbaProjectReader;
        if (vbaReader == null)
        {
            return false;
        }
        if (!vbaReader.IsPreserved())
        {
            return false;
        }
        if (reader.Source().ᜭ() == WelriTec.BookmarkStart.b("", 14))
        {
            return true;
        }
        return reader.Source().ᜭ() == WelriTec.BookmarkStart.b("", 14);
    }

    private static bool ReadChild(sprῪ reader, WelriTec.Documents.Paragraph paragraph)
    {
        bool result = false;
        spr᳦ source = reader.Source();
        if (reader.IsMainStory() && !IsPreservedElement(reader))
        {
            BookmarkSource markup = BlockMarkupFactory.ᜀ(reader, WelriTec.Documents.Markup.MarkupLevel.Inline);
            reader.AppendObject((WelriTec.DocumentObject)markup);
            while (source.ᜃ(markup.ᜀ()))
            {
                result = ReadChild(reader, paragraph);
            }
            reader.MoveUpTo(WelriTec.Documents.DocumentObjectType.CustomXml);
            return result;
        }

        string name = source.ᜭ();
        if (name == null)
        {
            DocumentTraverser.ProcessElements(reader);
        }
        else if (name == WelriTec.BookmarkStart.b("", 11))
        {
            result = FormatApplier.ᜀ(reader, paragraph.Format, paragraph.BreakCharacterFormat);
        }
        else if (name == WelriTec.BookmarkStart.b("", 11))
        {
            FormatApplier.ᜀ(reader, paragraph.Format);
        }
        else if (name == WelriTec.BookmarkStart.b("", 11) || name == WelriTec.BookmarkStart.b("", 11))
        {
            DocumentTraverser.ProcessElements(reader);
        }
        else if (name == WelriTec.BookmarkStart.b("", 11))
        {
            CellPropertyApplier.ᜀ(reader, paragraph);
        }
        else
        {
            DocumentTraverser.ProcessElements(reader);
        }
        return result;
    }
}
#endif

internal partial class CompoundFileHeader
{
    internal const int HeaderDifatEntries = 109;
    internal const int HeaderSize = 76;
    private const int MaxMajorVersion = 3;
    private const long Signature = -2226271756974174256L;
    private const int ClsidSize = 16;

    internal int LastSectorIndex;
    internal int DirectoryStart;
    internal int FatStart;
    internal int SectorCount;
    internal ushort MajorVersion;
    internal uint MiniStreamCutoff;
    internal ushort MiniSectorShift;
    internal ushort MinorVersion;
    internal uint DifatStart;
    internal uint FatSectorCount;
    internal uint MiniFatStart;
    internal ushort SectorShift;

    internal CompoundFileHeader()
    {
        MinorVersion = 33;
        MajorVersion = 3;
        SectorShift = 9;
        MiniSectorShift = 6;
        MiniStreamCutoff = 4096u;
    }

    internal CompoundFileHeader(System.IO.BinaryReader reader)
    {
        long signature = reader.ReadInt64();
        if (signature != Signature)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 3));
        }
        reader.ReadBytes(ClsidSize);
        MinorVersion = reader.ReadUInt16();
        MajorVersion = reader.ReadUInt16();
        if (MajorVersion > MaxMajorVersion)
        {
            throw new System.NotSupportedException(WelriTec.BookmarkStart.b("", 3));
        }
        reader.ReadUInt16();
        SectorShift = reader.ReadUInt16();
        MiniSectorShift = reader.ReadUInt16();
        reader.ReadUInt16();
        reader.ReadUInt32();
        DirectoryStart = reader.ReadInt32();
        FatStart = reader.ReadInt32();
        FatSectorCount = reader.ReadUInt32();
        reader.ReadUInt32();
        MiniStreamCutoff = reader.ReadUInt32();
        MiniFatStart = reader.ReadUInt32();
        SectorCount = reader.ReadInt32();
        DifatStart = reader.ReadUInt32();
        LastSectorIndex = reader.ReadInt32();
    }

    internal int SectorSize
    {
        get { return SectorCount * 512; }
    }

    internal void Save(System.IO.BinaryWriter writer)
    {
        writer.Write(Signature);
        writer.Write(new byte[ClsidSize]);
        writer.Write(MinorVersion);
        writer.Write(MajorVersion);
        writer.Write((ushort)65534);
        writer.Write(SectorShift);
        writer.Write(MiniSectorShift);
        writer.Write((short)0);
        writer.Write(0);
        writer.Write(DirectoryStart);
        writer.Write(FatStart);
        writer.Write(FatSectorCount);
        writer.Write(0);
        writer.Write(MiniStreamCutoff);
        writer.Write(MiniFatStart);
        writer.Write(SectorCount);
        writer.Write(DifatStart);
        writer.Write(LastSectorIndex);
    }

    internal bool IsStandardStream(long size)
    {
        return size >= MiniStreamCutoff;
    }
}

#if WELRITEC_FIELDBUILDER_UNUSED // FieldBuilder (field helpers over IDocument): named by no built file
internal class FieldBuilder
{
    private FieldBuilder() { }

    internal static WelriTec.DocumentObject[] CreatePageField(WelriTec.DocumentObject document, WelriTec.Formatting.CharacterFormat charFormat)
    {
        return CreateField(document, charFormat, WelriTec.FieldType.FieldPage, WelriTec.BookmarkStart.b("", 15));
    }

    internal static WelriTec.DocumentObject[] CreateField(WelriTec.DocumentObject document, WelriTec.Formatting.CharacterFormat charFormat, WelriTec.FieldType fieldType, string fieldText)
    {
        WelriTec.DocumentObject[] items = new WelriTec.DocumentObject[4];
        items[0] = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)(object)document, fieldType, fieldText);
        items[1] = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)(object)document, (WelriTec.Formatting.CharacterFormat)(object)charFormat.Clone(), WelriTec.Documents.FieldMarkType.FieldSeparator);
        items[2] = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)(object)document, WelriTec.BookmarkStart.b("", 2), (WelriTec.Formatting.CharacterFormat)(object)charFormat.Clone());
        items[3] = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)(object)document, (WelriTec.Formatting.CharacterFormat)(object)charFormat.Clone(), WelriTec.Documents.FieldMarkType.FieldEnd);
        return items;
    }
}
#endif
