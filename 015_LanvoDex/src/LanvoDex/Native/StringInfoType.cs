/*
 * Character type information classes held as uint values 1, 2 and 4.
 */
namespace LanvoDex.Native
{
	internal enum StringInfoType : uint
	{
		CT_TYPE1 = 1u,
		CT_TYPE2,
		CT_TYPE3 = 4u
	}
}
