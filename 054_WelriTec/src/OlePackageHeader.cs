/*
 * Builds and writes a 6-byte header for an OLE object, choosing its bytes from the link type and
 * object type. GetHeaderBytes is a static lookup: EmbedObject selects one table and every other
 * link type selects the other, and the flag changes the result only for the office-document group
 * under EmbedObject. WriteTo passes that flag as true, stores the chosen bytes in headerData and
 * writes them out. The stream constructor instead loads every byte of an existing stream into
 * headerData without parsing them, and the reported size stays 6 whatever was loaded.
 */
using System;
using System.Security;
using WelriTec;
using WelriTec.Documents;

internal class OlePackageHeader : DataSource
{
    /// <summary>
    /// The parameterless override returns this as the size whatever headerData holds;
    /// GetHeaderBytes uses the literal 6 for its arrays instead.
    /// </summary>
    const int HeaderSize = 6;

    /// <summary>
    /// Holds either the raw bytes from the stream constructor or the array last built by WriteTo;
    /// after the parameterless constructor it stays null until one of those runs.
    /// </summary>
    byte[] headerData;
    [System.Runtime.CompilerServices.SpecialName]
    internal override int __n5feceb66ffc86f38d952786c()
    {
        return HeaderSize;
    }

    /// <summary>
    /// The buffer is sized to the stream's reported length and stored through the (data, offset)
    /// override, so a stream longer or shorter than 6 bytes is kept as it is.
    /// </summary>
    internal OlePackageHeader(NamedStream stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        this.__n5feceb66ffc86f38d952786c(data, 0);
    }

    internal OlePackageHeader()
    {
    }
    /// <summary>
    /// Keeps a reference to the caller's array instead of copying it, and ignores the offset.
    /// </summary>
    internal override void __n5feceb66ffc86f38d952786c(byte[] data, int offset)
    {
        headerData = data;
    }

    internal override int ReadFrom(byte[] data, int offset)
    {
        throw new NotImplementedException(BookmarkStart.b("", 5));
    }

    /// <summary>
    /// Bytes loaded by the stream constructor are replaced before the write, so the output depends
    /// only on the two type arguments; EmbedObject with ExcelWorksheet gives 64, 0, 3, 0, 4, 0.
    /// </summary>
    internal void WriteTo(CompoundFileStream file, OleLinkType linkType, OleObjectType objectType)
    {
        headerData = GetHeaderBytes(linkType, objectType, true);
       
        file.Write(headerData, 0, headerData.Length);
    }
    internal static byte[] GetHeaderBytes(OleLinkType linkType,
        OleObjectType objectType, bool useDefaultHandler)
    {
        // Starts as six zero bytes and is returned unchanged for any object type a switch does not
        // list, for example Equation under a link type other than EmbedObject.
        byte[] header = new byte[6];
        OleObjectType type = objectType;
        // In every listed case byte 2 is 3 and bytes 3 and 5 are 0, so the tables differ only in
        // byte 0 (0, 16 or 64), byte 1 (0 or 2) and byte 4 (1, 4 or 13).
        switch (linkType)
        {
            // Only EmbedObject reaches this table; here byte 0 is 0 except in the 64 cases.
            case OleLinkType.EmbedObject:
                switch (type)
                {
                    case OleObjectType.Undefined:
                    case OleObjectType.WordPadDocument:
                        header = new byte[] { 0, 0, 3, 0, 4, 0 };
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
                    case OleObjectType.VisioDrawing_2013:
                        // With the flag set, this group matches the MediaClip group below; without
                        // it the header becomes 0, 0, 3, 0, 13, 0.
                        if (useDefaultHandler)
                        {
                            header = new byte[] { 64, 0, 3, 0, 4, 0 };
                        }
                        else
                        {
                            byte[] plainHeader = new byte[6];
                            plainHeader[2] = 3;
                            plainHeader[4] = 13;
                            header = plainHeader;
                        }
                        break;
                    case OleObjectType.BitmapImage:
                    case OleObjectType.MIDISequence:
                    case OleObjectType.VideoClip:
                        // Setting positions 2 and 4 in a zeroed array gives 0, 0, 3, 0, 4, 0, the
                        // same bytes as Undefined; Equation below builds the identical array.
                        byte[] mediaHeader = new byte[6];
                        mediaHeader[2] = 3;
                        mediaHeader[4] = 4;
                        header = mediaHeader;
                        break;
                    case OleObjectType.MediaClip:
                    case OleObjectType.Package:
                    case OleObjectType.WaveSound:
                        // These three types get the same bytes under both tables.
                        header = new byte[] { 64, 0, 3, 0, 4, 0 };
                        break;
                    case OleObjectType.Equation:
                        byte[] equationHeader = new byte[6];
                        equationHeader[2] = 3;
                        equationHeader[4] = 4;
                        header = equationHeader;
                        break;
                    case OleObjectType.ExcelChart:
                    case OleObjectType.GraphChart:
                        header = new byte[] { 0, 2, 3, 0, 13, 0 };
                        break;
                    case OleObjectType.PowerPoint_97_2003_Slide:
                    case OleObjectType.WordDocument:
                        byte[] documentHeader = new byte[6];
                        documentHeader[2] = 3;
                        documentHeader[4] = 1;
                        header = documentHeader;
                        break;
                    case OleObjectType.Word_97_2003_Document:
                    case OleObjectType.WordPicture:
                        header = new byte[] { 0, 2, 3, 0, 1, 0 };
                        break;
                    default:
                        break;
                }
                break;

            // Every link type other than EmbedObject lands here; useDefaultHandler is ignored,
            // byte 0 is 16 except for the MediaClip group's 64, and Equation has no case.
            default:
                switch (type)
                {
                    case OleObjectType.Undefined:
                    case OleObjectType.WordPadDocument:
                        // Undefined and WordPadDocument share these bytes with the
                        // Word_97_2003_Document pair further down.
                        header = new byte[] { 16, 2, 3, 0, 13, 0 };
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
                    case OleObjectType.VisioDrawing_2013:
                        // ExcelChart, GraphChart, PowerPoint_97_2003_Slide and WordDocument below
                        // produce these same bytes.
                        header = new byte[] { 16, 0, 3, 0, 13, 0 };
                        break;
                    case OleObjectType.BitmapImage:
                    case OleObjectType.MIDISequence:
                    case OleObjectType.VideoClip:
                        header = new byte[] { 16, 0, 3, 0, 4, 0 };
                        break;
                    case OleObjectType.MediaClip:
                    case OleObjectType.Package:
                    case OleObjectType.WaveSound:
                        header = new byte[] { 64, 0, 3, 0, 4, 0 };
                        break;
                    case OleObjectType.ExcelChart:
                    case OleObjectType.GraphChart:
                        header = new byte[] { 16, 0, 3, 0, 13, 0 };
                        break;
                    case OleObjectType.PowerPoint_97_2003_Slide:
                    case OleObjectType.WordDocument:
                        header = new byte[] { 16, 0, 3, 0, 13, 0 };
                        break;
                    case OleObjectType.Word_97_2003_Document:
                    case OleObjectType.WordPicture:
                        header = new byte[] { 16, 2, 3, 0, 13, 0 };
                        break;
                    default:
                        break;
                }
                break;
        }

        return header;
    }
}
