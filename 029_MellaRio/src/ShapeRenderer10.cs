/*
 * Draws a circular-arrow shape by combining fixed static geometry tables with three adjustment
 * values in a PathGeometry2. That geometry goes to a ShapeRenderer9 along with the shape's
 * position, size, border, outline colour and rotation. Adjustments come from the canvas tokens by
 * code, and the resolved values are kept in an instance field between renders. Smoothing is
 * switched to anti-aliasing for the whole drawing, then put back to the caller's mode.
 */
using System;
using System.Drawing;

/// <summary>
/// 表示环形箭头
/// </summary>
class ShapeRenderer10 : ShapeRenderer4
{
    /// <summary>
    /// Equal to int.MinValue. It is passed twice to the PathGeometry2 constructor.
    /// </summary>
    internal const int NoValue = -2147483648;

    /// <summary>
    /// Static and shared by every instance, and not modified here. It is passed unchanged to
    /// PathGeometry2 as the vertex table on each render.
    /// </summary>
    private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[] {
							new System.Drawing.Point(((-2147483645 ))                                       , ((-2147483645 ))                                       ),
							new System.Drawing.Point(((-2147483628 ))                                       , ((-2147483628 ))                                       ),
							new System.Drawing.Point(((-2147483629 ))                                       , ((-2147483630 ))),
							new System.Drawing.Point(((-2147483631 ))                                       , ((-2147483632 ))),
							new System.Drawing.Point(((0 ))                                                 , ((0 ))                                                 ),
							new System.Drawing.Point(((21600 ))                                             , ((21600 ))                                             ),
							new System.Drawing.Point(((-2147483639 ))                                       , ((-2147483640 ))                                       ),
							new System.Drawing.Point(((-2147483637 ))                                       , ((-2147483638 ))),
							new System.Drawing.Point(((-2147483624 ))                                       , ((-2147483625 ))                                       ),
							new System.Drawing.Point(((-2147483617 ))                                       , ((-2147483618 ))                                       ),
							new System.Drawing.Point(((-2147483619 ))                                       , ((-2147483620 ))                                       )
    };

    /// <summary>
    /// Passed unchanged to PathGeometry2 alongside the vertex table on each render.
    /// </summary>
    private static readonly UInt16[] segments = new UInt16[] { 41988, 42244, 3, 24576, 32768 };

    /// <summary>
    /// Passed as the last argument of the PathGeometry2 constructor.
    /// </summary>
    private static readonly System.Drawing.Point[] handles = new System.Drawing.Point[] {
							new System.Drawing.Point(((-2147483598 ))                                       , ((-2147483599 ))),
							new System.Drawing.Point(((-2147483606 ))                                       , ((-2147483605 ))                                       ),
							new System.Drawing.Point(((-2147483596 ))                                       , ((-2147483597 ))),
							new System.Drawing.Point(((-2147483624 ))                                       , ((-2147483625 ))                                       ),
							new System.Drawing.Point(((-2147483617 ))                                       , ((-2147483618 ))                                       ),
							new System.Drawing.Point(((-2147483619 ))                                       , ((-2147483620 ))                                       )
    };

