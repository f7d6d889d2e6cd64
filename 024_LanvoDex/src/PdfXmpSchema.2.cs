/*
 * Defines the PDF schema for XMP metadata: it reports XmpSchemaType.PDFSchema, supplies its prefix
 * and namespace as decoded strings, and reads and writes three text properties. Each property
 * access looks up a node with GetPropertiesByDDefinitionName using a decoded key, then calls
 * GetString or SetValue on that node.
 */
using System;

internal class PdfXmpSchema : LanvoDex.Xmp.XmpSchema
{
	#region Properties
	public override LanvoDex.Xmp.XmpSchemaType SchemaType()
	{
		return LanvoDex.Xmp.XmpSchemaType.PDFSchema;
	}
	#endregion

	#region Entities
	/// <summary>
	/// The prefix and namespace are decoded on every call rather than stored in fields.
	/// </summary>
	protected override string SchemaPrefix()
	{
		int num = 19;
		return LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
	}

	protected override string SchemaNamespace()
	{
		int num = 2;
		return LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
	}
	#endregion

	#region Properties
	public string Title()
	{
		int num = 16;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetString();
	}

	public void Title(string A_0)
	{
		int num = 11;
		// A null value throws ArgumentNullException before any node is looked up. The same decoded
		// string serves as the exception's parameter name and as the property key.
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		}
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public string Subject()
	{
		int num = 18;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetString();
	}

	public void Subject(string A_0)
	{
		int num = 12;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		}
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}

	public string Keywords()
	{
		int num = 7;
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		return propertiesByDDefinitionName.GetString();
	}

	public void Keywords(string A_0)
	{
		int num = 7;
		if (A_0 == null)
		{
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		}
		XmpPropertyNode propertiesByDDefinitionName = base.GetPropertiesByDDefinitionName(LanvoDex.Actions.PdfNamedAction.DecodeString("", num));
		propertiesByDDefinitionName.SetValue(A_0);
	}
	#endregion

	#region .ctor
	/// <summary>
	/// Passes the owning metadata straight to XmpSchema. Because the constructor is protected
	/// internal, only this assembly and derived types can create an instance.
	/// </summary>
	protected internal PdfXmpSchema(LanvoDex.Xmp.XmpMetadata A_0)
		: base(A_0)
	{

	}
	#endregion
}
