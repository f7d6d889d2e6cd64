/*
 * Draws a tree of graphics nodes onto a GDI+ Graphics by acting as the visitor passed to
 * node.Accept, and can also copy shape fills, strokes and images into a WPF DrawingContext. Each
 * public render method sets the page unit to points at scale 1, creates a FontCache for the walk,
 * visits the tree, then puts the unit and scale back. BeginElement and EndElement save and restore
 * graphics state, transform and clip on stacks, so every begin callback needs a matching end
 * callback for the same element. Path callbacks build one path in ShapePath2, which
 * VisitFilledShape then fills and strokes. The measure and fit methods build a transform in the
 * caller's page units with CreateOffsetMatrix and ToDeviceUnits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

internal class ShapeRenderer : LineEndingBase
{
  /// <summary>
  /// Shared by DrawString and GraphicsPath.AddString, so filled text and its outline use the same
  /// typographic layout, with trailing spaces counted.
  /// </summary>
  private static readonly StringFormat stringFormat;

  private Graphics graphics;
  /// <summary>
  /// Set only by RenderAtPoint. BeginElement adds it as a translation when a transformed element
  /// starts while the current transform is still identity.
  /// </summary>
  private PointF offset;
  private FontCache fontCache;
  /// <summary>
  /// Stays null unless RenderToDrawingContext gets a non-null context. When it is set, fills,
  /// strokes and images are also drawn to it, but text runs are not.
  /// </summary>
  private DrawingContextWrapper contextWrapper;
  /// <summary>
  /// Collects path segments between VisitContainer and VisitFilledShape. BeginElement also passes
  /// clip nodes to it as a visitor to build clip paths.
  /// </summary>
  private PathBuilder ShapePath2;
  private Stack transformStack;
  private Stack clipStack;
  private Stack stateStack;
  private Stack pendingStack;
  private int depth;
  /// <summary>
  /// Created in the constructor. GetSharedState creates it again if it is null.
  /// </summary>
  private PointConverter sharedState;

  static ShapeRenderer()
  {
    stringFormat = new StringFormat( StringFormat.GenericTypographic );
    stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
  }

  public ShapeRenderer()
  {
    ShapePath2 = new PathBuilder();
    transformStack = new Stack();
    clipStack = new Stack();
    stateStack = new Stack();
    pendingStack = new Stack();
    depth = -1;
    sharedState = new PointConverter();
  }

  /// <summary>
  /// Node coordinates are read as points because PageUnit is set to Point and PageScale to 1 for
  /// the walk. The caller's transform is left as it is, which lets the measure and fit methods set
  /// a transform before calling this.
  /// </summary>
  public void RenderToGraphics( IGraphicsNode node, Graphics graphics )
  {
    GraphicsUnit previousUnit;
    float previousScale;

    if ( node==null )
    {
      throw new ArgumentNullException( nameof( node ) );
    }

    if ( graphics==null )
    {
      throw new ArgumentNullException( nameof( graphics ) );
    }

    previousUnit = graphics.PageUnit;
    graphics.PageUnit = GraphicsUnit.Point;
    previousScale = graphics.PageScale;
    graphics.PageScale = 1;

    this.graphics = graphics;
    // The font cache lives only for this traversal and is disposed when Accept returns.
    using ( fontCache = new FontCache() ) 
    {
      node.Accept( this );
    }

    graphics.PageScale = previousScale;
    graphics.PageUnit = previousUnit;
  }   
 
  /// <summary>
  /// Same as RenderToGraphics, but it stores location so that BeginElement can shift the first
  /// transformed element by it.
  /// </summary>
  public void RenderAtPoint( IGraphicsNode node, Graphics graphics, PointF location )
  {
    GraphicsUnit previousUnit;
    float previousScale;

    if ( node==null )
    {
      throw new ArgumentNullException( nameof( node ) );
    }

    if ( graphics==null )
    {
      throw new ArgumentNullException( nameof( graphics ) );
    }

    previousUnit = graphics.PageUnit;
    graphics.PageUnit = GraphicsUnit.Point;
    previousScale = graphics.PageScale;
    graphics.PageScale = 1;

    this.graphics = graphics;     
    this.offset = location;        
    using ( fontCache = new FontCache() ) 
    {
      node.Accept( this );
    }

    graphics.PageScale = previousScale;
    graphics.PageUnit = previousUnit;
  }

  /// <summary>
  /// A null context means only GDI+ output. Otherwise contextWrapper is created before the walk so
  /// visit methods can draw to both targets.
  /// </summary>
  public void RenderToDrawingContext( IGraphicsNode node, Graphics graphics, System.Windows.Media.DrawingContext context )
  {
    GraphicsUnit previousUnit;
    float previousScale;

    if ( node==null )
    {
      throw new ArgumentNullException( nameof( node ) );
    }

    if ( graphics==null )
    {
      throw new ArgumentNullException( nameof( graphics ) );
    }

    previousUnit = graphics.PageUnit;
    graphics.PageUnit = GraphicsUnit.Point;
    previousScale = graphics.PageScale;
    graphics.PageScale = 1;

    this.graphics = graphics;

    if ( context!=null )
    {
      contextWrapper = new DrawingContextWrapper( context );
    }

    using ( fontCache = new FontCache() )
    {
      node.Accept( this );
    }

    graphics.PageScale = previousScale;
    graphics.PageUnit = previousUnit;
  }

  /// <summary>
  /// Draws the node through a transform made of the (x, y) offset followed by a uniform scale. It
  /// then puts the caller's transform back and returns size converted from device units to points
  /// and multiplied by scale. For example, with an extent of (50, 40) and scale 2 the result is
  /// (100, 80).
  /// </summary>
  public SizeF MeasureScaledSize( IGraphicsNode node, SizeF size, Graphics graphics, float x, float y, float scale )
  {     
    if ( node==null )
    {
      throw new ArgumentNullException( nameof( node ) );
    }

    if ( graphics==null )
    {
      throw new ArgumentNullException( nameof( graphics ) );
    }
   
    if ( scale<=0 )
    {
      throw new ArgumentOutOfRangeException( nameof( scale ) );
    }     
    
    Matrix transform;
    Matrix previousTransform;

    transform = CreateOffsetMatrix( graphics, x, y );

    transform.Scale( scale, scale, MatrixOrder.Prepend );

    previousTransform = graphics.Transform;
    graphics.Transform = transform;

    RenderToGraphics( node, graphics );

    graphics.Transform = previousTransform;

    PointF extent;
    // This runs after RenderToGraphics has put the caller's PageUnit back, so the conversion uses
    // the caller's unit and not Point.
    extent = FromDeviceUnits( size.ToPointF(), graphics );

    return new SizeF( extent.X * scale, extent.Y * scale );
  }    

  /// <summary>
  /// Picks the largest uniform scale that fits the node's size into width by height, draws with it
  /// and returns it.
  /// </summary>
  public float ComputeFitScale( IGraphicsNode node, SizeF size, Graphics graphics, float x, float y, float width, float height )
  {     
    if ( node==null )
    {
      throw new ArgumentNullException( nameof( node ) );
    }

    if ( graphics==null )
    {
      throw new ArgumentNullException( nameof( graphics ) );
    }
   
    if ( width<=0 )
    {
      throw new ArgumentOutOfRangeException( nameof( width ) );
    }
   
    if ( height<=0 )
    {
      throw new ArgumentOutOfRangeException( nameof( height ) );
    }     
    
    Matrix transform;
   
    transform = CreateOffsetMatrix( graphics, x, y );

    PointF available;
    available = ToDeviceUnits( new PointF( width, height ), graphics );

    float scaleX;
    float scaleY;
    float scale;

    // size.Width or size.Height of zero gives positive infinity here under float division, so the
    // other axis sets the scale.
    scaleX = available.X/size.Width;
    scaleY = available.Y/size.Height;

    // Example: available 200 by 100 and size 50 by 50 give scaleX 4 and scaleY 2, so the scale is
    // 2 and the aspect ratio is kept.
    scale = Math.Min( scaleX, scaleY );     

    // Prepending makes the scale act in node space, before the offset translation.
    transform.Scale( scale, scale, MatrixOrder.Prepend );
    
    Matrix previousTransform;
    previousTransform = graphics.Transform;
    graphics.Transform = transform;

    RenderToGraphics( node, graphics );

    graphics.Transform = previousTransform;

    return scale;
  }    

  /// <summary>
  /// Keeps the linear part of the current transform, converts its offset and the (x, y) shift from
  /// points to the caller's page units, and prepends the shift so it is applied in that transform's
  /// coordinate space.
  /// </summary>
  private static Matrix CreateOffsetMatrix( Graphics graphics, float x, float y )
  {
    Matrix current;
    current = graphics.Transform;
    PointF origin;
    origin = ToDeviceUnits( new PointF( current.OffsetX, current.OffsetY ), graphics ); 
    float[] elements;
    elements = current.Elements;
    Matrix result = new Matrix( elements[0], elements[1], elements[2], elements[3], origin.X, origin.Y );
    
    PointF translation;
    translation = ToDeviceUnits( new PointF( x, y ), graphics ); 
    
    result.Translate( translation.X, translation.Y, MatrixOrder.Prepend );
    return result;
  }

  /// <summary>
  /// Converts a value given in points into the Graphics page unit and then multiplies it by
  /// PageScale. Point and World pass through unchanged, and any unit not listed throws.
  /// </summary>
  private static PointF ToDeviceUnits( PointF point, Graphics graphics )
  {
    GraphicsUnit unit;     
    unit = graphics.PageUnit;
  
    switch ( unit )
    {
      case GraphicsUnit.World:
      case GraphicsUnit.Point:         
        break;

      case GraphicsUnit.Display:
        // Display uses the real DPI only when both axes are below 300. Otherwise a fixed 100 DPI
        // is used.
        if ( graphics.DpiX<300 || graphics.DpiY<300 )
        {
          point.X = (float)UnitConverter.PointsToDots( point.X, graphics.DpiX );
          point.Y = (float)UnitConverter.PointsToDots( point.Y, graphics.DpiY );
        }
        else
        {
          point.X = (float)UnitConverter.PointsToDots( point.X, 100 );
          point.Y = (float)UnitConverter.PointsToDots( point.Y, 100 );
        }
        break;

      case GraphicsUnit.Pixel:
        point.X = (float)UnitConverter.PointsToDots( point.X, graphics.DpiX );
        point.Y = (float)UnitConverter.PointsToDots( point.Y, graphics.DpiY );
        break;

      case GraphicsUnit.Inch:         
        point.X = (float)UnitConverter.PointsToInches( point.X );
        point.Y = (float)UnitConverter.PointsToInches( point.Y );
        break;

      case GraphicsUnit.Document:
        // The GDI+ Document unit is 1/300 inch, so 300 dots per inch is used.
        point.X = (float)UnitConverter.PointsToDots( point.X, 300 ); 
        point.Y = (float)UnitConverter.PointsToDots( point.Y, 300 );
        break;
    
      case GraphicsUnit.Millimeter:
        point.X = (float)UnitConverter.PointsToMillimeters( point.X ); 
        point.Y = (float)UnitConverter.PointsToMillimeters( point.Y );
        break;

      default:         
        throw new InvalidOperationException();
    }	      

    return new PointF( point.X*graphics.PageScale, point.Y*graphics.PageScale );
  }    

  /// <summary>
  /// Inverts ToDeviceUnits by dividing by the converted size of one point. This works because every
  /// branch there is a plain per-axis scaling.
  /// </summary>
  private static PointF FromDeviceUnits( PointF point, Graphics graphics )
  {
    PointF unitSize;
    unitSize = ToDeviceUnits( new PointF( 1, 1 ), graphics );
  
    return new PointF( point.X/unitSize.X, point.Y/unitSize.Y );
  }

  /// <summary>
  /// Runs with a font size under 0.1 are skipped before BeginElement, so no state is pushed for
  /// them.
  /// </summary>
  public override void VisitTextRun( TextRun run )
  {
    if ( run.GetFont().GetSize()<0.1f )
    {
      return;
    }

    BeginElement( run );
    PointF location;
    location = new PointF( run.GetX(), run.GetY() );

    // The fill uses DrawString. The stroke is drawn separately as an outline path built from the
    // same text, at the run's font size as the em size.
    if ( ColorKind.AreNotEqual( run.GetFill(), ColorKind.Empty ) )
    {
      SolidBrushData fillData;
      fillData = new SolidBrushData( run.GetFill() );
      Brush brush;
      brush = BrushConverter.ToGdiBrush( fillData );

      using ( brush )
      {
        Font font;
        font = FontFactory.CreateFont( run.GetFont(), fontCache );
        
        using( font )
        {
          graphics.DrawString( run.GetText(), font, brush, location, stringFormat );
        }
      }
    }

    if ( ColorKind.AreNotEqual( run.GetStroke(), ColorKind.Empty ) )
    {
      GraphicsPath path;
      path = new GraphicsPath();

      Font outlineFont;
      outlineFont = FontFactory.CreateFont( run.GetFont(), fontCache );
      
      using( outlineFont )
      {
        path.AddString( run.GetText(), outlineFont.FontFamily, (int)outlineFont.Style, run.GetFont().GetSize(), location, stringFormat );
      }

      CurveProfile profile;
      profile = new CurveProfile( run.GetStroke() );
    
      Pen pen;
      pen = StyleConverter.ToGdiPen( profile );
   
      using( pen )
      {
        graphics.DrawPath( pen, path );		
      }  
    }

    EndElement( run );
  }

  /// <summary>
  /// Starts the element's state, transform and clip. VisitGroup ends it.
  /// </summary>
  public override void VisitShape( GeometryNode node )
  {     
    this.BeginElement( node );
  }

  public override void VisitGroup( GeometryNode node )
  {
    this.EndElement( node );	
  }

  /// <summary>
  /// Starts the element and sets the path's fill mode before the segment callbacks add to
  /// ShapePath2.
  /// </summary>
  public override void VisitContainer( ShapeElement shape )
  {      
    this.BeginElement( shape );	   
    ShapePath2.SetFillMode( shape );      	
  }
  
  /// <summary>
  /// Closes the built path, fills it and then strokes it, so the stroke lies on top. Each step is
  /// copied to the WPF context with a null pen or a null brush. The element's state is popped last.
  /// </summary>
  public override void VisitFilledShape( ShapeElement shape )
  {
    ShapePath2.FinishPath( shape );

    if ( shape.GetFill()!=null )
    {      
      using ( Brush brush = BrushConverter.ToGdiBrush( shape.GetFill() ) )
      {
        graphics.FillPath( brush, ShapePath2.GetPath() );

        if ( contextWrapper!=null )
        {
          contextWrapper.DrawGeometry( BrushConverter.ToWpfBrush( shape.GetFill() ), (System.Windows.Media.Pen)null, ShapePath2.GetGeometry() );
        }
      }
    }

    if ( shape.GetStroke()!=null )
    { 
      using ( Pen pen = StyleConverter.ToGdiPen( shape.GetStroke() ) )
      {
        graphics.DrawPath( pen, ShapePath2.GetPath() );

        if ( contextWrapper!=null )
        {
          // The WPF pen is converted from the GDI+ pen that was just built, so both outputs use
          // the same stroke settings.
          contextWrapper.DrawGeometry( (System.Windows.Media.Brush)null, GetSharedState().ToWpfPen( pen ), ShapePath2.GetGeometry() );
        }
      }
    }

    EndElement( shape );
  }

  public override void VisitImage( PathSegment segment )
  {      
    ShapePath2.BeginFigure( segment );      	
  }

  public override void VisitPicture( PathSegment segment )
  {      
    ShapePath2.ProcessCommand( segment );     	
  }

  public override void VisitBorder( BorderElement border )
  {			
    ShapePath2.AddPolyline( border ); 
  }

  public override void VisitField( CubicBezierCommand command )
  {
    ShapePath2.AddBezierCommand( command ); 
  }
  
  /// <summary>
  /// If drawing the image throws for any reason, it tries once more with the fallback element from
  /// CreateFallback. An exception from that second attempt is not caught.
  /// </summary>
  public override void VisitEmbeddedObject( EmbeddedObjectElement element )
  {
    try
    {
      this.DrawEmbeddedObject( element );
    }     
    catch 
    {
      this.DrawEmbeddedObject( EmbeddedObjectElement.CreateFallback( element ) );
    }
  }

  /// <summary>
  /// When either side is larger than the limit, resamples the whole image into a new bitmap of
  /// exactly maxWidth by maxHeight, cut to whole pixels and at least 1. Otherwise it returns the
  /// same instance. The aspect ratio is kept only if the caller scales both limits equally.
  /// </summary>
  private Image ShrinkImage( Image image, float maxWidth, float maxHeight )
  {
    if ( image.Width>maxWidth || image.Height>maxHeight )
    {
      int sourceWidth = image.Width;
      int sourceHeight = image.Height;
      int sourceX = 0;
      int sourceY = 0;
      int targetX = 0;
      int targetY = 0;
      int targetWidth = (int)maxWidth;
      int targetHeight = (int)maxHeight;

      if ( targetWidth<=0 )
      {
        targetWidth = 1;
      }

      if ( targetHeight<=0 )
      {
        targetHeight = 1;
      }

      Bitmap result;
      result = new Bitmap( targetWidth, targetHeight );
      result.SetResolution( image.HorizontalResolution, image.VerticalResolution );

      Graphics canvas;
      canvas = Graphics.FromImage( result );
      
      try
      {
        canvas.InterpolationMode = InterpolationMode.HighQualityBicubic;
        canvas.DrawImage( image, new Rectangle( targetX, targetY, targetWidth, targetHeight ), new Rectangle( sourceX, sourceY, sourceWidth, sourceHeight ), GraphicsUnit.Pixel );
      }         
      finally
      {
        if ( canvas!=null )
        {
          canvas.Dispose();
        }
      }
      
      return result;
    }
    else
    {
      return image;
    }
  }

  /// <summary>
  /// Decodes the element's image bytes. Metafiles are turned into a PNG raster first. An optional
  /// crop and color key are applied, and the image is drawn into the element's bounds and, if a
  /// context is set, mirrored as a bitmap.
  /// </summary>
  private void DrawEmbeddedObject( EmbeddedObjectElement element )
  {
    Image image;
    image = Image.FromStream( new MemoryStream( element.GetImageData() ) );

    if ( image is Metafile )
    {
      MemoryStream buffer = new MemoryStream();
      try 
      {
        image.Save( buffer, ImageFormat.Png );
        buffer.Position = 0;
        image = Image.FromStream( buffer );

        // Rasters above 300 DPI are shrunk to 55% on each axis, so 1000 by 800 becomes 550 by 440.
        if ( image.HorizontalResolution>300 )
        {
          image = this.ShrinkImage( image, (int)( image.Width * 0.55 ), (int)( image.Height * 0.55 ) );
        }
      }    
      finally 
      {
        if ( buffer!=null )
        {
          buffer.Dispose();
        }
      }    
    }

    CropHelper crop;
    crop = element.GetCrop();
    ImageAttributes attributes = null;

    if ( element.GetColorKey()!=null )
    {
      // Colors between the low and high key values are drawn transparent.
      attributes = new ImageAttributes();
      attributes.SetColorKey( element.GetColorKey().GetLow().ToColor(), element.GetColorKey().GetHigh().ToColor() );
    }

    GraphicsUnit unit = GraphicsUnit.Pixel;
    RectangleF source;
    source = image.GetBounds( ref unit );
    RectangleF bounds;
    bounds = element.GetBounds();

    // DrawImage with three points maps the upper-left, upper-right and lower-left corners of the
    // source to these positions. The fourth corner follows from them, so the image fills bounds.
    PointF[] corners = new PointF[ 3 ];
    corners[ 0 ] = bounds.Location;
    corners[ 1 ] = new PointF( bounds.X + bounds.Width, bounds.Y );
    corners[ 2 ] = new PointF( bounds.X, bounds.Y + bounds.Height );

    // The crop is applied to the pixel bounds of the image, so it selects the part of the source
    // that is stretched into bounds.
    if ( !CropHelper.IsEmpty( crop ) )
    {
      source = crop.Apply( source );
    }

    graphics.DrawImage( image, corners, source, unit, attributes );

    if ( contextWrapper!=null )
    {      
      Image rendered;
      // WPF takes an image source, not GDI+ attributes, so the cropped and color-keyed result is
      // first drawn into a separate bitmap.
      rendered = this.RenderToBitmap( image, bounds, source, unit, attributes );
      contextWrapper.DrawImage( GetSharedState().ToImageSource( rendered ), GetSharedState().ToRect( bounds ) );
      rendered.Dispose();
    }

    if ( image!=null )
    {
      image.Dispose();
    }
  }   

  /// <summary>
  /// Makes a bitmap the size of bounds, cut to whole pixels. It falls back to the image's own size
  /// when bounds has no area or the Bitmap constructor throws. It then draws with the same
  /// three-point mapping and attributes as the GDI+ draw.
  /// </summary>
  private Image RenderToBitmap( Image image, RectangleF bounds, RectangleF source, GraphicsUnit unit, ImageAttributes attributes )
  {
    Bitmap result = null;
    try 
    {
      if ( bounds.Width>0 && bounds.Height>0 )
      {
        result = new Bitmap( (int)bounds.Width, (int)bounds.Height );
      }
      else
      {
        result = new Bitmap( image.Width, image.Height );
      }
    }
    catch
    {
      result = new Bitmap( image.Width, image.Height );
    }
    
    Graphics canvas;
    canvas = Graphics.FromImage( result );

    try
    {
      PointF[] points = new PointF[ 3 ];
      points[ 0 ] = bounds.Location;
      points[ 1 ] = new PointF( bounds.X + bounds.Width, bounds.Y );
      points[ 2 ] = new PointF( bounds.X , bounds.Y + bounds.Height );

      PointF[] corners;
      corners = points;

      canvas.InterpolationMode = InterpolationMode.HighQualityBicubic;
      canvas.DrawImage( image, corners, source, unit, attributes );
    }     
    finally
    {
      if ( canvas!=null )
      {
        canvas.Dispose();
      }
    }      
    
    return result;
  }     

  /// <summary>
  /// Saves the graphics state first, then the current transform and clip when the element has them,
  /// so EndElement can undo them in reverse order.
  /// </summary>
  private void BeginElement( IGraphicsElement element )
  {
    stateStack.Push( graphics.Save() );     

    if ( ElementTypeChecks.HasTransform( element ) )
    {        
      transformStack.Push( graphics.Transform.Clone() );              
      
      Matrix matrix;
      matrix = MatrixConverter.ToGdiMatrix( element.GetTransform() );
      using ( matrix )
      {
        // Because the transform must be identity, the offset is added only for the outermost
        // transformed element, not again for nested ones.
        if ( !offset.IsEmpty && graphics.Transform.IsIdentity )
        {
          graphics.TranslateTransform( offset.X, offset.Y, MatrixOrder.Prepend );           
        }

        // Prepending applies the element's matrix in its local coordinates, before the transforms
        // of its parents.
        graphics.MultiplyTransform( matrix, MatrixOrder.Prepend ); 

        if ( contextWrapper!=null )
        {
          // At most one transform is kept pushed on the WPF context. It is replaced with the full
          // current GDI+ matrix each time, so nested transforms are not multiplied twice.
          if ( contextWrapper.GetCount()>0 )
          {
            contextWrapper.Pop();
          }

          System.Windows.Media.TransformGroup group;
          group = new System.Windows.Media.TransformGroup();
          
          System.Windows.Media.MatrixTransform identity;
          identity = new System.Windows.Media.MatrixTransform();
          identity.Matrix = new System.Windows.Media.Matrix();
          group.Children.Add( identity );

          System.Windows.Media.MatrixTransform current;
          current = new System.Windows.Media.MatrixTransform();

          current.Matrix = new System.Windows.Media.Matrix( graphics.Transform.Elements[0], 
            graphics.Transform.Elements[1], graphics.Transform.Elements[2], 
            graphics.Transform.Elements[3], graphics.Transform.OffsetX, graphics.Transform.OffsetY );      
          group.Children.Add( current );

          contextWrapper.PushTransform( group );
        }
      }
    }

    if ( ElementTypeChecks.HasClip( element ) )
    {
      // The clip path is built by ShapePath2 and intersected with the existing clip, so nested
      // clips can only get smaller.
      clipStack.Push( graphics.Clip.Clone() );
      
      IGraphicsNode clipNode;
      clipNode = (IGraphicsNode)( element.GetClip() );
      clipNode.Accept( ShapePath2 );

      graphics.SetClip( ShapePath2.GetPath(), CombineMode.Intersect );
    }
  }

  /// <summary>
  /// Pops in the reverse of BeginElement's push order. The element must report the same clip and
  /// transform status as when it began, or the stacks go out of step.
  /// </summary>
  private void EndElement( IGraphicsElement element )
  {  
    if ( ElementTypeChecks.HasClip( element ) )
    {      
      graphics.Clip = (Region)clipStack.Pop();
    }

    if ( ElementTypeChecks.HasTransform( element ) )
    {
      graphics.Transform = (Matrix)transformStack.Pop();      
    }

    // Restore returns the graphics to the state saved first in BeginElement.
    graphics.Restore( (GraphicsState)stateStack.Pop() );
  }

  internal PointConverter GetSharedState()
  {
    if ( sharedState==null )
    {
      sharedState = new PointConverter();
    }

    return sharedState;
  }
}
