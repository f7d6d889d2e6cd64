/*
 * Exposes a wrapped FilterSettings object, kept as the GraphicsStateBase inner node, through
 * properties and setter methods. Each getter reads straight from the inner settings. Each setter
 * writes to the inner settings first and then raises the base change notification with a string
 * from PdfNamedAction.DecryptString. Clone copies through the inner settings' own Clone and wraps
 * the result in a new CanvasLayer, which starts with no change handlers.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed partial class CanvasLayer : GraphicsStateBase, FilterSettings
{
    #region 构造函数

    /// <summary>
    /// Builds a new sprᾜ inner node from the layer type. The base constructor rejects a null inner
    /// node with ArgumentNullException.
    /// </summary>
    public CanvasLayer(LayerType A_0)
        : base(new sprᾜ(A_0))
    {
    }

    /// <summary>
    /// The given settings object is stored as it is, not copied. Changes made through either
    /// reference affect the same state, but only changes made through this wrapper raise
    /// notifications.
    /// </summary>
    public CanvasLayer(FilterSettings A_0)
        : base(A_0)
    {
    }

    #endregion

    #region Property
    /// <summary>
    /// Hides the inherited bool IsClosed with a double that returns the inner CharacterSpacing
    /// value. The explicit FilterSettings.CharacterSpacing below returns this property.
    /// </summary>
    public new double IsClosed
    {
        get
        {
            return this.InnerSettings.CharacterSpacing();
        }
    }

    double FilterSettings.CharacterSpacing()
    {
        return this.IsClosed;
    }

    public void SetHorizontalScaling(double A_0)
    {
        this.InnerSettings.SetHorizontalScaling(A_0);
        // The notification comes after the inner value is set, so handlers that read the layer see
        // the new value.
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 2));
    }

    void FilterSettings.SetHorizontalScaling(double A_0)
    {
        this.SetHorizontalScaling(A_0);
    }

    public double WordSpacing
    {
        get
        {
            return this.InnerSettings.WordSpacing();
        }
    }

    public void SetFontSize(double A_0)
    {
        this.InnerSettings.SetFontSize(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 3));
    }

    public double HorizontalScaling
    {
        get
        {
            return this.InnerSettings.HorizontalScaling();
        }
    }

    public void SetWordSpacing(double A_0)
    {
        this.InnerSettings.SetWordSpacing(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 4));
    }

    public IFontFace FontSize
    {
        get
        {
            return this.InnerSettings.FontSize();
        }
    }

    public void SetFontResource(IFontFace A_0)
    {
        this.InnerSettings.SetFontResource(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 2));
    }

    public double TextMatrix
    {
        get
        {
            return this.InnerSettings.TextMatrix();
        }
    }

    public void SetLeading(double A_0)
    {
        this.InnerSettings.SetLeading(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 9));
    }

    public TextRenderingMode Tag
    {
        get
        {
            return this.InnerSettings.Tag();
        }
    }

    public void SetRenderingMode(TextRenderingMode A_0)
    {
        this.InnerSettings.SetRenderingMode(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 8));
    }

    public double RenderingMode
    {
        get
        {
            return this.InnerSettings.RenderingMode();
        }
    }

    public void SetRise(double A_0)
    {
        this.InnerSettings.SetRise(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 8));
    }

    public double Leading
    {
        get
        {
            return this.InnerSettings.Leading();
        }
    }

    public void SetCharacterSpacing(double A_0)
    {
        this.InnerSettings.SetCharacterSpacing(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 17));
    }

    public AffineMatrix2 Font2
    {
        get
        {
            return this.InnerSettings.LineMatrix();
        }
    }

    public AffineMatrix2 Rise
    {
        get
        {
            return this.InnerSettings.Rise();
        }
    }

    public object FontResource
    {
        get
        {
            return this.InnerSettings.FontResource();
        }
    }

    public void SetTag(object A_0)
    {
        this.InnerSettings.SetTag(A_0);
        base.RaiseChanged(PdfNamedAction.DecryptString(String.Empty, 14));
    }
    #endregion

    /// <summary>
    /// The inner node is read on each access, so after the base Next or Previous replaces it, every
    /// property follows the new node. The cast throws InvalidCastException if that node is not a
    /// FilterSettings.
    /// </summary>
    private FilterSettings InnerSettings
    {
        get
        {
            return (FilterSettings)this.GetInnerNode();
        }
    }

    public override object Clone()
    {
        FilterSettings A_0 = (FilterSettings)this.InnerSettings.Clone();
        return new CanvasLayer(A_0);
    }

    object ICloneable.Clone()
    {
        return this.Clone();
    }
}
