/// <summary>
/// Supplies fixed and formatted storage stream names, with tags and indexes written as eight
/// uppercase hex digits, so FormatPropertyStreamName(0x3701000D) gives "__substg1.0_3701000D" and
/// FormatRecipientStreamName(2) gives "__recip_version1.0_#00000002".
/// </summary>
internal static class MapiStreamNames
{
	public static string BinaryStreamName0003
	{
		get { return "__substg1.0_00030102"; }
	}

	public static string BinaryStreamName0004
	{
		get { return "__substg1.0_00040102"; }
	}

	public static string BinaryStreamName0002
	{
		get { return "__substg1.0_00020102"; }
	}

	public static string ObjectStreamName3701
	{
		get { return "__substg1.0_3701000D"; }
	}

	public static string FormatPropertyStreamName(long tag)
	{
		return string.Format("__substg1.0_{0:X8}", tag);
	}

	/// <summary>
	/// Appends the index after a hyphen, so tag 0x10 with index 1 gives
	/// "__substg1.0_00000010-00000001".
	/// </summary>
	public static string FormatPropertyStreamNameWithIndex(long tag, int index)
	{
		return string.Format("__substg1.0_{0:X8}-{1:X8}", tag, index);
	}

	public static string FormatRecipientStreamName(int index)
	{
		return string.Format("__recip_version1.0_#{0:X8}", index);
	}

	public static string FormatAttachmentStreamName(int index)
	{
		return string.Format("__attach_version1.0_#{0:X8}", index);
	}

	public static string NameIdStreamName
	{
		get { return "__nameid_version1.0"; }
	}

	public static string PropertiesStreamName
	{
		get { return "__properties_version1.0"; }
	}
}
