/*
 * Matcher for the PreSubSuperscript math type that accepts whatever its base check accepts, plus
 * OfficeMath objects whose math type is SubscriptPart or SuperscriptPart.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class PreSubSuperscriptPartMatcher : am
{
    public PreSubSuperscriptPartMatcher()
    {
    }

    internal override bool ᜀ(DocumentObject obj)
    {
        if (base.ᜀ(obj))
        {
            return true;
        }
        // Objects that are not OfficeMath are rejected before the cast below.
        if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
        {
            return false;
        }
        MathObjectType type = ((hi)(object)obj).ᜄ().ᜀ();
        if (type == MathObjectType.SubscriptPart)
        {
            return true;
        }
        return type == MathObjectType.SuperscriptPart;
    }

    internal override MathObjectType ᜀ()
    {
        return MathObjectType.PreSubSuperscript;
    }
}
