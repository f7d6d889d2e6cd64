/*
 * Decides which items may sit inside a pre-sub-superscript math object: anything the base rule
 * allows, plus office-math elements whose math object is a subscript or a superscript part.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class PreSubSuperscriptRule : MathObjectRule
{
    internal override bool IsAllowed(DocumentObject item)
    {
        if (base.IsAllowed(item))
        {
            return true;
        }
        // Only OfficeMath items can be cast to MathObjectElement below, so every other type is
        // rejected first.
        if (item.DocumentObjectType != DocumentObjectType.OfficeMath)
        {
            return false;
        }
        MathObjectType type = ((MathObjectElement) item).GetMathObject().GetObjectType();
        if (type == MathObjectType.SubscriptPart)
        {
            return true;
        }
        return type == MathObjectType.SuperscriptPart;
    }

    internal override MathObjectType GetObjectType()
    {
        return MathObjectType.PreSubSuperscript;
    }
}
