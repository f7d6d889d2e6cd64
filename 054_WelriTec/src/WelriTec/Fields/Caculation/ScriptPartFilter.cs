/*
 * Decides which document objects belong to a script construct, deferring first to the base filter
 * and then accepting math subscript or superscript parts.
 */
namespace WelriTec.Fields.Caculation
{
    /// <summary>
    /// This class filters the parts of a PreSubSuperscript
    /// </summary>
    internal class ScriptPartFilter : ObjectFilter
    {
        internal override bool IsScriptPart(WelriTec.DocumentObject A_0)
        {
            // Objects the base filter accepts pass before any type check.
            if (base.IsScriptPart(A_0))
            {
                return true;
            }
            // Only OfficeMath objects carry a math object to inspect, so all others fail here.
            if (A_0.DocumentObjectType != WelriTec.Documents.DocumentObjectType.OfficeMath)
            {
                return false;
            }
            MathObjectType A_1 = ((MathObject)(object)A_0).GetMathObject().GetObjectType();
            // Subscript and superscript parts both count as script parts.
            if (A_1 == MathObjectType.SubscriptPart)
            {
                return true;
            }
            return A_1 == MathObjectType.SuperscriptPart;
        }

        internal override MathObjectType ScriptType
        {
            get
            {
                return MathObjectType.PreSubSuperscript;
            }
        }
    }
}
