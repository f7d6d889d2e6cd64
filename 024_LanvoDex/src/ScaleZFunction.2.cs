/*
 * Holds the single float of a scale-Z transform, tagged with FunctionType.SCALEZ through the base
 * constructor.
 */
#region Using directives

using LanvoDex.Actions;

#endregion


internal class ScaleZFunction : ITransformFunction {
  private float scale;

  #region Constructors (1)

  public ScaleZFunction(float scale)
    : base(LanvoDex.General.Paper.Css.Model.Functions.FunctionType.SCALEZ) {
    this.scale = scale;
  }

  #endregion Constructors
  #region Properties (1)

  public float Scale {
    get { return this.scale; }
  }

  #endregion Properties
  #region Methods (1)

  /// <summary>
  /// The number is formatted with the CssLength.NumberFormat provider, not the current culture,
  /// into a decoded format string.
  /// </summary>
  public override string ToString() {
    return string.Format(CssLength.NumberFormat, PdfNamedAction.DecodeString("拯", 8), new object[]{
                         this.scale});
  }

  #endregion Methods
}
