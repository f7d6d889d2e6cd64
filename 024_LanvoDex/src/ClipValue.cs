/*
 * Holds the four sides of a clip region, each kept as the term it came from plus either a
 * NumericValue or an auto flag. The two-argument setters store a number and clear the flag, and
 * the one-argument setters set the flag; the getters read the fields back directly. ClipProperty
 * fills the sides in top, right, bottom, left order, and Default builds an all-auto value with
 * empty terms.
 */
using System.Text;

/// <summary>
/// Summary description for ClipValue
/// </summary>
internal class ClipValue : ValueBase
{
    private CssTerm topTerm;
    private CssTerm rightTerm;
    private CssTerm bottomTerm;
    private CssTerm leftTerm;
    private NumericValue top;
    private NumericValue right;
    private NumericValue bottom;
    private NumericValue left;
    private bool topAuto;
    private bool rightAuto;
    private bool bottomAuto;
    private bool leftAuto;

    /// <summary>
    /// A new value has no side set: every auto flag is false and every number is null until a
    /// setter runs.
    /// </summary>
    internal ClipValue() : base(CssTerm.Empty()) { }

    internal void SetTop(CssTerm term, NumericValue value)
    {
        topTerm = term;
        top = value;
        topAuto = false;
    }
    internal void SetRight(CssTerm term, NumericValue value)
    {
        rightTerm = term;
        right = value;
        rightAuto = false;
    }
    internal void SetBottom(CssTerm term, NumericValue value)
    {
        bottomTerm = term;
        bottom = value;
        bottomAuto = false;
    }
    internal void SetLeft(CssTerm term, NumericValue value)
    {
        leftTerm = term;
        left = value;
        leftAuto = false;
    }
    /// <summary>
    /// Auto setters leave the stored number untouched, so a side set first to a length and then to
    /// auto still returns that length from Top(); check IsTopAuto() before reading it.
    /// </summary>
    internal void SetTop(CssTerm term)
    {
        topTerm = term;
        topAuto = true;
    }
    internal void SetRight(CssTerm term)
    {
        rightTerm = term;
        rightAuto = true;
    }
    internal void SetBottom(CssTerm term)
    {
        bottomTerm = term;
        bottomAuto = true;
    }
    internal void SetLeft(CssTerm term)
    {
        leftTerm = term;
        leftAuto = true;
    }
    public bool IsTopAuto()
    {
        return topAuto;
    }
    public bool IsRightAuto()
    {
        return rightAuto;
    }
    public bool IsBottomAuto()
    {
        return bottomAuto;
    }
    public bool IsLeftAuto()
    {
        return leftAuto;
    }
    /// <summary>
    /// Returns null for a side that has only been set to auto, as in Default.
    /// </summary>
    public NumericValue Top()
    {
        return top;
    }
    public NumericValue Right()
    {
        return right;
    }
    public NumericValue Bottom()
    {
        return bottom;
    }
    public NumericValue Left()
    {
        return left;
    }
    protected override string ToString2()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat("", IsTopAuto() ? "" : Top().ToString());
        builder.AppendFormat("", IsRightAuto() ? "" : Right().ToString());
        builder.AppendFormat("", IsBottomAuto() ? "" : Bottom().ToString());
        builder.AppendFormat("", IsLeftAuto() ? "" : Left().ToString());
        return builder.ToString();
    }
    /// <summary>
    /// Creates a clip value with every side set to auto
    /// </summary>
    public static ClipValue Default()
    {
        ClipValue result = new ClipValue();
        result.SetTop(CssTerm.Empty());
        result.SetRight(CssTerm.Empty());
        result.SetBottom(CssTerm.Empty());
        result.SetLeft(CssTerm.Empty());
        return result;
    }
}
