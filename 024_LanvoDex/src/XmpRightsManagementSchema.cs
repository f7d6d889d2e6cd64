using System;
using LanvoDex.Xmp;

/// <summary>Provides accessors for XMP properties that are part of the RightsManagement schema.</summary>
internal class XmpRightsManagementSchema : XmpSchema
{
	/// <summary>Gets the <see cref="T:LanvoDex.Xmp.XmpSchemaType" /> associated with the current instance of the <see cref="T:LanvoDex.Xmp.XmpSchema" /> class.</summary>
	/// <returns>Returns <see cref="T:LanvoDex.Xmp.XmpSchemaType" />.<see cref="F:LanvoDex.Xmp.XmpSchemaType.RightsManagementSchema" />.</returns>
	public override XmpSchemaType SchemaType {
		get {
			return XmpSchemaType.RightsManagementSchema;
		}
	}

	/// <summary>Gets a string value that represents the preferred namespace prefix for the current instance of the <see cref="T:LanvoDex.Xmp.XmpSchema" /> class.</summary>
	protected override string NamespacePrefix {
		get {
			return "xmpRights";
		}
	}

	/// <summary>Gets a string value that represents the namespace URI for the current instance of the <see cref="T:LanvoDex.Xmp.XmpSchema" /> class.</summary>
	protected override string NamespaceUri {
		get {
			return "http://ns.adobe.com/xap/1.0/rights/";
		}
	}

	public Uri PrimaryUri {
		get {
			XmpTextProperty property;
			property = this.GetTextProperty ("Certificate");
			return property.GetUri ();
		}
		set {
			XmpTextProperty property;
			if (value == null) {
				throw new ArgumentNullException ("value");
			}
			property = this.GetTextProperty ("Certificate");
			property.SetUri (value);
		}
	}

	public bool IsEnabled {
		get {
			XmpTextProperty property;
			property = this.GetTextProperty ("Marked");
			return property.GetBoolean ();
		}
		set {
			XmpTextProperty property;
			property = base.GetTextProperty ("Marked");
			property.SetBoolean (value);
		}
	}

	public XmpArray BagArray {
		get {
			XmpArray result;
			result = this.GetArrayProperty ("Owner", XmpArrayType.Bag);
			return result;
		}
	}

	public XmpStructureNode StructureNode {
		get {
			XmpStructureNode result;
			result = this.GetTextArrayProperty ("UsageTerms");
			return result;
		}
	}

	public Uri SecondaryUri {
		get {
			XmpTextProperty property;
			property = this.GetTextProperty ("WebStatement");
			return property.GetUri ();
		}
		set {
			XmpTextProperty property;
			if (value == null) {
				throw new ArgumentNullException ("value");
			}
			property = this.GetTextProperty ("WebStatement");
			property.SetUri (value);
		}
	}

	protected internal XmpRightsManagementSchema (XmpMetadata metadata) : base (metadata)
	{
	}
}
