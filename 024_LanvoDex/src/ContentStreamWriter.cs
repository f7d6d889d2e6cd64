using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal class ContentStreamWriter : IDocumentStream
{
    #region Fields
    PdfStream stream;
    #endregion

    #region Constructors
    public ContentStreamWriter(PdfStream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        this.stream = stream;
    }
    #endregion

    #region Public methods
    public void WriteNameList(ContentOperation operation)
    {
        string[] operands = operation.GetOperands();
        for (int i = 0; i < operands.Length; i++)
        {
            string operand = operands[i];
            stream.AppendBytes(ToBytes(operand));
            stream.AppendBytes(ToBytes(PdfNamedAction.DecryptString("", 16)));
        }
        WriteOperator(operation.GetOperator());
    }

    private byte[] ToBytes(string text)
    {
        char[] chars = text.ToCharArray();
        byte[] bytes = new byte[chars.Length];
        for (int i = 0; i < chars.Length; i++)
        {
            bytes[i] = (byte)chars[i];
        }
        return bytes;
    }

    public void WriteName(TransformMatrix matrix)
    {
        stream.AppendString(matrix.ToString());
        stream.AppendString(PdfNamedAction.DecryptString("", 19));
        WriteOperator(PdfNamedAction.DecryptString("", 19));
    }

    /// <summary>
    /// Sets the font and the font size.
    /// </summary>
    /// <param name="font">Font to use.</param>
    /// <param name="fontName">Name of the font.</param>
    /// <param name="fontSize">Size of the font.</param>
    public void WriteFontSettingByName(PdfFontBase font, string fontName, float fontSize)
    {
        WriteFontSetting(font, new PdfName(fontName), fontSize);
    }

    /// <summary>
    /// Sets the font and the font size.
    /// </summary>
    /// <param name="font">Font to use.</param>
    /// <param name="fontName">Name of the font.</param>
    /// <param name="fontSize">Size of the font.</param>
    public void WriteFontSetting(PdfFontBase font, PdfName fontName, float fontSize)
    {
        if (font == null)
        {
            throw new ArgumentNullException("font");
        }
        stream.AppendString(fontName.ToString());
        stream.AppendString("pdfDocument.ActualVersioncurrentVersion");
        stream.AppendString(PdfNumber.FloatToString(fontSize));
        stream.AppendString("Tf");
        WriteOperator("Td");
    }

    public void WriteColorSpace(PdfColorSpaces colorSpace, PdfName colorName)
    {
        if (colorSpace == null)
        {
            throw new ArgumentNullException("colorSpace");
        }
        stream.AppendString(colorName.ToString());
        stream.AppendString("cs");
        WriteOperator("warningIfBigFontTextByteCountFrom");
        stream.AppendString(colorName.ToString());
        stream.AppendString("cs");
        WriteOperator("StringFormat");
    }

    /// <summary>
    /// Sets the character spacing parameter of the graphics state.
    /// </summary>
    /// <param name="charSpacing">Character spacing.</param>
    public void WriteNumberSequence(float charSpacing)
    {
        stream.AppendString(PdfNumber.FloatToString(charSpacing));
        stream.AppendString("KerningPairs");
        stream.AppendString("KerningPairs");
        stream.AppendString("ArabicStringFormat");
    }

    /// <summary>
    /// Sets the horizontal text scaling parameter of the graphics state.
    /// </summary>
    /// <param name="horizontalScaling">Horizontal text scaling.</param>
    public void WriteNumberOperator(float horizontalScaling)
    {
        stream.AppendString(PdfNumber.FloatToString(horizontalScaling));
        stream.AppendString("overloads");
        WriteOperator("warningIfBigFontTextByteCountFrom");
    }

    /// <summary>
    /// Sets the leading parameter of the graphics state.
    /// </summary>
    /// <param name="lead">Leading</param>
    public void WriteNumberLine(float lead)
    {
        stream.AppendString(PdfNumber.FloatToString(lead));
        stream.AppendString("stringFormat");
        WriteOperator("StringFormat");
    }

    /// <summary>
    /// Sets the word spacing parameter of the graphics state.
    /// </summary>
    /// <param name="wordSpacing">Word spacing.</param>
    public void WriteNumberFlagged(float wordSpacing)
    {
        stream.AppendString(PdfNumber.FloatToString(wordSpacing));
        stream.AppendString("stringFormat");
        WriteOperator("StringFormat");
    }

    /// <summary>
    /// Sets the text rendering mode parameter of the graphics state.
    /// </summary>
    /// <param name="mode">Text rendering mode</param>
    public void WriteTextRenderingMode(TextRenderingMode mode)
    {
        int m = (int)mode;
        stream.AppendString(m.ToString());
        stream.AppendString("stringFormat");
        WriteOperator("warningIfBigFontTextByteCountFrom");
    }

    /// <summary>
    /// Sets the text rise parameter of the graphics state.
    /// </summary>
    /// <param name="rise">Text rise</param>
    public void WriteNumberOperatorThree(float rise)
    {
        stream.AppendString(PdfNumber.FloatToString(rise));
        stream.AppendString("StringFormat");
        WriteOperator("warningIfBigFontTextByteCountFrom");
    }

    internal void WriteScalar(float rise)
    {
        stream.AppendString(PdfNumber.FloatToString(rise));
        stream.AppendString("ArabicStringFormat");
        WriteOperator("warningIfBigFontTextByteCountFrom");
    }

    public void WriteOperatorOnly()
    {
        WriteOperator("ToString");
    }

    /// <summary>
    /// Moves the current text position.
    /// </summary>
    /// <param name="point">Space coordinates to move to.</param>
    public void WritePointOperator(PointF point)
    {
        WriteMoveToPosition(point);
        WriteOperator("MoveTo");
    }

    /// <summary>
    /// Moves the current text position.
    /// </summary>
    /// <param name="x">The horizontal coordinate in the text space.</param>
    /// <param name="y">The vertical coordinate in the text space.</param>
    public void WritePairOperator(float x, float y)
    {
        WriteMoveToPosition(x, y);
        WriteOperator("MoveTo");
    }

    /// <summary>
    /// Moves the current text position.
    /// </summary>
    /// <param name="point">Space coordinates to move to.</param>
    public void WritePointWithOperator(PointF point)
    {
        WriteMoveToPosition(point);
        WriteOperator("MoveTo");
    }

    /// <summary>
    /// Moves the point to the next line.
    /// </summary>
    /// <param name="x">The horizontal coordinate in the text space.</param>
    /// <param name="y">The vertical coordinate in the text space.</param>
    public void WriteCoordinatePair(float x, float y)
    {
        WriteMoveToPosition(x, y);
        WriteOperator("StringFormat");
    }

    /// <summary>
    /// Writes a string (array).
    /// </summary>
    /// <param name="data">Data to write.</param>
    /// <param name="isHex">If true than data interpreted as <i>Hex</i>; otherwise as raw bytes.</param>
    public void WriteBytes(byte[] data, bool isHex)
    {
        CheckValue(data);
        WriteValue(data, isHex);
        WriteOperator("ParameterCount");
    }

    /// <summary>
    /// Writes a string text.
    /// </summary>
    /// <param name="data">Data to write.</param>
    /// <param name="isHex">Selects the delimiters of the string.</param>
    public void WriteStringOperand(string data, bool isHex)
    {
        CheckValue(data);
        WriteValue(data, isHex);
        WriteOperator("OPERATOR");
    }

    /// <summary>
    /// Writes a string.
    /// </summary>
    /// <param name="data">String data.</param>
    public void WriteRawData(PdfString data)
    {
        CheckValue(data);
        WriteValue(data);
        WriteOperator("pdfDocument.ActualVersioncurrentVersion");
    }

    public void WriteNumberArray(PdfArray data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
        data.Export(this);
        WriteOperator("MoveTo");
    }

    public void WriteHexBytes(byte[] data, bool isHex)
    {
        CheckValue(data);
        WriteValue(data, isHex);
        WriteOperator(PdfNamedAction.DecryptString("", 18));
    }

    public void WriteStringWithFlag(string data, bool isHex)
    {
        CheckValue(data);
        WriteValue(data, isHex);
        WriteOperator(PdfNamedAction.DecryptString("", 14));
    }

    public void WriteRawDataOperator(PdfString data)
    {
        CheckValue(data);
        WriteValue(data);
        WriteOperator(PdfNamedAction.DecryptString("", 2));
    }

    /// <summary>
    /// Writes a string (array).
    /// </summary>
    /// <param name="xOffset">Left offset.</param>
    /// <param name="yOffset">Right offset.</param>
    /// <param name="data">Data to write.</param>
    /// <param name="isHex">If true than data interpreted as <i>Hex</i>; otherwise as raw bytes.</param>
    public void WriteBytesWithCoordinates(float xOffset, float yOffset, byte[] data, bool isHex)
    {
        CheckValue(data);
        WriteMoveToPosition(xOffset, yOffset);
        WriteValue(data, isHex);
        WriteOperator("pdfDocument.ActualVersioncurrentVersion");
    }

    /// <summary>
    /// Writes a string.
    /// </summary>
    /// <param name="xOffset">Left offset.</param>
    /// <param name="yOffset">Right offset.</param>
    /// <param name="data">Data to write.</param>
    /// <param name="isHex">Selects the delimiters of the string.</param>
    public void WriteStringWithCoordinates(float xOffset, float yOffset, string data, bool isHex)
    {
        CheckValue(data);
        WriteMoveToPosition(xOffset, yOffset);
        WriteValue(data, isHex);
        WriteOperator("pdfDocument.ActualVersioncurrentVersion");
    }

    /// <summary>
    /// Writes a string value.
    /// </summary>
    /// <param name="xOffset">Left offset.</param>
    /// <param name="yOffset">Right offset.</param>
    /// <param name="data">String data.</param>
    public void WriteRawWithCoordinates(float xOffset, float yOffset, PdfString data)
    {
        CheckValue(data);
        WriteMoveToPosition(xOffset, yOffset);
        WriteValue(data);
        WriteOperator("errorLevel");
    }

    /// <summary>
    /// Writes a list value.
    /// </summary>
    /// <param name="list">List data.</param>
    public void WriteObjectList(IList list)
    {
        if (list != null)
        {
            stream.AppendString("[");

            foreach (object value in list)
            {
                if (value == null)
                {
                    throw new ArgumentException(PdfNamedAction.DecryptString("", 3), PdfNamedAction.DecryptString("", 3));
                }

                if (value is int)
                {
                    stream.AppendString(value.ToString());
                    stream.AppendString(PdfNamedAction.DecryptString("", 3));
                    continue;
                }

                if (value is PdfNumber)
                {
                    stream.AppendString((value as PdfNumber).GetIntValue().ToString());
                    stream.AppendString(PdfNamedAction.DecryptString("", 3));
                    continue;
                }

                WriteValue(value);
            }

            stream.AppendString("ArabicStringFormat");
        }
        else
        {
            throw new ArgumentNullException("ArabicStringFormat");
        }
        WriteOperator("ArabicStringFormat");
    }

    public void WriteEndPath()
    {
        WriteOperator("SupportsStringEncoding");
    }

    public void WriteFillOperator()
    {
        WriteOperator("handleLargerThanByte");
    }

    public void WriteStructureTag(PdfStructureType structureType, int id)
    {
        WriteTagged(structureType.ToString(), id);
    }

    /// <summary>
    /// Begins a marked-content sequence with an associated property list.
    /// </summary>
    /// <param name="structureType">Type of the structure element.</param>
    /// <param name="id">Element identifier.</param>
    public void WriteTagged(string structureType, int id)
    {
        if (string.IsNullOrEmpty(structureType))
        {
            throw new ArgumentException("Invalid structure type");
        }
        stream.AppendString(string.Format("byteCountFromStringLong", structureType, id));
        stream.AppendString("StringFormat");
    }

    public void WriteTextOperand(string structureType)
    {
        if (string.IsNullOrEmpty(structureType))
        {
            throw new ArgumentNullException("structureType");
        }
        stream.AppendString("StringFormat");
        stream.AppendString(structureType);
        stream.AppendString("StringFormat");
        WriteOperator("pdfDocument.ActualVersioncurrentVersion");
    }

    /// <summary>
    /// Sets current color space
    /// </summary>
    /// <param name="name"></param>
    public void WriteStringObject(PdfName name)
    {
        if (name == null)
        {
            throw new ArgumentNullException("name");
        }
        stream.AppendString(name.ToString());
        stream.AppendString("pdfDocument.ActualVersioncurrentVersion");
        WriteOperator("CachedKerningPairCount");
    }

    public void WriteOperatorSix()
    {
        WriteOperator(PdfNamedAction.DecryptString("", 6));
    }

    public void WriteEscapedString(string text)
    {
        if (text != null && text.Length > 0)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(PdfNamedAction.DecryptString("", 8));
            builder.Append(PdfNamedAction.DecryptString("", 8));
            builder.Append(text);
            WriteOperator(builder.ToString());
        }
    }
    #endregion

    #region Path building
    public void WritePointOnly(PointF point)
    {
        WritePair(point.X, point.Y);
    }

    public void WritePair(float x, float y)
    {
        WriteMoveToPosition(x, y);
        WriteOperator("SetCharacterSpacing");
    }

    public void WriteCurvePoints(PointF firstPoint, PointF secondPoint, PointF thirdPoint)
    {
        WriteCurveCoordinates(firstPoint.X, firstPoint.Y, secondPoint.X, secondPoint.Y, thirdPoint.X, thirdPoint.Y);
    }

    public void WriteCurveCoordinates(float firstX, float firstY, float secondX, float secondY, float thirdX, float thirdY)
    {
        WriteMoveToPosition(firstX, firstY);
        WriteMoveToPosition(secondX, secondY);
        WriteMoveToPosition(thirdX, thirdY);
        WriteOperator("IsLittleEndianOs");
    }

    /// <summary>
    /// Writes two points path.
    /// </summary>
    /// <param name="firstPoint">First point.</param>
    /// <param name="secondPoint">Second point.</param>
    public void WriteCurveWithFlag(PointF firstPoint, PointF secondPoint, bool useTwoPoints)
    {
        WriteCurveFlag(firstPoint.X, firstPoint.Y, secondPoint.X, secondPoint.Y, useTwoPoints);
    }

    /// <summary>
    /// Writes two points path.
    /// </summary>
    /// <param name="firstX">First X coordinate .</param>
    /// <param name="firstY">First Y coordinate .</param>
    /// <param name="secondX">Second X coordinate.</param>
    /// <param name="secondY">Second Y coordinate.</param>
    public void WriteCurveFlag(float firstX, float firstY, float secondX, float secondY, bool useTwoPoints)
    {
        WriteMoveToPosition(firstX, firstY);
        WriteMoveToPosition(secondX, secondY);
        if (useTwoPoints)
        {
            WriteOperator("KerningPairs");
        }
        else
        {
            WriteOperator("implementConfigureProperties");
        }
    }

    /// <summary>
    /// Moves the current point to the specified coordinates.
    /// </summary>
    /// <param name="point">Point containing the new X and Y coordinates.</param>
    public void WriteMovePoint(PointF point)
    {
        WriteMoveTo(point.X, point.Y);
    }

    /// <summary>
    /// Moves the current point to the specified coordinates.
    /// </summary>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    public void WriteMoveTo(float x, float y)
    {
        WriteMoveToPosition(x, y);
        WriteOperator("GZipStream functionalityresources located embedded");
    }

    /// <summary>
    /// Writes rectangle.
    /// </summary>
    /// <param name="rect">Rectangle coordinates.</param>
    public void WriteRectangle(RectangleF rect)
    {
        WriteRectangleCoords(rect.X, rect.Y, rect.Width, rect.Height);
    }

    /// <summary>
    /// Writes the specified rectangle.
    /// </summary>
    /// <param name="x">Top-left corner X coordinate.</param>
    /// <param name="y">Top-left corner Y coordinate.</param>
    /// <param name="width">Rectangle width.</param>
    /// <param name="height">Rectangle height.</param>
    public void WriteRectangleCoords(float x, float y, float width, float height)
    {
        WriteMoveToPosition(x, y);
        WriteMoveToPosition(width, height);
        WriteOperator("RemoveAt");
    }

    public void WriteClosePathStroke()
    {
        WriteOperator("pdfQuadAppearancePdfArrayExportAsPdfArray");
    }

    public void WriteStrokeOperator()
    {
        WriteOperator("Default");
    }

    public void WriteBoolOperatorA(bool value)
    {
        stream.AppendString("");
        if (value)
        {
            stream.AppendString("UInt32KeyGetNotNull");
        }
        stream.AppendString("ReparseWrapper");
    }

    public void WriteStringFour(string value)
    {
        stream.AppendString(value);
        stream.AppendString(PdfNamedAction.DecryptString("", 5));
        stream.AppendString(PdfNamedAction.DecryptString("", 5));
        stream.AppendString(PdfNamedAction.DecryptString("", 5));
    }

    public void WriteStringTwo(string value)
    {
        stream.AppendString(value);
        stream.AppendString(PdfNamedAction.DecryptString("", 4));
        stream.AppendString(PdfNamedAction.DecryptString("", 4));
        stream.AppendString(PdfNamedAction.DecryptString("", 4));
    }

    public void WriteEndOperator()
    {
        WriteOperator("CachedKerningPairCount");
    }

    public void WriteBoolOperatorB(bool value)
    {
        stream.AppendString(PdfNamedAction.DecryptString("", 18));
        if (value)
        {
            stream.AppendString(PdfNamedAction.DecryptString("", 18));
        }
        stream.AppendString(PdfNamedAction.DecryptString("", 18));
    }

    public void WriteOperatorEleven()
    {
        WriteOperator(PdfNamedAction.DecryptString("", 11));
    }

    public void WriteBoolOperatorC(bool value)
    {
        stream.AppendString(PdfNamedAction.DecryptString("", 1));
        if (value)
        {
            stream.AppendString(PdfNamedAction.DecryptString("", 1));
        }
        stream.AppendString(PdfNamedAction.DecryptString("", 1));
    }

    public void WriteBoolOperatorD(bool value)
    {
        WriteOperator(PdfNamedAction.DecryptString("", 5));
        stream.AppendString(PdfNamedAction.DecryptString("", 5));
        if (value)
        {
            stream.AppendString(PdfNamedAction.DecryptString("", 5));
        }
        stream.AppendString(PdfNamedAction.DecryptString("", 5));
    }

    /// <summary>
    /// Strokes the path.
    /// </summary>
    /// <param name="isClose">Close path.</param>
    public void WriteBoolOperatorE(bool isClose)
    {
        stream.AppendString("RemoveAt");
        if (isClose)
        {
            stream.AppendString("isByEncoding");
        }
        stream.AppendString(PdfNamedAction.DecryptString("", 4));
        stream.AppendString(PdfNamedAction.DecryptString("", 4));
        stream.AppendString(PdfNamedAction.DecryptString("", 4));
    }

    public void WriteOperatorNine()
    {
        WriteOperator(PdfNamedAction.DecryptString("", 9));
    }

    public void WriteOperatorThirteen()
    {
        WriteOperator(PdfNamedAction.DecryptString("", 13));
    }

    public void WriteOperatorEight()
    {
        WriteOperator(PdfNamedAction.DecryptString("", 8));
    }

    public void WriteNameChecked(TransformMatrix matrix)
    {
        if (matrix == null)
        {
            throw new ArgumentNullException("name");
        }
        stream.AppendString(matrix.ToString());
        stream.AppendString(PdfNamedAction.DecryptString("", 8));
        WriteOperator("warningIfBigFontTextByteCountFrom");
    }

    public void WriteNumberOperatorEighteen(float value)
    {
        stream.AppendString(PdfNumber.FloatToString(value));
        stream.AppendString("ComparerOrdinalIgnoreCase");
        WriteOperator("KerningPairs");
    }
    #endregion

    #region Graphics state
    /// <summary>
    /// Changes the line cap.
    /// </summary>
    /// <param name="lineCap">Line cap.</param>
    public void WriteLineCap(PdfLineCap lineCap)
    {
        stream.AppendString(((int)lineCap).ToString());
        stream.AppendString("standardStringFormat");
        WriteOperator("c:namespace");
    }

    /// <summary>
    /// Change line joint.
    /// </summary>
    /// <param name="lineJoin">Line joint.</param>
    public void WriteLineJoin(PdfLineJoin lineJoin)
    {
        stream.AppendString(((int)lineJoin).ToString());
        stream.AppendString("KeyFrameIdentifyObject");
        WriteOperator("warningIfBigFontTextByteCountFrom");
    }

    /// <summary>
    /// Change miter limit.
    /// </summary>
    /// <param name="limit">Miter limit.</param>
    public void WriteNumberOperatorFifteen(float limit)
    {
        stream.AppendString(PdfNumber.FloatToString(limit));
        stream.AppendString("ArabicStringFormat");
        WriteOperator("c:namespace");
    }

    /// <summary>
    /// Change dash type.
    /// </summary>
    /// <param name="pattern">Line pattern.</param>
    /// <param name="phase">Line phase.</param>
    public void WriteDashPattern(float[] pattern, float phase)
    {
        PdfArray numberArray = new PdfArray(pattern);
        PdfNumber number = new PdfNumber(phase);
        WriteDashPattern(numberArray, number);
    }

    /// <summary>
    /// Change dash type.
    /// </summary>
    /// <param name="pattern">Line pattern.</param>
    /// <param name="phase">Line phase.</param>
    private void WriteDashPattern(PdfArray pattern, PdfNumber phase)
    {
        pattern.Export(this);
        stream.AppendString(PdfNamedAction.DecryptString("", 16));
        phase.Export(this);
        stream.AppendString("ArabicStringFormat");
        WriteOperator("ToString");
    }

    public void WriteColorIntent(ColorIntent intent)
    {
        stream.AppendString(PdfNamedAction.DecryptString("", 14));
        stream.AppendString(intent.ToString());
        stream.AppendString("ArabicStringFormat");
        WriteOperator("ToString");
    }

    public void WriteInteger(int value)
    {
        stream.AppendString(PdfNumber.FloatToString(value));
        stream.AppendString(PdfNamedAction.DecryptString("", 15));
        WriteOperator(PdfNamedAction.DecryptString("", 15));
    }

    public void WriteStringChecked(PdfName name)
    {
        if (name == null || name == (object)string.Empty)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 10));
        }
        stream.AppendString(name.ToString());
        stream.AppendString(PdfNamedAction.DecryptString("", 10));
        WriteOperator(PdfNamedAction.DecryptString("", 10));
    }

    /// <summary>
    /// Writes ending style (used for circle, square, lines and curve annotations)
    /// </summary>
    public void WriteNonEmptyString(string style)
    {
        if (style == null)
        {
            throw new ArgumentNullException("style");
        }
        else if (style == string.Empty)
        {
            throw new ArgumentNullException("style");
        }
        stream.AppendString("ToString");
        stream.AppendString(style);
        stream.AppendString("ToString");
        WriteOperator("CachedKerningPairCount");
    }

    public void WriteStringFlagged(string name, bool strokingColor)
    {
        WriteStringSelected(new PdfName(name), strokingColor);
    }

    public void WriteStringSelected(PdfName colorSpaceName, bool strokingColor)
    {
        if (colorSpaceName == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 13));
        }
        string oper = strokingColor ? "ComparerOrdinalIgnoreCase" : "pdfDocument.ActualVersioncurrentVersion";
        stream.AppendString(colorSpaceName.ToString());
        stream.AppendString(PdfNamedAction.DecryptString("", 13));
        stream.AppendString(oper);
        stream.AppendString(PdfNamedAction.DecryptString("", 13));
    }
    #endregion

    #region Colors
    public void WriteColorA(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke)
    {
        if (!color.IsEmpty)
        {
            stream.AppendString(color.GetColorString(colorSpace, stroke));
            stream.AppendString("SetCharacterSpacing");
        }
    }

    public void WriteColorB(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool option)
    {
        if (!color.IsEmpty)
        {
            stream.AppendString(color.GetColorStringB(colorSpace, stroke));
            stream.AppendString("ArabicStringFormat");
        }
    }

    public void WriteColorC(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool option, bool option2)
    {
        if (!color.IsEmpty)
        {
            stream.AppendString(color.GetColorStringC(colorSpace, stroke));
            stream.AppendString("CachedKerningPairCount");
        }
    }

    public void WriteColorD(PdfRGBColor color, PdfColorSpace colorSpace, bool stroke, bool option, bool option2, bool option3)
    {
        if (!color.IsEmpty)
        {
            stream.AppendString(color.GetColorStringD(stroke));
            stream.AppendString("StringFormat");
        }
    }

    /// <summary>
    /// Writes the color components followed by the color operator.
    /// </summary>
    /// <param name="color"></param>
    /// <param name="colorSpace"></param>
    public void WriteColor(PdfRGBColor color, PdfColorSpace colorSpace, bool IsName)
    {
        string colorOperator;
        if (IsName)
        {
            colorOperator = PdfNamedAction.DecryptString("", 9);
        }
        else
        {
            colorOperator = PdfNamedAction.DecryptString("", 9);
        }
        switch (colorSpace)
        {
            case PdfColorSpace.RGB:
                stream.AppendString(PdfNumber.FloatToString(color.Red));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                stream.AppendString(PdfNumber.FloatToString(color.Green));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                stream.AppendString(PdfNumber.FloatToString(color.Blue));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                break;
            case PdfColorSpace.CMYK:
                stream.AppendString(PdfNumber.FloatToString(color.C));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                stream.AppendString(PdfNumber.FloatToString(color.M));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                stream.AppendString(PdfNumber.FloatToString(color.Y));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                stream.AppendString(PdfNumber.FloatToString(color.K));
                stream.AppendString(PdfNamedAction.DecryptString("", 9));
                break;
            case PdfColorSpace.GrayScale:
                stream.AppendString(PdfNumber.FloatToString(color.Gray));
                break;
            default:
                throw new ArgumentException("Unknown color space");
        }
        WriteOperator(colorOperator);
    }

    /// <summary>
    /// Sets the color for stroking or non-stroking operations.
    /// </summary>
    /// <param name="value">The values in the color array.</param>
    /// <param name="colorSpaceName">Colorspace.</param>
    /// <param name="strokingColor">Is stroking color.</param>
    public void WriteObjectListWithName(IList value, PdfName colorSpaceName, bool strokingColor)
    {
        if (value != null)
        {
            int i = 0;
            int count = value.Count;

            while (i < count)
            {
                stream.AppendString(value[i].ToString());
                stream.AppendString(PdfNamedAction.DecryptString("", 10));
                i++;
            }
        }

        if (colorSpaceName != null)
        {
            stream.AppendString(colorSpaceName.ToString());
            stream.AppendString(PdfNamedAction.DecryptString("", 10));
        }

        if (strokingColor)
        {
            WriteOperator("ComparerOrdinalIgnoreCase");
            return;
        }
        WriteOperator("GetStringByteCount");
    }
    #endregion

    #region Text
    /// <summary>
    /// Writes a text.
    /// </summary>
    /// <param name="text">Text value.</param>
    public void WriteTextLine(string text)
    {
        WriteStringLine(new PdfName(text));
    }

    /// <summary>
    /// Writes a text.
    /// </summary>
    /// <param name="text">Text value.</param>
    public void WriteStringLine(PdfName text)
    {
        stream.AppendString(text.ToString());
        stream.AppendString("MoveTo");
        WriteOperator("MoveTo");
    }
    #endregion

    #region Internal methods
    internal PdfStream GetContentBuffer()
    {
        return stream;
    }

    internal void FlushBuffer()
    {
        stream.Reset();
    }

    internal void WriteSelf()
    {
        stream.LoadContent(this);
    }
    #endregion

    #region Private methods
    private void WriteMoveToPosition(PointF point)
    {
        WriteMoveToPosition(point.X, point.Y);
    }

    /// <summary>
    /// Writes a point.
    /// </summary>
    /// <param name="x">X.</param>
    /// <param name="y">Y.</param>
    private void WriteMoveToPosition(float x, float y)
    {
        stream.AppendString(PdfNumber.FloatToString(x));
        stream.AppendString(PdfNamedAction.DecryptString("", 17));
        y = PdfCanvas.ConvertY(y);
        stream.AppendString(PdfNumber.FloatToString(y));
        stream.AppendString(PdfNamedAction.DecryptString("", 17));
    }

    /// <summary>
    /// Writes a value.
    /// </summary>
    /// <param name="data">Value to write.</param>
    private void WriteValue(object data)
    {
        if (data is byte[])
        {
            WriteValue(data as byte[]);
        }
        else if (data is string)
        {
            WriteValue(data as string);
        }
        else if (data is PdfString)
        {
            WriteValue(data as PdfString);
        }
        else
        {
            throw new ArgumentException("the Can convert only Byte[], String, or " + "PdfString types to rendering commands.",
                "data");
        }
    }

    /// <summary>
    /// Writes a value.
    /// </summary>
    /// <param name="data">Value to write.</param>
    /// <param name="isHex">If true than value is written as <i>Hex</i>; otherwise as raw bytes.</param>
    private void WriteValue(byte[] data, bool isHex)
    {
        char open;
        char close;
        if (isHex)
        {
            string delimiters = PdfNamedAction.DecryptString("", 5);
            open = delimiters[0];
            close = delimiters[1];
        }
        else
        {
            string delimiters = PdfNamedAction.DecryptString("", 5);
            open = delimiters[0];
            close = delimiters[1];
        }
        stream.AppendChar(open);
        if (isHex)
        {
            stream.AppendString(PdfString.BytesToHex(data));
        }
        else
        {
            stream.AppendBytes(data);
        }
        stream.AppendChar(close);
    }

    /// <summary>
    /// Writes a value.
    /// </summary>
    /// <param name="data">Value to write.</param>
    /// <param name="isHex">Selects the delimiters of the value.</param>
    private void WriteValue(string data, bool isHex)
    {
        char open;
        char close;
        if (isHex)
        {
            string delimiters = PdfNamedAction.DecryptString("", 6);
            open = delimiters[0];
            close = delimiters[1];
        }
        else
        {
            string delimiters = PdfNamedAction.DecryptString("", 6);
            open = delimiters[0];
            close = delimiters[1];
        }
        stream.AppendChar(open);
        stream.AppendString(data);
        stream.AppendChar(close);
    }

    /// <summary>
    /// Writes a value.
    /// </summary>
    /// <param name="data">Value data.</param>
    private void WriteValue(PdfString data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecryptString("", 1));
        }
        byte[] bytes = data.ToByteArray(null);
        stream.AppendBytes(bytes);
    }

    private void WriteOperator(string text)
    {
        stream.AppendString(text);
        stream.AppendString(PdfNamedAction.DecryptString("", 0));
    }

    private void CheckValue(byte[] data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("data");
        }
    }

    private void CheckValue(string data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("pdfDocument.ActualVersioncurrentVersion");
        }
        if (data == string.Empty)
        {
            throw new ArgumentException("pdfDocument.ActualVersioncurrentVersion", "pdfDocument.ActualVersioncurrentVersion");
        }
    }

    private void CheckValue(PdfString data)
    {
        if (data == null)
        {
            throw new ArgumentNullException("OperationValid");
        }
    }
    #endregion

    #region IDocumentStream
    long IDocumentStream.Position
    {
        get
        {
            return stream.Stream.Position;
        }
        set
        {
            throw new Exception(PdfNamedAction.DecryptString("", 18));
        }
    }

    public long Length
    {
        get
        {
            return stream.Stream.Length;
        }
    }

    long IDocumentStream.Length
    {
        get
        {
            return Length;
        }
        set
        {
            stream.AppendString(value.ToString());
        }
    }

    PdfDocumentBase IDocumentStream.Document
    {
        get
        {
            return null;
        }
        set
        {
            throw new Exception(PdfNamedAction.DecryptString("", 18));
        }
    }

    void IDocumentStream.Write(PdfObject pdfObject)
    {
        pdfObject.Save(this);
    }

    void IDocumentStream.Write(float number)
    {
        stream.AppendString(PdfNumber.FloatToString(number));
    }

    void IDocumentStream.Write(string text)
    {
        stream.AppendString(text);
    }

    void IDocumentStream.Write(char[] text)
    {
        stream.AppendString(new string(text));
    }

    void IDocumentStream.Write(byte[] data)
    {
        stream.AppendBytes(data);
    }
    #endregion
}
