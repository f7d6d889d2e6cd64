/*
 * Produces the six-byte header record of an OLE object, choosing its bytes from the object type
 * and the link kind. GetFormatBytes holds the choices: a fixed six-byte pattern for each group of
 * OleObjectType values, usually one for linked and one for embedded objects. Write stores the
 * chosen pattern in the instance and writes it to a storage stream. The stream constructor and
 * Deserialize only keep raw bytes, and Serialize throws, so new output goes through Write alone.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal class OleObjectPayload : BinaryRecord3
{
    /// <summary>
    /// Fixed record length reported by Size and used for the default buffer. Every pattern in
    /// GetFormatBytes also has this many bytes.
    /// </summary>
    private const int szSerializedSize = 6;
    private byte[] mSerializedObject;

    internal override int Size
    {
        get
        {
            return OleObjectPayload.szSerializedSize;
        }
    }

    internal OleObjectPayload()
    {
    }

    /// <summary>
    /// Keeps a reference to the whole buffer and ignores offset. The stored array is whatever the
    /// caller passed, of any length, not a six-byte slice starting at offset.
    /// </summary>
    internal override void Deserialize(byte[] buf, int offset)
    {
        mSerializedObject = buf;
    }

    /// <summary>
    /// Sizes the buffer to the stream's full length and fills it with a single Read call from the
    /// current position. If Read returns fewer bytes, the rest of the buffer stays zero when it
    /// reaches Deserialize.
    /// </summary>
    internal OleObjectPayload(ByteStream stream)
    {
        byte[] buffer = new byte[stream.Length];
        stream.Read(buffer, 0, buffer.Length);
        Deserialize(buffer, 0);
    }



    /// <summary>
    /// Throws on every call.
    /// </summary>
    internal override int Serialize(byte[] buffer, int offset)
    {
        throw new NotSupportedException(BookmarkStart.b("The Magical Mystery Tour is Waiting for You", 18));
    }

    /// <summary>
    /// Always requests the default format (useDefaultFormat true), which only changes the result
    /// for the large document group when embedded. The chosen bytes replace any data kept from an
    /// earlier Deserialize.
    /// </summary>
    internal void Write(StructuredStorageStream stream, OleLinkType linkType, OleObjectType objectType)
    {
        mSerializedObject = GetFormatBytes(linkType, objectType, true);
        stream.Write(mSerializedObject, 0, mSerializedObject.Length);
    }

    /// <summary>
    /// Starts from six zero bytes. These are returned unchanged for OpenDocumentText, for a
    /// non-Embed Equation and for any type without a case. In every case that tests the link type,
    /// a non-Embed link gets a pattern whose first byte is 0x10.
    /// </summary>
    internal static byte[] GetFormatBytes(OleLinkType linkType, OleObjectType objectType, bool useDefaultFormat)
    {
        byte[] buffer = new byte[OleObjectPayload.szSerializedSize];

        switch (objectType)
        {
            case (OleObjectType.Undefined):
            case (OleObjectType.WordPadDocument):
                if (linkType != OleLinkType.Embed)
                {
                    buffer = new byte[]{0x10, 0x02, 0x03, 0x00, 0x0D, 0x00};
                }
                else
                {
                    buffer = new byte[]{0x00, 0x00, 0x03, 0x00, 0x04, 0x00};
                }
                break;
            case (OleObjectType.AdobeAcrobatDocument):
            case (OleObjectType.Excel_97_2003_Worksheet):
            case (OleObjectType.ExcelBinaryWorksheet):
            case (OleObjectType.ExcelMacroWorksheet):
            case (OleObjectType.ExcelWorksheet):
            case (OleObjectType.PowerPoint_97_2003_Presentation):
            case (OleObjectType.PowerPointMacroPresentation):
            case (OleObjectType.PowerPointMacroSlide):
            case (OleObjectType.PowerPointPresentation):
            case (OleObjectType.PowerPointSlide):
            case (OleObjectType.WordMacroDocument):
            case (OleObjectType.VisioDrawing):
            case (OleObjectType.OpenDocumentPresentation):
            case (OleObjectType.OpenDocumentSpreadsheet):
            case (OleObjectType.OpenOfficeSpreadsheet1_1):
            case (OleObjectType.OpenOfficeText_1_1):
            case (OleObjectType.OpenOfficeSpreadsheet):
            case (OleObjectType.OpenOfficeText):
            case (OleObjectType.VisioDrawing_2013):
                // Only this group reads useDefaultFormat. Embedded with true gives 40 00 03 00 04
                // 00; embedded with false gives 00 00 03 00 0D 00. For example, a linked
                // ExcelWorksheet gets 10 00 03 00 0D 00 whatever the flag.
                if (linkType != OleLinkType.Embed)
                {
                    buffer = new byte[]{0x10, 0x00, 0x03, 0x00, 0x0D, 0x00};
                }
                else if (useDefaultFormat)
                {
                    buffer = new byte[]{0x40, 0x00, 0x03, 0x00, 0x04, 0x00};
                }
                else
                {
                    buffer = new byte[]{0x00, 0x00, 0x03, 0x00, 0x0D, 0x00};
                }
                break;
            case (OleObjectType.BitmapImage):
            case (OleObjectType.MIDISequence):
            case (OleObjectType.VideoClip):
                if (linkType != OleLinkType.Embed)
                {
                    buffer = new byte[]{0x10, 0x00, 0x03, 0x00, 0x04, 0x00};
                }
                else
                {
                    buffer = new byte[]{0x00, 0x00, 0x03, 0x00, 0x04, 0x00};
                }
                break;
            // These three types get the same pattern whether linked or embedded.
            case (OleObjectType.MediaClip):
            case (OleObjectType.Package):
            case (OleObjectType.WaveSound):
                buffer = new byte[]{0x40, 0x00, 0x03, 0x00, 0x04, 0x00};
                break;
            // Only the embedded form sets bytes; a linked Equation keeps the six-byte zero
            // default.
            case (OleObjectType.Equation):
                if (linkType == OleLinkType.Embed)
                {
                    buffer = new byte[]{0x00, 0x00, 0x03, 0x00, 0x04, 0x00};
                }
                break;
            case (OleObjectType.GraphChart):
            case (OleObjectType.ExcelChart):
                if (linkType != OleLinkType.Embed)
                {
                    buffer = new byte[]{0x10, 0x00, 0x03, 0x00, 0x0D, 0x00};
                }
                else
                {
                    buffer = new byte[]{0x00, 0x02, 0x03, 0x00, 0x0D, 0x00};
                }
                break;
            // These two types share a pattern with GraphChart when linked but differ when
            // embedded, where the fifth byte is 0x01.
            case (OleObjectType.PowerPoint_97_2003_Slide):
            case (OleObjectType.WordDocument):
                if (linkType != OleLinkType.Embed)
                {
                    buffer = new byte[]{0x10, 0x00, 0x03, 0x00, 0x0D, 0x00};
                }
                else
                {
                    buffer = new byte[]{0x00, 0x00, 0x03, 0x00, 0x01, 0x00};
                }
                break;
            // The same as the group above, except that the second byte is 0x02 in both the linked
            // and the embedded pattern.
            case (OleObjectType.Word_97_2003_Document):
            case (OleObjectType.WordPicture):
                if (linkType != OleLinkType.Embed)
                {
                    buffer = new byte[]{0x10, 0x02, 0x03, 0x00, 0x0D, 0x00};
                }
                else
                {
                    buffer = new byte[]{0x00, 0x02, 0x03, 0x00, 0x01, 0x00};
                }
                break;
            case (OleObjectType.OpenDocumentText):
                break;
        }

        return buffer;
    }
}
