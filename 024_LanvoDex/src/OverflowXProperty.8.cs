/// <summary>
/// Treats overflow-x as a shorthand that expands into one OverflowXPart and one OverflowYPart
/// declaration. BuildDeclarations adds both parts to the list it is given, choosing their terms by
/// how many the expression holds. CreateInitialDeclarations gives the two parts their defaults from
/// OverflowXPart.alec and OverflowYPart.lhm.
/// </summary>
internal class OverflowXProperty : ShorthandPropertyBase { internal OverflowXProperty(CssTerm name, System.Collections.Generic.IList<CssTerm> value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, name, value) { }
private OverflowXProperty() { }

protected override CssDeclarationList BuildDeclarations(System.Collections.Generic.IList<CssTerm> expression, CssDeclarationList result)
{
PerspectiveFunction p = default;


            // One term: both parts get the whole one-item expression, so x and y take the same
            // value.
            if (expression.Count == 1)
            {
                result.Add(
                    new OverflowXPart(
                        this.ivk(),
                        expression));
                result.Add(
                    new OverflowYPart(
                        this.ivk(),
                        expression));
            }
            else if (expression.Count == 2)
            {
                // Two terms: if accx() is true, both parts get the single term accw returns;
                // otherwise the first term goes to x and the second to y.
                if ((p = new PerspectiveFunction(
                    this.ivk(),
                    expression)).accx())
                {
                    result.Add(
                        new OverflowXPart(
                            this.ivk(),
                            new[] { p.accw() }));
                    result.Add(
                        new OverflowYPart(
                            this.ivk(),
                            new[] { p.accw() }));
                }
                else
                {
                    result.Add(
                        new OverflowXPart(
                            this.ivk(),
                            new[] { expression[0] }));
                    result.Add(
                        new OverflowYPart(
                            this.ivk(),
                            new[] { expression[1] }));
                }
            }
            else
            {
                // More than two terms fail with a CssParseException that carries the third term.
                throw new CssParseException(expression[2]);
            }
            return result;
}
/// <summary>
/// Returns a new list holding the x part before the y part.
/// </summary>
protected override CssDeclarationList CreateInitialDeclarations()
 {
CssDeclarationList result = new CssDeclarationList();

result.Add(OverflowXPart.alec());
result.Add(OverflowYPart.lhm());
return result ;
}
protected override CssPropertyBase<IPropertyBase> CreateInstance() => new OverflowXProperty() ;
}
