// Written from its callers (PropertyHolder.GetCompareType, SprmCollection2.Compare, PropertySet2): how two sprm operands are compared.
namespace WelriTec.Core
{
	internal enum SprmCompareType
	{
		Boolean,
		ByteArray,
		ByteValue,
		IntValue,
		ShortValue,
		UIntValue,
		UShortValue
	}
}
