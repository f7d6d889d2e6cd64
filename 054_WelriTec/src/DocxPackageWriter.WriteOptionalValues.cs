using System;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteOptionalValues(int firstValue, int secondValue)
    {
        int key = 1;
        writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        if (secondValue != -1)
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], secondValue.ToString());
            writer.aexs();
        }
        if (firstValue != -1)
        {
            writer.aexu(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.aexs(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], firstValue.ToString());
            writer.aexs();
        }
        writer.aexs();
    }

    private bool HasSpellingMarkup(CharacterFormat format)
    {
        if (format.HasValue(2))
        {
            return true;
        }
        if (format.Document == null)
        {
            return false;
        }
        if (format.Document.GrammarSpellingData != null)
        {
            return false;
        }
        return format.HasKey(0);
    }

    private MarkupWriter CreateWriter(Stream stream)
    {
        int key = 1;
        XmlWriterSettings settings = new XmlWriterSettings();
        MarkupWriter markupWriter = new MarkupWriter(stream, settings, namespaceMap);
        markupWriter.aexq(BookmarkStart.b("", key), BookmarkStart.b("", key));
        return markupWriter;
    }

    private XmlReader OpenReader(Stream stream)
    {
        stream.Position = 0L;
        XmlReader reader = XmlReader.Create(stream);
        reader.Read();
        while (reader.NodeType == XmlNodeType.XmlDeclaration || reader.NodeType == XmlNodeType.Whitespace)
        {
            reader.Read();
        }
        return reader;
    }

    private void ResetIdCounter()
    {
        idCounter = 0;
    }

    private string NextIdentifier()
    {
        string format = BookmarkStart.b("", 19);
        idCounter = idCounter + 1;
        return string.Format(format, idCounter);
    }

#if WELRITEC_DPW59_NEXTSEQUENCE_COPY // the same counter step stands in DocxPackageWriter.FormatListPattern.cs (built)
    private int NextSequence()
    {
        sequence = sequence + 1;
        return sequence;
    }
#endif

    private string GetTextureValue(TextureStyle textureStyle)
    {
        int key = 7;
        switch (textureStyle)
        {
            case TextureStyle.TextureSolid:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture5Percent:
            case TextureStyle.Texture2Pt5Percent:
            case TextureStyle.Texture7Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture10Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture20Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture25Percent:
            case TextureStyle.Texture27Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture30Percent:
            case TextureStyle.Texture32Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture40Percent:
            case TextureStyle.Texture42Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture50Percent:
            case TextureStyle.Texture52Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture60Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture70Percent:
            case TextureStyle.Texture72Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture75Percent:
            case TextureStyle.Texture77Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture80Percent:
            case TextureStyle.Texture82Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture90Percent:
            case TextureStyle.Texture92Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDarkHorizontal:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDarkVertical:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDarkDiagonalDown:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDarkDiagonalUp:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDarkCross:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDarkDiagonalCross:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureHorizontal:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureVertical:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDiagonalDown:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDiagonalUp:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureCross:
                return BookmarkStart.b("", key);
            case TextureStyle.TextureDiagonalCross:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture12Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture15Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture17Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture35Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture37Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture45Percent:
            case TextureStyle.Texture47Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture55Percent:
            case TextureStyle.Texture57Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture62Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture65Percent:
            case TextureStyle.Texture67Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture85Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture87Pt5Percent:
                return BookmarkStart.b("", key);
            case TextureStyle.Texture95Percent:
            case TextureStyle.Texture97Pt5Percent:
                return BookmarkStart.b("", key);
            default:
                return BookmarkStart.b("", key);
        }
    }

    private string GetBorderStyleValue(BorderStyle borderStyle)
    {
        int key = 10;
        switch (borderStyle)
        {
            case BorderStyle.None:
                return "none";
            case BorderStyle.Single:
            case BorderStyle.Hairline:
                return "single";
            case BorderStyle.Thick:
                return "thick";
            case BorderStyle.Double:
                return "double";
            case BorderStyle.Dot:
                return "dotted";
            case BorderStyle.DashLargeGap:
                return "dashLargeGap";
            case BorderStyle.DotDash:
                return "dotDash";
            case BorderStyle.DotDotDash:
                return "dotDotDash";
            case BorderStyle.Triple:
                return "triple";
            case BorderStyle.ThinThickSmallGap:
                return "thinThickSmallGap";
            case BorderStyle.ThickThinSmallGap:
                return "thickThinSmallGap";
            case BorderStyle.ThinThickThinSmallGap:
                return "thinThickThinSmallGap";
            case BorderStyle.ThinThickMediumGap:
                return "thinThickMediumGap";
            case BorderStyle.ThickThinMediumGap:
                return "thickThinMediumGap";
            case BorderStyle.ThinThickThinMediumGap:
                return "thinThickThinMediumGap";
            case BorderStyle.ThinThickLargeGap:
                return "thinThickLargeGap";
            case BorderStyle.ThickThinLargeGap:
                return "thickThinLargeGap";
            case BorderStyle.ThinThickThinLargeGap:
                return "thinThickThinLargeGap";
            case BorderStyle.Wave:
                return "wave";
            case BorderStyle.DoubleWave:
                return "doubleWave";
            case BorderStyle.DashSmallGap:
                return "dashSmallGap";
            case BorderStyle.DashDotStroker:
                return "dashDotStroked";
            case BorderStyle.Emboss3D:
                return BookmarkStart.b("", key);
            case BorderStyle.Engrave3D:
                return BookmarkStart.b("", key);
            case BorderStyle.Outset:
                return BookmarkStart.b("", key);
            case BorderStyle.Inset:
                return BookmarkStart.b("", key);
            case BorderStyle.TwistedLines1:
                return "twistedLines1";
            case BorderStyle.Cleared:
                return "none";
            default:
                return "double";
        }
    }

    private string GetUnderlineStyleValue(UnderlineStyle underlineStyle)
    {
        int key = 7;
        switch (underlineStyle)
        {
            case UnderlineStyle.Single:
                return "single";
            case UnderlineStyle.Words:
                return "words";
            case UnderlineStyle.Double:
                return "double";
            case UnderlineStyle.Dotted:
                return "dotted";
            case UnderlineStyle.Thick:
                return "thick";
            case UnderlineStyle.Dash:
                return "dash";
            case UnderlineStyle.DotDash:
                return "dotDash";
            case UnderlineStyle.DotDotDash:
                return "dotDotDash";
            case UnderlineStyle.Wavy:
                return "wave";
            case UnderlineStyle.DottedHeavy:
                return "dottedHeavy";
            case UnderlineStyle.WavyHeavy:
                return "wavyHeavy";
            case UnderlineStyle.DashHeavy:
                return "dashedHeavy";
            case UnderlineStyle.DotDashHeavy:
                return "dashDotHeavy";
            case UnderlineStyle.DotDotDashHeavy:
                return "dashDotDotHeavy";
            case UnderlineStyle.DashLong:
                return "dashLong";
            case UnderlineStyle.WavyDouble:
                return "wavyDouble";
            case UnderlineStyle.DashLongHeavy:
                return "dashLongHeavy";
            default:
                return BookmarkStart.b("", key);
        }
    }

    private bool ColorsEqual(Color first, Color second)
    {
        if (first.B != second.B)
        {
            return false;
        }
        if (first.R != second.R)
        {
            return false;
        }
        if (first.G != second.G)
        {
            return false;
        }
        return true;
    }
}
