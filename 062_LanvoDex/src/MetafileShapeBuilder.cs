/// <summary>
/// Turns metafile playback records into document nodes and styled paths. Fonts, string formats,
/// pens, stored paths and regions are looked up by object id in the table that ClipPath returns
/// from the playback context. Brushes come from a brush source passed in with each call. The
/// constructor works out a page scale once, and text drawing applies it to fonts. The path builders
/// all finish in ApplyStyle, which attaches the pen and brush.
/// </summary>
internal class MetafileShapeBuilder
{
    /// <summary>
    /// Equals int.MaxValue. GetPen treats a pen id with this value as "no pen" and returns null.
    /// </summary>
    public const int NoLimit = 2147483647;
    
    private readonly PlaybackContext context;
    
    private readonly float scale = 1f;
    
    public MetafileShapeBuilder(PlaybackContext context)
    {
        this.context = context;
        System.Drawing.RectangleF documentBounds = context.Document().ᜎ();
        // This ratio replaces the initial value 1. For example, a layout width of 600 over a
        // document width of 300 gives a scale of 2.
        this.scale = context.PageLayout().hyw.Width / documentBounds.Width;
    }
    
    public sprᵢ ClipPath()
    {
        return this.context.RecordHandlers();
    }
    
    /// <summary>
    /// Converts the source rectangle for the given unit, nests the record's node, and sets a
    /// transform from source rectangle to destination. It also sets a rectangle clip on the source
    /// rectangle, so drawing is kept inside it.
    /// </summary>
    public DocumentNode BuildRectRecord(MetafileData data, int objectId, System.Drawing.RectangleF sourceRect, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unit, System.Drawing.RectangleF destination)
    {
        sourceRect = this.context.UnitConverter().ᜀ(sourceRect, unit);
        DocumentNode node = new DocumentNode();
        node.Add3(data.GetRecord());
        node.SetParent(TransformMatrix.ᜀ(sourceRect, destination));
        node.SetHandle(sprḖ.FromRectangleSegment(sourceRect));
        return node;
    }
    
    /// <summary>
    /// Same steps as BuildRectRecord, except that the destination is given as points.
    /// </summary>
    public DocumentNode BuildPathRecord(MetafileData data, int objectId, System.Drawing.RectangleF sourceRect, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusUnitType unit, System.Drawing.PointF[] destination)
    {
        sourceRect = this.context.UnitConverter().ᜀ(sourceRect, unit);
        DocumentNode node = new DocumentNode();
        node.Add3(data.GetRecord());
        node.SetParent(TransformMatrix.ᜀ(sourceRect, destination));
        node.SetHandle(sprḖ.FromRectangleSegment(sourceRect));
        return node;
    }
    
