/*
 * Keeps a colour as plain hue, saturation, value, alpha and opacity floats, next to a vertical hue
 * bar and a rectangular saturation picker that the constructor creates against the same owner. The
 * setters store whatever they get without clamping. The Compute methods scale the stored numbers
 * by the owner's page width or cell height. Disposal goes through Dispose8, and a flag makes
 * repeat calls do nothing.
 */
using System;
using System.Drawing;

internal class HsvColorPicker : ControlBase
{
    #region 字段

    private PageRenderer2 owner;
    private BrushFactory saturationPicker;
    private CanvasSurface hueBar;
    private float hue;
    private float saturation;
    private float value;
    private float alpha;
    private float opacity;
    private bool disposed;
    #endregion

    #region 访问方法

    internal PageRenderer2 GetOwner()
    {
        return this.owner;
    }

    public CanvasSurface GetHueBar()
    {
        return this.hueBar;
    }

    /// <summary>
    /// Returns the same hue bar object as GetHueBar, typed as CanvasView.
    /// </summary>
    public CanvasView GetView()
    {
        return this.hueBar;
    }

    internal BrushFactory GetSaturationPicker()
    {
        return this.saturationPicker;
    }

    /// <summary>
    /// Returns the same saturation picker as GetSaturationPicker, typed as FillContext.
    /// </summary>
    public FillContext GetSaturationPickerControl()
    {
        return this.saturationPicker;
    }

    internal float GetHue()
    {
        return this.hue;
    }

    internal void SetHue(float newHue)
    {
        this.hue = newHue;
    }

    internal float GetSaturation()
    {
        return this.saturation;
    }

    internal void SetSaturation(float newSaturation)
    {
        this.saturation = newSaturation;
    }

    internal float GetValue()
    {
        return this.value;
    }

    internal void SetValue(float newValue)
    {
        this.value = newValue;
    }

    internal float GetAlpha()
    {
        return this.alpha;
    }

    internal void SetAlpha(float newAlpha)
    {
        this.alpha = newAlpha;
    }

    internal float GetOpacity()
    {
        return this.opacity;
    }

    internal void SetOpacity(float newOpacity)
    {
        this.opacity = newOpacity;
    }

    /// <summary>
    /// Adds half of the value to the hue, so hue 10 and value 4 give 12.
    /// </summary>
    internal float GetHuePosition()
    {
        return this.GetHue() + this.GetValue() / 2f;
    }

    #endregion

    #region 构造函数

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="owner">所属对象</param>
    internal HsvColorPicker(PageRenderer2 owner)
    {
        this.owner = owner;
        // Both parts start with FillMode3.None and an empty colour, and the picker is also passed
        // this instance.
        this.hueBar = new CanvasSurface(owner, BarOrientation.Vertical);
        this.saturationPicker = new BrushFactory(owner, this, ShapeKind.Rectangle);
        this.saturationPicker.SetFillMode(FillMode3.None);
        this.saturationPicker.SetBackColor(System.Drawing.Color.Empty);
        this.hueBar.SetFillMode(FillMode3.None);
        this.hueBar.SetColor(System.Drawing.Color.Empty);
    }

    #endregion

    /// <summary>
    /// 计算缩放值
    /// </summary>
    internal float ComputeScaledValue(bool useOpacity, int divisor, int offset)
    {
        // Divides the opacity (when useOpacity is true) or the value by divisor, then divides that
        // by offset plus one hundredth of the page width. Example: page width 200 gives 2, value
        // 12 with divisor 3 gives 4, and offset 2 gives 4 / (2 + 2) = 1. The division is in float,
        // so a zero divisor yields infinity or NaN rather than an exception.
        float ratio = this.owner.PageWidth() / 100f;
        float scaled = 0f;
        if (useOpacity)
        {
            scaled = this.GetOpacity() / divisor;
        }
        else
        {
            scaled = this.GetValue() / divisor;
        }
        float result = scaled / (offset + ratio);
        return result;
    }

    internal float ComputeAlphaRatio()
    {
        // Example: cell height 50 gives 0.5, so alpha 3 becomes 3 / 1.5 = 2.
        float ratio = this.owner.CellHeight() / 100f;
        return this.alpha / (1 + ratio);
    }

    #region 方法

    ~HsvColorPicker()
    {
        // From the finalizer only the disposed flag is set, and the managed parts are left alone.
        Dispose8(false);
    }

    /// <summary>
    /// 释放——【实例方法】
    /// </summary>
    public void Dispose()
    {
        this.Dispose8(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 释放
    /// </summary>
    /// <param name="disposing">是否直接释放</param>
    protected virtual void Dispose8(bool disposing)
    {
        if (!this.disposed)
        {
            if (disposing)
            {
                if (this.saturationPicker != null)
                {
                    this.saturationPicker.Dispose();
                }
            }
            this.disposed = true;
        }
    }
    #endregion
}
