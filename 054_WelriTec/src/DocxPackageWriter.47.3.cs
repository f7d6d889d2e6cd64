using System;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteRunProperties(RunFormat format)
    {
        writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
        if (!format.vuk().IsDefault && format.HasValue(1))
        {
            writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            WriteBorders(format.vuk(), 8);
            writer.vcq();
        }
        WriteBorderProperties(format);
        if (!format.vui())
        {
            writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            writer.vcq();
        }
        if (!format.vug().IsDefault && format.HasValue(2))
        {
            writer.vcr(ColumnCollection.b("", 10), namespaceMap[ColumnCollection.b("", 10)]);
            WritePaddings(format.vug());
            writer.vcq();
        }
        WriteVerticalAlignment(format.vul());
        writer.vcq();
    }

    private void WriteParagraphProperties(ParagraphFormat2 format)
    {
        writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
        if (format.xtu())
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq();
        }
        if (format.xtw())
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq();
        }
        if (!format.xty())
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq();
        }
        if (format.HasValue(4290))
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            writer.vcq(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ToRoundedString(format.xtv() * 20f));
            writer.vcq(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
            writer.vcq();
        }
        if (format.HasValue(4010))
        {
            writer.vcr(ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)]);
            switch (format.xtx())
            {
                case RowAlignment.Center:
                    writer.vcp(ColumnCollection.b("", 15), ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
                    break;

                case RowAlignment.Right:
                    writer.vcp(ColumnCollection.b("", 15), ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
                    break;
                default:
                    writer.vcp(ColumnCollection.b("", 15), ColumnCollection.b("", 15), namespaceMap[ColumnCollection.b("", 15)], ColumnCollection.b("", 15));
                    break;
            }
            writer.vcq();
        }
        writer.vcq();
    }

    private void WriteTableProperties(TableFormat2 format)
    {
        writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
        if (format.OwnerBase is ConditionalFormatSource)
        {
            if (format.HasValue(4500))
            {
                writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
                writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], format.oeg().ToString());
                writer.vcq();
            }
            if (format.HasValue(4510))
            {
                writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
                writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], format.oef().ToString());
                writer.vcq();
            }
        }
        if (format.HasValue(4010))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            switch (format.ody())
            {
                case RowAlignment.Center:
                    writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    break;

                case RowAlignment.Right:
                    writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    break;
                default:
                    writer.vcp(ColumnCollection.b("", 11), ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    break;
            }
            writer.vcq();
        }
        if (format.HasValue(4290))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ToRoundedString(format.oed() * 20f));
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
            writer.vcq();
        }
        if (format.HasValue(4340))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ToRoundedString(format.oee() * 20f));
            writer.vcq(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
            writer.vcq();
        }
        if (!format.oeb().IsDefault && format.HasValue(1))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            WriteBorders(format.oeb(), 8);
            writer.vcq();
        }
        if (!format.oec().IsDefault && format.HasValue(3))
        {
            writer.vcr(ColumnCollection.b("", 11), namespaceMap[ColumnCollection.b("", 11)]);
            WritePaddings(format.oec());
            writer.vcq();
        }
        WriteCellProperties(format);
        writer.vcq();
    }

    private void WriteBorderProperties(RunFormat format)
    {
        string str;
        if (format.HasValue(3) || format.HasValue(4) || format.HasValue(5))
        {
            writer.vcr(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)]);
            str = GetTextureName(format.vuj());
            writer.vcp(ColumnCollection.b("", 2), ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], str);
            if (format.vuh() == Color.Empty)
            {
                if (format.HasKey(4))
                {
                    writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColumnCollection.b("", 2));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColorToHex(format.vuh()));
            }
            if (format.vuf() == Color.Empty)
            {
                if (format.HasKey(3))
                {
                    writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColumnCollection.b("", 2));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 2), namespaceMap[ColumnCollection.b("", 2)], ColorToHex(format.vuf()));
            }
            writer.vcq();
        }
    }

    private void WriteCellProperties(TableFormat2 format)
    {
        string str;
        if (format.HasValue(108) || format.HasValue(111) || format.HasValue(110))
        {
            writer.vcr(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)]);
            str = GetTextureName(format.odz());
            writer.vcp(ColumnCollection.b("", 1), ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], str);
            if (format.odx() == Color.Empty)
            {
                if (format.HasKey(111))
                {
                    writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColumnCollection.b("", 1));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColorToHex(format.odx()));
            }
            if (format.odv() == Color.Empty)
            {
                if (format.HasKey(108))
                {
                    writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColumnCollection.b("", 1));
                }
            }
            else
            {
                writer.vcq(ColumnCollection.b("", 1), namespaceMap[ColumnCollection.b("", 1)], ColorToHex(format.odv()));
            }
            writer.vcq();
        }
    }

    private void WriteLatentStyles()
    {
        if (adit.LatentStyles != null)
        {
            adit.LatentStyles.WriteTo(writer.vco());
        }
        else if (adit.LatentStyles2010 != null)
        {
            this.WriteStreamContent(adit.LatentStyles2010);
        }
    }
}
