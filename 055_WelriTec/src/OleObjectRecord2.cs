/*
 * Holds a byte array ᜁ for an OLE object. Reading stores the whole input array as given.
 * WriteOleObject chooses one of several fixed 6-byte patterns from the object type and the link
 * type, stores it in ᜁ, and writes it to the output. Every pattern has 3 and 0 in its middle two
 * bytes. Linked patterns always begin with 16, and embedded patterns begin with 0 or 64.
 */
using System;
using System.Runtime.CompilerServices;
using WelriTec.Collections;
using WelriTec.Core.Biff_Records.Structures;
using WelriTec.Documents;

internal partial class OleObjectRecord2 : DataStructure
{
    internal OleObjectRecord2(InputStream A_0)
    {
        byte[] array = new byte[A_0.Length];
        A_0.Read(array, 0, array.Length);
        // ᜁ takes every byte of the stream, so its length can differ from the 6 that
        // GetStructureSize reports.
        __neec3542752978f9ed482b336(array, 0);
    }

    internal OleObjectRecord2()
    {
    }

    [SpecialName]
    internal override int GetStructureSize()
    {
        // A fixed 6 is returned, whatever ᜁ currently holds.
        return 6;
    }

    internal override void __neec3542752978f9ed482b336(byte[] A_0, int A_1)
    {
        // A_1 is ignored, and the array reference itself is kept.
        ᜁ = A_0;
    }

    internal override int Serialize(byte[] A_0, int A_1)
    {
        // Writing into a byte array always throws, because output goes through WriteOleObject.
        throw new NotImplementedException(BookmarkCollection.b("淈毊汌浮", 4));
    }

    internal void WriteOleObject(OutputStream A_0, OleLinkType A_1, OleObjectType A_2)
    {
        // Types with no case, and Equation with any link type other than Embed, leave ᜁ unchanged.
        // The last stored array is then what gets written.
        switch (A_2)
        {
            case OleObjectType.Undefined:
            case OleObjectType.WordPadDocument:
                // Any link type other than Embed counts as linked. The two patterns differ in
                // bytes 0, 1 and 4.
                if (A_1 != OleLinkType.Embed)
                {
                    ᜁ = new byte[6] { 16, 2, 3, 0, 13, 0 };
                }
                else
                {
                    ᜁ = new byte[6] { 0, 0, 3, 0, 4, 0 };
                }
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
                // The largest group shares two patterns that differ only in the first byte: 16
                // when linked, 64 when embedded.
                if (A_1 != OleLinkType.Embed)
                {
                    ᜁ = new byte[6] { 16, 0, 3, 0, 13, 0 };
                }
                else
                {
                    ᜁ = new byte[6] { 64, 0, 3, 0, 13, 0 };
                }
                break;
            case OleObjectType.BitmapImage:
            case OleObjectType.MIDISequence:
            case OleObjectType.VideoClip:
                // These media types use patterns ending in 4, and the linked and embedded patterns
                // differ only in the first byte.
                if (A_1 != OleLinkType.Embed)
                {
                    ᜁ = new byte[6] { 16, 0, 3, 0, 4, 0 };
                }
                else
                {
                    ᜁ = new byte[6] { 0, 0, 3, 0, 4, 0 };
                }
                break;
            case OleObjectType.MediaClip:
            case OleObjectType.Package:
            case OleObjectType.WaveSound:
                // This group gets the same pattern whatever the link type is.
                ᜁ = new byte[6] { 64, 0, 3, 0, 4, 0 };
                break;
            case OleObjectType.Equation:
                // Only Embed assigns a pattern here.
                if (A_1 == OleLinkType.Embed)
                {
                    ᜁ = new byte[6] { 0, 0, 3, 0, 4, 0 };
                }
                break;
            case OleObjectType.GraphChart:
            case OleObjectType.ExcelChart:
                if (A_1 != OleLinkType.Embed)
                {
                    // For charts, the embedded pattern has 0 and 2 in its first two bytes instead
                    // of 16 and 0.
                    ᜁ = new byte[6] { 16, 0, 3, 0, 13, 0 };
                }
                else
                {
                    ᜁ = new byte[6] { 0, 2, 3, 0, 13, 0 };
                }
                break;
            case OleObjectType.PowerPoint_97_2003_Slide:
            case OleObjectType.WordDocument:
                if (A_1 != OleLinkType.Embed)
                {
                    ᜁ = new byte[6] { 16, 0, 3, 0, 13, 0 };
                }
                else
                {
                    // The embedded form differs from the linked one in bytes 0 and 4, which are 0
                    // and 1 here.
                    ᜁ = new byte[6] { 0, 0, 3, 0, 1, 0 };
                }
                break;
            case OleObjectType.Word_97_2003_Document:
                if (A_1 != OleLinkType.Embed)
                {
                    // The second byte is 2 in both forms. The forms differ only in bytes 0 and 4.
                    ᜁ = new byte[6] { 16, 2, 3, 0, 13, 0 };
                }
                else
                {
                    ᜁ = new byte[6] { 0, 2, 3, 0, 1, 0 };
                }
                break;
        }
        // Writes the whole of ᜁ, which could be a longer array read earlier if no case assigned
        // one.
        A_0.Write(ᜁ, 0, ᜁ.Length);
    }
}
