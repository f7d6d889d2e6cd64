using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    /// <summary>
    /// Specifies values that are used as mode arguments to GDI METARECORD structures.
    /// </summary>
    [Flags]
    internal enum GdiPathPointType
    {
        /// <summary>
        /// Specifies that the point is the starting point of a closed subpath. 
        /// </summary>
        Start         = 0,

        /// <summary>
        /// Specifies that the point is one of the two endpoints of a line. 
        /// </summary>
        Line          = 1,
                            
        /// <summary>
        /// Specifies that the point is an endpoint or control point of a cubic
        /// Bézier spline.
        /// </summary>
        Bezier        = 3,
                            
        /// <summary>
        /// Specifies that the point type bits are 0, then 1, then 2, then 3, 
        /// respectively, where the point types are defined by the GdiPathPointType
        /// enumeration type. 
        /// </summary>
        Mask          = 0x7,
                            
        /// <summary>
        /// Specifies that the line between the points is dashed.
        /// </summary>
        DashMode      = 0x10,
                            
        /// <summary>
        /// Specifies that the point is a marker.
        /// </summary>
        Marker        = 0x20,
                            
        /// <summary>
        /// Specifies that a line is to be drawn from the current point to the first
        /// point of the figure and then that the figure is closed.
        /// </summary>
        CloseSubpath  = 0x80,
                            
        /// <summary>
        /// Specifies that the point type is a cubic Bézier curve. This constant has 
        /// the same value as BEZIER.
        /// </summary>
        Bezier3       = Bezier,
                            
        /// <summary>
        /// Specifies an invalid point type.
        /// </summary>
        Invalid       = -1
    }
    
    /// <summary>
    /// Specifies the offset mode that is used when rendering pixels.
    /// </summary>
    internal enum GdiPixelOffsetMode
    {
        /// <summary>
        /// Specifies the default pixel offset mode.
        /// </summary>
        GdiDefault         = 0x00000000,

        /// <summary>
        /// Specifies that pixels are rendered using a pixel offset to favor 
        /// rendering speed.
        /// </summary>
        HighSpeed          = 0x00000001,

        /// <summary>
        /// Specifies that pixels are rendered using a pixel offset to favor 
        /// rendering quality.
        /// </summary>
        HighQuality        = 0x00000002,

        /// <summary>
        /// Specifies that pixels are rendered with no pixel offset.
        /// </summary>
        None               = 0x00000003,

        /// <summary>
        /// Specifies that pixels are rendered with a half-pixel offset.
        /// </summary>
        Half               = 0x00000004,

        /// <summary>
        /// Specifies an invalid pixel offset.
        /// </summary>
        Invalid            = -1
    }
    
    /// <summary>
    /// Identifies the type of polygon point.
    /// </summary>
    [Flags]
    internal enum GdiPolyPointType
    {
        /// <summary>
        /// Close the figure. Draw a line from the last point of the polygon 
        /// line segment to the first point of the figure.
        /// </summary>
        CloseFigure = 0x0001,

        /// <summary>
        /// Draw a line from the last point in the polyline to this point, 
        /// and then update the current position.
        /// </summary>
        LineTo      = 0x0002,

        /// <summary>
        /// Use the current position and the three points in this structure to 
        /// draw a Bézier curve, and then update the current position.
        /// </summary>
        BezierTo    = 0x0004,

        /// <summary>
        /// Update the current position to the value of the  point in this structure.
        /// </summary>
        MoveTo      = 0x0006,
    }

    /// <summary>
    /// Specifies options for polygon points.
    /// </summary>
    [Flags]
    internal enum GdiPolyType
    {
        /// <summary>
        /// No options are set.
        /// </summary>
        Default    = 0x0000,

        /// <summary>
        /// Point values in the polygon record are 16-bit values.
        /// </summary>
        Poly16     = 0x0001,

        /// <summary>
        /// Draw a line from the last point in the polyline to the first point in 
        /// the polygon. After the last point in the polygon is used, The current 
        /// position is taken from the value that was the first point in the polygon.
        /// </summary>
        PolyTo     = 0x0002,
    }
    
    /// <summary>
    /// Specifies values that are used as mode arguments to GDI METARECORD structures.
    /// </summary>
    internal enum GdiRegionMode
    {
        /// <summary>
        /// The values are kept exactly as they appear in region mode arguments of metafile records,
        /// so renumbering them would change how stored files are read.
        /// </summary>
        And        = 0x0001,
        Or         = 0x0002,
        Xor        = 0x0003,
        Diff       = 0x0004,
        Copy       = 0x0005,
    }
    
    /// <summary>
    /// Specifies values that are used as mode arguments to GDI METARECORD structures.
    /// </summary>
    internal enum GdiStretchBltMode
    {
        /// <summary>
        /// There is no member for zero, so an uninitialised value or a zero read from a record
        /// matches none of the named modes.
        /// </summary>
        BlackOnWhite   = 1,
        WhiteOnBlack   = 2,
        ColorOnColor   = 3,
        Halftone       = 4,
    }

    /// <summary>
    /// Specifies values that are used as RasterOperation arguments to GDI METARECORD structures.
    /// </summary>
    internal enum GdiTernaryRasterOperation
    {
        /// <summary>
        /// Copies the source rectangle directly to the destination rectangle.
        /// </summary>
        SrcCopy      = 13369376,

        /// <summary>
        /// Combines the colors of the source and destination rectangles by using the 
        /// Boolean OR operator.
        /// </summary>
        SrcPaint     = 15597702,

        /// <summary>
        /// Combines the colors of the source and destination rectangles by using 
        /// the Boolean AND operator.
        /// </summary>
        SrcAnd       = 8913094,

        /// <summary>
        /// Combines the inverted colors of the destination rectangle with the colors
        /// of the source rectangle by using the Boolean XOR operator.
        /// </summary>
        SrcInvert    = 6684742,

        /// <summary>
        /// Combines the inverted colors of the destination rectangle with the colors 
        /// of the source rectangle by using the Boolean AND operator.
        /// </summary>
        SrcErase     = 4457256,

        /// <summary>
        /// Copies the inverted source rectangle to the destination.
        /// </summary>
        NotSrcCopy   = 3342344,

        /// <summary>
        /// Combines the colors of the source and destination rectangles and then
        /// inverts the resultant color.
        /// </summary>
        NotSrcErase  = 1114278,

        /// <summary>
        /// Merges the colors of the source rectangle with the specified pattern 
        /// by using the Boolean AND operator.
        /// </summary>
        MergeCopy    = 12583114,

        /// <summary>
        /// Merges the colors of the source rectangle with the brush currently 
        /// selected, by using the Boolean OR operator.
        /// </summary>
        MergePaint   = 12255782,

        /// <summary>
        /// Copies the specified Pattern into the destination bitmap.
        /// </summary>
        PatCopy      = 15728673,

        /// <summary>
        /// Combines the colors of the brush currently selected in the destination
        /// device context with the colors of the inverted source rectangle by using
        /// the Boolean OR operator. 
        /// </summary>
        PatPaint     = 16452105,

        /// <summary>
        /// Merges the colors of the brush currently selected in the destination 
        /// device context with the colors of the destination rectangle by using 
        /// the Boolean XOR operator.
        /// </summary>
        PatInvert    = 5898313,

        /// <summary>
        /// Inverts the destination rectangle. 
        /// </summary>
        DstInvert    = 5570569,

        /// <summary>
        /// Fills the destination rectangle using the color associated with index 0
        /// in the physical palette. 
        /// </summary>
        Blackness    = 66,

        /// <summary>
        /// Fills the destination rectangle using the color associated with index 1 
        /// in the physical palette. 
        /// </summary>
        Whiteness    = 16711778,

        /// <summary>
        /// Prevents the bitmap from being mirrored.
        /// </summary>
        NoMirrorBitmap = ~Int32.MaxValue,

        /// <summary>
        /// Includes any windows that are layered on top of your window in the 
        /// resulting image. By default, the image only contains your window.
        /// </summary>
        CaptureBlt   = 0x40000000,
        
        /// <summary>
        /// Leaves the destination pixels unchanged.
        /// </summary>
        DestinationUnchanged = 11141161,
    }

    /// <summary>
    /// Specifies values that are used as alignment arguments to the WmfSetTextAlign record.
    /// </summary>
    [Flags]
    internal enum GdiTextAlign
    {
        /// <summary>
        /// The current position is not updated after each text output call.
        /// </summary>
        NoUpdateCP      = 0x0000, 

        /// <summary>
        /// The current position is updated after each text output call.
        /// </summary>
        UpdateCP        = 0x0001,

        /// <summary>
        /// The reference point is on the left edge of the bounding rectangle.
        /// </summary>
        Left            = 0x0000,

        /// <summary>
        /// The reference point is on the right edge of the bounding rectangle.
        /// </summary>
        Right           = 0x0002,

        /// <summary>
        /// The reference point is aligned horizontally with the center of the
        /// bounding rectangle.
        /// </summary>
        Center          = 0x0006,

        /// <summary>
        /// The reference point is on the top edge of the bounding rectangle.
        /// </summary>
        Top             = 0x0000,

        /// <summary>
        /// The reference point is on the bottom edge of the bounding rectangle.
        /// </summary>
        Bottom          = 0x0008,

        /// <summary>
        /// The reference point is on the base line of the text.
        /// </summary>
        Baseline        = 0x0018,

        /// <summary>
        /// Text is laid out in right to left reading order, as opposed to the default 
        /// left to right order.
        /// </summary>
        RtlReading      = 0x0100,

        /// <summary>
        /// Mask for the horizontal alignment: 0 | 2 | 6 = 6. Center shares the Right bit, so test
        /// (align &amp; Horizontal) == Right rather than (align &amp; Right) != 0, or centred text
        /// is treated as right aligned.
        /// </summary>
        Horizontal      = (Left | Right | Center),
        /// <summary>
        /// Mask for the vertical alignment: 0 | 8 | 0x18 = 0x18. Baseline contains the Bottom bit,
        /// so compare the masked value with Bottom or Baseline instead of testing single bits.
        /// </summary>
        Vertical        = (Top | Bottom | Baseline)
    }

    /// <summary>
    /// Specifies the quality of text rendering.
    /// </summary>
    internal enum GdiTextRenderingHint
    {
        /// <summary>
        /// Use the system default.
        /// </summary>
        SystemDefault = 0,

        /// <summary>
        /// Render in a single bitmap with grid-fit.
        /// </summary>
        SingleBitPerPixelGridFit,

        /// <summary>
        /// Render in a single bitmap without grid-fit.
        /// </summary>
        SingleBitPerPixel,

        /// <summary>
        /// Render in an 8-bit grayscale bitmap with grid-fit.
        /// </summary>
        AntiAliasGridFit,

        /// <summary>
        /// Render in an 8-bit grayscale bitmap without grid-fit.
        /// </summary>
        AntiAlias,

        /// <summary>
        /// Render using ClearType with grid-fit.
        /// </summary>
        ClearTypeGridFit
    }
    
    /// <summary>
    /// Specifies the manipulation applied to the world transformation.
    /// </summary>
    internal enum GdiTransformMode
    {
        /// <summary>
        /// Resets the world transformation matrix to the identity matrix
        /// </summary>
        Identity      = 1,

        /// <summary>
        /// Multiplies the specified transformation given by M11, M21, M12, M22, Dx,
        /// and Dy by the current world transformation.
        /// </summary>
        LeftMultiply  = 2,

        /// <summary>
        /// Multiplies the current transformation by the specified transformation
        /// given by M11, M21, M12, M22, Dx, and Dy.
        /// </summary>
        RightMultiply = 3,

        /// <summary>
        /// Sets the current world transformation to the specified transformation
        /// given by  M11, M21, M12, M22, Dx, and Dy.
        /// </summary>
        Set           = 4
    }

    /// <summary>
    /// Specifies WMF record types.
    /// </summary>
    internal enum GdiWmfRecordType
    {
        /// <summary>
        /// The values must equal the 16-bit function field of each record exactly. The trailing
        /// comments give the same number in decimal for matching against dumps.
        /// </summary>
        None                            = 0x00000000,       // 0
        WmfSetBkColor                   = 0x00000201,       // 513
        WmfSetBkMode                    = 0x00000102,       // 258
        WmfSetMapMode                   = 0x00000103,       // 259
        WmfSETROP2                      = 0x00000104,       // 260
        WmfSETRELABS                    = 0x00000105,       // 261
        WmfSetPolyFillMode              = 0x00000106,       // 262
        WmfSetStretchBltMode            = 0x00000107,       // 263
        WmfSetTextCharExtra             = 0x00000108,       // 264
        WmfSetTextColor                 = 0x00000209,       // 521
        WmfSetTextJustification         = 0x0000020a,       // 522
        WmfSetWindowOrg                 = 0x0000020b,       // 523
        WmfSetWindowExt                 = 0x0000020c,       // 524
        WmfSetViewportOrg               = 0x0000020d,       // 525
        WmfSetViewportExt               = 0x0000020e,       // 526
        WmfOffsetWindowOrg              = 0x0000020F,       // 527
        /// <summary>
        /// The low byte keeps counting on from its neighbours (0x0F, 0x10, 0x11), but the high byte
        /// differs, so ordering by the full value does not follow the list order.
        /// </summary>
        WmfScaleWindowExt               = 0x00000410,       // 1040
        WmfOffsetViewportOrg            = 0x00000211,       // 529
        WmfScaleViewportExt             = 0x00000412,       // 1042
        WmfLineTo                       = 0x00000213,       // 531
        WmfMoveTo                       = 0x00000214,       // 532
        WmfExcludeClipRect              = 0x00000415,       // 1045
        WmfIntersectClipRect            = 0x00000416,       // 1046
        WmfArc                          = 0x00000817,       // 2071
        WmfEllipse                      = 0x00000418,       // 1048
        WmfFloodFill                    = 0x00000419,       // 1049
        WmfPie                          = 0x0000081a,       // 2074
        WmfRectangle                    = 0x0000041b,       // 1051
        WmfRoundRect                    = 0x0000061c,       // 1564
        WmfPATBLT                       = 0x0000061d,       // 1565
        /// <summary>
        /// SaveDC, RealizePalette and SetPalEntries have a zero high byte, so a check that only
        /// looks at the high byte cannot tell them apart.
        /// </summary>
        WmfSaveDC                       = 0x0000001e,       // 30
        WmfSetPixel                     = 0x0000041f,       // 1055
        WmfOffsetClipRgn                = 0x00000220,       // 544
        WmfTextOut                      = 0x00000521,       // 1313
        WmfBITBLT                       = 0x00000922,       // 2338
        WmfSTRETCHBLT                   = 0x00000B23,       // 2851
        WmfPolygon                      = 0x00000324,       // 804
        WmfPolyline                     = 0x00000325,       // 805
        WmfEscape                       = 0x00000626,       // 1574
        WmfRestoreDC                    = 0x00000127,       // 295
        WmfFillRegion                   = 0x00000228,       // 552
        WmfFrameRegion                  = 0x00000429,       // 1065
        WmfInvertRegion                 = 0x0000012a,       // 298
        WmfPaintRegion                  = 0x0000012b,       // 299
        WmfSelectClipRegion             = 0x0000012c,       // 300
        WmfSelectObject                 = 0x0000012d,       // 301
        WmfSetTextAlign                 = 0x0000012e,       // 302
        WmfChord                        = 0x00000830,       // 2096
        WmfSetMapperFlags               = 0x00000231,       // 561
        WmfExtTextOut                   = 0x00000A32,       // 2610
        WmfSetDibToDev                  = 0x00000D33,       // 3379
        WmfSelectPalette                = 0x00000234,       // 564
        WmfRealizePalette               = 0x00000035,       // 53
        WmfAnimatePalette               = 0x00000436,       // 1078
        WmfSetPalEntries                = 0x00000037,       // 55
        WmfPolyPolygon                  = 0x00000538,       // 1336
        WmfResizePalette                = 0x00000139,       // 313
        WmfDibBitBlt                    = 0x00000940,       // 2368
        WmfDibStretchBlt                = 0x00000B41,       // 2881
        WmfDibCreatePatternBrush        = 0x00000142,       // 322
        WmfStretchDib                   = 0x00000F43,       // 3907
        WmfExtFloodFill                 = 0x00000548,       // 1352
        WmfSETLAYOUT                    = 0x00000149,       // 329
        WmfDeleteObject                 = 0x000001f0,       // 496
        WmfCreatePalette                = 0x000000f7,       // 247
        WmfCreatePatternBrush           = 0x000001f9,       // 505
        WmfCreatePenIndirect            = 0x000002fa,       // 762
        WmfCreateFontIndirect           = 0x000002fb,       // 763
        WmfCreateBrushIndirect          = 0x000002fc,       // 764   
        WmfCreateRegion                 = 0x000006ff,       // 1791
    }

    /// <summary>
    /// Specifies options for the ExtTextOut command. These options are used as 
    /// arguments to the ExtTextOut method.
    /// </summary>
    [Flags]
    internal enum WmfExtTextOutOptions
    {
        /// <summary>
        /// Indicates that the application-defined background color should be 
        /// used to fill the rectangle.
        /// </summary>
        Opaque       = 0x0002,

        /// <summary>
        /// Indicates that the text should be clipped to the rectangle.
        /// </summary>
        Clipped      = 0x0004,

        /// <summary>
        /// Indicates that the lpString points to an array of character 
        /// indexes (glyph indices) that need no additional processing 
        /// to be displayed.
        /// </summary>
        GlyphIndex   = 0x0010,

        /// <summary>
        /// Text is laid out in right to left reading order.
        /// </summary>
        RtlReading   = 0x0080,

        /// <summary>
        /// A second set of returned characters (wReserved) will be drawn 
        /// using the local language digital substitution method. If flags 
        /// contains the RtlReading option with numeric shaping, the method 
        /// specified here overrides the method specified with 
        /// the LOCALE_IDIGITSUBSTITUTION flag in the GetLocaleInfo function.
        /// </summary>
        NumericsLocal = 0x0400,

        /// <summary>
        /// A second set of returned characters (wReserved) will be drawn 
        /// with the Latin digital substitution method (using the 0 through 
        /// 9 Latin digits). If flags contains the RtlReading option with 
        /// numeric shaping, the method specified here overrides the method 
        /// specified with the LOCALE_IDIGITSUBSTITUTION flag in the 
        /// GetLocaleInfo function.
        /// </summary>
        NumericsLatin = 0x0800,

        /// <summary>
        /// Values for the displacement of characters are specified in pairs, 
        /// a horizontal, and a vertical displacement. These values are 
        /// contained in the wOem field in the first block of the structure.
        /// </summary>
        Pdy            = 0x2000
    }
}
