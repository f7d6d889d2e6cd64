/// <summary>
/// Filters document objects for n-ary math structures. Matches accepts whatever the base filter
/// accepts, plus office-math objects whose own filter reports a subscript or superscript part.
/// MathType reports NAry. The paired getters and setters store the operator character, script and
/// limit hiding flags and limit location through GetAttr and SetAttr under fixed integer keys.
/// </summary>
internal class NAryFilter : DocumentFilter
{
    internal const char IntegralSymbol = '∫';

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
        // The cast relies on the type check above. The object's own filter, not this one, supplies
        // the math type being compared.
        WelriTec.Fields.Caculation.MathObjectType mathObjectType = ((OfficeMathObject)A_0).GetMathFilter().MathType();
        if (mathObjectType == WelriTec.Fields.Caculation.MathObjectType.SubscriptPart)
        {
            return true;
        }
        return mathObjectType == WelriTec.Fields.Caculation.MathObjectType.SuperscriptPart;
    }

    internal override WelriTec.Fields.Caculation.MathObjectType MathType()
    {
        return WelriTec.Fields.Caculation.MathObjectType.NAry;
    }

    internal char OperatorChar()
    {
        return (char)GetAttr(15045);
    }

    internal void OperatorChar(char A_0)
    {
        // The third argument is false only for the integral sign: passing '∫' gives false, while
        // passing '∑' gives true.
        base.SetAttr(15045, (object)A_0, A_0 != '∫');
    }

    internal bool HideSubscript()
    {
        return (bool)GetAttr(15210);
    }

    internal void HideSubscript(bool A_0)
    {
        base.SetAttr(15210, (object)A_0, A_0);
    }

    internal WelriTec.Fields.Caculation.MathLimitLocation LimitLocation()
    {
        return (WelriTec.Fields.Caculation.MathLimitLocation)GetAttr(15510);
    }

    internal void LimitLocation(WelriTec.Fields.Caculation.MathLimitLocation A_0)
    {
        // The third argument is false only when the location is Undefined.
        base.SetAttr(15510, (object)A_0, A_0 != WelriTec.Fields.Caculation.MathLimitLocation.Undefined);
    }

    internal bool HideSuperscript()
    {
        return (bool)GetAttr(15520);
    }

    internal void HideSuperscript(bool A_0)
    {
        base.SetAttr(15520, (object)A_0, A_0);
    }

    internal bool HideLimits()
    {
        return (bool)GetAttr(15530);
    }

    internal void HideLimits(bool A_0)
    {
        base.SetAttr(15530, (object)A_0, A_0);
    }
}
