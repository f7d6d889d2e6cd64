/*
 * Accepts any object the base filter accepts, plus Office Math elements whose math info reports a
 * subscript part or a superscript part, and names PreSubSuperscript as its target type. Any other
 * object is rejected.
 */
using WelriTec.Fields.Caculation;
using WelriTec.Documents;

internal class PreSubSuperscriptFilter : MathObjectFilter
{
    internal override bool Matches(WelriTec.DocumentObject obj)
    {
        if (base.Matches(obj))
            return true;

        if (obj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.OfficeMath)
        {
            MathObjectType expectedType = (((MathElement)(object)obj).GetMathInfo().GetObjectType());
            if (expectedType == MathObjectType.SubscriptPart)
                return true;

            return expectedType == MathObjectType.SuperscriptPart;
        }
        return false;
    }

    internal override MathObjectType TargetMathType
    {
        get
        {
            return MathObjectType.PreSubSuperscript;
        }
    }
}
