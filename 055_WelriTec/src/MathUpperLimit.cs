/*
 * Marks an upper-limit math element and narrows the base limit-operator test to office-math
 * objects whose inner element is a limit.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Caculation;

internal class MathUpperLimit : MathElement
{
	internal override MathObjectType MathObjectKind
	{
		get
		{
			return MathObjectType.UpperLimit;
		}
	}

	internal override bool IsLimitOperator(DocumentObject A_0)
	{
		if (!base.IsLimitOperator(A_0))
		{
			return false;
		}
		if (A_0.DocumentObjectType != DocumentObjectType.OfficeMath)
		{
			return false;
		}
		// An OfficeMath-typed object must also be a MathFractionHost here, or this cast throws.
		return ((MathFractionHost)A_0).ᜄ().MathObjectKind == MathObjectType.Limit;
	}
}
