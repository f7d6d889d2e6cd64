// Written from its callers (ShapeXmlWriter3.FormatAlpha, the color2 of a one-colour VML gradient fill, closed by
// rightTransparency ")" in another ShapeXmlWriter3 partial): the opening of the VML colour "fill darken(n)" (ECMA-376 Part 4, the
// fill colour scaled by n/255), the one prefix both branches of FormatAlpha write, so degree 0 gives black and 1 the fill
// colour itself.
internal abstract partial class ShapeXmlWriter3
{
    protected const string defaultTransparency = "fill darken(";
}
