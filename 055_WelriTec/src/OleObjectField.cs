/*
 * Holds a 6-byte field and writes it as the header of an OLE object. WriteHeader picks one of
 * several fixed byte tables by object type and by whether the link type is Embed, stores that
 * table and writes it to the output. The stream constructor instead loads the field from a whole
 * compound stream. GetSize reports the fixed length 6, which matches every table WriteHeader can
 * choose, while ParseData is not supported.
 */
using System;
using System.Web;
using WelriTec;

/// <summary>
/// OLE 对象字段
/// </summary>
internal class OleObjectField : FlagStore
{
    /// <summary>
    /// 获取字段长度。
    /// </summary>
    internal override int GetSize()
    {
        // The size is a constant rather than oleObjectField.Length, so it stays 6 even when the
        // field was loaded from a stream of another length.
        return OleObjectFieldLength;
    }

    private const int OleObjectFieldLength = 6;
    private byte[] oleObjectField;

    #region 构造函数
    internal OleObjectField(CompoundStream stream)
    {
        // The entire stream is read into one buffer sized from stream.Length, and SetData then
        // keeps that buffer as the field.
        byte[] buffer = new byte[stream.Length];
        stream.Read(buffer, 0, buffer.Length);
        SetData(buffer, 0);
    }

    internal OleObjectField()
    {
    }
    #endregion
    #region 方法
    internal override  void SetData(byte[] data, int offset)
    {
        // The offset argument is ignored and the array is stored by reference, so later changes to
        // it by the caller show through.
        this.oleObjectField = data;

    }

    internal override int ParseData(byte[] data, int offset)
    {
        // This method always throws, so the field is filled only through the stream constructor,
        // SetData or WriteHeader.
        throw new NotSupportedException(BookmarkStart.DecodeString("",13));
    }
    #endregion

