/*
 * Exposes the paged-text metadata schema, named by the xmpTPg prefix and the paged-text alias, as
 * typed properties over the base schema's property store. Scalar values are read and written as
 * text. Structures and arrays come from the base class's create helpers.
 */
using System;
using LanvoDex.Xmp;

/// <summary>
/// Translates the metadata object model of the paged-text schema into its properties.
/// </summary>
internal class XmpPagedTextSchema : XmpSchema
{
	#region Properties

	public override XmpSchemaType SchemaType
	{
		get
		{
			return XmpSchemaType.PagedTextSchema;
		}
	}

	protected override String MajorPropertyName
	{
		get { return "xmpTPg"; }
	}

	protected override String MajorPropertyAlias
	{
		get { return "paged-text"; }
	}

	public XmpDimensions MaxPageSize
	{
		get
		{
			// The `as` cast yields null instead of throwing if the created property is not an
			// XmpDimensions.
			var structure = CreateStructureProperty("MaxPageSize", XmpStructureType.Dimensions);
			return structure as XmpDimensions;
		}
	}

	public int NPages
	{
		get { return GetProperty("NPages").TextValue.ToInt32(0); }
		// The count is stored as its decimal text, so 12 becomes "12".
		set { GetProperty("NPages").TextValue = value.ToString(); }
	}

	public XmpArray Fonts
	{
		// Fonts use a Bag, an unordered XMP array, while Colorants and PlateNames use an ordered
		// Seq.
		get { return CreateArrayProperty("Fonts", XmpArrayType.Bag); }
	}

	public XmpArray Colorants
	{
		get { return CreateArrayProperty("Colorants", XmpArrayType.Seq); }
	}

	public XmpArray PlateNames
	{
		get { return CreateArrayProperty("PlateNames", XmpArrayType.Seq); }
	}

	#endregion

	#region Constructor(s)

	protected internal XmpPagedTextSchema(XmpMetadata metadata)
		: base(metadata)
	{
	}

	#endregion
}
