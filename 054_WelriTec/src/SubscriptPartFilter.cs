/*
 * Extends the base filter's acceptance to OfficeMath objects whose math object is a subscript
 * part, and reports Subscript as the math type it filters for.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;

internal class SubscriptPartFilter : DocumentObjectFilter
{
	internal override bool Accepts(DocumentObject documentObject)
	{
		if (base.Accepts(documentObject))
		{
			return true;
		}
		if (documentObject.DocumentObjectType != DocumentObjectType.OfficeMath)
		{
			return false;
		}
		return ((OfficeMathObject)documentObject).MathObject.MathType == MathObjectType.SubscriptPart;
	}

	internal override MathObjectType MathType
	{
		get { return MathObjectType.Subscript; }
	}
}
