/*
 * Supplies the header bytes written at the start of an OLE object's stream. The header comes
 * either from an existing named stream or from a fixed six-byte pattern chosen by object type and
 * link type. The stream constructor keeps the entire buffer it reads as the header data. WriteTo
 * replaces that data with the pattern for the given types, where one exists, and then writes the
 * data to the target stream.
 */
using System;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal class OleObjectHeader : BinaryHelper2
{
  private const int HeaderLength = 6;
  /// <summary>
  /// Holds either the buffer loaded from a stream, whose length is the stream's full length, or one
  /// of the six-byte patterns set in WriteTo.
  /// </summary>
  private byte[] data;

  /// <summary>
  /// Reports a fixed header length of 6, which matches the length of every pattern WriteTo assigns.
  /// </summary>
  internal override int __n5feceb66ffc86f38d952786c() => 6;

  internal OleObjectHeader(NamedStream stream)
  {
    // The buffer is sized to the stream's full length, so a loaded header is not limited to six
    // bytes.
    byte[] numArray = new byte[stream.Length];
    stream.Read(numArray, 0, numArray.Length);
    this.__n5feceb66ffc86f38d952786c(numArray, 0);
  }

  internal OleObjectHeader()
  {
  }

  /// <summary>
  /// Keeps the caller's array itself and ignores offset, so later changes to that array also change
  /// this header.
  /// </summary>
  internal override void __n5feceb66ffc86f38d952786c(byte[] buffer, int offset) => this.data = buffer;

  internal override int ReadFrom(byte[] buffer, int offset)
  {
    int num = 9;
    throw new NotImplementedException(ClipboardData.b("", num));
  }

  internal void WriteTo(
    CompoundFileStream storage,
    OleLinkType linkType,
    OleObjectType objectType)
  {
    // Groups of object types share a pattern. Most groups use one pattern for Embed and another
    // for every other link type, and some groups differ only in the first or fifth byte.
    switch (objectType)
    {
      case OleObjectType.BitmapImage:
      case OleObjectType.MIDISequence:
      case OleObjectType.VideoClip:
        if (linkType != OleLinkType.Embed)
        {
          this.data = new byte[6]{ (byte) 16, (byte) 0, (byte) 3, (byte) 0, (byte) 4, (byte) 0 };
          break;
        }
        this.data = new byte[6]{ (byte) 0, (byte) 0, (byte) 3, (byte) 0, (byte) 4, (byte) 0 };
        break;
      case OleObjectType.MediaClip:
      case OleObjectType.Package:
      case OleObjectType.WaveSound:
        // These three types get the same pattern whatever the link type.
        this.data = new byte[6]{ (byte) 64, (byte) 0, (byte) 3, (byte) 0, (byte) 4, (byte) 0 };
        break;
      case OleObjectType.Equation:
        // A non-embedded Equation keeps whatever data already held. So do OpenDocumentText and any
        // type not listed here.
        if (linkType == OleLinkType.Embed)
          this.data = new byte[6]{ (byte) 0, (byte) 0, (byte) 3, (byte) 0, (byte) 4, (byte) 0 };
        break;
      case OleObjectType.GraphChart:
      case OleObjectType.ExcelChart:
        if (linkType != OleLinkType.Embed)
        {
          this.data = new byte[6]{ (byte) 16, (byte) 0, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
          break;
        }
        this.data = new byte[6]{ (byte) 0, (byte) 2, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
        break;
      case OleObjectType.PowerPoint_97_2003_Slide:
      case OleObjectType.WordDocument:
        if (linkType != OleLinkType.Embed)
        {
          this.data = new byte[6]{ (byte) 16, (byte) 0, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
          break;
        }
        this.data = new byte[6]{ (byte) 0, (byte) 0, (byte) 3, (byte) 0, (byte) 1, (byte) 0 };
        break;
      case OleObjectType.Word_97_2003_Document:
        if (linkType != OleLinkType.Embed)
        {
          this.data = new byte[6]{ (byte) 16, (byte) 2, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
          break;
        }
        this.data = new byte[6]{ (byte) 0, (byte) 2, (byte) 3, (byte) 0, (byte) 1, (byte) 0 };
        break;
      case OleObjectType.OpenDocumentText:
        break;
      case OleObjectType.Undefined:
      case OleObjectType.WordPadDocument:
        if (linkType != OleLinkType.Embed)
        {
          this.data = new byte[6]{ (byte) 16, (byte) 2, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
          break;
        }
        this.data = new byte[6]{ (byte) 0, (byte) 0, (byte) 3, (byte) 0, (byte) 4, (byte) 0 };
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
        if (linkType != OleLinkType.Embed)
        {
          this.data = new byte[6]{ (byte) 16, (byte) 0, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
          break;
        }
        this.data = new byte[6]{ (byte) 64, (byte) 0, (byte) 3, (byte) 0, (byte) 13, (byte) 0 };
        break;
      default:
        break;
    }
    // The whole array is written. If no branch replaced a header loaded by the stream constructor,
    // it is written at its loaded length.
    storage.Write(this.data, 0, this.data.Length);
  }
}
