using Spire.License;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using System;
using System.Collections.Generic;
using System.IO;

// The view-layer canvas interface these forwarders named (062 InternalInterfaces.2.cs IPageContentWriter, member for member
// this class, under the name of 015's IRenderTarget, another interface) is out, named by no compiled file; the change-handler
// pair it extends, IDisposableStream, is kept.
internal abstract class RenderLayer : IDisposableStream
{
    private FilterSettings filter;

    private IGraphicsState compression;

    private readonly LanvoDex.General.Render.ViewLayer.LayerType layerType;

    private readonly PathBuffer pathBuffer = new PathBuffer();

    private int offset;

    private int count;

    protected bool isFilling;

    private MessageHandler statusChanged;

    public abstract void WriteStreamEncoded(System.IO.Stream stream, IEncodingOptions options);

    public abstract ILayerRegistry Options();

    protected abstract void PaintShape(IOpacity brush, PathGeometry path);

    protected abstract void DrawFilledPath(IArcBuilder pen, PathGeometry path);

    protected abstract void ReadNext(IGlyphNode node, out PathGeometry path);

    public abstract void SetTextPosition(float x, float y);

    public abstract void SetColor(IBitmapSource source);

    public abstract void SetPattern(FillPathBatch pattern);

    protected abstract void FillPath(PathGeometry path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode);

    public abstract void Dispose();

    protected RenderLayer(ILayerRegistry registry)
        : this(LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus, registry)
    {
    }

    protected RenderLayer(LanvoDex.General.Render.ViewLayer.LayerType type, ILayerRegistry registry)
        : this(type, registry, RenderObjectFactory.CreateMatrix(type))
    {
    }

    protected RenderLayer(LanvoDex.General.Render.ViewLayer.LayerType type, ILayerRegistry registry, AffineMatrix2 matrix)
    {
        int rows = ((PageCoordinate)registry.Resolve(typeof(PageCoordinate))).Row;
        int columns = ((PageCoordinate)registry.Resolve(typeof(PageCoordinate))).Column;
        if (rows <= 0 || columns <= 0)
        {
            throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 16), rows, columns));
        }
        layerType = type;
        compression = RenderObjectFactory.CreateGraphicsState(layerType);
        filter = RenderObjectFactory.CreateFilterSettings(layerType);
        count = rows;
        offset = columns;
        Compression().Clip().Concatenate(matrix);
    }

    public virtual bool IsOpen()
    {
        return false;
    }

    public int Offset()
    {
        return offset;
    }

    protected void SetHeight(int value)
    {
        offset = value;
    }

    public int Count()
    {
        return count;
    }

    protected void SetWidth(int value)
    {
        count = value;
    }

    public void Commit()
    {
        pathBuffer.Reset();
    }

    public void Save(string fileName)
    {
        WriteTextEncoded(fileName, new DefaultEncodingOptions());
    }

#if LANVODEX_062_UNNAMED_DECLS
    void IRenderTarget.WriteText(string fileName)
    {
        this.Save(fileName);
    }
#endif

    public void WriteTextEncoded(string fileName, IEncodingOptions options)
    {
        using (System.IO.FileStream stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            WriteStreamEncoded(stream, options);
        }
    }

    public void WriteStream(System.IO.Stream stream)
    {
        WriteStreamEncoded(stream, new DefaultEncodingOptions());
    }

    public FilterSettings Filter()
    {
        return filter;
    }

    public IGraphicsState Compression()
    {
        return compression;
    }

    public PathGeometry Resources()
    {
        return pathBuffer.Current();
    }

    public LanvoDex.General.Render.ViewLayer.LayerType Layer()
    {
        return layerType;
    }

    public virtual void BeginPage()
    {
        BeginText();
        compression = (IGraphicsState)Compression().Next();
    }

    public virtual void EndPage()
    {
        EndText();
        compression = (IGraphicsState)Compression().Previous();
    }

    public void BeginText()
    {
        filter = (FilterSettings)Filter().Next();
    }

    public void EndText()
    {
        filter = (FilterSettings)Filter().Previous();
    }

    public void SaveState()
    {
        pathBuffer.Current().CloseFigure();
    }

    public void RestoreState()
    {
        pathBuffer.Current().CloseFigure();
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            RenderPath(subPath);
        }
    }

    public void ClosePath()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        pathBuffer.Current().CloseFigure();
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        try
        {
            isFilling = true;
            FillPathWith(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
            RenderPath(path);
        }
        finally
        {
            isFilling = false;
        }
    }

    public void StrokePath()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        pathBuffer.Current().CloseFigure();
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        try
        {
            isFilling = true;
            FillPathWith(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
            RenderPath(path);
        }
        finally
        {
            isFilling = false;
        }
    }

    public void FillRectangle()
    {
        pathBuffer.Reset();
    }

    public void DrawEllipse()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        try
        {
            isFilling = true;
            FillPathWith(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
            RenderPath(path);
        }
        finally
        {
            isFilling = false;
        }
    }

    public void ClipToRect()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        try
        {
            isFilling = true;
            FillPathWith(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
            RenderPath(path);
        }
        finally
        {
            isFilling = false;
        }
    }

    public void SetDashPattern()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        FillPathWith(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
    }

    public void ShowText()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        RenderPath(path);
    }

    public void RenderPath(PathGeometry path)
    {
        if (Compression().FillPaint() != null)
        {
            IOpacity brush = RenderObjectFactory.CreatePen(Compression().FillPaint(), Compression().Opacity(), Layer(), this);
            PathGeometry copy = path.Clone();
            if (copy != null)
            {
                AffineMatrix2 clip = Compression().Clip();
                copy.Transform(clip);
                PaintShape(brush, copy);
            }
            return;
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 12));
    }

    public void MoveTo()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        FillPathWith(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
    }

    public void FillSubpaths()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        FillShape(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
    }

    public void CurveTo()
    {
        PathGeometry path = RenderObjectFactory.CreatePath(layerType);
        PathGeometry subPath;
        while ((subPath = pathBuffer.Take()) != null)
        {
            path.AddPath(subPath.Clone());
        }
        FillShape(path, LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate);
    }

    protected void FillShape(PathGeometry path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        if (path != null)
        {
            FillPath(path, fillMode);
        }
    }

    public virtual void SetMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        AffineMatrix2 matrix = RenderObjectFactory.LayoutGlyphs(m11, m12, m21, m22, dx, dy, Layer());
        Compression().Clip().Concatenate(matrix);
    }

    public void ResetTransform()
    {
        Filter().LineMatrix().Reset();
        Filter().Rise().Reset();
    }

    public void ApplyRenderMode()
    {
        if (!Compression().Matrix().IsEmpty())
        {
            FillShape(Compression().Matrix(), LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding);
        }
        Filter().LineMatrix().Reset();
        Filter().Rise().Reset();
    }

    public virtual void WriteImage(IColorSpaceInfo image)
    {
    }

    public virtual void Detach(IColorSpaceInfo info)
    {
    }

