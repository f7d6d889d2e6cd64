/*
 * Treats an object as a subscript part when the base filter does, or when it is an OfficeMath
 * object whose own filter reports SubscriptPart; this filter itself reports Subscript.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class SubscriptObjectFilter : DocumentFilter
{
	internal override bool IsSubscriptPart(DocumentObject obj)
	{
		if (base.IsSubscriptPart(obj))
		{
			return true;
		}
		if (obj.DocumentObjectType != DocumentObjectType.OfficeMath)
		{
			return false;
		}
		return ((OfficeMathObject)obj).GetFilter().ObjectType() == MathObjectType.SubscriptPart;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal override MathObjectType ObjectType()
	{
		return MathObjectType.Subscript;
	}
}