    /// <summary>
    /// Each entry takes four integers, and the table is handed as is to PathGeometry2. Nothing in
    /// this class reads individual entries.
    /// </summary>
    private static readonly ShapeGuide[] guides = new ShapeGuide[] {
							new ShapeGuide(8192, 327, 0, 0),
							new ShapeGuide(8192, 328, 0, 0),
							new ShapeGuide(8192, 329, 0, 0),
							new ShapeGuide(32768, 10800, 0, 329),
							new ShapeGuide(16393, 10800, 327, 0),
							new ShapeGuide(16394, 10800, 327, 0),
							new ShapeGuide(16393, 10800, 328, 0),
							new ShapeGuide(16394, 10800, 328, 0),
							new ShapeGuide(8192, 1028, 10800, 0),
							new ShapeGuide(8192, 1029, 10800, 0),
							new ShapeGuide(8192, 1030, 10800, 0),
							new ShapeGuide(8192, 1031, 10800, 0),
							new ShapeGuide(24585, 1026, 327, 0),
							new ShapeGuide(24586, 1026, 327, 0),
							new ShapeGuide(24585, 1026, 328, 0),
							new ShapeGuide(24586, 1026, 328, 0),
							new ShapeGuide(8192, 1036, 10800, 0),
							new ShapeGuide(8192, 1037, 10800, 0),
							new ShapeGuide(8192, 1038, 10800, 0),
							new ShapeGuide(8192, 1039, 10800, 0),
							new ShapeGuide(32768, 21600, 0, 1027),
							new ShapeGuide(16393, 13500, 328, 0),
							new ShapeGuide(16394, 13500, 328, 0),
							new ShapeGuide(8192, 1045, 10800, 0),
							new ShapeGuide(8192, 1046, 10800, 0),
							new ShapeGuide(8192, 329, 0, 2700),
							new ShapeGuide(24585, 1049, 328, 0),
							new ShapeGuide(24586, 1049, 328, 0),
							new ShapeGuide(8192, 1050, 10800, 0),
							new ShapeGuide(8192, 1051, 10800, 0),
							new ShapeGuide(24576, 1058, 1060, 0),
							new ShapeGuide(24576, 1059, 1061, 0),
							new ShapeGuide(24585, 1063, 328, 0),
							new ShapeGuide(24586, 1063, 328, 0),
							new ShapeGuide(8192, 1056, 10800, 0),
							new ShapeGuide(8192, 1057, 10800, 0),
							new ShapeGuide(24585, 1065, 1062, 0),
							new ShapeGuide(24586, 1065, 1062, 0),
							new ShapeGuide(8206, 328, 90, 0),
							new ShapeGuide(32768, 10800, 0, 1064),
							new ShapeGuide(8193, 1027, 1, 2),
							new ShapeGuide(8192, 1064, 2700, 0),
							new ShapeGuide(24578, 1041, 1033, 0),
							new ShapeGuide(24578, 1040, 1032, 0),
							new ShapeGuide(24578, 1024, 1080, 0),
							new ShapeGuide(16393, 10800, 1068, 0),
							new ShapeGuide(16394, 10800, 1068, 0),
							new ShapeGuide(24585, 1026, 1068, 0),
							new ShapeGuide(24586, 1026, 1068, 0),
							new ShapeGuide(8192, 1069, 10800, 0),
							new ShapeGuide(8192, 1070, 10800, 0),
							new ShapeGuide(8192, 1071, 10800, 0),
							new ShapeGuide(8192, 1072, 10800, 0),
							new ShapeGuide(40960, 1025, 0, 1024),
							new ShapeGuide(8206, 0, 360, 0),
							new ShapeGuide(40966, 1077, 0, 1078),
							new ShapeGuide(24576, 1025, 1079, 0)
    };

    /// <summary>
    /// The single entry is handed to PathGeometry2 after the adjustment values.
    /// </summary>
    private static readonly PointPair[] textRects = new PointPair[] { new PointPair(3200, 3200, 18400, 18400) };

    /// <summary>
    /// Instance state whose starting values match the fallbacks in Render. It is replaced only when
    /// the canvas supplies at least one token, so an empty token list reuses whatever this instance
    /// last stored.
    /// </summary>
    int[] adjval = { 11796480, 0, 5500 };

    /// <summary>
    /// 初始化 ShapeRenderer10 类的新实例。
    /// </summary>
    internal ShapeRenderer10(Canvas document, float left, float top,
        Shape bounds)
        : base(document, left, top, bounds)
    {
    }

