/// <summary>
/// Holds twenty static one-byte arrays, each containing the value that ends its field name (3
/// through 22), so callers can pass a single tag byte wherever a byte array is expected. The fields
/// are neither readonly nor copied on read, so a write to any element is seen by every later user.
/// </summary>
internal class ConstantTags
{
	/// <summary>
	/// Declared as the first field, but its value is 18; the tags do not run in file order.
	/// </summary>
	internal static byte[] ConstantTag18 = new byte[]
	{
		18
	};

	internal static byte[] ConstantTag19 = new byte[]
	{
		19
	};

	internal static byte[] ConstantTag20 = new byte[]
	{
		20
	};

	internal static byte[] ConstantTag21 = new byte[]
	{
		21
	};

	internal static byte[] ConstantTag22 = new byte[]
	{
		22
	};

	internal static byte[] ConstantTag3 = new byte[]
	{
		3
	};

	internal static byte[] ConstantTag4 = new byte[]
	{
		4
	};

	internal static byte[] ConstantTag5 = new byte[]
	{
		5
	};

	internal static byte[] ConstantTag6 = new byte[]
	{
		6
	};

	internal static byte[] ConstantTag7 = new byte[]
	{
		7
	};

	internal static byte[] ConstantTag8 = new byte[]
	{
		8
	};

	internal static byte[] ConstantTag9 = new byte[]
	{
		9
	};

	internal static byte[] ConstantTag10 = new byte[]
	{
		10
	};

	internal static byte[] ConstantTag11 = new byte[]
	{
		11
	};

	internal static byte[] ConstantTag12 = new byte[]
	{
		12
	};

	internal static byte[] ConstantTag13 = new byte[]
	{
		13
	};

	internal static byte[] ConstantTag14 = new byte[]
	{
		14
	};

	internal static byte[] ConstantTag15 = new byte[]
	{
		15
	};

	internal static byte[] ConstantTag16 = new byte[]
	{
		16
	};

	internal static byte[] ConstantTag17 = new byte[]
	{
		17
	};
}
