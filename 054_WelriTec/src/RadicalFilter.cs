/// <summary>
/// Filters document objects for radical math structures. Matches accepts what the base filter
/// accepts, or an office-math object whose filter reports Degree. MathType reports Radical, and
/// ShowDegree reads or writes a flag under a fixed attribute key.
/// </summary>
internal class RadicalFilter : DocumentFilter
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
        return ((OfficeMathObject)A_0).GetMathFilter().MathType() == WelriTec.Fields.Caculation.MathObjectType.Degree;
    }

    internal override WelriTec.Fields.Caculation.MathObjectType MathType()
    {
        return WelriTec.Fields.Caculation.MathObjectType.Radical;
    }

    internal bool ShowDegree()
    {
        return (bool)GetAttr(15540);
    }

    internal void ShowDegree(bool A_0)
    {
        base.SetAttr(15540, (object)A_0, A_0);
    }
}
