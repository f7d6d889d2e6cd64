using System.Globalization;

/// <summary>
/// Names of the streams and storages inside a message storage.
/// </summary>
internal static class StreamNames
{
	public static string BinaryStreamName
	{
		get
		{
			return "__substg1.0_00030102";
		}
	}

	public static string UnicodeStreamName
	{
		get
		{
			return "__substg1.0_00040102";
		}
	}

	public static string StringStreamName
	{
		get
		{
			return "__substg1.0_00020102";
		}
	}

	/// <summary>
	/// Stream holding attachment data
	/// </summary>
	public static string AttachDataStreamName
	{
		get
		{
			return "__substg1.0_3701000D";
		}
	}

	/// <summary>
	/// Stream of a property, named by its tag in hexadecimal.
	/// </summary>
	/// <param name="id">Property tag</param>
	public static string PropertyStreamName(long id)
	{
		// The tag is written as eight uppercase hex digits, zero padded; e.g. 0x3701000D gives
		// "__substg1.0_3701000D".
		return string.Format(CultureInfo.CurrentCulture, "__substg1.0_{0:X8}", id);
	}

	/// <summary>
	/// Stream of a property with an additional index, both in hexadecimal.
	/// </summary>
	/// <param name="id">Property tag</param>
	/// <param name="index">Index of the value</param>
	public static string NamedPropertyStreamName(long id, int index)
	{
		// Both parts are eight hex digits joined by a dash; an index of 1 becomes "00000001".
		return string.Format(CultureInfo.CurrentCulture, "__substg1.0_{0:X8}-{1:X8}", id, index);
	}

	/// <summary>
	/// Storage of a recipient.
	/// </summary>
	public static string RecipientVersionName(int id)
	{
		// The id is printed as eight hex digits, so recipient 10 is named
		// "__recip_version1.0_#0000000A".
		return string.Format(CultureInfo.CurrentCulture, "__recip_version1.0_#{0:X8}", id);
	}

	/// <summary>
	/// Storage of an attachment.
	/// </summary>
	public static string AttachmentVersionName(int id)
	{
		// Uses the same eight-digit hex numbering as recipients; attachment 0 is
		// "__attach_version1.0_#00000000".
		return string.Format(CultureInfo.CurrentCulture, "__attach_version1.0_#{0:X8}", id);
	}

	/// <summary>
	/// Named property directory
	/// </summary>
	public static string NameIdStreamName
	{
		get
		{
			return "__nameid_version1.0";
		}
	}

	/// <summary>
	/// Message properties
	/// </summary>
	public static string PropertiesStreamName
	{
		get
		{
			return "__properties_version1.0";
		}
	}
}
