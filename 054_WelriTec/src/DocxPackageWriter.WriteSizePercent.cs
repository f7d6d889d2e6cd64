/*
 * Writes a picture's relative width and height, each only when its percentage is positive, scaled
 * by 1000 and paired with an origin from FormatHorizontalOrigin or FormatVerticalOrigin, and
 * passes each stream in the picture's DocxProps to WriteStreamContent.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{

    private void WriteSizePercent(DocPicture A_0)
    {
        int key = 9;

        // A zero or negative WidthPercent skips this whole block.
        if (A_0.WidthPercent > 0f)
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            writer.vco(ColumnCollection.b("", key), FormatHorizontalOrigin(A_0.RelationWidth));
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            // The percentage is multiplied by 1000 before formatting, so 50 becomes the text
            // 50000.
            writer.vcp((A_0.WidthPercent * 1000f).ToString());
            writer.vcq();
            writer.vcq();
        }

        // Height is checked on its own, so either size can be written without the other.
        if (A_0.HeightPercent > 0f)
        {
            writer.vcr(ColumnCollection.b("", key), namespaceMap[ColumnCollection.b("", key)]);
            writer.vco(ColumnCollection.b("", key), FormatVerticalOrigin(A_0.RelationHeight));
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
            // Streams go to WriteStreamContent in collection order.
            foreach (Stream current in A_0.DocxProps)
            {
                WriteStreamContent(current);
            }
        }
    }
}
