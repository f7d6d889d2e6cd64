/*
 * Draws text in layers: an optional effect layer and an optional outline layer shifted by Offset,
 * then the primary layer at the given position so that it lands on top. The Set methods build
 * concrete TextBase layers from colours or brushes and store them in the fields, and DrawText and
 * MeasureText only read that state. The effect layer is used only after SetEnabled(true). The
 * outline layer is used only after SetHidden(true), and only by the point overload of DrawText.
 * MeasureText reports either the primary size or the effect size plus the converted offset,
 * whichever the comparison picks.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing;

/// <summary> 
/// 文本效果层
/// </summary>
class TextEffectLayer : RenderBase
{
    #region 变量定义

    /// <summary>
    /// 原画笔
    /// </summary>
    protected TextBase PrimaryLayer;
    /// <summary>
    /// 影响画笔
    /// </summary>
    protected TextBase EffectLayer;
    /// <summary>
    /// 环境画笔
    /// </summary>
    protected TextBase HighlightLayer;
    /// <summary>
    /// 外部画笔
    /// </summary>
    protected TextBase OutlineLayer;
    /// <summary>
    /// 偏移
    /// </summary>
    protected Point Offset;
    /// <summary>
    /// 环境颜色
    /// </summary>
    protected Color ShadowColor;
    /// <summary>
    /// 图片
    /// </summary>
    protected Bitmap LayerBitmap;
    /// <summary>
    /// 是否绘制影响画笔
    /// </summary>
    protected bool EffectEnabled;
    /// <summary>
    /// 是否为柔和轮廓
    /// </summary>
    protected bool IsSoftOutline;
    /// <summary>
    /// 是否绘制外部画笔
    /// </summary>
    protected bool IsHidden;
    /// <summary>
    /// 影响宽度
    /// </summary>
    protected int BlurRadius;
    /// <summary>
    /// 是否使用硬轮廓
    /// </summary>
    protected bool UseHardOutline;

    #endregion 

    #region 构造函数

    /// <summary>
    /// 构造函数
    /// </summary>
    public TextEffectLayer()
    {
        this.PrimaryLayer = null;
        this.EffectLayer = null;
        this.HighlightLayer = null;
        this.LayerBitmap = null;
        // FromArgb with three components gives an opaque colour, so the default shadow colour is
        // opaque black. OutlineLayer and Offset keep their defaults of null and (0,0).
        this.ShadowColor = Color.FromArgb(0, 0, 0);
        this.EffectEnabled = false;
        this.IsSoftOutline = false;
        // This default blur radius holds until SetSoftOutline or SetHardOutline replaces it with
        // their width.
        this.BlurRadius = 2;
    }

    #endregion

    #region 方法

    /// <summary>
    /// 设置阴影画笔
    /// </summary>
    /// <param name="startColor">渐变开始颜色</param>
    /// <param name="endColor">渐变结束颜色</param>
    /// <param name="mode">渐变方法</param>
    public void SetShadow(Color startColor, Color endColor, int mode)
    {
        // Each SetShadow, SetGlow or SetBevel call replaces the primary layer, so the last one
        // called decides how the text itself is drawn.
        SolidShadowLayer shadowLayer = new SolidShadowLayer();
        shadowLayer.SetColors(startColor,endColor,mode);
        this.PrimaryLayer = shadowLayer;
    }

    /// <summary>
    /// 设置阴影画笔 
    /// </summary>
    /// <param name="startBrush">渐变开始画刷</param>
    /// <param name="endColor">渐变结束颜色</param>
    /// <param name="mode">渐变方法</param>
    public void SetShadow(Brush startBrush, Color endColor, int mode)
    {
        SolidShadowLayer shadowLayer = new SolidShadowLayer();
        shadowLayer.SetColors(startBrush,endColor,mode);
        this.PrimaryLayer = shadowLayer;
    }

    /// <summary>
    /// 设置发光画笔
    /// </summary>
    /// <param name="startColor">渐变开始颜色</param>
    /// <param name="endColor">渐变结束颜色</param>
    /// <param name="mode">渐变方法</param>
    public void SetGlow(Color startColor, Color endColor, int mode)
    {
        GlowLayer glowLayer = new GlowLayer();
        glowLayer.SetColors(startColor,endColor,mode);
        this.PrimaryLayer = glowLayer;
        // Glow also builds a bevel layer from the same colours and stores it as the outline layer.
        // That layer is drawn only while SetHidden(true) is in effect.
        BevelLayer bevelLayer = new BevelLayer();
        bevelLayer.SetColors(startColor,endColor,mode);
        OutlineLayer=bevelLayer;
    }

    /// <summary>
    /// 设置发光画笔 
    /// </summary>
    /// <param name="startBrush">渐变开始画刷</param>
    /// <param name="endColor">渐变结束颜色</param>
    /// <param name="mode">渐变方法</param>
    public void SetGlow(Brush startBrush, Color endColor, int mode)
    {
        GlowLayer glowLayer = new GlowLayer();
        glowLayer.SetColors(startBrush, endColor, mode);
        PrimaryLayer = glowLayer;
        BevelLayer bevelLayer = new BevelLayer();
        bevelLayer.SetColors(startBrush, endColor, mode);
        OutlineLayer = bevelLayer;
    }

    /// <summary>
    /// 设置渐变画笔
    /// </summary>
    /// <param name="firstColor">渐变颜色1</param>
    /// <param name="secondColor">渐变颜色2</param>
    /// <param name="thirdColor">渐变颜色3</param>
    /// <param name="firstMode">渐变法式1</param>
    /// <param name="secondMode">渐变法式2</param>
    public void SetBevel(Color firstColor, Color secondColor, Color thirdColor, int firstMode, int secondMode)
    {
        // Like SetShadow, this replaces only the primary layer. An outline layer left by an
        // earlier SetGlow stays and can still be drawn under it.
        BevelEffect bevelEffect = new BevelEffect();
        bevelEffect.SetColors(firstColor,secondColor,thirdColor,firstMode,secondMode);
        PrimaryLayer = bevelEffect;
    }

    /// <summary>
    /// 设置渐变画笔 
    /// </summary>
    /// <param name="firstBrush">渐变画刷1</param>
    /// <param name="secondColor">渐变颜色2</param>
    /// <param name="thirdColor">渐变颜色3</param>
    /// <param name="firstMode">渐变法式1</param>
    /// <param name="secondMode">渐变法式2</param>
    public void SetBevel(Brush firstBrush, Color secondColor, Color thirdColor, int firstMode, int secondMode)
    {
        BevelEffect bevelEffect = new BevelEffect();
        bevelEffect.SetColors(firstBrush,secondColor,thirdColor,firstMode,secondMode);
        PrimaryLayer = bevelEffect;
    }

    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="bitmap">图片</param>
    public void SetBitmap(Bitmap bitmap)
    {
        // Stores the caller's bitmap reference. CreateBitmap replaces it with a new one.
        this.LayerBitmap = bitmap;
    }

    /// <summary>
    /// 设置图片
    /// </summary>
    /// <param name="color">默认颜色</param>
    /// <param name="width">图片宽</param>
    /// <param name="height">图片高</param>
    public void CreateBitmap(Color color, int width, int height)
    {
        // 32-bit ARGB keeps the alpha of color, so a translucent fill stays translucent. Width and
        // height must be positive, or the Bitmap constructor throws.
        this.LayerBitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        using (Graphics graphics = Graphics.FromImage(this.LayerBitmap))
        {
            using (SolidBrush brush = new SolidBrush(color))
            {
                graphics.FillRectangle(brush, 0, 0, this.LayerBitmap.Width, this.LayerBitmap.Height);
            }
        }
    }

    /// <summary>
    /// 清空环境画笔
    /// </summary>
    public void ClearEffects()
    {
        // Drops the effect and highlight layers set by the outline methods, so DrawText and
        // MeasureText then skip the effect step even while it is enabled. The primary and outline
        // layers stay.
        this.HighlightLayer = null;
        this.EffectLayer = null;
    }

    /// <summary>
    /// 设置是否绘制影响画笔
    /// </summary>
    /// <param name="enabled">是否绘制</param>
    public void SetEnabled(bool enabled)
    {
        // Setting an effect layer never enables it. This must be called with true before DrawText
        // and MeasureText use that layer.
        this.EffectEnabled = enabled;
    }

    /// <summary>
    /// 设置是否绘制外部画笔
    /// </summary>
    /// <param name="hidden">是否绘制</param>
    public void SetHidden(bool hidden)
    {
        // When true, DrawText also draws OutlineLayer at the offset position, if one is set.
        this.IsHidden = hidden;
    }

    /// <summary>
    /// 设置环境颜色
    /// </summary>
    /// <param name="color">环境颜色</param>
    /// <param name="width">宽度</param>
    /// <param name="offset">偏移</param>
    public void SetOutline(Color color, int width, Point offset)
    {
        GlowLayer effectLayer = new GlowLayer();
        // 0 << 24 | 0 is 0, so the glow runs from fully transparent black to color, with width
        // passed in the mode slot.
        effectLayer.SetColors(Color.FromArgb(0 << 24 | 0,0, 0, 0), color, width);
        this.ShadowColor = color;
        GlowLayer highlightLayer = new GlowLayer();
        // The highlight layer goes from opaque white to transparent black, with mode 0.
        highlightLayer.SetColors(Color.FromArgb(255, 255, 255), Color.FromArgb(0x0|(0x0<<24), 0, 0, 0), 0);
        this.HighlightLayer = highlightLayer;
        this.Offset = offset;
        this.EffectLayer = effectLayer;
        // Unlike the soft and hard variants, this one changes neither BlurRadius nor
        // UseHardOutline.
        this.IsSoftOutline = false;
    }

    /// <summary>
    /// 设置环境颜色
    /// </summary>
    /// <param name="color">环境颜色</param>
    /// <param name="width">宽度</param>
    /// <param name="offset">偏移</param>
    public void SetSoftOutline(Color color, int width, Point offset)
    {
        OutlineLayer effectLayer = new OutlineLayer();
        // The trailing true goes to both layers. The highlight takes the alpha of color, so a
        // half-transparent outline gets a half-transparent white highlight.
        effectLayer.SetColors(Color.FromArgb(0 << 24 | 0, 0, 0, 0), color, width, true);
        this.ShadowColor = color;
        OutlineLayer highlightLayer = new OutlineLayer();
        highlightLayer.SetColors(Color.FromArgb(color.A, 255, 255, 255), Color.FromArgb(0x0 | (0x0 << 24), 0, 0, 0), 0, true);
        this.HighlightLayer = highlightLayer;
        this.Offset = offset;
        this.EffectLayer = effectLayer;
        this.IsSoftOutline = true;
        this.UseHardOutline = false;
        // The width doubles as the blur radius, so SetSoftOutline(c, 4, p) leaves BlurRadius at 4.
        this.BlurRadius = width;
    }

    /// <summary>
    /// 设置环境颜色
    /// </summary>
    /// <param name="color">环境颜色</param>
    /// <param name="width">宽度</param>
    /// <param name="offset">偏移</param>
    public void SetHardOutline(Color color, int width, Point offset)
    {
        OutlinedTextPainter effectLayer = new OutlinedTextPainter();
        // Here each painter also receives the offset directly, besides it being stored in Offset
        // for DrawText.
        effectLayer.SetFill(Color.FromArgb(0 << 24 | 0, 0, 0, 0), color, width, offset.X, offset.Y);
        this.ShadowColor = color;
        OutlinedTextPainter highlightLayer = new OutlinedTextPainter();
        highlightLayer.SetFill(Color.FromArgb(color.A, 255, 255, 255), Color.FromArgb(0x0 | (0x0 << 24), 0, 0, 0), 0, offset.X, offset.Y);
        this.HighlightLayer = highlightLayer;
        this.Offset = offset;
        this.EffectLayer = effectLayer;
        // The soft and hard flags are set opposite to each other, so after either call at most one
        // of them is true.
        this.UseHardOutline = true;
        this.IsSoftOutline = false;
        this.BlurRadius = width;
    }

    /// <summary>
    /// 绘制文本
    /// </summary>
    /// <param name="context">渲染上下文</param>
    /// <param name="family">字体族</param>
    /// <param name="style">字体样式</param>
    /// <param name="size">大小</param>
    /// <param name="text">文本内容</param>
    /// <param name="location">文本位置</param>
    /// <param name="format">文本布局</param>
    /// <returns>是否成功绘制</returns>
    public bool DrawText(Canvas context, FontFamily family, FontStyle style, int size, string text, Point location, StringFormat format)
    {
        // The drawing order sets the stacking: effect first, outline second, primary last and on
        // top. Example: location (10,20) with Offset (3,4) draws the effect and outline at (13,24)
        // and the primary at (10,20). The results of the first two calls are ignored.
        if (this.EffectEnabled && this.EffectLayer != null)
        {
            this.EffectLayer.DrawText(context, family, style, size, text, new Point(location.X + this.Offset.X, location.Y + this.Offset.Y), format);
        }
        if (this.IsHidden && this.OutlineLayer != null)
        {
            this.OutlineLayer.DrawText(context, family, style, size, text, new Point(location.X + this.Offset.X, location.Y + this.Offset.Y), format);
        }
        // Returns false when there is no primary layer, even if the effect or outline was already
        // drawn.
        if (this.PrimaryLayer == null)
        {
            return false;
        }
        return this.PrimaryLayer.DrawText(context, family, style, size, text, location, format);
    }

    /// <summary>
    /// 绘制文本
    /// </summary>
    /// <param name="context">渲染上下文</param>
    /// <param name="family">字体族</param>
    /// <param name="style">字体样式</param>
    /// <param name="size">大小</param>
    /// <param name="text">文本内容</param>
    /// <param name="bounds">文本区域</param>
    /// <param name="format">文本布局</param>
    /// <returns>是否成功绘制</returns>
    public bool DrawText(Canvas context, FontFamily family, FontStyle style, int size, string text, Rectangle bounds, StringFormat format)
    {
        if (this.EffectEnabled && this.EffectLayer != null)
        {
            // The rectangle moves by Offset and keeps its size. This overload never draws
            // OutlineLayer.
            this.EffectLayer.DrawText(context, family, style, size, text, new Rectangle(bounds.X + Offset.X, bounds.Y + this.Offset.Y, bounds.Width, bounds.Height), format);
        }
        if (this.PrimaryLayer == null)
        {
            return false;
        }
        return this.PrimaryLayer.DrawText(context, family, style, size, text, bounds, format);
    }

    /// <summary>
    /// 测量文本大小
    /// </summary>
    /// <param name="context">渲染上下文</param>
    /// <param name="family">字体族</param>
    /// <param name="style">字体样式</param>
    /// <param name="size">大小</param>
    /// <param name="text">文本内容</param>
    /// <param name="location">文本位置</param>
    /// <param name="format">文本布局</param>
    /// <param name="width">宽度</param>
    /// <param name="height">高度</param>
    /// <returns>是否成功测量</returns>
    public bool MeasureText(Canvas context, FontFamily family, FontStyle style, int size, string text, Point location, StringFormat format, ref float width, ref float height)
    {
        float primaryWidth = 0f;
        float primaryHeight = 0f;
        // PrimaryLayer must be set before measuring, since it is called here without a check. A
        // failed primary or effect measurement returns false and leaves width and height
        // unchanged.
        if (!this.PrimaryLayer.MeasureText(context, family, style, size, text, location, format, ref primaryWidth, ref primaryHeight))
        {
            return false;
        }
        float effectWidth = 0f;
        float effectHeight = 0f;
        if (this.EffectEnabled && this.EffectLayer != null)
        {
            if (!this.EffectLayer.MeasureText(context, family, style, size, text, location, format, ref effectWidth, ref effectHeight))
            {
                return false;
            }
            float offsetX = 0f;
            float offsetY = 0f;
            // ConvertOffset converts the offset against the context. The result is added only when
            // that call reports success; otherwise the effect size is used without it.
            if (PathHitTester.ConvertOffset(context, (float)this.Offset.X, (float)this.Offset.Y, ref offsetX, ref offsetY))
            {
                effectWidth += offsetX;
                effectHeight += offsetY;
            }
        }
        // Picks one whole size, not a per-axis maximum: primary 50x20 against effect 48x22 gives
        // 50x20, because the primary is wider. With the effect off, both effect values stay 0, so
        // the primary size is returned.
        if (primaryWidth > effectWidth || primaryHeight > effectHeight)
        {
            width = primaryWidth;
            height = primaryHeight;
        }
        else
        {
            width = effectWidth;
            height = effectHeight;
        }
        return true;
    }

    /// <summary>
    /// 测量文本大小
    /// </summary>
    /// <param name="context">渲染上下文</param>
    /// <param name="family">字体族</param>
    /// <param name="style">字体样式</param>
    /// <param name="size">大小</param>
    /// <param name="text">文本内容</param>
    /// <param name="bounds">文本区域</param>
    /// <param name="format">文本布局</param>
    /// <param name="width">宽度</param>
    /// <param name="height">高度</param>
    /// <returns>是否成功测量</returns>
    public bool MeasureText(Canvas context, FontFamily family, FontStyle style, int size, string text, Rectangle bounds, StringFormat format, ref float width, ref float height)
    {
        float primaryWidth = 0f;
        float primaryHeight = 0f;
        // Same steps as the point overload, except that the rectangle is passed to both layers
        // instead of the location.
        if (!this.PrimaryLayer.MeasureText(context, family, style, size, text, bounds, format, ref primaryWidth, ref primaryHeight))
        {
            return false;
        }
        float effectWidth = 0f;
        float effectHeight = 0f;
        if (this.EffectEnabled && this.EffectLayer != null)
        {
            if (!this.EffectLayer.MeasureText(context, family, style, size, text, bounds, format, ref effectWidth, ref effectHeight))
            {
                return false;
            }
            float offsetX = 0f;
            float offsetY = 0f;
            if (PathHitTester.ConvertOffset(context, (float)this.Offset.X, (float)this.Offset.Y, ref offsetX, ref offsetY))
            {
                effectWidth += offsetX;
                effectHeight += offsetY;
            }
        }
        // Example: primary 30x10 and effect 30x12 give 30x12, because the primary is neither wider
        // nor taller.
        if (primaryWidth > effectWidth || primaryHeight > effectHeight)
        {
            width = primaryWidth;
            height = primaryHeight;
        }
        else
        {
            width = effectWidth;
            height = effectHeight;
        }
        return true;
    }
    #endregion
}