#if LANVODEX_062_UNNAMED_DECLS
    void IRenderTarget.WriteForm(IColorSpaceInfo info)
    {
        this.Detach(info);
    }
#endif

    public void MoveTextPosition(float x, float y)
    {
        AffineMatrix2 matrix = RenderObjectFactory.CreateMatrix(Layer());
        matrix.Multiply(Filter().Rise(), System.Drawing.Drawing2D.MatrixOrder.Append);
        matrix.Translate(x, y);
        Filter().LineMatrix().CopyFrom(matrix);
        Filter().Rise().CopyFrom(matrix);
    }

#if LANVODEX_062_UNNAMED_DECLS
    void IRenderTarget.Translate(float x, float y)
    {
        this.MoveTextPosition(x, y);
    }
#endif

    public void ConcatMatrix(float m11, float m12, float m21, float m22, float dx, float dy)
    {
        AffineMatrix2 matrix = RenderObjectFactory.LayoutGlyphs(m11, m12, m21, m22, dx, dy, Layer());
        Filter().LineMatrix().CopyFrom(matrix);
        Filter().Rise().CopyFrom(matrix);
    }

    public void Scale(float x, float y)
    {
        PathGeometry path = RenderObjectFactory.CreatePath(Layer(), x, y);
        pathBuffer.Add(path);
    }

    public void SetClipRect(float x, float y, float width, float height)
    {
        Scale(x, y);
        PathGeometry path = Resources();
        path.AddRectangle(x, y, width, height);
        SaveState();
    }

    protected void FillPathWith(PathGeometry path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode)
    {
        using (IArcBuilder pen = RenderObjectFactory.LayoutGlyphs(Compression().StrokePaint(), Compression().FillOpacity(), Layer(), this))
        {
            PathGeometry copy = path.Clone();
            if (copy != null)
            {
                AffineMatrix2 clip = Compression().Clip();
                copy.Transform(clip);
                copy.SetFillMode(fillMode);
                DrawFilledPath(pen, copy);
            }
        }
    }

    public virtual void WriteForm(IColorSpaceInfo info)
    {
    }

#if LANVODEX_062_UNNAMED_DECLS
    void IRenderTarget.WriteShading(IColorSpaceInfo info)
    {
        this.WriteForm(info);
    }
#endif

    public virtual void WriteShading(IColorSpaceInfo info)
    {
    }

#if LANVODEX_062_UNNAMED_DECLS
    void IRenderTarget.WriteFont(IColorSpaceInfo info)
    {
        this.WriteShading(info);
    }
#endif

    public virtual void EndGroup()
    {
    }

    public void DrawPage(IGlyphNode node)
    {
        ReadNext(node, out PathGeometry path);
        if ((int)Filter().Tag() >= 4 && !(path == null) && !path.IsEmpty())
        {
            Compression().Matrix().AddPath(path);
        }
    }

    public void AddStatusChanged(MessageHandler handler)
    {
        MessageHandler current = statusChanged;
        MessageHandler expected;
        do
        {
            expected = current;
            MessageHandler combined = (MessageHandler)Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, combined, expected);
        }
        while (current != expected);
    }

    void IDisposableStream.OnAdded(MessageHandler handler)
    {
        this.AddStatusChanged(handler);
    }

    public void RemoveStatusChanged(MessageHandler handler)
    {
        MessageHandler current = statusChanged;
        MessageHandler expected;
        do
        {
            expected = current;
            MessageHandler remaining = (MessageHandler)Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref statusChanged, remaining, expected);
        }
        while (current != expected);
    }

    void IDisposableStream.OnRemoved(MessageHandler handler)
    {
        this.RemoveStatusChanged(handler);
    }

    protected void OnStatusChanged(string message)
    {
        if (statusChanged != null)
        {
            statusChanged(message);
        }
    }

    protected double GetDistance(double length)
    {
        float num = 0f;
        float num2 = 0f;
        Compression().Clip().TransformPoint((float)length, num2, out num, out num2);
        return System.Math.Sqrt(num * num + num2 * num2);
    }
}
