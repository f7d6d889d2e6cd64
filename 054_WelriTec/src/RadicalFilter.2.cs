/// <summary>
/// Reports its math kind as Radical. An object counts as a degree object when the base filter
/// accepts it, or when it is an OfficeMath object whose math kind is Degree. The flag accessors
/// read and write attribute 15540 as a bool.
/// </summary>
internal class RadicalFilter : DocumentObjectFilter {
	internal override bool IsDegreeObject(WelriTec.DocumentObject obj)
	{
		if (base.IsDegreeObject(obj))
		{
			return true;
		}
		if (obj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.OfficeMath)
		{
			return false;
		}
		return ((OfficeMathObject)obj).GetMathObject().MathKind() == WelriTec.Fields.Caculation.MathObjectType.Degree;
	}

	internal override WelriTec.Fields.Caculation.MathObjectType MathKind()
	{
		return WelriTec.Fields.Caculation.MathObjectType.Radical;
	}

	internal bool ReadFlag()
	{
		return (bool)GetAttr(15540);
	}

	internal void WriteFlag(bool value)
	{
		SetAttr(15540, value, value);
	}
}
