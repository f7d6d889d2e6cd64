using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Font.PostScript.Objects;

internal class Placeholder
{
    public Placeholder()
    {
    }
}

// The outline path point is built from 015 PointD.cs (X()/Y() on Coordinate2, what the compiled callers use): this copy is not built (LanvoDex.PdfCore.props).
#if LANVODEX_062_POINTD_COPY
internal class PointD
{
    private double x;

    private double y;

    public static PointD MinimumPoint;

    public double GetX()
    {
        return x;
    }

    public void SetX(double value)
    {
        x = value;
    }

    public double GetY()
    {
        return y;
    }

    public void SetY(double value)
    {
        y = value;
    }

    public override bool Equals(object obj)
    {
        PointD other = obj as PointD;
        if (other == null)
        {
            return base.Equals(obj);
        }
        if (other.GetX() != GetX())
        {
            return false;
        }
        return other.GetY() == GetY();
    }

    public override int GetHashCode()
    {
        return string.Format(PdfNamedAction.DecryptString("", 14), GetX(), GetY()).GetHashCode();
    }

    public PointD(double x, double y)
    {
        SetX(x);
        SetY(y);
    }

    static PointD()
    {
        MinimumPoint = new PointD(double.MinValue, double.MinValue);
    }
}
#endif

internal class FileStreamSource : StreamSource
{
    private string filePath;

    public string GetFilePath()
    {
        return filePath;
    }

    public void SetFilePath(string path)
    {
        filePath = path;
    }

    private FileStreamSource()
    {
    }

    public override Stream OpenStream()
    {
        return File.OpenRead(filePath);
    }

    public FileStreamSource(string path)
    {
        filePath = path;
    }

    public override object Clone()
    {
        return new FileStreamSource(filePath);
    }
}

#if LANVODEX_062_UNNAMED_DECLS // PostScriptDataWriter: the CFF/Type 1 charstring interpreter on CacheBase (out with it and ForwardingNode, LanvoDex.Graphics.props); made by no compiled file
internal class PostScriptDataWriter : CacheBase
{
    protected override void ExecuteObject(CharStringReader reader)
    {
        PostScriptReader token = (PostScriptReader)reader;
        IBufferHolder holder = Clip() as IBufferHolder;
        int start = token.Position();
        if (holder != null)
        {
            holder.SetOpen(false);
        }
        switch (token.ObjectType())
        {
            case PSObjectTypeEnum.Name:
                string text = token.NameValue();
                if (text != null)
                {
                    Clip().AddName(text);
                }
                else
                {
                    RegisterOnce(text);
                }
                break;
            case PSObjectTypeEnum.Int:
                operandStack.Push((double)token.IntValue());
                break;
            case PSObjectTypeEnum.Real:
                operandStack.Push(token.RealValue());
                break;
        }
        int end = token.Position();
        if (holder == null || holder.IsOpen())
        {
            return;
        }
        for (int index = start; index < end; index++)
        {
            holder.GetStream().WriteByte(token.Source().GetByte(index));
        }
    }

    protected override CharStringReader ApplyState(SegmentedByteArray data)
    {
        return new PostScriptReader(data);
    }

    public PostScriptDataWriter()
    {
    }
}
#endif

internal class CffMessages
{
    public const string UnexpectedParsingError = "Unexpected CFF font parsing error.";

    public CffMessages()
    {
    }
}

internal class ParserLimits
{
    public const int DefaultCapacity = 1000;

    public ParserLimits()
    {
    }
}

internal class PageBoxDrawer
{
    private static void WriteHeader(XmlStreamWriter writer)
    {
        int key = 16;
        writer.StartDocument(PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
    }

#if LANVODEX_062_PAGEBOX_SIZE // WritePageSize and its one caller DrawBox: called by no compiled file (062 FixedPageWriter, the XPS page writer, is not built); the paper-size namer PaperSizeHelper is held nowhere (015 PaperSizes keys its names by hidden strings)
    private static void WritePageSize(XmlStreamWriter writer, SizeF size)
    {
        int key = 1;
        bool landscape = size.Width > size.Height;
        int shortSide = landscape ? Units.PointsToMicroUnitsRounded(size.Height) : Units.PointsToMicroUnitsRounded(size.Width);
        int longSide = landscape ? Units.PointsToMicroUnitsRounded(size.Width) : Units.PointsToMicroUnitsRounded(size.Height);
        StartPropertyElement(writer, PdfNamedAction.DecryptString("", key));
        StartValueElement(writer, PaperSizeHelper.GetPaperSizeName(size, landscape));
        StartItemElement(writer, PdfNamedAction.DecryptString("", key));
        WriteNamedValue(writer, PdfNamedAction.DecryptString("", key), shortSide.ToString());
        writer.EndElement();
        StartItemElement(writer, PdfNamedAction.DecryptString("", key));
        WriteNamedValue(writer, PdfNamedAction.DecryptString("", key), longSide.ToString());
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
        StartPropertyElement(writer, PdfNamedAction.DecryptString("", key));
        StartValueElement(writer, landscape ? PdfNamedAction.DecryptString("", key) : PdfNamedAction.DecryptString("", key));
        writer.EndElement();
        writer.EndElement();
    }
#endif

    private static void WriteOrientation(XmlStreamWriter writer, bool landscape)
    {
        int key = 15;
        string name = landscape ? PdfNamedAction.DecryptString("", key) : PdfNamedAction.DecryptString("", key);
        StartPropertyElement(writer, name);
        StartValueElement(writer, PdfNamedAction.DecryptString("", key));
        writer.EndElement();
        writer.EndElement();
    }

    private static void StartPropertyElement(XmlStreamWriter writer, string value)
    {
        int key = 2;
        writer.StartElement(PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), value);
    }

