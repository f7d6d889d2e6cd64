// Written from its callers: the gradient variant ColorBlendBrushFactory switches on (BrushFactory2.SetGradient passes it
// through), one of four shading variants; the numbers are those of the variant index the fill records hold (1 to 4).
internal enum PrintMode
{
    Variant1 = 1,
    Variant2 = 2,
    Variant3 = 3,
    Variant4 = 4
}
