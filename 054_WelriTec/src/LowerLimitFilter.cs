/*
 * Matches whatever the base filter matches, plus Office Math elements whose math info reports a
 * Limit, and declares LowerLimit as its target type. Any other object type never matches.
 */
using WelriTec.Fields.Caculation;
using WelriTec.Documents;

internal class LowerLimitFilter : MathObjectFilter
{
    internal override bool Matches(WelriTec.DocumentObject obj)
    {
        if (base.Matches(obj))
            return true;

        if (obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.OfficeMath)
        {
            return (((MathElement)(object)obj).GetMathInfo().GetObjectType()) == MathObjectType.Limit;
        }
        return false;
    }

    internal override MathObjectType TargetMathType
    {
        get
        {
            return MathObjectType.LowerLimit;
        }
    }
}
