/*
 * Holds the version, encoding and standalone values of an XML declaration node. The null checks
 * turn a missing encoding or standalone value into an empty string. SetStandalone also throws for
 * any standalone value that is not empty and does not match the text it compares against.
 */
using System;

internal class XmlDeclaration2 : Node3
{
	internal string encoding;

	internal string standalone;

	internal string version;

	/// <summary>
	/// Takes its arguments in the order version, encoding, standalone, but assigns them in a
	/// different order.
	/// </summary>
	protected internal XmlDeclaration2(string A_0, string A_1, string A_2, Document2 A_3)
		: base(A_3)
	{
		SetEncoding(A_1);
		SetStandalone(A_2);
		SetVersion(A_0);
	}

	public string GetEncoding()
	{
		return encoding;
	}

	public void SetEncoding(string A_0)
	{
		encoding = ((A_0 != null) ? A_0 : string.Empty);
	}

	public override Node3 CloneNode(bool A_0)
	{
		// The deep flag is ignored; the copy is made through the owning document's factory from
		// the three stored strings.
		return jmy().__nb1556dea32e9d0cdbfed038f(GetVersion(), GetEncoding(), GetStandalone());
	}

	public override string GetName()
	{
		return GetDefaultName();
	}

	public override string GetDefaultName()
	{
		return LanvoDex.Actions.PdfNamedAction.b("", 15);
	}

	public override LanvoDex.General.Paper.Dom.NodeType GetNodeType()
	{
		return LanvoDex.General.Paper.Dom.NodeType.Declaration;
	}

	public string GetStandalone()
	{
		return standalone;
	}

	public void SetStandalone(string A_0)
	{
		int num = 5;
		// A null standalone value is stored as empty and skips the check.
		if (A_0 == null)
		{
			standalone = string.Empty;
			return;
		}
		if (A_0.Length != 0 && A_0 != LanvoDex.Actions.PdfNamedAction.b("", num) && A_0 != LanvoDex.Actions.PdfNamedAction.b("", num))
		{
			throw new ArgumentException();
		}
		standalone = A_0;
	}

	public string GetVersion()
	{
		return version;
	}

	internal void SetVersion(string A_0)
	{
		// The version is stored as given, without a null check.
		version = A_0;
	}
}
