/*
 * Narrows DocumentFilter to subscript content. An object passes if the base filter accepts it, or
 * if it is an OfficeMath object whose ᜄ().ᜀ() is MathObjectType.SubscriptPart. ᜀ reports
 * MathObjectType.Subscript.
 */
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class SubscriptFilter : DocumentFilter
{
    internal override bool Accepts(DocumentObject documentObject)
    {
        if (base.Accepts(documentObject))
            return true;
        if (documentObject.DocumentObjectType != DocumentObjectType.OfficeMath)
            return false;
        // Assumes every OfficeMath object is a MathProperties; otherwise the cast throws
        // InvalidCastException.
        return ((MathProperties) (object) documentObject).ᜄ().ᜀ() == MathObjectType.SubscriptPart;
    }

    [SpecialName]
    internal override MathObjectType ᜀ()
    {
        return MathObjectType.Subscript;
    }
}
