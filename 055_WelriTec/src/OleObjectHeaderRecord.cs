/*
 * Holds the six-byte header that precedes an OLE object's data and writes it to an OleDataStream.
 * It gets its bytes in one of two ways. Reading from an OleStorageStream loads the whole stream
 * through SetData. WriteOleObject instead picks a fixed six-byte pattern from the object type and
 * from whether the object is linked or embedded. When WriteOleObject assigns no pattern, it writes
 * whatever bytes the record already held.
 */
using System;
using WelriTec.Documents;

class OleObjectHeaderRecord : BinaryRecordBase
{
    private const int HeaderSize = 6;
    private byte[] fallbackEmbededObjData;

    internal override int GetHeaderSize()
    {
        return HeaderSize;
    }

    internal OleObjectHeaderRecord(OleStorageStream stream)
    {
        // The buffer is sized to the storage stream's full length, so the record takes everything
        // in that stream and not only the six header bytes.
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        SetData(data, 0);
    }

    internal OleObjectHeaderRecord()
    {
    }

    internal override void SetData(byte[] data, int position)
    {
        // The position argument is ignored, and the caller's array is kept as it is, so later
        // changes to that array show up in what WriteOleObject writes.
        fallbackEmbededObjData = data;
    }

    internal override int ReadData(byte[] data, int position)
    {
        throw new NotImplementedException("");
    }

    internal void WriteOleObject(OleDataStream stream, OleLinkType linkType, OleObjectType objectType)
    {
        // Any link type other than Embed counts as linked, so every non-embed value chooses the
        // first pattern of each pair below.
        bool isLinked = linkType != OleLinkType.Embed;
        // Each case fixes all six header bytes. Several groups share the same pair of patterns, so
        // moving a type between groups changes only the bytes it gets.
        switch (objectType)
        {
            case OleObjectType.Undefined:
            case OleObjectType.WordPadDocument:
                fallbackEmbededObjData = isLinked
                    ? new byte[] { 0x10, 0x02, 0x03, 0x00, 0x0d, 0x00 }
                    : new byte[] { 0x00, 0x00, 0x03, 0x00, 0x04, 0x00 };
                break;
            case OleObjectType.AdobeAcrobatDocument:
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.VisioDrawing:
            case OleObjectType.OpenDocumentPresentation:
            case OleObjectType.OpenDocumentSpreadsheet:
            case OleObjectType.OpenOfficeSpreadsheet1_1:
            case OleObjectType.OpenOfficeText_1_1:
            case OleObjectType.OpenOfficeSpreadsheet:
            case OleObjectType.OpenOfficeText:
                fallbackEmbededObjData = isLinked
                    ? new byte[] { 0x10, 0x00, 0x03, 0x00, 0x0d, 0x00 }
                    : new byte[] { 0x40, 0x00, 0x03, 0x00, 0x0d, 0x00 };
                break;
            case OleObjectType.BitmapImage:
            case OleObjectType.MIDISequence:
            case OleObjectType.VideoClip:
                fallbackEmbededObjData = isLinked
                    ? new byte[] { 0x10, 0x00, 0x03, 0x00, 0x04, 0x00 }
                    : new byte[] { 0x00, 0x00, 0x03, 0x00, 0x04, 0x00 };
                break;
            case OleObjectType.MediaClip:
            case OleObjectType.Package:
            case OleObjectType.WaveSound:
                // These three types get the same bytes whether they are linked or embedded.
                fallbackEmbededObjData = new byte[] { 0x40, 0x00, 0x03, 0x00, 0x04, 0x00 };
                break;
            case OleObjectType.Equation:
                // A linked Equation leaves the field as it was, so the header loaded by the
                // constructor or set by an earlier call is written.
                if (!isLinked)
                {
                    fallbackEmbededObjData = new byte[] { 0x00, 0x00, 0x03, 0x00, 0x04, 0x00 };
                }
                break;
            case OleObjectType.GraphChart:
            case OleObjectType.ExcelChart:
                fallbackEmbededObjData = isLinked
                    ? new byte[] { 0x10, 0x00, 0x03, 0x00, 0x0d, 0x00 }
                    : new byte[] { 0x00, 0x02, 0x03, 0x00, 0x0d, 0x00 };
                break;
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.WordDocument:
                fallbackEmbededObjData = isLinked
                    ? new byte[] { 0x10, 0x00, 0x03, 0x00, 0x0d, 0x00 }
                    : new byte[] { 0x00, 0x00, 0x03, 0x00, 0x01, 0x00 };
                break;
            case OleObjectType.Word_97_2003_Document:
                fallbackEmbededObjData = isLinked
                    ? new byte[] { 0x10, 0x02, 0x03, 0x00, 0x0d, 0x00 }
                    : new byte[] { 0x00, 0x02, 0x03, 0x00, 0x01, 0x00 };
                break;
        }
        // A type not listed in the switch also falls through to here and writes the previously
        // held bytes unchanged.
        stream.Write(fallbackEmbededObjData, 0, fallbackEmbededObjData.Length);
    }
}
