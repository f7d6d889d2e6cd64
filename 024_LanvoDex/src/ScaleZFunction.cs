using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model.Functions;

/// <summary>
/// Scale Function
/// </summary>
class ScaleZFunction : FunctionBase2
{
    #region fields

    private float scale;
    #endregion

    #region ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="ScaleZFunction"/> class.
    /// </summary>
    /// <param name="val">The val.</param>
    public ScaleZFunction(float val)
        : base(FunctionType.SCALEZ)
    {
        this.scale = val;
    }
    #endregion

    #region props

    /// <summary>
    /// The scaling value
    /// </summary>
    /// <value>The z value.</value>
    public float Value()
    {
        return this.scale;
    }
    #endregion

    #region functions

    /// <summary>
    /// Turns this function into a text representation
    /// </summary>
    /// <returns>A string.</returns>
    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, PdfNamedAction.DecodeString("^bfb>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(>^reR8->^reR8ld?G-F(;tpo$6iiL8rCy?(bc%48?>m:/?vc98bC_87>uoC~@NGA_t:B_jh<?je68kdnsfgio&dcVesnCG.s,kfuom", 4), scale);
    }
	#endregion
}
