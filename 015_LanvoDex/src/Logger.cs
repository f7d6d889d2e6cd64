using System;
using System.Collections.Generic;
using System.Linq;

#region Using NameSpace
using Spire;

using LanvoDex;
#endregion

internal class Logger : IStringSink, IErrorReporter
{
      private IFlagSource logger 
        {
            get 
            { 
                return LoggerFactory.GetInstance().GetRepository().GetLogger(); 
            }

        }

        public  void Write(string A_0)
        {
            if (logger.IsActive())
            {
                logger.Write(string.Format("样式投影参数错误：{0}", A_0));
            }
        }

        public void LogError(string A_0, Exception A_1)
        {
            if (logger.IsActive())
            {
                logger.Append(string.Format("启动时Q：{0} 出{1}", A_0, A_1.ToString()));
            }
        }

        public void LogException(Exception A_0)
        {
            if (logger.IsActive())
            {
                logger.Append(string.Format("未e捕@{0}", A_0.ToString()));
            }
        }

        public  void WriteLine(string A_0)
        {
            if (logger.IsEnabled())
            {
                logger.Append(A_0);
            }
        }

}
internal class ExportException : FontException2 
{
	public ExportException()
	{
	}
	public ExportException(string A_0) : base(A_0)
	{
	}
	public ExportException(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}
	public ExportException(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1) : base(A_0, A_1)
	{
	}
}
internal class ContentWriter
{
  
    public ContentWriter(GlyphPage A_0)
    {
        this.owner = new TokenRuleCollection();
        this.page = A_0;
        A_0.PageNumber = 1000;
    }

    public GlyphPage Canvas 
    {
        get { return this.page; }
    }

    public void SetOffset(double A_0, double A_1)
    {
        this.page.Left = A_0;
        this.page.Top = A_1;
    }

    public void SetSize(double A_0, double A_1)
    {
        this.page.OffsetX = A_0;
        this.page.OffsetY = A_1;
    }

    public  void Flush()
    {
        for (; this.owner != null; this.owner = null)
        {
            this.page.GetMetrics().Add(this.owner);
        }
    }

    public  void AddShape(Size2D A_0)
    {
        EntryItem item = new Vector2(A_0.Width, A_0.Height);
        item.Tag = this.owner;
        this.page.GetElements().Store.Add(item);
    }

    public  void AddPath(PointD A_0)
    {
        EntryItem item = new Point2D(A_0.X(), A_0.Y());
        item.Tag = this.owner;
        this.page.GetElements().Store.Add(item);
    }

    public  void AddImage(AffineValues A_0)
    {
        EntryItem item = new TrianglePoints(A_0.A, A_0.B, A_0.C, A_0.D, A_0.E, A_0.F);
        item.Tag = this.owner;
        this.page.GetElements().Store.Add(item);
    }

    public  void AddText(ClosePath A_0)
    {
        EntryItem item = new LineSegment4(A_0.First(), A_0.Second());
        item.Tag = this.owner;
        this.page.GetElements().Store.Add(item);
    }

    internal void AddAll(StateHolder A_0)
    {
        foreach (EntryItem item in A_0.Store)
        {
            this.page.GetElements().Store.Add(item);
        }
    }

    internal void AddAllTransformed(StateHolder A_0, double A_1, double A_2)
    {
        foreach (EntryItem item in A_0.Store)
        {
            EntryItem copy = item.Duplicate();
            copy.Offset(A_1, A_2);
            this.page.GetElements().Store.Add(copy);
        }
    }

    private TokenRuleCollection owner;

    private GlyphPage page;
}
internal class RenderException : FontException2
{
	public RenderException()
	{
	}
	public RenderException(string A_0) : base(A_0)
	{
	}
	public RenderException(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}
	public RenderException(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1) : base(A_0, A_1)
	{
	}
}
internal class FontException : RenderException
{
	public FontException()
	{
	}
	public FontException(string A_0) : base(A_0)
	{
	}
	public FontException(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}
	public FontException(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1) : base(A_0, A_1)
	{
	}
}
internal class StreamException2 : FontException
{
	public StreamException2()
	{
	}
	public StreamException2(string A_0) : base(A_0)
	{
	}
	public StreamException2(string A_0, Exception A_1) : base(A_0, A_1)
	{
	}
	public StreamException2(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1) : base(A_0, A_1)
	{
	}
}
#if LANVODEX_015_XREF_WRITER
// Out with 015 XrefWriter (LanvoDex.Front.props): the stream filters of 015's PDF writer (Encode + WriteFilter(XrefWriter)), made only by that writer's objects.
internal abstract class StreamFilter
{
    internal virtual System.IO.MemoryStream Encode(System.IO.MemoryStream A_0)
    {
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        DelegatingStream stream = this.CreateStream(memoryStream);
        A_0.WriteTo(stream);
        return memoryStream;
    }

    internal virtual void WriteFilter(XrefWriter A_0)
    {
        A_0.WriteNamedValue("Filter", string.Format("/{0}", this.FilterName));
    }

    internal static StreamFilter Create(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType A_0, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore A_1)
    {
        switch (A_0)
        {
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.None:
                return null;
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.FlateDecode:
                return new StreamFormatReader();
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.LZWDecode:
                return new LzwStreamFilter();
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode:
                return new CcittImageFilter(A_1);
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.DCTDecode:
                return new DctStreamFilter();
            case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.RunLengthDecode:
                return new StreamFilterFactory();
            default:
                throw new Exception("sFilter = ");
        }
    }

    protected abstract DelegatingStream CreateStream(System.IO.Stream A_0);

    protected abstract string FilterName { get; }
}
/// <summary>
/// DCTDecode
/// </summary>
internal class DctStreamFilter : StreamFilter
{
    internal override System.IO.MemoryStream Encode(System.IO.MemoryStream A_0)
    {
        return A_0;
    }

    protected override DelegatingStream CreateStream(System.IO.Stream A_0)
    {
        return null;
    }

    protected override string FilterName
    {
        get { return "DCTDecode"; }
    }
}
#endif
