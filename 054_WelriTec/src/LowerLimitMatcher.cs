using WelriTec.Fields.Caculation;
using WelriTec;
using WelriTec.Documents;

internal class LowerLimitMatcher : al
{
    /// <summary>
    /// Determines whether the object matches, either through the base check or as a limit math object.
    /// </summary>
    internal override bool ᜀ(WelriTec.DocumentObject documentObject)
    {
        // Besides the base check, an OfficeMath object whose math object is of type Limit also
        // matches.
        return base.ᜀ(documentObject)
                    || (documentObject.DocumentObjectType == WelriTec.Documents.DocumentObjectType.OfficeMath && ((hg)documentObject).ᜄ().ᜀ() == WelriTec.Fields.Caculation.MathObjectType.Limit);
    }

    /// <summary>
    /// Gets the math object type.
    /// </summary>
    internal override WelriTec.Fields.Caculation.MathObjectType ᜀ()
    {
        return WelriTec.Fields.Caculation.MathObjectType.LowerLimit;
    }
}
