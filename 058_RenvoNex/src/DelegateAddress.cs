// Written from its callers (NetSpell.cs DelegatedFromProperty, MemberProperty; the Essentials.cs rendering names it
// MailAddress2 for DelegatedFromParameter/MemberProperty): the value of the DELEGATED-FROM / MEMBER parameters (RFC 5545
// 3.2.4, 3.2.11), a comma-separated list of calendar addresses such as "mailto:a@x","mailto:b@x". The callers pass the text
// with its outer quotes removed; ToString gives the list back, each address quoted, as a parameter value is written.
using System;
using System.Collections.Generic;
using System.Text;

internal class DelegateAddress
{
	private readonly List<string> addresses = new List<string>();

	public DelegateAddress(string value)
	{
		if (value == null)
			throw new ArgumentNullException("value");
		foreach (string part in value.Split(','))
		{
			string address = part.Trim().Trim('"');
			if (address.Length > 0)
				addresses.Add(address);
		}
	}

	public override string ToString()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < addresses.Count; i++)
		{
			if (i > 0)
				builder.Append(',');
			builder.Append('"').Append(addresses[i]).Append('"');
		}
		return builder.ToString();
	}
}
