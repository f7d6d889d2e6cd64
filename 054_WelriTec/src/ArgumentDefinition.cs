/*
 * Holds a definition identified by a code, plus a field kind, an argument list and a parse mode
 * that callers set after construction. The kind is set either by Initialize, which accepts only
 * the two list kinds and also stores the arguments, or by ResolveKind, which maps a name to an
 * option; whichever of the two runs last decides Kind. TryResolveMode sets the mode and reports
 * through its result whether it chose the standard one.
 */
using System;
using System.Globalization;

internal class ArgumentDefinition
{
	public ArgumentDefinition(string code)
	{
		this.code = code;
	}

	public string Code
	{
		get
		{
			return this.code;
		}
	}

	public string Text { get; set; }

	public ParseMode Mode
	{
		get
		{
			return this.mode;
		}
	}

	public string[] Arguments
	{
		get
		{
			return this.arguments;
		}
	}

	/// <summary>
	/// Any kind other than ValueList or ArgumentList is rejected with ArgumentException before any
	/// field is touched, so a failed call leaves arguments and kind unchanged.
	/// </summary>
	public void Initialize(string[] arguments, FieldKind3 kind)
	{
		if (kind != FieldKind3.ValueList && kind != FieldKind3.ArgumentList)
		{
			throw new ArgumentException(string.Format(CultureInfo.CurrentUICulture, "", new object[]
			{
				kind
			}));
		}
		// The caller's array is stored as is, so later changes to its elements show through
		// Arguments.
		this.arguments = arguments;
		this.kind = kind;
	}

	public FieldKind3 Kind
	{
		get
		{
			return this.kind;
		}
	}

	/// <summary>
	/// Matching is exact and case-sensitive; any unlisted name, including null, falls through to
	/// FieldCodeException and leaves kind unchanged.
	/// </summary>
	public void ResolveKind(string name)
	{
		switch (name)
		{
		case "http://www.w3.org/2005/8/ws/01/subscriptions/wsa:FilterNotSupported":
			this.kind = FieldKind3.Option1;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/fault":
			this.kind = FieldKind3.Option2;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/soap/fault":
			this.kind = FieldKind3.Option3;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/soap/reply":
			this.kind = FieldKind3.Option4;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/soap/request":
			this.kind = FieldKind3.Option5;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/AddressingHeaders":
			this.kind = FieldKind3.Option6;
			return;
		case "http://docs.oasis-open.org/ws-rx/wsrmp/200702/RMAssertion":
			this.kind = FieldKind3.Option7;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/anonymous":
			this.kind = FieldKind3.Option8;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/none":
			this.kind = FieldKind3.Option9;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/identity/impliedid":
			this.kind = FieldKind3.Option10;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/identity":
			this.kind = FieldKind3.Option11;
			return;
		case "http://www.w3.org/2005/8/ws/addressing/assertion":
			this.kind = FieldKind3.Option12;
			return;
		case "DuplicateMessageId":
			this.kind = FieldKind3.Option13;
			return;
		case "ActionMismatch":
			this.kind = FieldKind3.Option14;
			return;
		}
		throw new FieldCodeException(string.Format(CultureInfo.CurrentUICulture, "", new object[]
		{
			name
		}));
	}

	/// <summary>
	/// Comparisons ignore case. The method returns true only when the mode becomes Standard and
	/// false for Relaxed or Strict. When nothing matches, it throws FieldCodeException without
	/// changing the mode.
	/// </summary>
	public bool TryResolveMode(string value)
	{
		bool result = true;
		if (string.Equals(value, "", StringComparison.OrdinalIgnoreCase))
		{
			this.mode = ParseMode.Standard;
			return result;
		}
		if (string.Equals(value, "", StringComparison.OrdinalIgnoreCase))
		{
			this.mode = ParseMode.Relaxed;
			result = false;
			return result;
		}
		if (string.Equals(value, "", StringComparison.OrdinalIgnoreCase))
		{
			this.mode = ParseMode.Strict;
			result = false;
			return result;
		}
		throw new FieldCodeException(string.Format(CultureInfo.CurrentUICulture, "", new object[]
		{
			value
		}));
	}

	private string code;

	private FieldKind3 kind;

	private string[] arguments;

	private ParseMode mode;
}
