/*
 * Gives a text-state view of an ILayerData object. Every property reads or writes the object that
 * GetData returns. Each setter stores its value first and then calls NotifyWhenPropertyChanged
 * with a key from PdfNamedAction.b, so handlers see the new value. FontScale, StrokeColor and
 * FillColor are read-only here, and Kerning is write-only. Clone wraps the object returned by
 * ILayerData.Clone in a new TextState.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextState : LayerEntity, ILayerData, ICloneable
{
    /// <summary>
    /// Builds a new LayerData for the given layer type and passes it on to the ILayerData
    /// constructor.
    /// </summary>
    public TextState(LayerType dev)
        : this(new LayerData(dev))
    {
    }
    /// <summary>
    /// The base constructor receives the data object, and Data reads it back through GetData.
    /// </summary>
    public TextState(ILayerData dev)
        : base(dev)
    {

    }

    public double HorizontalScale
    {
        get
        {
            return this.Data.HorizontalScale;
        }
        set
        {
            this.Data.HorizontalScale = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 19));
        }
    }

    public double CharacterSpacing
    {
        get
        {
            return this.Data.CharacterSpacing;
        }
        set
        {
            this.Data.CharacterSpacing = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 5));
        }
    }

    public double WordSpacing
    {
        get
        {
            return this.Data.WordSpacing;
        }
        set
        {
            this.Data.WordSpacing = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 13));
        }
    }

    public IFontHost Font
    {
        get
        {
            return this.Data.Font;
        }
        set
        {
            this.Data.Font = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 4));
        }
    }

    public double Leading
    {
        get
        {
            return this.Data.Leading;
        }
        set
        {
            this.Data.Leading = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 1));
        }
    }

    public TextRenderingMode RenderingMode
    {
        get
        {
            return this.Data.RenderingMode;
        }
        set
        {
            this.Data.RenderingMode = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 11));
        }
    }

    public double Rise
    {
        get
        {
            return this.Data.Rise;
        }
        set
        {
            this.Data.Rise = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 7));
        }
    }

    public double FontScale
    {
        get
        {
            return this.Data.FontScale;
        }
    }

    /// <summary>
    /// Kerning has no getter, so it can't be read through this type.
    /// </summary>
    public double Kerning
    {
        set
        {
            this.Data.Kerning = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 9));
        }
    }

    public PaintColor StrokeColor
    {
        get
        {
            return this.Data.StrokeColor;
        }
    }

    public PaintColor FillColor
    {
        get
        {
            return this.Data.FillColor;
        }
    }

    public object Tag
    {
        get
        {
            return this.Data.Tag;
        }
        set
        {
            this.Data.Tag = value;
            NotifyWhenPropertyChanged(PdfNamedAction.b("", 7));
        }
    }

    private ILayerData Data
    {
        // The cast runs on each access and throws InvalidCastException if GetData returns an
        // object that doesn't implement ILayerData.
        get { return (ILayerData)GetData(); }
    }

    public override object Clone()
    {
        // The new TextState wraps the object that Clone returns, not this instance's data object.
        ILayerData data = (ILayerData)Data.Clone();
        return new TextState(data);
    }

    /// <summary>
    /// The explicit ICloneable method forwards to the public override, so both calls give the same
    /// result.
    /// </summary>
    object ICloneable.Clone()
    {
        return this.Clone();
    }

}
