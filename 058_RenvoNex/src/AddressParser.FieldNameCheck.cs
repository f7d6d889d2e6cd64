// Written from its caller (OutlookHeaderCollection.Add, before the value check and the name's case
// is normalised): a header field name is printable US-ASCII without ':' (RFC 5322 field-name).
using System;

internal static partial class AddressParser
{
	internal static void ValidateHeaderName(string name)
	{
		for (int i = 0; i < name.Length; i++)
		{
			if (name[i] < 33 || name[i] > 126 || name[i] == ':')
				throw new FormatException("Invalid character in header name.");
		}
	}
}
