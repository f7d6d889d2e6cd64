/*
 * Builds GDI+ brushes for a two-colour gradient that is set up in one of two ways. One constructor
 * stores a preset kind and direction, the other an explicit angle with bell focus and scale, and a
 * flag records which was used. CreateBrush turns this into a LinearGradientBrush for a rectangle,
 * and CreateScaledBrush reuses it with both colours temporarily scaled.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// 渐变填充，按渐变类型与方向生成画刷。
/// </summary>
internal class GradientFill2
{
    #region 私有变量
    private Color startColor;
    private Color endColor;
    private GradientKind kind;
    private BlendDirection mode;
    private ColorBlend blend;
    private int angle;
    private float focus;
    private float bellScale;
    private bool useAngle;
    #endregion

    #region 属性
    /// <summary>
    /// 渐变类型
    /// </summary>
    public GradientKind Kind
    {
        get
        {
            return kind;
        }
    }

    /// <summary>
    /// 起始颜色
    /// </summary>
    public Color StartColor
    {
        get
        {
            return startColor;
        }
    }

    /// <summary>
    /// 结束颜色
    /// </summary>
    public Color EndColor
    {
        get
        {
            return endColor;
        }
    }

    /// <summary>
    /// 渐变方向
    /// </summary>
    public BlendDirection Mode
    {
        get
        {
            return mode;
        }
    }
    #endregion

    #region 构造函数
    /// <summary>
    /// 按渐变类型与方向构造
    /// </summary>
    public GradientFill2(Color startColor, Color endColor, GradientKind kind, BlendDirection mode, ColorBlend blend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.kind = kind;
        this.mode = mode;
        this.blend = blend;
        useAngle = false;
    }

    /// <summary>
    /// 按角度构造
    /// </summary>
    public GradientFill2(Color startColor, Color endColor, int angle, float focus, float bellScale, ColorBlend blend)
    {
        this.startColor = startColor;
        this.endColor = endColor;
        this.angle = angle;
        this.focus = focus;
        this.bellScale = bellScale;
        this.blend = blend;
        useAngle = true;
    }
    #endregion

    #region 方法
    /// <summary>
    /// 生成画刷
    /// </summary>
    public Brush CreateBrush(RectangleF rect, bool reverse)
    {
        // A zero or negative size gives plain white instead of a gradient, whichever constructor
        // was used.
        if (rect.Width <= 0f || rect.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }

        Color from = startColor;
        Color to = endColor;
        if (reverse)
        {
            from = endColor;
            to = startColor;
        }

        LinearGradientBrush brush = null;
        if (useAngle)
        {
            // The stored focus sets where along the gradient the ending colour peaks, and
            // bellScale how fast it falls off.
            brush = new LinearGradientBrush(rect, from, to, angle, false);
            brush.WrapMode = WrapMode.TileFlipXY;
            brush.SetSigmaBellShape(focus, bellScale);
        }
        else
        {
            bool angled = true;
            bool swap = false;
            float gradientAngle = 0f;
            switch (kind)
            {
                // GDI+ angles run clockwise from the x-axis, so 90 runs the colours top to bottom
                // and 0 left to right; DiagonalUp also starts swapped.
                case GradientKind.DiagonalUp:
                    gradientAngle = -45f;
                    swap = true;
                    break;
                case GradientKind.DiagonalDown:
                    gradientAngle = 45f;
                    break;
                case GradientKind.Horizontal:
                    gradientAngle = 90f;
                    break;
                case GradientKind.Vertical:
                    gradientAngle = 0f;
                    break;
                default:
                    angled = false;
                    break;
            }

            // Focus 1 puts the ending colour at the far end, and 0.5 puts it in the middle with
            // the starting colour at both ends. Reversed and CenterIn toggle swap, so DiagonalUp
            // with Reversed ends unswapped.
            float sigmaFocus = 1f;
            switch (mode)
            {
                case BlendDirection.Normal:
                    break;
                case BlendDirection.Reversed:
                    swap = !swap;
                    break;
                case BlendDirection.CenterOut:
                    sigmaFocus = 0.5f;
                    break;
                case BlendDirection.CenterIn:
                    swap = !swap;
                    sigmaFocus = 0.5f;
                    break;
                default:
                    angled = false;
                    break;
            }

            // An unknown kind or direction leaves brush null, so a solid brush in the first
            // colour, after any reverse, is returned.
            if (angled)
            {
                brush = new LinearGradientBrush(rect, swap ? to : from, swap ? from : to, gradientAngle, true);
                brush.WrapMode = WrapMode.TileFlipXY;
                brush.SetSigmaBellShape(sigmaFocus, 1f);
            }
        }

        if (brush == null)
        {
            return new SolidBrush(from);
        }
        // A non-null blend becomes the brush's interpolation colours, so its stops rather than the
        // two stored colours colour the gradient.
        if (blend != null)
        {
            brush.InterpolationColors = blend;
        }
        return brush;
    }

    /// <summary>
    /// 按亮度系数生成画刷
    /// </summary>
    public Brush CreateScaledBrush(RectangleF rect, float factor)
    {
        if (rect.Width <= 0f || rect.Height <= 0f)
        {
            return new SolidBrush(Color.White);
        }

        // The fields are overwritten so CreateBrush can be reused, and finally restores them even
        // if a call throws.
        Color savedStart = startColor;
        Color savedEnd = endColor;
        try
        {
            // Each channel is multiplied and truncated with alpha made opaque: factor 0.5 turns
            // (200, 100, 50) into (100, 50, 25). Results must stay within 0 to 255, so factors
            // above 1 can fail on bright colours.
            startColor = Color.FromArgb((int)(startColor.R * factor), (int)(startColor.G * factor), (int)(startColor.B * factor));
            if (savedStart.IsEmpty)
            {
                startColor = Color.Empty;
            }
            endColor = Color.FromArgb((int)(endColor.R * factor), (int)(endColor.G * factor), (int)(endColor.B * factor));
            if (savedEnd.IsEmpty)
            {
                endColor = Color.Empty;
            }
            // Any blend set at construction is used unscaled.
            return CreateBrush(rect, false);
        }
        finally
        {
            startColor = savedStart;
            endColor = savedEnd;
        }
    }
    #endregion
}