    private static void StartValueElement(XmlStreamWriter writer, string value)
    {
        int key = 10;
        writer.StartElement(PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), value);
    }

    private static void StartItemElement(XmlStreamWriter writer, string value)
    {
        int key = 11;
        writer.StartElement(PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), value);
    }

    private static void StartTypeElement(XmlStreamWriter writer, string value)
    {
        int key = 4;
        writer.StartElement(PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), value);
    }

    private static void WriteNamedValue(XmlStreamWriter writer, string name, string text)
    {
        int key = 18;
        writer.StartElement(PdfNamedAction.DecryptString("", key));
        writer.WriteAttribute(PdfNamedAction.DecryptString("", key), name);
        writer.WriteText(text);
        writer.EndElement();
    }

    private PageBoxDrawer()
    {
    }

#if LANVODEX_062_PAGEBOX_SIZE
    public static void DrawBox(XmlStreamWriter writer, SizeF size, bool landscape)
    {
        WriteHeader(writer);
        WritePageSize(writer, size);
        WriteOrientation(writer, landscape);
        writer.EndDocument();
    }
#endif

    public static void DrawBasic(XmlStreamWriter writer)
    {
        WriteHeader(writer);
        writer.EndDocument();
    }
}

internal struct QuadPoints
{
    private PointF firstPoint;

    private PointF secondPoint;

    private PointF thirdPoint;

    private PointF fourthPoint;

    public PointF GetFirstPoint()
    {
        return firstPoint;
    }

    public void SetFirstPoint(PointF value)
    {
        firstPoint = value;
    }

    public PointF GetSecondPoint()
    {
        return secondPoint;
    }

    public void SetSecondPoint(PointF value)
    {
        secondPoint = value;
    }

    public PointF GetThirdPoint()
    {
        return thirdPoint;
    }

    public void SetThirdPoint(PointF value)
    {
        thirdPoint = value;
    }

    public PointF GetFourthPoint()
    {
        return fourthPoint;
    }

    public void SetFourthPoint(PointF value)
    {
        fourthPoint = value;
    }
}

// Part of the small PDF writer of 062 (ContentStreamWriter/PdfDocument2), which nothing constructs: not built (LanvoDex.Front.props).
#if LANVODEX_062_SMALL_WRITER
internal class PdfShading : PdfObject2
{
    private RectangleF bounds;

    internal ShadingFunction function;

    private PdfDocumentContext document;

    private AxialShadingInfo shadingInfo;

    internal override PdfResourceType ResourceType
    {
        get
        {
            return PdfResourceType.Shading;
        }
    }

    internal void WriteShading(CrossReferenceWriter writer)
    {
        int key = 2;
        writer.RecordObjectOffset(this);
        writer.WriteDelimiter();
        writer.WriteInteger(PdfNamedAction.DecryptString("", key), 2);
        writer.WriteRectangle(PdfNamedAction.DecryptString("", key), bounds);
        writer.WriteKeyValue(PdfNamedAction.DecryptString("", key), PdfNamedAction.DecryptString("", key));
        writer.WriteKeyValue(PdfNamedAction.DecryptString("", key), function.GetReference());
        writer.WriteSeparator();
        writer.WriteXrefHeader();
        function.Write(writer);
    }

    public override void Write(CrossReferenceWriter writer)
    {
        WriteShading(writer);
    }

    public PdfShading(PdfDocumentContext document, AxialShadingInfo info)
        : base(document)
    {
        shadingInfo = info;
        function = new ShadingFunction(document, info.GetStartColor(), info.GetEndColor());
        this.document = document;
        bounds = new RectangleF(info.GetStartPoint().X, info.GetStartPoint().Y, info.GetEndPoint().X - info.GetStartPoint().X, info.GetEndPoint().Y - info.GetStartPoint().Y);
    }

    protected int ShadingType
    {
        get
        {
            return 2;
        }
    }
}

internal partial class CrossReferenceWriter : PdfFileStreamWriter
{
    internal PdfWriterOptions.WriteCallback CurrentReference;

    private OffsetTable offsets;

    public int GetObjectCount()
    {
        return offsets.Count();
    }

    public void RecordObjectOffset(PdfObject2 pdfObject)
    {
        int value = 14;
        offsets.SetItem(pdfObject.ResourceId, (int)BaseStream.Position);
        int id = pdfObject.ResourceId;
        WriteRaw(id.ToString());
        WriteTextLine(PdfNamedAction.DecryptString("", value));
    }

    public void WriteXrefHeader()
    {
        int value = 19;
        WriteRaw(PdfNamedAction.DecryptString("", value));
    }

    public int GetXrefOffset()
    {
        int key = 0;
        int begin = (int)BaseStream.Position;
        WriteTextLine(PdfNamedAction.DecryptString("", key));
        WriteRaw(PdfNamedAction.DecryptString("", key));
        int count = offsets.Count();
        WriteTextLine(count.ToString());
        WriteTextLine(PdfNamedAction.DecryptString("", key));
        for (int index = 1; index < offsets.Count(); index++)
        {
            WriteTextFormat(PdfNamedAction.DecryptString("", key), offsets.GetItem(index));
        }
        return begin;
    }

    public CrossReferenceWriter(Stream stream)
        : base(stream)
    {
        offsets = new OffsetTable();
        offsets.SetItem(0, 0);
    }
}
#endif
