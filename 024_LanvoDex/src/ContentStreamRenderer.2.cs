/*
 * Sets up the GDI+ transform for showing or printing a page from its rotation and bounds, builds
 * the current GraphicsPath from parsed path operands, and walks a parsed list of content
 * operations to feed symbolic fonts' character mappings into a font cache. Operand coordinates are
 * parsed as floats with Y negated, and the page transforms place the origin at a lower edge so
 * that negated Y values draw upward. RenderContent switches the thread culture to invariant while
 * it runs, and it handles XObjects by building a nested ContentStreamRenderer that shares the same
 * font cache. The path helpers share state through CurrentPoint and CurrentPath2.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    /// <summary>
    /// Moves and rotates the origin so page content, whose Y values the path helpers negate, lands
    /// inside the visible clip; for rotation 0 the origin goes to the clip bottom, and each other
    /// angle rotates about a corner chosen for it, then the page bounds offset is removed.
    /// </summary>
    internal void ApplyPageTransform( PdfPage2 sg )
    {
        System.Drawing.RectangleF smb = sg.GetBounds();
        float x = 0, y = 0;
        LanvoDex.PdfPageRotateAngle rot = sg.GetRotateAngle();

        switch( rot )
        {
            case LanvoDex.PdfPageRotateAngle.RotateAngle0:
                graphics.TranslateTransform( 0, graphics.VisibleClipBounds.Bottom );
                break;

            case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform( 0, 0 );
                graphics.RotateTransform( 90 );
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform( graphics.VisibleClipBounds.Width, 0 );
                graphics.RotateTransform( 180 );
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform( graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom );
                graphics.RotateTransform( 270 );
                break;
        }

        // Bounds that start at the origin need no offset; for a RectangleF, Top is the same value
        // as Y.
        if( smb.X == 0 && smb.Top == 0 )
        {
            return;
        }
        x = smb.X;
        y = smb.Y;
        // A negative height or width means the corners are stored reversed, so adding it moves to
        // the smaller edge; for example Y=800 and Height=-800 give y=0, so no Y shift happens.
        if( smb.Height < 0 )
        {
            y += smb.Height;
        }
        if( smb.Width < 0 )
        {
            x += smb.Width;
        }
        if( x != 0 || y != 0 )
        {
            // X is subtracted to shift content left by the bounds offset, while y is added because
            // content Y is already negated; bounds at (50, 100) translate by (-50, 100).
            graphics.TranslateTransform( -x, y );
        }
    }
    /// <summary>
    /// Transforms the graphics context based on the provided scaling
    /// </summary>
    /// <param name="scaling"></param>
    internal void ApplyPrintTransform( PdfPage2 sg, LanvoDex.PdfPrintPageScaling scaling )
    {
        System.Drawing.RectangleF smb = sg.GetBounds();
        float x = 0, y = 0;
        LanvoDex.PdfPageRotateAngle rot = sg.GetRotateAngle();

        switch( rot )
        {
            case LanvoDex.PdfPageRotateAngle.RotateAngle0:
                // FitSize and ShrinkOversized center the page by half the spare width and place
                // the origin half the spare height above the clip bottom; a 600x800 clip and a
                // 500x700 page give a translation of (50, 750).
                switch( scaling )
                {
                    case LanvoDex.PdfPrintPageScaling.FitSize:
                    case LanvoDex.PdfPrintPageScaling.ShrinkOversized:
                        graphics.TranslateTransform( ( graphics.VisibleClipBounds.Right - sg.GetWidth() ) / 2,
                            graphics.VisibleClipBounds.Bottom - ( graphics.VisibleClipBounds.Bottom - sg.GetHeight() ) / 2 );
                        break;
                    case LanvoDex.PdfPrintPageScaling.ActualSize:
                    case LanvoDex.PdfPrintPageScaling.CustomSacle:
                        // The page is kept at the top when it fits: with page height 700 and clip
                        // bottom 800 the origin is at 700, so the page top meets the clip top; a
                        // 900-high page puts the origin at 800, aligning its lower edge with the
                        // clip bottom and leaving its top outside.
                        if( sg.GetHeight() < graphics.VisibleClipBounds.Bottom )
                        {
                            graphics.TranslateTransform( 0, sg.GetHeight() );
                        }
                        else
                        {
                            graphics.TranslateTransform( 0, graphics.VisibleClipBounds.Bottom );
                        }
                        break;
                }

                break;

            // The other rotations ignore the scaling mode and use the same transforms as
            // ApplyPageTransform.
            case LanvoDex.PdfPageRotateAngle.RotateAngle90:
                graphics.TranslateTransform( 0, 0 );
                graphics.RotateTransform( 90 );
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle180:
                graphics.TranslateTransform( graphics.VisibleClipBounds.Width, 0 );
                graphics.RotateTransform( 180 );
                break;
            case LanvoDex.PdfPageRotateAngle.RotateAngle270:
                graphics.TranslateTransform( graphics.VisibleClipBounds.Right, graphics.VisibleClipBounds.Bottom );
                graphics.RotateTransform( 270 );
                break;
        }

        // The bounds offset is removed exactly as in ApplyPageTransform, after the scaling
        // translation above.
        if( smb.X == 0 && smb.Top == 0 )
        {
            return;
        }
        x = smb.X;
        y = smb.Y;
        if( smb.Height < 0 )
        {
            y += smb.Height;
        }
        if( smb.Width < 0 )
        {
            x += smb.Width;
        }
        if( x != 0 || y != 0 )
        {
            graphics.TranslateTransform( -x, y );
        }
    }

    /// <summary>
    /// Appends a cubic Bezier from the current point through two control points to an end point,
    /// read from six operands with each Y negated, and makes the end point the new current point;
    /// fewer operands throw IndexOutOfRangeException and non-numeric ones throw FormatException.
    /// </summary>
    private void AddBezierCurve( string[] args )
    {
        System.Drawing.PointF cp = new System.Drawing.PointF( get_Location().X, get_Location().Y );
        System.Drawing.PointF p1 = new System.Drawing.PointF( float.Parse( args[0] ), -float.Parse( args[1] ) );
        System.Drawing.PointF p2 = new System.Drawing.PointF( float.Parse( args[2] ), -float.Parse( args[3] ) );
        System.Drawing.PointF p3 = new System.Drawing.PointF( float.Parse( args[4] ), -float.Parse( args[5] ) );
        CurrentPath2().AddBezier( cp, p1, p2, p3 );
        CurrentPoint( new System.Drawing.PointF( float.Parse( args[4] ), -float.Parse( args[5] ) ) );
    }
    /// <summary>
    /// The first control point equals the current point, so only the second control point and the
    /// end point come from the four operands.
    /// </summary>
    private void AddBezierFromCurrentPoint( string[] args )
    {
        System.Drawing.PointF cp = new System.Drawing.PointF( get_Location().X, get_Location().Y );
        System.Drawing.PointF p1 = new System.Drawing.PointF( get_Location().X, get_Location().Y );
        System.Drawing.PointF p2 = new System.Drawing.PointF( float.Parse( args[0] ), -float.Parse( args[1] ) );
        System.Drawing.PointF p3 = new System.Drawing.PointF( float.Parse( args[2] ), -float.Parse( args[3] ) );
        CurrentPath2().AddBezier( cp, p1, p2, p3 );
        CurrentPoint( p3 );
    }
    /// <summary>
    /// The second control point coincides with the end point, so four operands give the first
    /// control point and the end.
    /// </summary>
    private void AddBezierToEndpoint( string[] args )
    {
        System.Drawing.PointF cp = new System.Drawing.PointF( get_Location().X, get_Location().Y );
        System.Drawing.PointF p1 = new System.Drawing.PointF( float.Parse( args[0] ), -float.Parse( args[1] ) );
        System.Drawing.PointF p2 = new System.Drawing.PointF( float.Parse( args[2] ), -float.Parse( args[3] ) );

        CurrentPath2().AddBezier( cp, p1, p2, p2 );
        CurrentPoint( p2 );
    }
    /// <summary>
    /// With two operands, draws a line from the current point to that point; with four, it first
    /// starts a new figure at the first pair and then draws to the second pair.
    /// </summary>
    private void AddLineSegment( string[] args )
    {
        if( args.Length == 4 )
        {
            string[] npoint = new string[2];
            npoint[0] = args[0];
            npoint[1] = args[1];
            // Only two operands are passed, so ProcessPathCommand does not call back into
            // AddLineSegment and the two methods cannot recurse into each other.
            ProcessPathCommand( npoint );

            // Any exception from fetching the path or adding the line is swallowed, for example
            // when no path exists yet, and the current point still advances so later segments
            // start from the right place.
            try
            {
                System.Drawing.Drawing2D.GraphicsPath p = CurrentPath2();
                p.AddLine( get_Location().X, get_Location().Y, float.Parse( args[2] ), -float.Parse( args[3] ) );
            }
            catch { }
            // float.Parse runs outside the try, so non-numeric operands still throw here.
            CurrentPoint( new System.Drawing.PointF( float.Parse( args[2] ), -float.Parse( args[3] ) ) );
            return;
        }

        try
        {
            System.Drawing.Drawing2D.GraphicsPath p = CurrentPath2();
            p.AddLine( get_Location().X, get_Location().Y, float.Parse( args[0] ), -float.Parse( args[1] ) );
        }
        catch { }
        CurrentPoint( new System.Drawing.PointF( float.Parse( args[0] ), -float.Parse( args[1] ) ) );
    }
    /// <summary>
    /// Starts a new figure and sets the current point, creating the path on first use; the operand
    /// count picks the point: 2 uses the first pair, 3 skips the first operand, 4 uses the last
    /// pair, and any other count starts a figure without moving.
    /// </summary>
    private void ProcessPathCommand( String[] args )
    {
        // With four operands a line to the first pair is drawn before the new figure starts;
        // AddLineSegment gets two operands, so control does not come back here.
        if( args.Length == 4 )
        {
            string[] lpoint = new string[2];
            lpoint[0] = args[0];
            lpoint[1] = args[1];
            AddLineSegment( lpoint );
        }

        if( CurrentPath2() == null )
        {
            CurrentPath2( new System.Drawing.Drawing2D.GraphicsPath() );
        }
        CurrentPath2().StartFigure();
        switch( args.Length )
        {
            case 2:
                CurrentPoint( new System.Drawing.PointF( float.Parse( args[0] ), -float.Parse( args[1] ) ) );
                break;
            case 3:
                CurrentPoint( new System.Drawing.PointF( float.Parse( args[1] ), -float.Parse( args[2] ) ) );
                break;
            case 4:
                CurrentPoint( new System.Drawing.PointF( float.Parse( args[2] ), -float.Parse( args[3] ) ) );
                break;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FontCache GetFontCache()
    {
        // Yields null when the page, its owner or the owner's document is missing, and
        // RenderContent receives that null unchanged.
        if( page != null && page.GetOwner() != null && page.GetOwner().Document != null )
        {
            return page.GetOwner().Document.DocumentFontCache;
        }
        return null;
    }

    internal void RenderWithFontCache()
    {
        RenderContent( GetFontCache() );
    }
    internal void RenderContent( FontCache ttFont )
    {
        // The culture is switched to invariant so float.Parse and ToString in the helpers read and
        // write '.' decimals, and the finally block restores the saved culture even when an
        // operation throws.
        CultureInfo r = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            if( ContentElements != null )
            {
                // This stack saves and restores the current font name for the matching operators,
                // and a restore with an empty stack is ignored.
                Stack<string> st = new Stack<string>();
                foreach( ContentOperation cmd in ContentElements )
                {
                    if( cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) )
                    {
                        ShowTextOperands( cmd.GetOperands() );
                        continue;
                    }
                    if( cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) )
                    {
                        st.Push( FontName() );
                        continue;
                    }
                    if( cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) )
                    {
                        if( st.Count > 0 )
                        {
                            FontName( st.Pop() );
                        }
                        continue;
                    }

                    bool isText = cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 )
                        || cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 )
                        || cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 );
                    // Operators outside the text set are skipped, except one whose operands go to
                    // RenderXObject.
                    if( !isText )
                    {
                        if( cmd.GetOperator() == LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) )
                        {
                            RenderXObject( cmd.GetOperands(), ttFont );
                        }
                        continue;
                    }

                    // A text operation is processed only if the current font name, or
                    // CurrentResourceName with the suffix, is a resource key.
                    if( !resources.Contains( FontName() ) && !resources.Contains( CurrentResourceName + LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) ) )
                    {
                        continue;
                    }

                    string debugName = string.Join( "", cmd.GetOperands() );

                    FontCatalog pdfFont = null;
                    // The check uses the suffixed CurrentResourceName, but the lookup key is the
                    // font name with the same suffix.
                    if( resources.Contains( CurrentResourceName + LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) ) )
                    {
                        pdfFont = resources.GetValue( FontName() + LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 15 ) ) as FontCatalog;
                    }
                    else
                    {
                        pdfFont = resources.GetValue( FontName() ) as FontCatalog;
                    }

                    // Only symbolic fonts that have a render font are processed; every other font
                    // is skipped without an error.
                    if( pdfFont == null || !pdfFont.get_IsSymbolic() )
                    {
                        continue;
                    }

                    FontProgram3 renderFont = pdfFont.CurrentFont.GetRenderTTFont();
                    if( renderFont == null )
                    {
                        continue;
                    }

                    // The segments are parsed before the font is stored in the cache, and the
                    // mapping loop runs after the store.
                    List<FontEntry> ks = pdfFont.ParseSegments( this, cmd.GetOperator(), debugName );

                    pdfFont.StoreFontInCache( ttFont );

                    foreach( FontEntry k in ks )
                    {
                        // For subset entries the tag is parsed as-is and only the result is
                        // collapsed; for other entries the tag is collapsed both before parsing
                        // and when passed to MapChars.
                        if( k.IsSubset )
                        {
                            string str = pdfFont.ParseOperand( k.SubsetTag, string.Empty, true );
                            pdfFont.MapChars( pdfFont.CollapseDuplicates( str ), k.SubsetTag, ttFont );

                            continue;
                        }

                        string sr = pdfFont.ParseOperand( pdfFont.CollapseDuplicates( k.SubsetTag ), string.Empty, true );
                        pdfFont.MapChars( pdfFont.CollapseDuplicates( sr ), pdfFont.CollapseDuplicates( k.SubsetTag ), ttFont );
                    }
                }
            }
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = r;
        }
    }

    /// <summary>
    /// After removing a fixed substring from the first operand, that name is looked up in
    /// resources, and nothing happens when it is absent; a resource that is not already a
    /// ContentOperator is wrapped as a dictionary.
    /// </summary>
    private void RenderXObject( String[] args, FontCache ttFont )
    {
        string o = args[0].Replace( LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 2 ), "" );
        ContentElementList cb = null;

        if( resources.Contains( o ) )
        {
            ContentOperator xObject = resources.GetValue( o ) as ContentOperator;
            if( xObject == null )
            {
                xObject = new ContentOperator( resources.GetValue( o ) as PdfDictionary, o );
            }

            xObject.SetDocument( Page().GetOwner() );
            cb = xObject.ParseContent( resources );
            // The nested renderer gets the XObject's own and parent resources merged, with the
            // page resources copied in, while a second merge of the same two is stored as its
            // inheritedResources.
            PropertyBag2 dic = ContentOperator.MergeResources( xObject.GetResources(), xObject.GetParentResources() );

            dic.CopyFrom( Page().GetResources() );
            PropertyBag2 inherited = ContentOperator.MergeResources( xObject.GetResources(), xObject.GetParentResources() );

            ContentStreamRenderer svgNew = new ContentStreamRenderer( cb, dic, Page() );
            svgNew.inheritedResources = inherited;
            svgNew.set_Enabled( true );

            // The nested renderer uses the same font cache, so XObjects inside this one are
            // handled by the same recursion.
            svgNew.RenderContent( ttFont );
        }
    }

    /// <summary>
    /// Sets the text rise to -y when Enc is true, then starts from ParsedMatrix if present and
    /// translates it by (x, y); SetCurrentMatrix is called even when ParsedMatrix is null, leaving
    /// the existing matrix in place.
    /// </summary>
    private void ApplyTranslation( string[] tArgs, bool Enc )
    {
        float x = float.Parse( tArgs[0] );
        float y = float.Parse( tArgs[1] );

        if( Enc )
        {
            TextRise2( -y );
        }
        if( ParsedMatrix != null )
        {
            CurrentMatrix = ParsedMatrix;
            CurrentMatrix.Translate( x, y );
        }
        SetCurrentMatrix( CurrentMatrix );
    }
    /// <summary>
    /// The Y operand is the negated text rise, written with the invariant culture RenderContent
    /// sets, so a rise of 5 becomes "-5"; Enc is false so the rise itself is left unchanged.
    /// </summary>
    private void ApplyHorizontalOffset()
    {
        string[] posZero = new string[2];
        posZero[0] = LanvoDex.Actions.PdfNamedAction.GetString( "n\0\u0006\0", 11 );
        posZero[1] = (-TextRise2()).ToString();

        ApplyTranslation( posZero, false );
    }
    /// <summary>
    /// Stores a bounding box with only Y negated, so operands 10 20 100 50 give (10, -20, 100, 50),
    /// unlike AddRectangleSegment, which also negates the height.
    /// </summary>
    private void SetClipRect( string[] args )
    {
        float px = float.Parse( args[0] );
        float py = -float.Parse( args[1] );
        float pwidth = float.Parse( args[2] );
        float pheight = float.Parse( args[3] );
        boundingBox = new System.Drawing.RectangleF( px, py, pwidth, pheight );
    }
    /// <summary>
    /// Builds a closed figure from three lines plus the closing edge, with the height negated so a
    /// positive height extends upward; operands 10 20 100 50 give corners (10,-20), (110,-20),
    /// (110,-70) and (10,-70), and the current point ends at the starting corner.
    /// </summary>
    private void AddRectangleSegment( string[] args )
    {
        float left = float.Parse( args[0] );
        float top = -float.Parse( args[1] );
        float width = float.Parse( args[2] );
        float height = -float.Parse( args[3] );

        CurrentPoint( new System.Drawing.PointF( left, top ) );
        CurrentPath2().StartFigure();
        CurrentPath2().AddLine( left, top, left + width, top );
        CurrentPath2().AddLine( left + width, top, left + width, top + height );
        CurrentPath2().AddLine( left + width, top + height, left, top + height );
        CurrentPath2().CloseFigure();
        CurrentPoint( new System.Drawing.PointF( left, top ) );
    }

    /// <summary>
    /// Intersects the clipping region with a rectangle.
    /// </summary>
    /// <param name="left">left position (X) of the rectangle</param>
    /// <param name="top">top position (Y) of the rectangle</param>
    /// <param name="right">right position (X) of the rectangle</param>
    /// <param name="bottom">bottom position (Y) of the rectangle</param>
    internal void ClipToRectangle( float left, float top, float right, float bottom )
    {
        // Both Y values are negated to match the flipped content space, and the rectangle is
        // intersected with the existing clip, so repeated calls can only shrink the region.
        top = -top;
        bottom = -bottom;

        System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();
        gp.StartFigure();
        gp.AddLine( left, top, right, top );
        gp.AddLine( right, top, right, bottom );
        gp.AddLine( right, bottom, left, bottom );
        gp.CloseFigure();

        Canvas().SetClip( gp, System.Drawing.Drawing2D.CombineMode.Intersect );
    }
}
