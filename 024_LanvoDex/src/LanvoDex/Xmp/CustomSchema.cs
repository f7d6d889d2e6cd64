using System;
using System.Xml;

namespace LanvoDex.Xmp
{
	/// <summary>
	/// The CustomSchema class represents custom user defined metatdata.
	/// </summary>
	internal class CustomSchema : XmpSchema
    {
		private string _customNamespace;
		private string _customNamespaceUri;


		#region Accessors/Mutators

		/// <summary>
		/// Returns a user defined metadata item.
		/// </summary>
        public string this[string name]
		{
			get { return GetSimpleProperty(name).Value; }
			set { GetSimpleProperty(name).Value = value; }
		}


		/// <summary>
		/// Overrides XmpSchema.
		/// </summary>
		public override XmpSchemaType SchemaType
		{
			get { return XmpSchemaType.Custom; }
		}


		/// <summary>
		/// Overrides XmpSchema.
		/// </summary>
		protected override string Prefix
		{
			get { return _customNamespace; }
		}


		/// <summary>
		/// Overrides XmpSchema.
		/// </summary>
		protected override string Name
		{
			get { return _customNamespaceUri; }
		}


		#endregion

		
		#region Construction

		/// <summary>
		/// Constructs a CustomSchema instance for handling user defined
		/// custom metadata.  If the "xmp" parameter is null, then this
		/// CustomSchema instance will operate independent of an XmpMetadata
		/// instance.
		/// </summary>
		/// <param name="xmp">The XmpMetadata instance on which core xmp
		/// handling operations are delegated.</param>
		/// <param name="xmlNamespace">XML namespace for custom metadata.
		/// For example: xmlns:myNamespace="http://www.mycompany.example/schema"
		/// where "myNamespace" is the namespace prefix.</param>
		/// <param name="namespaceUri">XML namespace URI for custom metadata.</param>
		public CustomSchema(XmpMetadata xmp, string xmlNamespace, string namespaceUri)
			: base(xmp)
		{
			if (xmlNamespace == null) throw new ArgumentNullException("customNamespace");
			if (namespaceUri == null) throw new ArgumentNullException("customNamespaceUri");
            _customNamespace = xmlNamespace;
            _customNamespaceUri = namespaceUri;
			Initialize();
		}


		#endregion


		#region XmpSchema Overrides

		/// <summary>
		/// Overrides XmpSchema.  Gets the XmlElement representation of
		/// a RDF entity within an Xmp packet representing this schema.
		/// </summary>
		/// <returns>An XmlElement representing the schema's RDF entity or
		/// null if no RDF entity exists for this schema in the Xmp packet.</returns>
		protected override XmlElement GetEntityXml()
		{
			XmlElement element = null;

			if (_customNamespace != null)
				element = base.GetEntityXml();

			return element;
		}


		#endregion
	}
}
