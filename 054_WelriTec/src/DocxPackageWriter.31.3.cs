using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    private void WritePicture4(DocPicture A_0)
    {
        int key = 10;

        writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
        writer.vco(ColumnCollection.b("", key), (A_0.WrapDistanceTop * 12700f).ToString());
        writer.vco(ColumnCollection.b("", key), (A_0.WrapDistanceBottom * 12700f).ToString());
        writer.vco(ColumnCollection.b("", key), (A_0.WrapDistanceLeft * 12700f).ToString());
        writer.vco(ColumnCollection.b("", key), (A_0.WrapDistanceRight * 12700f).ToString());
        writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        writer.vco(ColumnCollection.b("", key), ToUnsignedString(A_0.OrderIndex));

        string behindText;
        if (!A_0.IsUnderText && A_0.OrderIndex >= 0L)
        {
            behindText = ColumnCollection.b("", key);
        }
        else
        {
            behindText = ColumnCollection.b("", key);
        }
        writer.vco(ColumnCollection.b("", key), behindText);
        writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));

        if (A_0.LayoutInCell)
        {
            writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }
        else
        {
            writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }

        if (A_0.AllowOverlap)
        {
            writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }
        else
        {
            writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        }

        writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
        writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        writer.vco(ColumnCollection.b("", key), ColumnCollection.b("", key));
        writer.vcq();

        writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
        writer.vco(ColumnCollection.b("", key), FormatHorizontalOriginName(A_0.HorizontalOrigin));
        if ((int)A_0.HorizontalAlignment != 0)
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            string s = HorizontalAlignmentValue(A_0.HorizontalAlignment);
            writer.vcp(s);
            writer.vcq();
        }
        else
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            int width = (int)Math.Round((double)(A_0.HorizontalPosition * 12700f));
            writer.vcp(width.ToString());
            writer.vcq();
        }
        writer.vcq();

        writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
        writer.vco(ColumnCollection.b("", key), VerticalOriginValue(A_0.VerticalOrigin));
        if ((int)A_0.VerticalAlignment != 0)
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            string s = VerticalAlignmentValue(A_0.VerticalAlignment);
            writer.vcp(s);
            writer.vcq();
        }
        else
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            int length = (int)Math.Round((double)(A_0.VerticalPosition * 12700f));
            writer.vcp(length.ToString());
            writer.vcq();
        }
        writer.vcq();

        writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
        int item5 = (int)Math.Round((double)(A_0.Width * A_0.WidthScale / 100f * 12700f));
        writer.vco(ColumnCollection.b("", key), item5.ToString());
        int item6 = (int)Math.Round((double)(A_0.Height * A_0.HeightScale / 100f * 12700f));
        writer.vco(ColumnCollection.b("", key), item6.ToString());
        writer.vcq();

        writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
        item5 = (int)Math.Round((double)(A_0.EffectExtentLeft * 12700f));
        writer.vco(ColumnCollection.b("", key), item5.ToString());
        item6 = (int)Math.Round((double)(A_0.EffectExtentTop * 12700f));
        writer.vco(ColumnCollection.b("", key), item6.ToString());
        item5 = (int)Math.Round((double)(A_0.EffectExtentRight * 12700f));
        writer.vco(ColumnCollection.b("", key), item5.ToString());
        item6 = (int)Math.Round((double)(A_0.EffectExtentBottom * 12700f));
        writer.vco(ColumnCollection.b("", key), item6.ToString());
        writer.vcq();

        WriteDocxProperties(A_0);

        switch (A_0.TextWrappingStyle)
        {
            case TextWrappingStyle.TopAndBottom:
                writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
                writer.vcq();
                break;
            case TextWrappingStyle.Square:
                writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
                writer.vco(ColumnCollection.b("", key), FormatTextWrappingSideWithBoth(A_0.TextWrappingType));
                writer.vcq();
                break;
            case TextWrappingStyle.Tight:
                writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
                writer.vco(ColumnCollection.b("", key), FormatTextWrappingSideWithBoth(A_0.TextWrappingType));
                if (A_0.WrapPolygon != null && A_0.WrapPolygon.Length > 0)
                {
                    WriteItems(A_0.WrapPolygon, A_0.IsEditWrapPolygonPoint);
                }
                writer.vcq();
                break;
            case TextWrappingStyle.Through:
                writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
                writer.vco(ColumnCollection.b("", key), FormatTextWrappingSideWithBoth(A_0.TextWrappingType));
                if (A_0.WrapPolygon != null && A_0.WrapPolygon.Length > 0)
                {
                    WriteItems(A_0.WrapPolygon, A_0.IsEditWrapPolygonPoint);
                }
                writer.vcq();
                break;
            case TextWrappingStyle.InFrontOfText:
            default:
                writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
                writer.vcq();
                break;
        }

        WritePicture(A_0);
        WriteSizePercent(A_0);
        writer.vcq();
    }

    private void WriteSizePercent(DocPicture A_0)
    {
        int key = 9;

        if (A_0.WidthPercent > 0f)
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            writer.vco(ColumnCollection.b("", key), FormatHorizontalOrigin(A_0.RelationWidth));
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            writer.vcp((A_0.WidthPercent * 1000f).ToString());
            writer.vcq();
            writer.vcq();
        }

        if (A_0.HeightPercent > 0f)
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            writer.vco(ColumnCollection.b("", key), VerticalOriginToken(A_0.RelationHeight));
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            writer.vcp((A_0.HeightPercent * 1000f).ToString());
            writer.vcq();
            writer.vcq();
        }
    }

    private void WriteDocxProperties(DocPicture A_0)
    {
        if (A_0.DocxProps.Count > 0)
        {
            foreach (Stream current in A_0.DocxProps)
            {
                WriteStreamContent(current);
            }
        }
    }
}
