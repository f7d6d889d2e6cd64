/*
 * A text state context that wraps an ITextState, either a new LayerTextState for a layer type or a
 * given state, and forwards every property to it. Each setter writes the inner state first and
 * then calls NotifyChanged with a key string. CharacterSpacing and WordSpacing use the same key.
 * The two matrices are read-only, ApplyTextMatrix is not supported, and Clone2 wraps a clone of
 * the inner state in a new context.
 */
using System;

using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateContext : StateContextBase, ITextState
{
    //
    // 上下文创建接口
    //
    public TextStateContext(LanvoDex.General.Render.ViewLayer.LayerType layerType)
        : base(new LayerTextState(layerType))
    {
    }
    /// <summary>
    /// The given state is wrapped as is; Clone2 uses this constructor to wrap a cloned state.
    /// </summary>
    public TextStateContext(ITextState state)
        : base(state)
    {
    }


    //
    // 上下文属性接口
    //
    public double CharacterSpacing
    {
        get
        {
            return this.InnerState().CharacterSpacing;
        }
        set
        {
            this.InnerState().CharacterSpacing = value;
            // The notification follows the write, so anything reacting to it reads the new value.
            this.NotifyChanged("30aaa436774d71b306f82836");
        }
    }
    public double WordSpacing
    {
        get
        {
            return this.InnerState().WordSpacing;
        }
        set
        {
            this.InnerState().WordSpacing = value;
            // This key matches CharacterSpacing's, so a listener keyed on it cannot tell the two
            // changes apart.
            this.NotifyChanged("30aaa436774d71b306f82836");
        }
    }
    public double HorizontalScale
    {
        get
        {
            return this.InnerState().HorizontalScale;
        }
        set
        {
            this.InnerState().HorizontalScale = value;
            this.NotifyChanged("10ce36da1daf9673920b98f5");
        }
    }
    public FontResource Font
    {
        get
        {
            return this.InnerState().Font;
        }
        set
        {
            InnerState().Font = value;
            NotifyChanged("2fba275e1ba295d71bac2b02");
        }
    }
    public double Leading
    {
        get
        {
            return this.InnerState().Leading;
        }
        set
        {
            this.InnerState().Leading = value;
            this.NotifyChanged("75b39fbd2c40883bc22380f6");
        }
    }
    public TextRenderingMode RenderingMode
    {
        get
        {
            return this.InnerState().RenderingMode;
        }
        set
        {
            InnerState().RenderingMode = value;
            NotifyChanged("11f543b036a23943cb287811");
        }
    }
    public double Rise
    {
        get
        {
            return this.InnerState().Rise;
        }
        set
        {
            this.InnerState().Rise = value;
            this.NotifyChanged("5a3b0e01188548ce1d7b1f38");
        }
    }
    public double FontSize
    {
        get
        {
            return this.InnerState().FontSize;
        }
        set
        {
            this.InnerState().FontSize = value;
            this.NotifyChanged("74b06b5bfca7ab7e3061abc5");
        }
    }
    /// <summary>
    /// There is no setter and no NotifyChanged here; the inner state's matrix object is returned
    /// directly.
    /// </summary>
    public TextMatrix TextMatrix
    {
        get
        {
            return this.InnerState().TextMatrix;
        }
    }
    public TextMatrix LineMatrix
    {
        get
        {
            return this.InnerState().LineMatrix;
        }
    }
    public object Tag
    {
        get
        {
            return this.InnerState().Tag;
        }
        set
        {
            InnerState().Tag = value;
            NotifyChanged("18a7dca0001b4a3a6dc8583d");
        }
    }
    /// <summary>
    /// This always throws NotSupportedException and never touches the inner state.
    /// </summary>
    public TextMatrix ApplyTextMatrix(TextMatrix matrix)
    {
        throw new NotSupportedException();
    }

    //
    // 辅助接口（上下文属性接口的真实逻辑提供者）
    //
    private ITextState InnerState()
    {
        // Both constructors hand the base an ITextState, and this cast expects to get that type
        // back.
        return (ITextState)this.GetState();
    }

    public override object Clone2()
    {
        // The new context wraps the clone, not the original, so its setters act on the cloned
        // state.
        ITextState cloned_d = (ITextState)InnerState().Clone();
        return new TextStateContext(cloned_d);
    }
}
