/*
 * Math object that reports itself as Radical; its ᜀ(obj) check also accepts OfficeMath objects
 * whose ᜄ().ᜀ() is Degree, and NullDegree keeps a flag under attribute 15540.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Caculation;
using WelriTec.Fields;

internal class RadicalMathObject : sprᜰ
{
	override internal bool ᜀ(DocumentObject obj)
	{
		return base.ᜀ(obj) || (obj.DocumentObjectType == DocumentObjectType.OfficeMath &&
			((sprᰁ)obj).ᜄ().ᜀ() == MathObjectType.Degree);
	}

	override internal MathObjectType ᜀ()
	{
		return MathObjectType.Radical;
	}

    internal bool NullDegree
	{
		get{return (bool)GetAttribute(15540);}
		set{SetAttr(15540, value, value );}
	}

}
