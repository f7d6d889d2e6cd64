using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class NamedEntry
{
    internal string Name;
    internal string Value;
    internal string[] Items;
    internal string Tag;
    internal NamedEntry()
    {
    }

    internal NamedEntry(string name, string value)
    {
        this.Name = name;
        this.Value = value;
    }
}

#if WELRITEC_RTF_READER_OTHER_RENDERING // BookmarkWalker: document-settings handler of the RTF reader rendering RtfDocumentReader.cs (out), the only file that names it; it calls members the built reader does not have (CurrentToken, TargetDocument)
internal class BookmarkWalker
{
    private BookmarkWalker()
    {
    }

    internal static void Run(
      RtfDocumentReader reader)
    {
        reader.TargetDocument().Settings.ᜃ().jbc(true);
        sprἫ part = reader.InputBuffer().ᜂ("ActualSection");
        if (part == null)
            return;
        NodeCursor cursor = new NodeCursor(part.ContentStream());
        reader.CurrentToken(cursor);
        while (cursor.ᜃ("ActualSetup"))
        {
            if (cursor.ᜭ() == "SectionSetup")
                BookmarkWalker.ReadSectionSetup(reader);
            else
                cursor.ᜂ();
        }
    }

    private static void ReadSectionSetup(
      RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.ᜃ("SectionSetup"))
        {
            if (cursor.ᜭ() == "BooleanSettings")
                BookmarkWalker.ReadSettingsGroup(reader);
            else
                cursor.ᜂ();
        }
    }

    private static void ReadSettingsGroup(
      RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.ᜃ("BooleanSettings"))
        {
            string name = cursor.ᜭ();
            if (name == "If")
                BookmarkWalker.ReadSetting(reader);
            else if (name == "Equal")
                BookmarkWalker.ReadConditional(reader);
            else
                reader.CurrentToken().ᜂ();
        }
    }

    private static void ReadEntries(
      RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.ᜃ("First"))
        {
            if (cursor.ᜭ() == "Unsigned")
                BookmarkWalker.ReadSetting(reader);
            else
                reader.CurrentToken().ᜂ();
        }
    }

    private static void ReadConditional(
      RtfDocumentReader reader)
    {
        NodeCursor cursor = reader.CurrentToken();
        if (cursor.ᜀ("SfdText", "") != "Center")
            return;
        while (cursor.ᜃ("Equal"))
        {
            if (cursor.ᜭ() == "First")
                BookmarkWalker.ReadEntries(reader);
            else
                reader.CurrentToken().ᜂ();
        }
    }

    private static void ReadSetting(
      RtfDocumentReader reader)
    {
        CellFormatCursor settings = reader.TargetDocument().Settings.ᜃ();
        NodeCursor cursor = reader.CurrentToken();
        while (cursor.ᜧ())
        {
            if (cursor.ᜭ() != "ID")
                continue;
            string key = cursor.ᜪ();
            if (key == null)
                continue;
            if (KeywordTables.TokenTable030 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add("Preserve", 0);
                dictionary.Add("Visible", 1);
                dictionary.Add("PageWidth", 2);
                dictionary.Add("UseHardPageBreaks", 3);
                dictionary.Add("OverlayStyle", 4);
                dictionary.Add("ZoomPercent", 5);
                dictionary.Add("CenterVertically", 6);
                KeywordTables.TokenTable030 = dictionary;
            }
            int index;
            if (!KeywordTables.TokenTable030.TryGetValue(key, out index))
                continue;
            switch (index)
            {
                case 0:
                    reader.IsEnabled(cursor.ᜫ());
                    return;
                case 1:
                    reader.TargetDocument().Settings.ᜀ(cursor.ᜫ());
                    return;
                case 2:
                    settings.jbc(cursor.ᜫ());
                    return;
                case 3:
                    settings.jbg(!cursor.ᜫ());
                    return;
                case 4:
                    reader.TargetDocument().ViewSetup.ZoomType = (ZoomType)cursor.ᜦ();
                    return;
                case 5:
                    reader.TargetDocument().ViewSetup.ZoomPercent = cursor.ᜦ();
                    return;
                case 6:
                    settings.ᜄ(cursor.ᜫ());
                    return;
            }
        }
    }
}
#endif

internal class CellFormatter
{
    private CellFormatter()
    {
    }

