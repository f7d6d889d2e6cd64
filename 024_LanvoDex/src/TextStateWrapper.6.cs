/*
 * Exposes an ITextState, obtained through the base class, as typed properties. Every property
 * setter writes into that state and then calls the inherited __n5feceb66ffc86f38d952786c with an
 * empty string. The Brush and Pen properties are read-only and make no such call. One constructor
 * creates a new LayerTextState for a layer type, and the other wraps a state it is given. Cloning
 * wraps the state's Clone result in a new wrapper.
 */
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;

internal sealed class TextStateWrapper : TextStateBase, ITextState
  {
    public TextStateWrapper(LayerType layerType)
      : base((ITextState) new LayerTextState(layerType))
    {
    }

    public TextStateWrapper(ITextState state)
      : base(state)
    {
    }

    public double HorizontalScaling
    {
      get
      {
        return this.State.__n5feceb66ffc86f38d952786c();
      }
      set
      {
        this.State.__n5feceb66ffc86f38d952786c(value);
        // This follows the store in every setter, so callers never need to invoke it themselves.
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public double CharacterSpacing
    {
      get
      {
        return this.State.__n6b86b273ff34fce19d6b804e();
      }
      set
      {
        this.State.__n6b86b273ff34fce19d6b804e(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public double Leading
    {
      get
      {
        return this.State.__nd4735e3a265e16eee03f5971();
      }
      set
      {
        this.State.__nd4735e3a265e16eee03f5971(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public FontHandle2 TextMatrix
    {
      get
      {
        return this.State.__n4e07408562bedb8b60ce05c1();
      }
      set
      {
        // The FontHandle2 argument type picks this overload, which shares its name with the
        // HorizontalScaling setter.
        this.State.__n5feceb66ffc86f38d952786c(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public double Rise
    {
      get
      {
        return this.State.__n4b227777d4dd1fc61c6f884f();
      }
      set
      {
        this.State.__n4b227777d4dd1fc61c6f884f(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public TextRenderingMode RenderingMode
    {
      get
      {
        return this.State.__nef2d127de37b942baad06145();
      }
      set
      {
        this.State.__n5feceb66ffc86f38d952786c(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public double LineWidth
    {
      get
      {
        return this.State.__ne7f6c011776e8db7cd330b54();
      }
      set
      {
        // The getter and the setter call differently named members of the state.
        this.State.__n4e07408562bedb8b60ce05c1(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    public double Thickness
    {
      get
      {
        return this.State.__n7902699be42c8a8e46fbbb45();
      }
      set
      {
        this.State.__nef2d127de37b942baad06145(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    /// <summary>
    /// Brush and Pen have no setters, so reading them never triggers the empty-string call.
    /// </summary>
    public ClipPathData Brush => this.State.__n2c624232cdd221771294dfbb();

    public ClipPathData Pen => this.State.__n19581e27de7ced00ff1ce50b();

    public object Tag
    {
      get
      {
        return this.State.__n4a44dc15364204a80fe80e90();
      }
      set
      {
        this.State.__n5feceb66ffc86f38d952786c(value);
        this.__n5feceb66ffc86f38d952786c("");
      }
    }

    /// <summary>
    /// The base value is cast on every access, so an object that is not an ITextState throws
    /// InvalidCastException here.
    /// </summary>
    private ITextState State => (ITextState) this.onc();

    public override object __n6b51d431df5d7f141cbececc()
    {
      // The new wrapper holds whatever Clone returns, not this wrapper's state object.
      ITextState state = (ITextState) this.State.Clone();
      return (object) new TextStateWrapper(state);
    }
  }
