/*
 * Converts System.Drawing brushes into LanvoDex PDF brushes, returning each PDF brush with an
 * opacity between 0 and 1 through an out parameter. ConvertBrush tests the runtime brush type and
 * builds the matching PDF brush. Texture brushes become tiling brushes whose cell holds the image
 * and, for flip wrap modes, mirrored copies. For bitmaps, CreateBitmapMask, with CreatePaletteMask
 * for indexed formats, attaches a transparency mask. Hatch brushes go through ConvertHatchBrush,
 * which draws the pattern into an 8 by 8 tile with line-drawing helpers such as DrawCross.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;


using LanvoDex;
using LanvoDex.Graphics;


/// <summary>
/// Provides converting between libraries.
/// </summary>
partial class PdfGraphicsConverter
    : IDisposable
{
    /// <summary>
    /// Returns the PDF equivalent of brush; opacity reports the alpha of the source color as a
    /// fraction, or stays 1 for texture brushes, which never set it.
    /// </summary>
    private PdfBrush          ConvertBrush( Brush brush, out float opacity )
    {
        Image           img;
        PdfImage        obj;
        float           w, h;

        PdfTilingBrush  tilingBrush;
        Bitmap          bmp;
        Bitmap          flipped;
        PdfImage        flippedImage;
        PdfBitmap       pdfBitmap;
        PdfMask         pdfMask;


        PdfLinearGradientBrush  linGradBrush;
        ContextTransform        matrix;

        RectangleF      rect;
        Color           color1, color2;
        Color[]         cs;
        Color[]         blendColors;

        ColorBlend      colorBlend;
        PdfColorBlend   pdfColorBlend;

        Blend           blend;
        PdfBlend        pdfBlend;

        PdfBrush        pdfBrush;


        //
        SolidBrush      solidBrush      = brush as SolidBrush;
        TextureBrush    imageBrush      = brush as TextureBrush;
        LinearGradientBrush
                        linGradBrush2   = brush as LinearGradientBrush;
        HatchBrush      hatchBrush      = brush as HatchBrush;
        PathGradientBrush
                        pathGraBrush    = brush as PathGradientBrush;


        // Default for branches that do not derive an opacity from a color.
        opacity = 1;


        pdfBrush = null;
        // The when clauses are tested top to bottom, so the first successful cast decides the
        // branch; a brush of any other type reaches the default and throws.
        switch ( true )
        {
        case true when solidBrush != null:
            // The alpha is reported as a fraction, e.g. A = 128 gives 128 / 255 ≈ 0.502.
            pdfBrush    = new PdfSolidBrush( solidBrush.Color ); opacity = solidBrush.Color.A / 255f;
            break;
        case true when imageBrush != null:
            img     = imageBrush.Image;
            obj     = PdfImage.FromImage( img );
            w       = img.Width;
            h       = img.Height;
            // The tile cell is doubled along each mirrored axis, e.g. a 100 by 50 image with
            // TileFlipX gives a 200 by 50 cell.
            switch ( imageBrush.WrapMode )
            {
                case WrapMode.TileFlipX:
                    tilingBrush = new PdfTilingBrush( new SizeF( w * 2, h ) );
                    break;
                case WrapMode.TileFlipXY:
                    tilingBrush = new PdfTilingBrush( new SizeF( w * 2, h * 2 ) );
                    break;
                case WrapMode.TileFlipY:
                    tilingBrush = new PdfTilingBrush( new SizeF( w, h * 2 ) );
                    break;
                case WrapMode.Clamp:
                    tilingBrush = new PdfTilingBrush( new SizeF( w, h ) );
                    tilingBrush.ᜀ( 10000f, 10000f );
                    break;
                default:
                    tilingBrush = new PdfTilingBrush( new SizeF( w, h ) );
                    break;
            }
            pdfBitmap   = obj as PdfBitmap;
            // A converted image that is not a PdfBitmap is drawn once at the origin with no mask
            // and no mirrored copies, even when the cell was sized for flipping.
            if ( pdfBitmap == null )
            {
                tilingBrush.Graphics.DrawImage( obj, PointF.Empty, img.Size );
                pdfBrush    = tilingBrush;
                break;
            }
            bmp     = img as Bitmap;
            // Returns null for pixel formats without alpha information, in which case the bitmap
            // keeps no mask.
            pdfMask = CreateBitmapMask( bmp );
            if ( pdfMask != null )
            {
                pdfBitmap.Mask  = pdfMask;
            }
            // Fills the cell: the original always sits at the origin and mirrored clones fill the
            // extra half or quadrants, so adjacent tiles meet edge to edge.
            switch ( imageBrush.WrapMode )
            {
                case WrapMode.TileFlipX:
                    flipped = (Bitmap) bmp.Clone();
                    flipped.RotateFlip( RotateFlipType.RotateNoneFlipX );
                    flippedImage    = PdfImage.FromImage( flipped );
                    tilingBrush.Graphics.DrawImage( pdfBitmap, PointF.Empty, img.Size );
                    // The X-mirrored copy sits to the right, e.g. at x = 100 for a 100 pixel wide
                    // image.
                    tilingBrush.Graphics.DrawImage( flippedImage, new PointF( w, 0 ), img.Size );
                    break;
                case WrapMode.TileFlipXY:
                    flipped = (Bitmap) bmp.Clone();
                    flipped.RotateFlip( RotateFlipType.RotateNoneFlipX );
                    flippedImage    = PdfImage.FromImage( flipped );
                    tilingBrush.Graphics.DrawImage( pdfBitmap, PointF.Empty, img.Size );
                    tilingBrush.Graphics.DrawImage( flippedImage, new PointF( w, 0 ), img.Size );
                    flipped = (Bitmap) bmp.Clone();
                    // Rotate180FlipX mirrors the image vertically; this copy fills the lower-left
                    // quadrant.
                    flipped.RotateFlip( RotateFlipType.Rotate180FlipX );
                    flippedImage    = PdfImage.FromImage( flipped );
                    tilingBrush.Graphics.DrawImage( flippedImage, new PointF( 0, h ), img.Size );
                    // Cloning the vertically mirrored copy and flipping it in X mirrors it on both
                    // axes for the lower-right quadrant.
                    flipped = (Bitmap) flipped.Clone();
                    flipped.RotateFlip( RotateFlipType.RotateNoneFlipX );
                    flippedImage    = PdfImage.FromImage( flipped );
                    tilingBrush.Graphics.DrawImage( flippedImage, new PointF( w, h ), img.Size );
                    break;
                case WrapMode.TileFlipY:
                    flipped = (Bitmap) bmp.Clone();
                    // Only the vertical mirror is needed here, placed below the original at y = h.
                    flipped.RotateFlip( RotateFlipType.Rotate180FlipX );
                    flippedImage    = PdfImage.FromImage( flipped );
                    tilingBrush.Graphics.DrawImage( pdfBitmap, PointF.Empty, img.Size );
                    tilingBrush.Graphics.DrawImage( flippedImage, new PointF( 0, h ), img.Size );
                    break;
                default:
                    tilingBrush.Graphics.DrawImage( pdfBitmap, PointF.Empty, img.Size );
                    break;
            }
            pdfBrush    = tilingBrush;
            break;
        case true when linGradBrush2 != null:
            linGradBrush    = null;
            rect    = linGradBrush2.Rectangle;
            color1  = Color.Empty;
            color2  = Color.Empty;
            // Only the first two entries of LinearColors are used as the gradient end colors.
            cs      = linGradBrush2.LinearColors;
            colorBlend  = null;
            if ( cs != null )
            {
                color1  = cs[ 0 ];
                color2  = cs[ 1 ];
            }
            // When the first color has zero red, green and blue and the wrap mode is TileFlipX,
            // the end colors are swapped.
            if ( color1.R == 0 && color1.G == 0 && color1.B == 0
                && linGradBrush2.WrapMode == WrapMode.TileFlipX )
            {
                color1  = cs[ 1 ];
                color2  = cs[ 0 ];
            }
            // When both end colors are fully transparent, the multi-color InterpolationColors
            // blend is used instead, and both ends take its first color.
            if ( color1.A == 0 && color2.A == 0 )
            {
                colorBlend  = linGradBrush2.InterpolationColors;
                color1      = colorBlend.Colors[ 0 ];
                color2      = color1;
            }
            // The mode is always Horizontal; the direction and angle of the source come from its
            // transform copied into Matrix below.
            linGradBrush    = new PdfLinearGradientBrush( rect, color1, color2, PdfLinearGradientMode.Horizontal );
            matrix  = new ContextTransform();
            matrix.ᜀ( linGradBrush2.Transform );
            linGradBrush.Matrix = matrix;
            // An interpolation blend takes precedence; the Blend factors are copied only when no
            // colorBlend was taken.
            if ( colorBlend != null )
            {
                blendColors     = colorBlend.Colors;
                pdfColorBlend   = new PdfColorBlend( blendColors.Length );
                // Colors go through ConvertColors while positions are copied unchanged, so both
                // arrays keep the source length.
                pdfColorBlend.Colors    = ConvertColors( blendColors );
                pdfColorBlend.Positions = colorBlend.Positions;
                linGradBrush.InterpolationColors    = pdfColorBlend;
            }
            else
            {
                blend   = linGradBrush2.Blend;
                if ( blend!=null )
                {
                    pdfBlend    = new PdfBlend();
                    pdfBlend.Factors    = blend.Factors;
                    pdfBlend.Positions  = blend.Positions;
                    linGradBrush.Blend  = pdfBlend;
                }
            }
            // Only Tile and TileFlipX extend the gradient beyond both ends; other wrap modes leave
            // Extend at its default.
            if ( linGradBrush2.WrapMode == WrapMode.Tile || linGradBrush2.WrapMode == WrapMode.TileFlipX )
            {
                linGradBrush.Extend = PdfExtend.Both;
            }
            // Uses color1 after any swap or blend substitution, so in the interpolation case
            // opacity comes from the first blend color.
            opacity = color1.A / 255f;
            pdfBrush    = linGradBrush;
            break;
        case true when hatchBrush != null:
            pdfBrush    = ConvertHatchBrush( hatchBrush, out opacity );
            break;
        case true when pathGraBrush != null:
            // Path gradients are replaced by plain black, with opacity from the center color alpha
            // only.
            pdfBrush    = new PdfSolidBrush( Color.Black );

            opacity = pathGraBrush.CenterColor.A / 255f;

            break;
        default:
            // The brush is appended to the message text, so its ToString output appears in the
            // exception.
            throw new ArgumentException( LanvoDex.Actions.PdfNamedAction.b( "Unknownᜯbrushᜯ", 6 ) + brush, LanvoDex.Actions.PdfNamedAction.b( "", 6 ) );


        }

        return pdfBrush;
    }
    /// <summary>
    /// Chooses a mask by pixel format: indexed bitmaps are checked through their palette, 32 bit
    /// ARGB and premultiplied ARGB bitmaps always get an image mask, and any other format yields
    /// null.
    /// </summary>
    private PdfMask     CreateBitmapMask( Bitmap bitmap )
    {
        PdfMask         mask;
        Color[]         palette;
        int             flags;

        mask    = null;
        switch ( true )
        {
            case true when bitmap.PixelFormat ==  PixelFormat.Format1bppIndexed:
            case true when bitmap.PixelFormat ==  PixelFormat.Format4bppIndexed:
            case true when bitmap.PixelFormat ==  PixelFormat.Format8bppIndexed:
                palette = bitmap.Palette.Entries;
                flags   = bitmap.Palette.Flags;
                mask    = CreatePaletteMask( flags, bitmap, palette );
                break;
            case true when bitmap.PixelFormat ==  PixelFormat.Format32bppArgb:
            case true when bitmap.PixelFormat ==  PixelFormat.Format32bppPArgb:
                mask    = new PdfImageMask( new PdfBitmap( PdfBitmap.ᜁ( bitmap ) ) );
                break;
        }
        return mask;
    }
    /// <summary>
    /// Builds an image mask only when flags equals 1 and at least one palette entry has alpha below
    /// 255; otherwise returns null.
    /// </summary>
    private PdfMask      CreatePaletteMask( int flags, Image image, Color[] palette )
    {
        int             alpha;
        PdfMask         pdfMask;
        bool            hasMask;
        int             j, len;


        pdfMask = null;

        hasMask     = false;
        j           = 0;
        len         = palette.Length;
        // Every entry is scanned even after a translucent one is found; with flags other than 1 no
        // entry can set hasMask, e.g. a palette holding an alpha 0 entry still gives null when
        // flags is 0.
        while ( j < len )
        {
            if ( flags == 1 )
            {
                alpha       = palette[ j ].A;
                if ( alpha < 255 )
                {
                    hasMask = true;
                }
            }
            j   += 1;
        }

        if ( hasMask )
        {
            pdfMask     = new PdfImageMask( new PdfBitmap( PdfBitmap.ᜀ( image ) ) );
        }

        return pdfMask;

    }
    /// <summary>
    /// Draws the hatch pattern into an 8 by 8 tiling brush with a 1 unit pen in the foreground
    /// color, or falls back to a solid foreground brush for styles it does not draw.
    /// </summary>
    private PdfBrush     ConvertHatchBrush( HatchBrush brush, out float opacity )
    {
        HatchStyle      hatchStyle;
        Color           color1, color2;
        SizeF           size;
        PdfTilingBrush  tilingBrush;
        PdfCanvas       canvas;
        PdfPen          pen;


        color1 = brush.ForegroundColor;
        color2 = brush.BackgroundColor;

        size        = new SizeF( 8, 8 );
        tilingBrush = new PdfTilingBrush( size );
        canvas      = tilingBrush.Graphics;
        pen         = new PdfPen( color1, 1f );


        // Opacity follows the foreground alpha, e.g. A = 255 gives 1, unless the fallback below
        // replaces it.
        opacity = color1.A / 255f;
        // The background is painted only when it is set and not fully transparent, so a
        // transparent background leaves gaps between the hatch lines.
        if ( !color2.IsEmpty && color2.A != 0 )
        {
            canvas.DrawRectangle( new PdfSolidBrush( color2 ), new RectangleF( PointF.Empty, size ) );
        }
        hatchStyle  = brush.HatchStyle;
        // Every case listed before default falls through to it: those styles, and any unlisted
        // style, get opacity 0.5 and a solid foreground brush.
        switch ( hatchStyle )
        {
            case HatchStyle.Vertical:

            case HatchStyle.WideDownwardDiagonal  :
            case HatchStyle.WideUpwardDiagonal  :

            case HatchStyle.NarrowVertical:
            case HatchStyle.NarrowHorizontal:

            case HatchStyle.Shingle:
            case HatchStyle.Trellis:
            case HatchStyle.Sphere :

            case HatchStyle.Percent05  :
            case HatchStyle.Percent10  :
            case HatchStyle.Percent20  :
            case HatchStyle.Percent25  :
            case HatchStyle.Percent30  :
            case HatchStyle.Percent40  :
            case HatchStyle.Percent50  :
            case HatchStyle.Percent60  :
            case HatchStyle.Percent70  :
            case HatchStyle.Percent75  :
            case HatchStyle.Percent80  :
            case HatchStyle.Percent90  :

            case HatchStyle.SmallGrid  :
            case HatchStyle.SmallCheckerBoard  :

            case HatchStyle.SmallConfetti  :

            case HatchStyle.ZigZag:
            case HatchStyle.Wave:
            case HatchStyle.Plaid:
            case HatchStyle.OutlinedDiamond:
            case HatchStyle.SolidDiamond:


            default:
                opacity     = .5f;
                // Clearing tilingBrush makes the final check return the solid brush instead of the
                // tile.
                tilingBrush = null;
                break;
            case HatchStyle.LargeCheckerBoard:
                // The last argument is passed through to FillCheckerboard for the large checker
                // pattern.
                FillCheckerboard( canvas, pen, size, 4 );
                break;
            case HatchStyle.DiagonalBrick:
                DrawForwardDiagonal( canvas, pen, size );
                DrawCenterDiagonal( canvas, pen, size );
                break;
            case HatchStyle.HorizontalBrick:
                DrawGridLines( canvas, pen, size );
                break;
            case HatchStyle.Weave:
                DrawWeave( canvas, pen, size );
                break;
            case HatchStyle.DiagonalCross:
                DrawForwardDiagonal( canvas, pen, size );
                DrawBackwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.ForwardDiagonal:
                DrawForwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.BackwardDiagonal:
                DrawBackwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.Cross:
                DrawCross( canvas, pen, size );
                break;
            case HatchStyle.DarkUpwardDiagonal:
                // The Dark variants double the pen width to 2 before drawing the same lines as the
                // Light variants.
                pen.Width   = 2f;
                DrawUpwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.DarkDownwardDiagonal:
                pen.Width   = 2f;
                DrawDownwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.DarkVertical:
                pen.Width   = 2f;
                DrawVerticalLine( canvas, pen, size );
                break;
            case HatchStyle.LightVertical:
                DrawVerticalLine( canvas, pen, size );
                break;
            case HatchStyle.LightUpwardDiagonal:
                DrawUpwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.LightDownwardDiagonal:
                DrawDownwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.DarkHorizontal:
                pen.Width   = 2f;
                DrawHorizontalLine( canvas, pen, size );
                break;
            case HatchStyle.LightHorizontal:
                DrawHorizontalLine( canvas, pen, size );
                break;

            case HatchStyle.Horizontal:
                DrawHorizontalLine( canvas, pen, size );
                break;
            // LargeConfetti and Divot draw no lines, so the returned tile contains only the
            // background fill, if any.
            case HatchStyle.LargeConfetti:
                break;
            case HatchStyle.Divot:
                break;
            case HatchStyle.DashedDownwardDiagonal:
                // The dash style is set on the shared pen before drawing, so the dashed variants
                // reuse the plain line helpers.
                pen.DashStyle   = PdfDashStyle.Dash;
                DrawDownwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.DashedUpwardDiagonal:
                pen.DashStyle   = PdfDashStyle.Dash;
                DrawUpwardDiagonal( canvas, pen, size );
                break;
            case HatchStyle.DashedHorizontal:
                pen.DashStyle   = PdfDashStyle.Dash;
                DrawHorizontalLine( canvas, pen, size );
                break;
            case HatchStyle.DashedVertical:
                pen.DashStyle   = PdfDashStyle.Dash;
                DrawVerticalLine( canvas, pen, size );
                break;
            case HatchStyle.DottedGrid:
                // A dotted pen over the cross lines gives the dotted grid; DottedDiamond below
                // applies it to both diagonals.
                pen.DashStyle   = PdfDashStyle.Dot;
                DrawCross( canvas, pen, size );
                break;
            case HatchStyle.DottedDiamond:
                pen.DashStyle   = PdfDashStyle.Dot;
                DrawForwardDiagonal( canvas, pen, size );
                DrawBackwardDiagonal( canvas, pen, size );
                break;
        }


        // Any style that kept its tile returns it; only the default branch reaches the solid
        // foreground brush.
        if ( tilingBrush != null )
        {
            return tilingBrush;
        }
        return new PdfSolidBrush( color1 );
    }

}
