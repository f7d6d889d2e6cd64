/*
 * Turns the base render context's drawing calls into a tree of DefaultSeriesLayout groups under a
 * page-sized Canvas2 that is added to the CanvasPage. Strokes, fills, images and text items are
 * attached to whatever CurrentGroup returns: the top of clipGroups if it has any, else the top of
 * layerGroups. BeginLayer, BeginEntity, SaveState and AppendPathGroup each park the current clip
 * stack in savedClipStacks. EndLayer, EndEntity, PopLayer and ResetState put it back, so these
 * calls must be paired. FillPath pushes a clip group that collects later drawing until the clip
 * stack is restored, and fill and stroke alpha are capped by every ancestor state node's alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ViewLayer;

internal partial class ViewLayerPainter : RenderContextBase, System.IDisposable
{
    /// <summary>
    /// When false, DrawGlyphs returns without drawing anything.
    /// </summary>
    public bool Rendering
    {
        get { return rendering; }
        set { rendering = value; }
    }

    /// <summary>
    /// When true, BuildTextPath replaces the text item's path with one built from glyph advances
    /// and offsets.
    /// </summary>
    public bool Clipping
    {
        get { return clipping; }
        set { clipping = value; }
    }

    /// <summary>
    /// Chains to the two-argument constructor with a default matrix, then pushes one more group
    /// above the one the chained constructor attached to the Canvas2; CurrentGroup returns this new
    /// group.
    /// </summary>
    public ViewLayerPainter( PdfImageObject image )
        : this( image, MatrixFactory.CreateDefault( LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus ) )
    {
        layerGroups.Push( new DefaultSeriesLayout() );
    }

    /// <summary>
    /// The image must be a CanvasPage or the cast throws InvalidCastException. The root group is
    /// pushed before the canvas is built so that CurrentGroup has a group to attach to it, and
    /// stroke and fill colours start as black (0,0,0).
    /// </summary>
    public ViewLayerPainter( PdfImageObject image, AffineTransform transform )
        : base( LanvoDex.General.Render.ViewLayer.LayerType.PS, image, transform )
    {
        savedClipStacks = new Stack();
        layerGroups = new Stack();
        clipGroups = new Stack();

        page = ( CanvasPage ) image;
        layerGroups.Push( new DefaultSeriesLayout() );
        Canvas2 rect = new Canvas2( ( float ) PageWidth(),
            ( float ) PageHeight() );
        rect.AddChild( CurrentGroup() );
        page.GetCanvases().Add( rect );

        GetState().SetStrokeColor(
            new RgbColor( ( byte ) 0, ( byte ) 0, ( byte ) 0 ) );
        GetState().SetFillColor(
            new RgbColor( ( byte ) 0, ( byte ) 0, ( byte ) 0 ) );
    }

    /// <summary>
    /// Gives the layer a fresh group and an empty clip stack, so clip groups opened outside the
    /// layer do not capture its drawing; EndLayer undoes both.
    /// </summary>
    public override void BeginLayer( LayerEntity layer )
    {
        layerGroups.Push( new DefaultSeriesLayout() );
        PushClipGroups();
    }

    public override void EndLayer( LayerEntity layer )
    {
        // Restoring the clip stack before popping means CurrentGroup cannot return a clip group
        // from inside this layer, so the finished group attaches to the enclosing group or its
        // restored clip group.
        RestoreClipGroups();

        DefaultSeriesLayout group = layerGroups.Pop() as DefaultSeriesLayout;
        CurrentGroup().AddChild( group );
    }

    public override void BeginEntity( LayerEntity entity )
    {
        layerGroups.Push( new DefaultSeriesLayout() );
        PushClipGroups();
    }

    /// <summary>
    /// Unlike EndLayer, the popped group is not attached to any parent; the state is told the
    /// entity has ended before the clip stack is restored.
    /// </summary>
    public override void EndEntity( LayerEntity entity )
    {
        layerGroups.Pop();
        GetState().ExitEntity( entity );
        RestoreClipGroups();
    }

    /// <summary>
    /// Matrix.Multiply prepends by default, so the new matrix acts before the current transform:
    /// with current translate (10,0) and new scale 2, point (1,0) goes to (2,0), then to (12,0).
    /// The result is written back into the state's existing transform object.
    /// </summary>
    public override void ApplyTransform( float m11, float m12, float m21, float m22, float dx, float dy )
    {
        AffineTransform current = GetState().GetTransform();
        Matrix matrix = new Matrix(
            current.M11(),
            current.M12(),
            current.M21(),
            current.M22(),
            current.OffsetX(),
            current.OffsetY() );
        matrix.Multiply( new Matrix( m11, m12, m21, m22, dx, dy ) );

        float[] matrixElements = matrix.Elements;
        GetState().GetTransform().SetElements(
            matrixElements[0], matrixElements[1],
            matrixElements[2], matrixElements[3], matrixElements[4], matrixElements[5] );
    }

    public override PdfImageObject GetCanvas()
    {
        // ReportUnsupported has no body, so this call has no effect and the page is returned.
        ReportUnsupported( "" );
        return page;
    }

    public override bool CanRender()
    {
        return true;
    }

    /// <summary>
    /// Peek throws InvalidOperationException if layerGroups is empty; the constructors push a layer
    /// group, so this holds unless EndLayer or EndEntity pops more than was pushed.
    /// </summary>
    public DefaultSeriesLayout CurrentGroup()
    {
        if (clipGroups.Count > 0)
            return clipGroups.Peek() as DefaultSeriesLayout;

        return layerGroups.Peek() as DefaultSeriesLayout;
    }

    public override void ExportTo( System.IO.Stream stream, ExportOptions options )
    {
        ReportUnsupported( "Stream cannot be used as a paint!" );
    }

    /// <summary>
    /// Unknown values fall back to Square, the same as SquareCap.
    /// </summary>
    internal static LineCap ToGdiLineCap( LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap )
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return LineCap.Flat;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return LineCap.Round;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return LineCap.Square;

            default:
                return LineCap.Square;
        }
    }

    /// <summary>
    /// GDI+ DashCap has no square form, so SquareCap and unknown values map to Flat; only RoundCap
    /// gives round dash ends.
    /// </summary>
    internal static DashCap ToGdiDashCap( LanvoDex.General.Render.ViewLayer.Entities.LineCap lineCap )
    {
        switch (lineCap)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.ButtCap:
                return DashCap.Flat;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.RoundCap:
                return DashCap.Round;

            case LanvoDex.General.Render.ViewLayer.Entities.LineCap.SquareCap:
                return DashCap.Flat;

            default:
                return DashCap.Flat;
        }
    }

    /// <summary>
    /// Unknown values fall back to Miter.
    /// </summary>
    internal static LineJoin ToGdiLineJoin( LanvoDex.General.Render.ViewLayer.Entities.LineJoin lineJoin )
    {
        switch (lineJoin)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.MitterJoin:
                return LineJoin.Miter;

            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.RoundJoin:
                return LineJoin.Round;

            case LanvoDex.General.Render.ViewLayer.Entities.LineJoin.BevelJoin:
                return LineJoin.Bevel;

            default:
                return LineJoin.Miter;
        }
    }

    protected override void ApplyPen( StrokeInfo stroke, GraphicsPath2 path )
    {
        // In shading mode, ApplyBrush leaves the element it just attached in pendingShading. The
        // stroke then sets its pen on that element instead of adding a second one, and clearing
        // the field lets only one stroke do so.
        if (shadingMode && pendingShading != null)
        {
            pendingShading.SetPen( stroke.GetNative() as ExecutionContext );
            if (pendingShading.GetPen() != null)
            {
                pendingShading.GetPen().SetWidth(
                    ( float ) ToDeviceUnits( GetState().GetLineWidth() ) );
            }

            pendingShading = null;
            return;
        }

        // A width that converts to zero is raised to 1 device unit, so the line still shows.
        stroke.SetWidth( ( float ) ToDeviceUnits( GetState().GetLineWidth() ) );
        if (stroke.GetWidth() == 0)
            stroke.SetWidth( 1f );

        ExecutionContext pen = stroke.GetNative() as ExecutionContext;
        LineCap lineCap = ToGdiLineCap( GetState().GetLineCap() );

        if (GetState().GetDashPattern() != null)
        {
            int nDashCnt = GetState().GetDashPattern().Length;
            // Dashing happens only when a gap entry exists and its size exceeds 0.01; a one-entry
            // pattern or a near-zero gap leaves the line solid.
            if (nDashCnt > 1 && Math.Abs( GetState().GetDashPattern()[1] ) > 0.01f)
            {
                pen.SetDashOffset( 1f );

                // The pattern is copied so the scaling below does not alter the state's own array.
                float[] aCopy = new float[nDashCnt];
                System.Array.Copy( GetState().GetDashPattern(), 0,
                    aCopy, 0, nDashCnt );

                for (int i = 0; i < aCopy.Length; ++i)
                {
                    // GDI+ measures dashes in multiples of the pen width, so each device-unit
                    // length is divided by the width: 6 device units at width 2 becomes 3.
                    aCopy[i] = ( float ) ToDeviceUnits( aCopy[i] ) / stroke.GetWidth();
                }

                // Round and square caps reach half a width past each dash end, so the dash grows
                // by one width and the gap shrinks by one: [3,3] becomes [4,2].
                if (lineCap != LineCap.Flat)
                {
                    aCopy[0] += 1f;
                    if (aCopy.Length > 1)
                        aCopy[1] -= 1f;
                }

                // Length of dash cannot be less than 1.0f
                for (int i = 0; i < aCopy.Length; ++i)
                {
                    // Gaps are clamped too, so [4, 0.5] becomes [4, 1].
                    if (aCopy[i] < 1.0f)
                    {
                        aCopy[i] = 1.0f;
                    }
                }

                pen.SetDashPattern( aCopy );
                pen.SetDashCap( ToGdiDashCap( GetState().GetLineCap() ) );
            }
        }

        // Caps, join and miter limit are set whether or not a dash pattern was applied.
        pen.SetStartCap( lineCap );
        pen.SetLineJoin( ToGdiLineJoin( GetState().GetLineJoin() ) );
        pen.SetMiterLimit( GetState().GetMiterLimit() );
        pen.SetEndCap( lineCap );

        ElementCollection2 rvg = path.GetNative() as ElementCollection2;
        rvg.SetPen( stroke.GetNative() as ExecutionContext );

        // Example: a capped alpha of 0.5 stores (int)(0.5 * 0xff) = 127 as the colour's alpha; an
        // alpha of exactly 1 leaves the brush as it is.
        float alpha = GetState().GetStrokeAlpha();
        LimitStrokeAlpha( ref alpha );

        if (alpha != 1.0f)
        {
            // Brushes that take an alpha directly get it through SetAlpha; plain colour sources
            // get a rebuilt colour with the new alpha and the old RGB.
            IWidthSetter widthSetter = rvg.GetPen().GetBrush() as IWidthSetter;
            if (widthSetter != null)
            {
                widthSetter.SetAlpha( alpha );
            }
            else
            {
                ColorSource colorSource = rvg.GetPen().GetBrush() as ColorSource;
                if (colorSource != null)
                {
                    ArgbColor c = colorSource.GetColor();
                    colorSource.SetColor( ArgbColor.FromArgb( ( int ) ( alpha * 0xff ), c.R(), c.G(), c.B() ) );
                }
            }
        }

        CurrentGroup().AddChild( rvg );
    }

    /// <summary>
    /// Saves the clip stack and starts an empty one before setting the clip path; PopLayer restores
    /// it.
    /// </summary>
    public void AppendPathGroup( GraphicsPath2 path )
    {
        PushClipGroups();
        GetState().SetClipPath( path );
    }

    public void PopLayer()
    {
        RestoreClipGroups();
    }

    /// <summary>
    /// The clip stack is saved and replaced by a shallow copy, so clip groups already open still
    /// receive drawing, while any pushed after this call are dropped when the stack is restored.
    /// </summary>
    public override void SaveState()
    {
        base.PushState();

        savedClipStacks.Push( clipGroups );
        clipGroups = clipGroups.Clone() as Stack;
    }

    private void PushClipGroups()
    {
        savedClipStacks.Push( clipGroups );
        clipGroups = new Stack();
    }

    /// <summary>
    /// With nothing saved, the current clip stack is kept, so an extra restore has no effect.
    /// </summary>
    private void RestoreClipGroups()
    {
        if (savedClipStacks.Count > 0)
        {
            clipGroups = savedClipStacks.Pop() as Stack;
        }
    }

    /// <summary>
    /// The clip stack is restored only when a state still exists after the base reset.
    /// </summary>
    public override void ResetState()
    {
        base.Reset();

        if (GetState() != null)
        {
            RestoreClipGroups();
        }
    }

    /// <summary>
    /// Unlike ApplyPen, an alpha-taking brush gets SetAlpha even when alpha is 1, while a plain
    /// colour changes only when alpha differs from 1.
    /// </summary>
    protected override void ApplyBrush( FillInfo fill, GraphicsPath2 path )
    {
        float alpha = GetState().GetFillAlpha();
        LimitFillAlpha( ref alpha );

        ElementCollection2 brush = path.GetNative() as ElementCollection2;
        brush.SetBrush( fill.GetNative() as ElementNode );

        if (brush.GetBrush() is IWidthSetter)
        {
            IWidthSetter l = ( IWidthSetter ) brush.GetBrush();
            l.SetAlpha( alpha );
        }
        else if (brush.GetBrush() is ColorSource && alpha != 1f)
        {
            ColorSource l = ( ColorSource ) brush.GetBrush();
            ArgbColor c = l.GetColor();
            l.SetColor( ArgbColor.FromArgb( ( int ) ( alpha * 0xff ), c.R(), c.G(), c.B() ) );
        }

        if (shadingMode)
        {
            // Kept so the next ApplyPen in shading mode sets its pen on this same element.
            pendingShading = brush;
        }

        CurrentGroup().AddChild( brush );
    }

    /// <summary>
    /// Starts from the current state's alpha and walks up every ancestor node, keeping the minimum:
    /// 0.8 with a parent at 0.5 and a grandparent at 1 gives 0.5. Each ancestor must be a
    /// GraphicsState2 or the cast throws.
    /// </summary>
    private void LimitFillAlpha( ref float alpha )
    {
        IPathSegment current = ( IPathSegment ) ( ( IRenderSurface ) GetState() ).GetCurrentNode();

        while (current.HasParent())
        {
            current = ( IPathSegment ) current.GetParent();
            alpha = Math.Min( alpha, ( ( GraphicsState2 ) current ).GetFillAlpha() );
        }
    }

    /// <summary>
    /// Same walk as LimitFillAlpha, over stroke alpha.
    /// </summary>
    private void LimitStrokeAlpha( ref float alpha )
    {
        IPathSegment current = ( IPathSegment ) ( ( IRenderSurface ) GetState() ).GetCurrentNode();

        while (current.HasParent())
        {
            current = ( IPathSegment ) current.GetParent();
            alpha = Math.Min( alpha, ( ( GraphicsState2 ) current ).GetStrokeAlpha() );
        }
    }

    /// <summary>
    /// The result of GetNative is not used here; BuildTextPath fetches it again and always sets
    /// path to null.
    /// </summary>
    protected override void ReadPath( InputStream input, out GraphicsPath2 path )
    {
        PathReader gStrokeState = input as PathReader;

        gStrokeState.GetNative();

        BuildTextPath( input, out path );
    }

    /// <summary>
    /// The message is discarded by ReportUnsupported; the format gives four to seven decimals, so
    /// 1.5 becomes 1.5000.
    /// </summary>
    public override void WriteCoordinates( float x, float y )
    {
        ReportUnsupported( String.Format( "{0:0.0000###} {1:0.0000###} moveTo",
                    x,
                    y ) );
    }

    public override void DrawImage( ImageBox image )
    {
        // The frame sits at the origin with the image's own size; its page position comes from the
        // wrapping group's transform.
        FrameShape rect = new FrameShape( new PointF( 0, 0 ),
            new System.Drawing.SizeF( ( float ) image.GetWidth(),
                ( float ) image.GetHeight() ),
                ( ( FrameShape ) image.GetNative() ).GetImage() );

        DefaultSeriesLayout group = new DefaultSeriesLayout();
        group.SetTransform(
            ( TransformMatrix ) GetState().GetTransform().GetNative() );
        group.AddChild( rect );

        CurrentGroup().AddChild( group );
    }

    public override void DrawGlyphs( ShadingPattern shading )
    {
        // Nothing is drawn unless Rendering is true.
        if (!rendering)
        {
            return;
        }

        float alpha = GetState().GetFillAlpha();
        LimitFillAlpha( ref alpha );
        shading.Render( CurrentGroup(), alpha, PageHeight() );
    }

    /// <summary>
    /// Draws nothing itself: it builds a clip group from the path and pushes it on the clip stack,
    /// so later drawing goes into it until the stack is restored.
    /// </summary>
    protected override void FillPath( GraphicsPath2 path, LanvoDex.General.Render.ViewLayer.Entities.FillMode fillMode )
    {
        if (path == null)
        {
            return;
        }

        DefaultSeriesLayout brushGroup = new DefaultSeriesLayout();
        CurrentGroup().AddChild( brushGroup );
        clipGroups.Push( brushGroup );

        // Cloning keeps the caller's path untransformed. After the current transform, the second
        // matrix flips y about the page: with page height 792, y = 100 becomes 692.
        path = path.Clone();
        path.Transform( GetState().GetTransform() );
        path.Transform( MatrixFactory.Create( 1.0f, 0, 0, -1.0f, 0, ( float ) PageHeight(), GetUnitScale() ) );

        ElementCollection2 rvg = path.GetNative() as ElementCollection2;
        brushGroup.SetClip( rvg.GetOutline() );

        switch (fillMode)
        {
            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Alternate:
                brushGroup.GetClip().SetFillMode( System.Drawing.Drawing2D.FillMode.Alternate );
                break;

            case LanvoDex.General.Render.ViewLayer.Entities.FillMode.Winding:
                brushGroup.GetClip().SetFillMode( System.Drawing.Drawing2D.FillMode.Winding );
                break;

            default:
                // The clip group has already been attached and pushed when this throws, so it
                // stays in place.
                throw new ArgumentOutOfRangeException( "" );
        }
    }

    /// <summary>
    /// Always sets path to null; what it does is add the text item, maybe with a rebuilt path, to
    /// the current group. Nothing is added when the native object is not a ChildItem.
    /// </summary>
    private void BuildTextPath( InputStream input, out GraphicsPath2 path )
    {
        path = null;

        PathReader gs = input as PathReader;
        ChildItem vecRvs = gs.GetNative() as ChildItem;

        if (vecRvs == null)
        {
            return;
        }

        if (clipping)
        {
            PdfWriter pathIterator = new PdfWriter();

            double lastY = 0;
            GlyphInfo previous = null;

            // A glyph's segment is written when the next glyph is seen: its advance plus char
            // spacing, plus word spacing for code 32. Example: A (advance 5, char spacing 1),
            // space (advance 3, word spacing 2, char spacing 1), B (advance 4, char spacing 1)
            // give 6, 6 and 5. A zero accumulated advance writes no segment here.
            foreach (GlyphInfo next in input.GetTextRun().GetGlyphs())
            {
                if (lastY > 0)
                {
                    if (previous.GetCharCode() == 32)
                        lastY += previous.GetWordSpacing() + previous.GetCharSpacing();
                    else
                        lastY += previous.GetCharSpacing();

                    pathIterator.AddSegment( null,
                        ( float ) lastY, ( float ) previous.GetMetrics().OffsetX,
                        -( float ) previous.GetMetrics().OffsetY );
                    lastY = 0;
                }

                lastY += next.GetMetrics().Advance;
                previous = next;
            }

            // The last glyph gets word spacing alone if it is a space, else char spacing, and its
            // segment is written even when the advance is zero.
            if (previous != null)
            {
                if (previous.GetCharCode() == 32)
                    lastY += previous.GetWordSpacing();
                else
                    lastY += previous.GetCharSpacing();

                pathIterator.AddSegment( null,
                    ( float ) lastY, ( float ) previous.GetMetrics().OffsetX,
                    -( float ) previous.GetMetrics().OffsetY );
                lastY = 0;
            }

            // The item's path is replaced only with Clipping on; otherwise it is attached as read.
            vecRvs.SetPath( pathIterator.ToPath() );
        }

        CurrentGroup().AddChild( vecRvs );
    }

    /// <summary>
    /// The group takes the current transform's native matrix, replacing whatever transform it had.
    /// </summary>
    internal void AddGroup( DefaultSeriesLayout group )
    {
        group.SetTransform(
            ( TransformMatrix ) GetState().GetTransform().GetNative() );
        CurrentGroup().AddChild( group );
    }

    /// <summary>
    /// The frame is wrapped in a new group carrying the transform in force now, which places it on
    /// the page.
    /// </summary>
    internal void AddFrame( FrameShape frame )
    {
        DefaultSeriesLayout clipGroup = new DefaultSeriesLayout();

        clipGroup.SetTransform(
            ( TransformMatrix ) GetState().GetTransform().GetNative() );
        clipGroup.AddChild( frame );

        CurrentGroup().AddChild( clipGroup );
    }

    /// <summary>
    /// Like AddFrame, but the wrapper also takes the state's current fill as its style.
    /// </summary>
    internal void AddImage( ChildItem item )
    {
        DefaultSeriesLayout brushGroup = new DefaultSeriesLayout();
        brushGroup.SetTransform(
            ( TransformMatrix ) GetState().GetTransform().GetNative() );
        brushGroup.SetStyle(
            ( ElementCollection2 ) GetState().GetFill().GetNative() );
        brushGroup.AddChild( item );

        CurrentGroup().AddChild( brushGroup );
    }

    /// <summary>
    /// No transform is applied; the elements go into the current group as given, with the supplied
    /// pen.
    /// </summary>
    internal void AddStyledPath( ExecutionContext pen, ElementCollection2 elements )
    {
        elements.SetPen( pen );
        CurrentGroup().AddChild( elements );
    }

    public override void Unsupported()
    {
        ReportUnsupported( "Text is not supported!" );
    }

    /// <summary>
    /// Has no body, so every message passed in is discarded and callers carry on.
    /// </summary>
    private static void ReportUnsupported( string message )
    {
    }
}
