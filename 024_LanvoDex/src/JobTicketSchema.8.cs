using LanvoDex.Xmp;

internal class JobTicketSchema : XmpSchema 
{
	#region Properties

	/// <summary>
	/// XMP schema type.
	/// </summary>
	public override XmpSchemaType SchemaType 
	{
		get
		{
			return XmpSchemaType.BasicJobTicketSchema;
		}
	}

	/// <summary>
	/// Schema name.
	/// </summary>
	protected override string SchemaNamespace
	{
		get
		{
			return "http://ns.adobe.com/xap/1.0/bj/";
		}
	}	

	/// <summary>
	/// Schema prefix.
	/// </summary>
	protected override string SchemaPrefix
	{
		get
		{
			return "xmpBJ";
		}
	}
	#endregion

	#region Methods

	/// <summary>
	/// Constructs new instance of <see cref="JobTicketSchema"/> class.
	/// </summary>
	/// <param name="containingMetadata">Parent metadata.</param>
	protected internal JobTicketSchema(XmpMetadata containingMetadata) 
		: base(containingMetadata)
	{			
	}

	#endregion

	#region XMP Fields

	/// <summary>
	/// Job entries.
	/// </summary>
	/// <remarks>Schema type: bag JobRef.</remarks>
	public XmpBagValue Entries 
	{
		get
		{
			return this.CreateValueContainer<XmpBagValue>("JobRef", XmpArrayType.Bag);
		}
	}
	#endregion
}
