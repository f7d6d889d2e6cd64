/*
 * Matches the LowerLimit math object type, and beyond what the base matcher accepts it also takes
 * OfficeMath objects whose ᜄ().ᜀ() reports MathObjectType.Limit.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class LowerLimitMatcher : al
{
	internal override bool ᜀ(DocumentObject documentObject)
	{
		if (base.ᜀ(documentObject))
		{
			return true;
		}
		if (documentObject.DocumentObjectType != DocumentObjectType.OfficeMath)
		{
			return false;
		}
		return ((hb)documentObject).ᜄ().ᜀ() == MathObjectType.Limit;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal override MathObjectType ᜀ()
	{
		return MathObjectType.LowerLimit;
	}
}
