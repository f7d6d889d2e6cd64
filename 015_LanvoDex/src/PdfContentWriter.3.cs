using System;
using System.Collections;
using System.Drawing;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.ColorSpace;
using LanvoDex.Graphics;

internal partial class PdfContentWriter : PdfWriter2
{
    #region Fields
    private PdfStreamContent stream;
    #endregion

    #region Constructors

    public PdfContentWriter(PdfStreamContent stream)
    {
        if(stream == null)
        {
            throw new ArgumentNullException("stream");
        }
        this.stream = stream;
    }

    #endregion

    #region Properties

    public long Length
    {
        get
        {
            return stream.GetContentStream().Length;
        }
    }

    #endregion

    #region Methods
    public void WriteStatement(ContentOperation item)
    {
        string[] operands = item.Operands;
        for (int i = 0; i < operands.Length; i++)
        {
            string operand = operands[i];
            stream.AppendString(operand);
            stream.AppendString("\x0020");
        }
        WriteOperatorText(item.OperatorName);
    }

#if LANVODEX_015_UNNAMED_COPIES // WriteToken(PatternResource): writes a dash token (text, then the d operator); called by no built file, and no built class is that token (024 PatternResource.2, a /Pattern stream, is out)
    public void WriteToken(PatternResource token)
    {
        stream.AppendString(token.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.LineDash);
    }
#endif

    public void WriteFont(PdfFontBase font, string name, float size)
    {
        WriteFontReference(font, new PdfName(name), size);
    }