    internal static void FormatCell(
      sprῪ context,
      CellFormat format)
    {
        spr᳦ source = context.Source();
        format.SetAttr(3180, true);
        format.SetAttr(3190, false);
        format.SetAttr(3040, CellMerge.None);
        format.SetAttr(3030, CellMerge.None);
        format.SetAttr(3060, VerticalAlignment.Top);
        format.SetAttr(3050, TextDirection.TopToBottom);
        source.ᜨ();
        string parentName = source.ᜭ();
        while (source.ᜃ(parentName))
        {
            string name = source.ᜭ();
            if (name == null)
            {
                source.ᜂ();
                continue;
            }
            if (KeywordTables.TokenTable034 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
                dictionary.Add("CNF", 0);
                dictionary.Add("CALCULATED", 1);
                dictionary.Add("GRIDSPAN", 2);
                dictionary.Add("CellPrefWidth", 3);
                dictionary.Add("CELLPREFWIDTH", 4);
                dictionary.Add("CellWidth", 5);
                dictionary.Add("CELLWIDTH", 6);
                dictionary.Add("CellBorders", 7);
                dictionary.Add("CellMerge", 8);
                dictionary.Add("FtsCellPaddings", 9);
                dictionary.Add("CellProperty10", 10);
                dictionary.Add("FtsCellMargDefined", 11);
                dictionary.Add("TEXTFLOW", 12);
                dictionary.Add("CellPaddings", 13);
                dictionary.Add("CellHorizontalAlignment", 14);
                dictionary.Add("CellVerticalAlignment", 15);
                dictionary.Add("CellProperty16", 16);
                dictionary.Add("LAYOUT", 17);
                KeywordTables.TokenTable034 = dictionary;
            }
            int index;
            if (!KeywordTables.TokenTable034.TryGetValue(name, out index))
            {
                source.ᜂ();
                continue;
            }
            string value;
            switch (index)
            {
                case 0:
                    source.ᜇ();
                    break;
                case 1:
                    source.ᜀ(format);
                    break;
                case 2:
                    format.GridSpan = (short)source.dyv();
                    break;
                case 3:
                case 4:
                    value = source.dyu();
                    if (value == null)
                        value = "None";
                    format.SetAttr(3040, FormatValueConverter.ᜁ(value));
                    break;
                case 5:
                case 6:
                    value = source.dyu();
                    if (value == null)
                        value = "None";
                    format.SetAttr(3030, FormatValueConverter.ᜁ(value));
                    break;
                case 7:
                    CellFormatter.ReadBorders(source, format);
                    break;
                case 8:
                    format.SetAttr(3170, source.dyw());
                    break;
                case 9:
                    format.SetAttr(3180, !source.ᜉ());
                    break;
                case 10:
                    format.SetAttr(3220, source.ᜉ());
                    break;
                case 11:
                    format.SamePaddingsAsTable = false;
                    CellFormatter.ReadPaddings(source, format);
                    break;
                case 12:
                case 13:
                    format.SetAttr(3050, BinaryConverter.ᜀ(source.dyu()));
                    break;
                case 14:
                    format.SetAttr(3190, source.ᜉ());
                    break;
                case 15:
                    format.SetAttr(3060, FormatValueConverter.ᜀ(source.dyu()));
                    break;
                case 16:
                    break;
                case 17:
                    CellPropertyApplier.ᜀ(format, context);
                    break;
                default:
                    source.ᜂ();
                    break;
            }
        }
    }

    private static void ReadBorders(
      spr᳦ source,
      CellFormat format)
    {
        while (source.ᜃ("CellBorders"))
        {
            string key = source.ᜭ();
            if (key == null)
            {
                source.ᜂ();
                continue;
            }
            if (KeywordTables.TokenTable035 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add("First", 0);
                dictionary.Add("Last", 1);
                dictionary.Add("Odd", 2);
                dictionary.Add("Even", 3);
                dictionary.Add("FIRROW", 4);
                dictionary.Add("LASTROW", 5);
                dictionary.Add("ODD", 6);
                dictionary.Add("EVEN", 7);
                dictionary.Add("ROW", 8);
                dictionary.Add("COL", 9);
                KeywordTables.TokenTable035 = dictionary;
            }
            int index;
            if (!KeywordTables.TokenTable035.TryGetValue(key, out index))
            {
                source.ᜂ();
                continue;
            }
            switch (index)
            {
                case 0:
                    source.ᜀ(format.Borders.Top);
                    break;
                case 1:
                case 2:
                    source.ᜀ(format.Borders.Left);
                    break;
                case 3:
                    source.ᜀ(format.Borders.Bottom);
                    break;
                case 4:
                case 5:
                    source.ᜀ(format.Borders.Right);
                    break;
                case 6:
                    source.ᜀ(format.Borders.DiagonalDown);
                    break;
                case 7:
                    source.ᜀ(format.Borders.DiagonalUp);
                    break;
                case 8:
                    source.ᜀ(format.Borders.Horizontal);
                    break;
                case 9:
                    source.ᜀ(format.Borders.Vertical);
                    break;
                default:
                    source.ᜂ();
                    break;
            }
        }
    }

    private static void ReadPaddings(
      spr᳦ source,
      CellFormat format)
    {
        while (source.ᜃ("FtsCellMargDefined"))
        {
            string key = source.ᜭ();
            if (key == null)
            {
                source.ᜂ();
                continue;
            }
            if (KeywordTables.TokenTable036 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add("Top", 0);
                dictionary.Add("Left", 1);
                dictionary.Add("Bottom", 2);
                dictionary.Add("Right", 3);
                dictionary.Add("TopAlias", 4);
                dictionary.Add("BottomAlias", 5);
                KeywordTables.TokenTable036 = dictionary;
            }
            int index;
            if (!KeywordTables.TokenTable036.TryGetValue(key, out index))
            {
                source.ᜂ();
                continue;
            }
            switch (index)
            {
                case 0:
                    format.Paddings.Top = source.ᜅ();
                    break;
                case 1:
                case 2:
                    format.Paddings.Left = source.ᜅ();
                    break;
                case 3:
                    format.Paddings.Bottom = source.ᜅ();
                    break;
                case 4:
                case 5:
                    format.Paddings.Right = source.ᜅ();
                    break;
                default:
                    source.ᜂ();
                    break;
            }
        }
    }
}