    internal void WriteHeader(ObjectStream output, WelriTec.Documents.OleLinkType linkType, WelriTec.Documents.OleObjectType objectType)
    {
        WelriTec.Documents.OleObjectType type = objectType;

        // Types that share a byte table are grouped under one case. For any type not listed, and
        // for Equation with a link type other than Embed, nothing is assigned, so the value the
        // field held before is written.
        switch (type)
        {
            case WelriTec.Documents.OleObjectType.Undefined:
            case WelriTec.Documents.OleObjectType.WordPadDocument:
                {
                    // Undefined and WordPadDocument share one pair of tables: one for Embed and
                    // another for every other link type.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x00, 0x00, 0x03, 0x00, 0x04, 0x00 };
                    else
                        this.oleObjectField = new byte[] { 0x10, 0x02, 0x03, 0x00, 0x0d, 0x00 };
                    break;
                }
            //MediaClip
            case WelriTec.Documents.OleObjectType.MediaClip:
            //Package
            case WelriTec.Documents.OleObjectType.Package:
            //WaveSound
            case WelriTec.Documents.OleObjectType.WaveSound:
                {
                   
                    {
                        // MediaClip, Package and WaveSound ignore the link type and always get
                        // this table.
                        this.oleObjectField = new byte[] { 0x40, 0x00, 0x03, 0x00, 0x04, 0x00 };
                        break;
                    }

                }
            //BitmapImage
            case WelriTec.Documents.OleObjectType.BitmapImage:
            //MIDISequence
            case WelriTec.Documents.OleObjectType.MIDISequence:
            //VideoClip
            case WelriTec.Documents.OleObjectType.VideoClip:
                {
                    // BitmapImage, MIDISequence and VideoClip use the same Embed table as the
                    // Undefined case, and only their non-Embed table differs from it.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x00, 0x00, 0x03, 0x00, 0x04, 0x00 };
                    else
                        this.oleObjectField = new byte[] { 0x10, 0x00, 0x03, 0x00, 0x04, 0x00 };
                    break;
                }
            //Word_97_2003_Document
            case WelriTec.Documents.OleObjectType.Word_97_2003_Document:
                {
                    // For non-Embed the inner break leaves the switch, so the break after the
                    // if/else is reached only on the Embed branch; the non-Embed table equals the
                    // one Undefined uses when not embedded.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x00, 0x02, 0x03, 0x00, 0x01, 0x00 };
                    else
                    {
                       
                        {
                            this.oleObjectField = new byte[] { 0x10, 0x02, 0x03, 0x00, 0x0d, 0x00 };
                            break;
                        }

                    }
                    break;
                }
            //Equation
            case WelriTec.Documents.OleObjectType.Equation:
                {
                    // Only Embed assigns a table here; for other link types the field keeps the
                    // value set by SetData, the stream constructor or an earlier WriteHeader call.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x00, 0x00, 0x03, 0x00, 0x04, 0x00 };
                    break;
                }
            //Excel_97_2003_Worksheet
            case WelriTec.Documents.OleObjectType.Excel_97_2003_Worksheet:
            //AcrobatDocument
            case WelriTec.Documents.OleObjectType.AdobeAcrobatDocument:
            //VisioDrawing:
            case WelriTec.Documents.OleObjectType.VisioDrawing:
            //OpenDocumentPresentation
            case WelriTec.Documents.OleObjectType.OpenDocumentPresentation:
            //OpenDocumentSpreadsheet
            case WelriTec.Documents.OleObjectType.OpenDocumentSpreadsheet:
            //OpenOfficeSpreadsheet1_1
            case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet1_1:
            //OpenOfficeText_1_1
            case WelriTec.Documents.OleObjectType.OpenOfficeText_1_1:
            //WordMacroDocument
            case WelriTec.Documents.OleObjectType.WordMacroDocument:
            //ExcelBinaryWorksheet
            case WelriTec.Documents.OleObjectType.ExcelBinaryWorksheet:
            //ExcelMacroWorksheet
            case WelriTec.Documents.OleObjectType.ExcelMacroWorksheet:
            //ExcelWorksheet
            case WelriTec.Documents.OleObjectType.ExcelWorksheet:
            //PowerPoint_97_2003_Presentation
            case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Presentation:
            //PowerPointMacroPresentation
            case WelriTec.Documents.OleObjectType.PowerPointMacroPresentation:
            //PowerPointMacroSlide
            case WelriTec.Documents.OleObjectType.PowerPointMacroSlide:
            //PowerPointPresentation
            case WelriTec.Documents.OleObjectType.PowerPointPresentation:
            //PowerPointSlide
            case WelriTec.Documents.OleObjectType.PowerPointSlide:
            //OpenOfficeSpreadsheet
            case WelriTec.Documents.OleObjectType.OpenOfficeSpreadsheet:
            //OpenOfficeText
            case WelriTec.Documents.OleObjectType.OpenOfficeText:
            //VisioDrawing_2013
            case WelriTec.Documents.OleObjectType.VisioDrawing_2013:
                {
                    // This is the largest group, covering spreadsheet, presentation, Visio and
                    // office-suite document types; its non-Embed table is shared with the chart
                    // and WordDocument cases below.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x40, 0x00, 0x03, 0x00, 0x0d, 0x00 };
                    else
                        this.oleObjectField = new byte[] { 0x10, 0x00, 0x03, 0x00, 0x0d, 0x00 };
                    break;
                }
            //ExcelChart
            case WelriTec.Documents.OleObjectType.GraphChart:
            case WelriTec.Documents.OleObjectType.ExcelChart:
                {
                    // GraphChart and ExcelChart differ from the group above only in their Embed
                    // table.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x00, 0x02, 0x03, 0x00, 0x0d, 0x00 };
                    else
                        this.oleObjectField = new byte[] { 0x10, 0x00, 0x03, 0x00, 0x0d, 0x00 };
                    break;
                }
            //PowerPointSlideShow
            case WelriTec.Documents.OleObjectType.PowerPoint_97_2003_Slide:
            //WordDocument
            case WelriTec.Documents.OleObjectType.WordDocument:
                {
                    // PowerPoint_97_2003_Slide and WordDocument share this pair of tables.
                    if (linkType == WelriTec.Documents.OleLinkType.Embed)
                        this.oleObjectField = new byte[] { 0x00, 0x00, 0x03, 0x00, 0x01, 0x00 };
                    else
                        this.oleObjectField = new byte[] { 0x10, 0x00, 0x03, 0x00, 0x0d, 0x00 };
                    break;
                }
        }
        // The write uses the length of the array the field holds after the switch, not GetSize.
        output.Write(this.oleObjectField, 0, this.oleObjectField.Length);
    }
}
