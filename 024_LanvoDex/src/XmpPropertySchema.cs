/*
 * Exposes one XMP structure node as a typed schema: each accessor fetches a single named simple
 * property through the base class's GetSimpleProperty and reads or writes it as text or a Boolean,
 * while GetSequence fetches a named array property. The base class obtains the namespace prefix
 * and URI through the two overrides. Every string setter rejects null before writing, so these
 * setters never store a null value.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

/// <summary>
/// Declares no fields of its own; every value is read and written through property objects supplied
/// by the base structure.
/// </summary>
internal class XmpPropertySchema : XmpStructure
{
	protected override String GetNamespacePrefix()
	{
		return LanvoDex.Actions.PdfResetAction.b("", 8);
	}

	protected override String GetNamespaceUri()
	{
		return LanvoDex.Actions.PdfResetAction.b("", 9);
	}

	public String ReadChildText()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 15))).GetValue();
	}

	public void SetChildValue(String A_0)
	{
		// The exception's parameter name uses the same index as the property key, so the error
		// names the property being set.
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 11));
		}
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 11))).SetValue(A_0);
	}

	public String ReadValue()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 1))).GetValue();
	}

	public void WriteValue(String A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 6));
		}
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 6))).SetValue(A_0);
	}

	public String ReadName()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 19))).GetValue();
	}

	public void SetName(String A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 18));
		}
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 18))).SetValue(A_0);
	}

	public String ReadLanguage()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 16))).GetValue();
	}

	public void SetPath(String A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 8));
		}
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 8))).SetValue(A_0);
	}

	public String ReadAuthor()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 13))).GetValue();
	}

	public void SetTitle(String A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 7));
		}
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 7))).SetValue(A_0);
	}

	public Boolean IsEnabled()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 3))).GetBoolean();
	}

	/// <summary>
	/// No null check is needed here because a Boolean argument cannot be null.
	/// </summary>
	public void SetEnabled(Boolean A_0)
	{
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 6))).SetBoolean(A_0);
	}

	public String ReadOwner()
	{
		return (GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 2))).GetValue();
	}

	public void SetLabel(String A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfResetAction.b("", 18));
		}
		(GetSimpleProperty(LanvoDex.Actions.PdfResetAction.b("", 18))).SetValue(A_0);
	}

	/// <summary>
	/// The array kind is fixed to Seq, which XMP defines as an ordered list rather than an
	/// unordered Bag or an Alt set of alternatives.
	/// </summary>
	public XmpArrayProperty GetSequence()
	{
		return GetArrayProperty(LanvoDex.Actions.PdfResetAction.b("", 15), XmpArrayType.Seq);
	}

	/// <summary>
	/// All six arguments pass unchanged to the base constructor.
	/// </summary>
	internal XmpPropertySchema(XmpMetadata A_0, XmlNode A_1, String A_2, String A_3, String A_4, bool A_5)
		: base(A_0, A_1, A_2, A_3, A_4, A_5)
	{
	}

	/// <summary>
	/// Left empty, so this schema sets up no entities here; its properties are reached only through
	/// the accessors above.
	/// </summary>
	protected override void InitializeEntities()
	{
	}
}