    public DocumentNode BuildStringRecord(string text, System.Drawing.RectangleF layoutRect, int formatId, sprΊ brushSource, int fontId)
    {
        ScaledFont font = (ScaledFont)this.ClipPath().GetValue(fontId);
        // An unknown font id produces no node at all.
        if(font == null)
        {
            return null;
        }
        
        // The font is scaled only when the page scale is not 1 and the font does not report itself
        // as modified.
        if(this.scale != 1f && !font.Modified())
        {
            font.Scale(this.scale);
        }
        
        sprᩯ format = (sprᩯ)this.ClipPath().GetValue(formatId);
        // A format id missing from the table falls back to a default-constructed format.
        if(format == null)
        {
            format = new sprᩯ();
        }
        
        PsBrush brush = brushSource.ᜁ();
        string recordName = MetafileRecordNames.EmfPlusRecordName(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfPlusRecordType.EmfPlusDrawString);
        // When the format's ᜉ flag is set, a warning is reported against the DrawString record
        // name, and drawing still goes on.
        if(format.ᜉ())
        {
            this.context.ReportWarning(LanvoDex.Actions.PdfNamedAction.DecryptString("", 10), recordName);
        }
        
        sprḚ textRun = new sprḚ(text, format, brush, font, layoutRect.IsEmpty);
        System.Drawing.RectangleF layout = layoutRect;
        // An empty layout rectangle, or the ᜃ flag, keeps the location but makes the size
        // float.MaxValue, so the layout box does not limit the text.
        if(layoutRect.IsEmpty || format.ᜃ())
        {
            layout = new System.Drawing.RectangleF(layoutRect.Location, new System.Drawing.SizeF(float.MaxValue, float.MaxValue));
        }
        
        // Under the ᜆ flag the width and height are swapped, so text is laid out in the rotated
        // frame; a 100x20 box becomes 20x100.
        if(format.ᜆ())
        {
            layout = new System.Drawing.RectangleF(layout.Location, new System.Drawing.SizeF(layout.Height, layout.Width));
        }
        
        TextLayoutRenderer renderer = new TextLayoutRenderer();
        renderer.LayoutText((spr᳘)textRun, layout, (IListProvider)new ObjectFactory(), this.context.IsEnabled());
        DocumentNode result = renderer.BuildLines();
        if(format.ᜆ())
        {
            // A transform is created first if there is none, so that the rotation below has a
            // matrix to act on.
            if(TransformMatrix.ᜁ(result.GetParent(), (TransformMatrix)null))
            {
                result.SetParent(new TransformMatrix());
            }
            
            // Rotates 90 degrees about the layout location. The appended X shift is the layout
            // width, or the font height when the width is 0.
            result.GetParent().ᜀ(90f, layoutRect.Location);
            TransformMatrix matrix = result.GetParent();
            float offset = layoutRect.Width > 0f ? layoutRect.Width : font.Height();
            matrix.ᜀ(offset, 0f, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        
        // Unless the ᜀ flag is set, a non-empty layout rectangle wraps the lines in a parent node
        // that clips to it.
        if(!format.ᜀ() && !layoutRect.IsEmpty)
        {
            DocumentNode clipped = new DocumentNode();
            clipped.SetHandle(sprḖ.FromRectangleSegment(layoutRect));
            clipped.Add3(result);
            result = clipped;
        }
        
        return result;
    }
    
    public DocumentNode BuildDriverStringRecord(string text, ScaledFont font, System.Drawing.PointF[] positions, sprΊ brushSource, LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions options, TransformMatrix transform)
    {
        // Nothing is built when transform.lvp() is zero or when the text is null or empty.
        if(transform.lvp() == 0d)
        {
            return null;
        }
        
        if(!sprᾘ.IsNotNullOrEmpty(text))
        {
            return null;
        }
        
        PsBrush brush = brushSource.ᜁ();
        // For vertical text the transform is rotated 90 degrees, and the positions are shifted
        // along X by minus the font descent.
        if((options & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions.Vertical) != 0)
        {
            transform.ᜀ(90f);
            new TransformMatrix(1f, 0f, 0f, 1f, -font.Descent(), 0f).ᜀ(positions);
        }
        
        // The matrix returned by lvs() is applied to the positions before any origins are taken
        // from them.
        transform.lvs().ᜀ(positions);
        System.Collections.ArrayList origins = new System.Collections.ArrayList();
        // With realized advance only positions[0] is used. For example, start (10,5) and width 6
        // for the first character put the second at (16,5).
        if((options & LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusDriverStringOptions.RealizedAdvance) != 0)
        {
            System.Drawing.PointF origin = positions[0];
            foreach(int codePoint in new CodePointEnumerator(text))
            {
                origins.Add(origin);
                float advance = font.CharWidth(codePoint);
                origin = new System.Drawing.PointF(origin.X + advance, origin.Y);
            }
        }
        else
        {
            // Otherwise positions are indexed by UTF-16 unit: a supplementary code point uses two
            // slots. In "a😀b", 'a' uses 0, the emoji 1 and 'b' 3.
            int positionIndex = 0;
            foreach(int codePoint in new CodePointEnumerator(text))
            {
                origins.Add(positions[positionIndex]);
                positionIndex += sprḽ.IsSupplementary(codePoint) ? 2 : 1;
            }
        }
        
        DocumentNode node = new DocumentNode();
        node.SetParent(transform);
        int originIndex = 0;
        // Walks the code points in the same order as the loops above, so origins[n] belongs to the
        // nth code point.
        foreach(int codePoint in new CodePointEnumerator(text))
        {
            System.Drawing.PointF location = (System.Drawing.PointF)origins[originIndex++];
            TextElement2 element = new TextElement2(font, brush, location, sprḽ.FromCodePoint(codePoint), 0f);
            node.Add3(element);
        }
        
        return node;
    }
    
    public sprḖ CreateCurvePath(System.Drawing.PointF[] points, int offset, int count, float tension, int penId)
    {
        // The brush is null here, so open curves get a pen only.
        sprḖ path = PathFactory.CreateBezierSpline(points, offset, count, tension);
        this.ApplyStyle(path, penId, null);
        return path;
    }
    
    public sprḖ CreateClosedCurvePath(System.Drawing.PointF[] points, float tension, int penId, sprΊ brushSource)
    {
        sprḖ path = PathFactory.CreateClosedCurve(points, tension);
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreatePolygonPath(System.Drawing.PointF[] points, int penId, sprΊ brushSource)
    {
        sprḖ path = PathFactory.FromPolygon(points);
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreateRectangleFillPath(System.Drawing.RectangleF bounds, float startAngle, float sweepAngle, int penId, sprΊ brushSource)
    {
        // Builds the path with CreateEllipse using the start and sweep angles, then styles it with
        // pen and brush.
        sprḖ path = PathFactory.CreateEllipse(bounds, startAngle, sweepAngle);
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreateClosedEllipsePath(System.Drawing.RectangleF bounds, float startAngle, float sweepAngle, int penId, sprΊ brushSource)
    {
        sprḖ path = PathFactory.CreateClosedEllipse(bounds, startAngle, sweepAngle);
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreateRectanglePath(System.Drawing.RectangleF bounds, int penId, sprΊ brushSource)
    {
        sprḖ path = PathFactory.CreateRectangle(bounds);
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreateStoredPath(int pathId, int penId, sprΊ brushSource)
    {
        sprḖ path = (sprḖ)this.ClipPath().GetValue(pathId);
        if(path == null)
        {
            return null;
        }
        
        // The stored path is copied before styling, so the table's entry keeps its own pen and
        // brush.
        path = path.Copy();
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreateRegionPath(int regionId, sprΊ brushSource)
    {
        System.Drawing.Region region = (System.Drawing.Region)this.ClipPath().GetValue(regionId);
        if(region == null)
        {
            return null;
        }
        
        // The region becomes a scan path that gets only a brush and never a pen.
        sprḖ path = RegionReader.ToScans(region);
        path.Style(this.GetBrush(brushSource));
        return path;
    }
    
    public sprḖ CreatePointsPath(System.Drawing.PointF[] points, bool closed, int penId, sprΊ brushSource)
    {
        sprḖ path = PathFactory.FromPoints(points, closed);
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    public sprḖ CreateRectanglesPath(System.Drawing.RectangleF[] rectangles, int penId, sprΊ brushSource)
    {
        // All rectangles become figures of one path and share a single pen and brush.
        sprḖ path = new sprḖ();
        foreach(System.Drawing.RectangleF rectangle in rectangles)
        {
            path.Add3(PathFigure2.CreateRectanglePath(rectangle));
        }
        
        this.ApplyStyle(path, penId, brushSource);
        return path;
    }
    
    private void ApplyStyle(sprḖ path, int penId, sprΊ brushSource)
    {
        // A null path from a factory is passed through unstyled.
        if(path == null)
        {
            return;
        }
        
        path.Options(this.GetPen(penId));
        path.Style(this.GetBrush(brushSource));
    }
    
    private PsBrush GetBrush(sprΊ brushSource)
    {
        if(brushSource == null)
        {
            return null;
        }
        
        return brushSource.ᜁ();
    }
    
    private sprỞ GetPen(int penId)
    {
        // Any other id is looked up in the table and can still come back null.
        if(penId == NoLimit)
        {
            return null;
        }
        
        return (sprỞ)this.ClipPath().GetValue(penId);
    }

}
