/*
 * Accepts an item when the base rule does, or when it is an OfficeMath object whose math type is a
 * subscript or superscript part, and reports PreSubSuperscript as its own type.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class PreSubSuperscriptRule : al
{
    internal override bool ᜀ(DocumentObject item)
    {
        if (base.ᜀ(item))
        {
            return true;
        }

        if (item.DocumentObjectType != DocumentObjectType.OfficeMath)
        {
            return false;
        }

        MathObjectType type = ((gv)(object)item).ᜄ().ᜀ();
        if (type == MathObjectType.SubscriptPart)
        {
            return true;
        }

        return (type == MathObjectType.SuperscriptPart);
    }

    internal override MathObjectType ᜀ()
    {
        return MathObjectType.PreSubSuperscript;
    }
}
