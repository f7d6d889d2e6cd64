/// <summary>
/// Exposes five border-image values of a cascade result as typed properties and keeps no state of
/// its own. Each getter asks the base GetProperty for one PropertyType and one property class,
/// passing a default that the property class provides. It then returns that property's Value, so
/// every read goes through GetProperty again.
/// </summary>
internal class BorderImageProperties : StyleBase {
  #region Constructors (1)

  internal BorderImageProperties(CascadeResult result)
    : base(result) {
  }

  #endregion Constructors
  #region Properties (5)

  /// <summary>
  /// ImageSlice supplies CreateDefault where the other getters supply DefaultValue.
  /// </summary>
  public BorderImageSliceValue ImageSlice {
    get {
      return this.GetProperty<BorderImageSliceProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, BorderImageSliceProperty.CreateDefault).Value;
    }
  }

  public BorderImageWidthValue ImageWidth {
    get {
      return this.GetProperty<BorderImageWidthProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageWidth, BorderImageWidthProperty.DefaultValue).Value;
    }
  }

  /// <summary>
  /// The source is read from the BorderImageSource property but is typed as BackgroundImageValue.
  /// </summary>
  public BackgroundImageValue ImageSource {
    get {
      return this.GetProperty<BorderImageSourceProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, BorderImageSourceProperty.DefaultValue).Value;
    }
  }

  public BorderImageRepeatValue ImageRepeat {
    get {
      return this.GetProperty<BorderImageRepeatProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageRepeat, BorderImageRepeatProperty.DefaultValue).Value;
    }
  }

  public BorderImageOutsetValue ImageOutset {
    get {
      return this.GetProperty<BorderImageOutsetProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageOutset, BorderImageOutsetProperty.DefaultValue).Value;
    }
  }
  #endregion Properties
}