    /// <summary>
    /// 绘制形状
    /// </summary>
    internal override void Render()
    {
        // The casts truncate fractional coordinates, so 10.7 becomes 10. The RectangleF passed to
        // Draw uses these truncated values too.
        int left = (int)this.Shape.getX();
        int top = (int)this.Shape.getY();
        int width = (int)this.Shape.getWidth();
        int height = (int)this.Shape.getHeight();
        System.Drawing.RectangleF r = new RectangleF(left, top, width, height);
        // The current mode is saved here and restored at the end, so anti-aliasing covers both
        // Draw and RenderContent without leaking to later drawing.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        int adj2 = 0, adj3 = 0, adj4 = 0;
        var adjusts = this.Shape.canvas.adjustValues;
        // Codes 327, 328 and 329 map to adj2, adj3 and adj4, and their defaults are 11796480, 0
        // and 5500.
        if (adjusts.Count > 0)
        {
            int adjustCount = adjusts.Count;
            // With one token, codes 327 and 328 are matched explicitly. Any other code, 329 or
            // not, is treated as adj4.
            if (adjustCount == 1)
            {
                if (((PathToken)adjusts[0]).Code == 327)
                {
                    adj2 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                    adj3 = 0;
                    adj4 = 5500;
                }
                else if (((PathToken)adjusts[0]).Code == 328)
                {
                    adj2 = 11796480;
                    adj3 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                    adj4 = 5500;
                }
                else
                {
                    adj2 = 11796480;
                    adj3 = 0;
                    adj4 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                }
            }
            else if (adjustCount == 2)
            {
                // With two tokens, only ascending pairs are recognised. Any other pair leaves all
                // three values at 0, and those zeros are still stored.
                if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 328)
                {
                    adj2 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                    adj3 = Convert.ToInt32(((PathToken)adjusts[1]).Value);
                    adj4 = 5500;
                }
                else if (((PathToken)adjusts[0]).Code == 327 && ((PathToken)adjusts[1]).Code == 329)
                {
                    adj2 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                    adj3 = 0;
                    adj4 = Convert.ToInt32(((PathToken)adjusts[1]).Value);
                }
                else if (((PathToken)adjusts[0]).Code == 328 && ((PathToken)adjusts[1]).Code == 329)
                {
                    adj2 = 11796480;
                    adj3 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                    adj4 = Convert.ToInt32(((PathToken)adjusts[1]).Value);
                }
            }
            else if (adjustCount == 3)
            {
                // With three tokens, values are taken by position without checking codes.
                adj2 = Convert.ToInt32(((PathToken)adjusts[0]).Value);
                adj3 = Convert.ToInt32(((PathToken)adjusts[1]).Value);
                adj4 = Convert.ToInt32(((PathToken)adjusts[2]).Value);
            }
            else
            {
                // Four or more tokens fall back to the defaults.
                adj2 = 11796480;
                adj3 = 0;
                adj4 = 5500;
            }
            // The field is replaced by a new array rather than edited in place.
            this.adjval = new int[] { adj2, adj3, adj4 };
        }

        // The geometry is laid out in a 21600 by 21600 coordinate space, scaled to the shape when
        // drawn.
        PathGeometry2 custom = new PathGeometry2(vertices, segments, guides, this.adjval, textRects,
           21600, 21600, NoValue, NoValue, handles);

        // When the shape has a fill, its outline colour is set to white on the shape's own
        // selection handler. This change persists after rendering.
        if (this.Shape.getSelectionHandler().HasFill())
        {
            this.Shape.getSelectionHandler().OutlineColor = System.Drawing.Color.White;
        }
        // The outline colour passed here is the one read after the possible change to white above.
        ShapeRenderer9 cs = new ShapeRenderer9(ShapeKind3.CircularArrow, left, top, width, height, this.Shape.getHandleStyle().BorderColor(),
           this.Shape.getHandleStyle().BorderWidth(), this.Shape.getSelectionHandler().OutlineColor, custom);
        // Rotation must be set before Draw to take effect in this render.
        cs.Rotation = this.Shape.getAngle();
        cs.Draw(Canvas, Shape, r);
        // Base content is drawn while anti-aliasing is still on, before the saved mode is
        // restored.
        base.RenderContent();
        Canvas.SetSmoothingMode(smoothingMode);
    }
}
