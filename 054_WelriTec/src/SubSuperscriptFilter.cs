/// <summary>
/// Filters document objects for combined subscript-superscript structures. Matches accepts what the
/// base filter accepts, or an office-math object whose filter reports a subscript or superscript
/// part. MathType reports SubSuperscript, and AlignScripts reads or writes a flag under a fixed
/// key.
/// </summary>
internal class SubSuperscriptFilter : DocumentFilter
{
    internal override bool Matches(WelriTec.DocumentObject A_0)
    {
        if (base.Matches(A_0))
        {
            return true;
        }
        if (A_0.DocumentObjectType != WelriTec.Documents.DocumentObjectType.OfficeMath)
        {
            return false;
        }
        WelriTec.Fields.Caculation.MathObjectType mathObjectType = ((OfficeMathObject)A_0).GetMathFilter().MathType();
        if (mathObjectType == WelriTec.Fields.Caculation.MathObjectType.SubscriptPart)
        {
            return true;
        }
        return mathObjectType == WelriTec.Fields.Caculation.MathObjectType.SuperscriptPart;
    }

    internal override WelriTec.Fields.Caculation.MathObjectType MathType()
    {
        return WelriTec.Fields.Caculation.MathObjectType.SubSuperscript;
    }

    internal bool AlignScripts()
    {
        return (bool)GetAttr(15550);
    }

    internal void AlignScripts(bool A_0)
    {
        // The flag is passed twice, so the third argument is true only when aligning is turned on.
        base.SetAttr(15550, (object)A_0, A_0);
    }
}