    public void WriteFontReference(PdfFontBase font, PdfName name, float size)
    {
        if(font == null)
        {
            throw new ArgumentNullException("font");
        }
        stream.AppendString(name.ToString());
        stream.AppendString("\x0020");
        stream.AppendString(PdfNumber.FormatFloat(size));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.SetFont);
    }
    public void WriteColorSpaceName(PdfColorSpaces colorspace,PdfName name)
    {
        if(colorspace == null)
        {
            throw new ArgumentNullException("color space");
        }
        stream.AppendString(name.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.ColorspaceFill);
        stream.AppendString(name.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.ColorspaceStroke);
    }
    public void WriteNumber(float flatness)
    {
        stream.AppendString(PdfNumber.FormatFloat(flatness));
        stream.AppendString("\x0020");
        stream.AppendString(PdfOperators.CharacterSpace);
        stream.AppendString(PdfOperators.NewLine);
    }
    public void WriteNumberLine(float grayscale)
    {
        stream.AppendString(PdfNumber.FormatFloat(grayscale));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.WordSpace);
    }
    public void WriteNumberOperator(float grayscale)
    {
        stream.AppendString(PdfNumber.FormatFloat(grayscale));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.SetHorizontalScale);
    }
    public void WriteReal(float width)
    {
        stream.AppendString(PdfNumber.FormatFloat(width));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.TextLeading);
    }

    public void WriteTextRenderingMode(TextRenderingMode mode)
    {
        stream.AppendString(((int)mode).ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.TextRenderingMode);
    }

    public void WriteAngle(float charSpacing)
    {
        stream.AppendString(PdfNumber.FormatFloat(charSpacing));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.TextRise);
    }

    internal void WriteDashOffset(float wordSpacing)
    {
        stream.AppendString(PdfNumber.FormatFloat(wordSpacing));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.LineWidth);
    }

    public void WriteOperator()
    {
        WriteOperatorText(PdfOperators.SetCurrentTextPoint);
    }
    public void WritePoint(PointF point)
    {
        WriteCoordinates(point);
        WriteOperatorText(PdfOperators.DisplayTextWithTranslation);
    }

    public void WriteCoordinatePair(float x3, float y3)
    {
        WriteCoordinates(x3, y3);
        WriteOperatorText(PdfOperators.DisplayTextWithTranslation);
    }
    public void WritePointOperator(PointF point)
    {
        WriteCoordinates(point);
        WriteOperatorText(PdfOperators.DisplayTextWithLeading);
    }

    public void WriteCoordinatePairOperator(float x, float y)
    {
        WriteCoordinates(x, y);
        WriteOperatorText(PdfOperators.DisplayTextWithLeading);
    }

    public void WriteBytes(byte[] data, bool unicode)
    {
        CheckBytes(data);
        WriteBytesValue(data, unicode);
        WriteOperatorText(PdfOperators.ShowText);
    }

    public void WriteString(string value, bool unicode){
        CheckText(value);
        WriteTextValue(value, unicode);
        WriteOperatorText(PdfOperators.ShowText);
    }
    public void WriteDataObject(PdfString value){
        CheckDataObject(value);
        WriteStringObject(value);
        WriteOperatorText(PdfOperators.ShowText);
    }
    public void WriteArray(PdfArray page){
        if(page == null){
            throw new ArgumentNullException("page");
        }
        page.Accept(this);
        WriteOperatorText(PdfOperators.Do);
    }
    public void WriteBytesLine(byte[] value, bool unicodeFontFormat){
        CheckBytes(value);
        WriteBytesValue(value, unicodeFontFormat);
        WriteOperatorText(PdfOperators.ShowTextToNextLine);
    }

    public void WriteStringLine(string value, bool unicodeFontFormat){
        CheckText(value);
        WriteTextValue(value, unicodeFontFormat);
        WriteOperatorText(PdfOperators.ShowTextToNextLine);
    }

    public void WriteDataObjectOperator(PdfString value){
        CheckDataObject(value);
        WriteStringObject(value);
        WriteOperatorText(PdfOperators.ShowTextToNextLine);
    }
    public void WriteBytesAt(float wordSpacing,float charSpacing, byte[] value, bool unicode){
        CheckBytes(value);
        WriteCoordinates(wordSpacing,charSpacing);
        WriteBytesValue(value,unicode);
        WriteOperatorText(PdfOperators.MoveShowTextToNextLine);
    }
    public void WriteStringAt(float wordSpacing, float charSpacing, string value, bool unicode){
        CheckText(value);
        WriteCoordinates(wordSpacing,charSpacing);
        WriteTextValue(value, unicode);
        WriteOperatorText(PdfOperators.MoveShowTextToNextLine);
    }
    public void WriteDataObjectAt(float wordSpacing, float charSpacing, PdfString value){
        CheckDataObject(value);
        WriteCoordinates(wordSpacing,charSpacing);
        WriteStringObject(value);
        WriteOperatorText(PdfOperators.MoveShowTextToNextLine);
    }

    public void WriteList(IList array)
    {
        if(array == null)
        {
            throw new ArgumentNullException("array");
        }
        stream.AppendString("\x005B");
        foreach(object obj in array)
        {
            if (obj == null)
            {
                throw new ArgumentException("The array contains a null item.", "array");
            }
            if (obj is PdfNumber)
            {
                stream.AppendString((obj as PdfNumber).IntValue.ToString());
                stream.AppendString("\x0020");
            }
            else if (obj is int)
            {
                stream.AppendString(obj.ToString());
                stream.AppendString("\x0020");
            }
            else
            {
                WriteListObject(obj);
            }
        }
        stream.AppendString("\x005D");
        WriteOperatorText(PdfOperators.ShowFormattedText);
    }
    public void WriteSeparator(){
        WriteOperatorText(PdfOperators.BeginText);
    }
    public void WriteNewLine(){
        WriteOperatorText(PdfOperators.EndText);
    }
    public void WriteStructureTag(PdfStructureType label,int identifier){
        WriteTagged(label.ToString(), identifier);
    }
    public void WriteTagged(string label, int identifier)
    {
        if (string.IsNullOrEmpty(label))
        {
            throw new ArgumentException("label");
        }
        stream.AppendString(String.Format("\x002F{0} \x003C\x003C/MCID {1}\x003E\x003E BDC", label, identifier));
        stream.AppendString("\x0020");
    }
    public void WriteText(string tagName){
        if(tagName == null || tagName == string.Empty){
            throw new ArgumentNullException("tagName");
        }
        stream.AppendString("\x002F");
        stream.AppendString(tagName);
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.Tag);
    }
    public void WriteName(PdfName fontName){
        if(PdfName.Equality(fontName, null)){
            throw new ArgumentNullException("fontName");
        }
        stream.AppendString(fontName.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.SetFont);
    }
    public void WriteMarker(){
        WriteOperatorText(PdfOperators.EndMarkedContent);
    }
    public void WriteEscapedString(string value){
        if(value != null && value.Length > 0){
            StringBuilder strBui = new StringBuilder();
            strBui.Append("\x0020"); 
            strBui.Append("\x0020"); 
            strBui.Append(value);
            WriteOperatorText(strBui.ToString());
        }
    }
    public void WritePointOffset(PointF location){
        WriteOffsetPair(location.X, location.Y);
    }
    public void WriteOffsetPair(float x, float y){
        WriteCoordinates(x, y);
        WriteOperatorText(PdfOperators.CurrentPoint);
    }
    public void WriteCurve(PointF first, PointF second, PointF third){
        WriteCurveCoordinates(first.X, first.Y, second.X, second.Y, third.X, third.Y);
    }
    public void WriteCurveCoordinates(float x1, float y1, float x2, float y2, float x3, float y3){
        WriteCoordinates(x1, y1);
        WriteCoordinates(x2, y2);
        WriteCoordinates(x3, y3);
        WriteOperatorText(PdfOperators.BezierCurve);
    }
    public void WriteLineSegment(PointF first, PointF third, bool initialPoint){
        WriteRectangleSegment(first.X, first.Y, third.X,third.Y,initialPoint);
    }
    public void WriteRectangleSegment(float x, float y,float x3, float y3, bool initialPoint){
        WriteCoordinates(x, y);
        WriteCoordinates(x3, y3);
        if(initialPoint){
            WriteOperatorText(PdfOperators.BezierPoints);
        }else{
            WriteOperatorText(PdfOperators.Bezier2Curve);
        }
    }
    public void WritePointLine(PointF point){
        WriteCoordinatePairLine(point.X, point.Y);
    }

    public void WriteCoordinatePairLine(float x, float y)
    {
        WriteCoordinates(x, y);
        WriteOperatorText(PdfOperators.LineTo);
    }
    public void WriteRectangle(RectangleF rect){
        WriteRectangleCoordinates(rect.X, rect.Y, rect.Width, rect.Height);
    }
    public void WriteRectangleCoordinates(float x, float y, float width, float height){
        WriteCoordinates(x, y);
        WriteCoordinates(width, height);
        WriteOperatorText(PdfOperators.Rectangle);
    }
    public void WriteClosePath(){
        WriteOperatorText(PdfOperators.ClosePath);
    }
    public void WriteFillOperator()
    {
        WriteOperatorText(PdfOperators.SaveGraphicsState);
    }
    public void WriteBoolState(bool useTranslation)
    {
        stream.AppendString(PdfOperators.FillPath); 
        if (useTranslation)
        {
            stream.AppendString(PdfOperators.EvenOdd);
        }
        stream.AppendString("\x0020");
    }
    public void WriteStrokeOperator(){
        WriteOperatorText(PdfOperators.StrokePath);
    }
    public void WriteBoolFlag(bool useCharacterSpacing)
    {
        stream.AppendString(PdfOperators.FillStrokePath); 
        if (useCharacterSpacing)
        {
            stream.AppendString(PdfOperators.EvenOdd);
        }
        stream.AppendString("\x0020");
    }
    public void WriteSimpleOperator()
    {
        WriteOperatorText(PdfOperators.CloseStrokePath);
    }
    public void WriteBoolOperator(bool useShift)
    {
        stream.AppendString(PdfOperators.CloseFillStrokePath); 
        if (useShift)
        {
            stream.AppendString(PdfOperators.EvenOdd);
        }
        stream.AppendString("\x0020");
    }
    public void WriteBoolOperatorAlt(bool useShift)
    {
        WriteOperatorText(PdfOperators.ClosePath);
        stream.AppendString(PdfOperators.FillPath); 
        if (useShift)
        {
            stream.AppendString(PdfOperators.EvenOdd);
        }
        stream.AppendString("\x0020");
    }
    public void WriteBoolOperatorLine(bool useShift)
    {
        stream.AppendString(PdfOperators.ClipPath); 
        if (useShift)
        {
            stream.AppendString(PdfOperators.EvenOdd);
        }
        stream.AppendString("\x0020");
        stream.AppendString(PdfOperators.EndPath);
        stream.AppendString("\x0020");
    }
    public void WriteClip(){
        WriteOperatorText(PdfOperators.EndPath);
    }
    public void WriteEvenOddClip(){
        WriteOperatorText(PdfOperators.SaveGraphicsState);
    }
    public void WriteNewPath(){
        WriteOperatorText(PdfOperators.RestoreGraphicsState);
    }
    public void WriteTokenOperator(Transform2 m) 
    {
        if (m == null)
        {
            throw new ArgumentNullException("m");
        }
        stream.AppendString(m.ToString()); 
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.ConcatMatrix);
    }
    public void WriteNumberWithOperator(float size)
    {
        stream.AppendString(PdfNumber.FormatFloat(size));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.SetHorizontalScale); 
    }
    public void WriteLineCap(PdfLineCap lineCap)
    {
        stream.AppendString(((int)lineCap).ToString()); 
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.LineCap);
    }
    public void WriteLineJoin(PdfLineJoin lineJoin)
    {
        stream.AppendString(((int)lineJoin).ToString()); 
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.LineJoin);
    }
    public void WriteWidth(float miterLimit)
    {
        stream.AppendString(PdfNumber.FormatFloat(miterLimit));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.MiterLimit);
    }
    public void WriteDashPattern(float[] dashPattern,float distance)
    {
        PdfArray pa = new PdfArray(dashPattern);
        PdfNumber dis = new PdfNumber(distance);
        WriteDashPattern(pa, dis);
    }
    private void WriteDashPattern(PdfArray array, PdfNumber distance)
    {
        array.Accept(this);
        stream.AppendString("\x0020");
        distance.Accept(this);
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.LineDash);
    }
    public void WriteColorIntent(ColorIntent intent)
    {
        stream.AppendString("\x002F");
        stream.AppendString(intent.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.ColorRenderingIntent);
    }
    public void WriteInteger(int size)
    {
        stream.AppendString(PdfNumber.FormatFloat(size));
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.SetFont);
    }
    public void WriteNameOperator(PdfName name)
    {
        if(PdfName.Equality(name, null) || PdfName.AreEqual(name, string.Empty))
        {
            throw new ArgumentNullException("name");
        }
        stream.AppendString(name.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.SetBlendMode);
    }
    public void WriteStringOperator(string layerName)
    {
        if(layerName == null || layerName == string.Empty)
        {
            throw new ArgumentNullException("layerName");
        }
        stream.AppendString("\x002F");
        stream.AppendString(layerName);
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.BeginLayer);
    }
    public void WriteNamedBool(string layerName, bool layerType){
        WriteNameAndBool(new PdfName(layerName), layerType);
    }
    public void WriteNameAndBool(PdfName layerName, bool layerType){
        if (PdfName.Equality(layerName, null))
        {
            throw new ArgumentNullException("layerName");
        }
        string operatorValue = PdfOperators.PartailLayer;
        if (layerType)
        {
            operatorValue = PdfOperators.CombineLayer;
        }
        stream.AppendString(layerName.ToString());
        stream.AppendString("\x0020");
        stream.AppendString(operatorValue);
        stream.AppendString("\x0020");
    }
    public void WriteColor(PdfRGBColor color, PdfColorSpace colorspace, bool forStroke)
    {
        switch (color.IsEmpty)
        {
            case false:
                stream.AppendString(color.GetFillOperator(colorspace, forStroke));
                stream.AppendString("\x0020");
                break;
        }
    }

    public void WriteColorStroke(PdfRGBColor color, PdfColorSpace colorspace, bool forStroke, bool forImage)
    {
        switch (color.IsEmpty)
        {
            case false:
                stream.AppendString(color.GetStrokeOperator(colorspace, forStroke));
                stream.AppendString("\x0020");
                break;
        }
    }
    public void WriteColorFill(PdfRGBColor color, PdfColorSpace colorspace, bool forStroke, bool forImage, bool forPath)
    {
        switch (color.IsEmpty)
        {
            case false:
                stream.AppendString(color.GetNonStrokeOperator(colorspace, forStroke));
                stream.AppendString("\x0020");
                break;
        }
    }
    public void WriteColorFull(PdfRGBColor color, PdfColorSpace colorspace, bool forStroke, bool forImage, bool forPath, bool iccBased)
    {
        switch (color.IsEmpty)
        {
            case false:
                stream.AppendString(color.FormatGreenOperator(forStroke));
                stream.AppendString("\x0020");
                break;
        }
    }
    public void WriteColorWithSpace(PdfRGBColor color, PdfColorSpace colorspace, bool forStroke)
    {
        string colorOperator;
        if (forStroke)
        {
            colorOperator = PdfOperators.SetRGBStroke;
        }
        else
        {
            colorOperator = PdfOperators.SetRGBFill;
        }
        switch (colorspace)
        {
            case PdfColorSpace.GrayScale:
                stream.AppendString(PdfNumber.FormatFloat(color.Gray));
                stream.AppendString("\x0020");
                break;
            case PdfColorSpace.CMYK:
                stream.AppendString(PdfNumber.FormatFloat(color.Cyan));
                stream.AppendString("\x0020");
                stream.AppendString(PdfNumber.FormatFloat(color.Magenta));
                stream.AppendString("\x0020");
                stream.AppendString(PdfNumber.FormatFloat(color.Yellow));
                stream.AppendString("\x0020");
                stream.AppendString(PdfNumber.FormatFloat(color.Black));
                stream.AppendString("\x0020");
                break;
            case PdfColorSpace.RGB:
                stream.AppendString(PdfNumber.FormatFloat(color.Red));
                stream.AppendString("\x0020");
                stream.AppendString(PdfNumber.FormatFloat(color.Green));
                stream.AppendString("\x0020");
                stream.AppendString(PdfNumber.FormatFloat(color.Blue));
                stream.AppendString("\x0020");
                break;
            default:
                throw new ArgumentException("colorspace");
        }
        WriteOperatorText(colorOperator);
    }
    public void WriteListItems(IList array, PdfName name, bool relativeSize)
    {
        if(array != null)
        {
            int count = array.Count;
            for (int i = 0; i < count; i++)
            {
                stream.AppendString(array[i].ToString());
                stream.AppendString("\x0020");
            }
        }
        if (PdfName.Inequality(name, null))
        {
            stream.AppendString(name.ToString());
            stream.AppendString("\x0020");
        }
        if (relativeSize)
        {
            WriteOperatorText(PdfOperators.SetColorAndPatternStroke);
        }
        else
        {
            WriteOperatorText(PdfOperators.SetColorAndPattern);
        }
    }
    public void WriteRaw(string layerName)
    {
        WriteNameOperation(new PdfName(layerName));
    }
    public void WriteNameOperation(PdfName layerName)
    {
        stream.AppendString(layerName.ToString());
        stream.AppendString("\x0020");
        WriteOperatorText(PdfOperators.Do);
    }
    internal PdfStreamContent GetWriter()
    {
        return stream;
    }
    internal void Flush()
    {
        stream.ResetContent();
    }
    internal void WriteEndOperator()
    {
        stream.SetEncryptedContent(this);
    }
    private void WriteCoordinates(PointF location)
    {
        WriteCoordinates(location.X, location.Y);
    }
    private void WriteCoordinates(float x, float y)
    {
        stream.AppendString(PdfNumber.FormatFloat(x));
        stream.AppendString("\x0020");
        y = PdfCanvas.btk(y);
        stream.AppendString(PdfNumber.FormatFloat(y));
        stream.AppendString("\x0020");
    }

    private void WriteListObject(object obj)
    {
        switch (obj)
        {
            case byte[] _:
                WriteBytesValue(obj as byte[], false);
                break;
            case string _:
                WriteTextValue(obj as string, false);
                break;
            case PdfString _:
                WriteStringObject(obj as PdfString);
                break;
            default:
                throw new ArgumentException("Unsupported object type.", "obj");
        }
    }
    private void WriteBytesValue(byte[] data, bool unicodeFormat)
    {
        string delimiters = unicodeFormat ? "\x003C\x003E" : "()";
        stream.AppendChar(delimiters[0]);
        if (unicodeFormat)
        {
            stream.AppendString(PdfString.EscapeString(data));
        }
        else
        {
            stream.AppendBytes(data);
        }
        stream.AppendChar(delimiters[1]);
    }

    private void WriteTextValue(string value, bool unicode)
    {
        string delimiters = unicode ? "\x003C\x003E" : "()";
        stream.AppendChar(delimiters[0]);
        stream.AppendString(value);
        stream.AppendChar(delimiters[1]);
    }

    private void WriteStringObject(PdfString value)
    {
        if(value == null)
        {
            throw new ArgumentNullException("value");
        }
        byte[] data = value.Encrypt(null);
        stream.AppendBytes(data);
    }

    private void WriteOperatorText(string op)
    {
        stream.AppendString(op);
        stream.AppendString("\x0020");
    }

    private void CheckBytes(byte[] data)
    {
        if(data == null)
        {
            throw new ArgumentNullException("data");
        }
    }
    private void CheckText(string str)
    {
        if(str == null)
        {
            throw new ArgumentNullException("str");
        }
        if(str == string.Empty)
        {
            throw new ArgumentException("str is empty.", "str");
        }
    }
    private void CheckDataObject(PdfString value)
    {
        if(value == null)
        {
            throw new ArgumentNullException("value");
        }
    }
    #endregion

    #region PdfWriter2 Members

    long PdfWriter2.Position
    {
        get { return stream.GetContentStream().Position; }
    }

    void PdfWriter2.WriteInteger(long position)
    {
        throw new Exception("The position of a content stream can't be changed.");
    }

    PdfDocumentBase PdfWriter2.Document
    {
        get { return null; }
    }

    void PdfWriter2.SetDocument(PdfDocumentBase document)
    {
        throw new Exception("The document of a content stream can't be set.");
    }

    void PdfWriter2.WriteEncoded(PdfObject value)
    {
        value.Accept(this);
    }

    void PdfWriter2.Seek(long value)
    {
        stream.AppendString(value.ToString());
    }

    void PdfWriter2.WriteNumber(float value)
    {
        stream.AppendString(PdfNumber.FormatFloat(value));
    }

    void PdfWriter2.WriteName(string value)
    {
        stream.AppendString(value);
    }

    void PdfWriter2.WriteChars(char[] value)
    {
        stream.AppendString(new string(value));
    }

    void PdfWriter2.WriteBytes(byte[] value)
    {
        stream.AppendBytes(value);
    }

    #endregion
}
