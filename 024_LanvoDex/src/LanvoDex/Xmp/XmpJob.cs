using System;
using System.Xml;
using LanvoDex.Actions;

namespace LanvoDex.Xmp
{
	/// <summary>
	/// Job structure of the metadata.
	/// Note: For internal use.
	/// </summary>
	internal class XmpJob : XmpStructure
	{
		#region Properties

		public string Name
		{
			get
			{
				XmpSimpleValue property = this.GetSimpleProperty(PdfNamedAction.b("", 7));
				return property.GetStringValue();
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 14));
				}
				XmpSimpleValue property = this.GetSimpleProperty(PdfNamedAction.b("", 14));
				property.SetStringValue(value);
			}
		}
		public string Id
		{
			get
			{
				XmpSimpleValue property = this.GetSimpleProperty(PdfNamedAction.b("", 3));
				return property.GetStringValue();
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 2));
				}
				XmpSimpleValue property = this.GetSimpleProperty(PdfNamedAction.b("", 2));
				property.SetStringValue(value);
			}
		}
		public Uri Url
		{
			get
			{
				XmpSimpleValue property = this.GetSimpleProperty(PdfNamedAction.b("", 5));
				return property.GetUriValue();
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException(PdfNamedAction.b("", 8));
				}
				XmpSimpleValue property = this.GetSimpleProperty(PdfNamedAction.b("", 8));
				property.SetUriValue(value);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		protected override string StructureNamespaceUri
		{
			get
			{
				return PdfNamedAction.b("", 6);
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected override string StructurePrefix
		{
			get
			{
				return PdfNamedAction.b("", 18);
			}
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="XmpJob"/> class.
		/// </summary>
		/// <param name="metadata">Parent metadata.</param>
		/// <param name="node">Corresponding xml node.</param>
		/// <param name="xmlNodeName">The name of the corresponding <paramref name="node"/>.</param>
		/// <param name="namespaceUri">Structure uri.</param>
		/// <param name="prefix">Structure prefix</param>
		/// <param name="predefined">Indicates whether this node is predefined</param>
		internal XmpJob(XmpMetadata metadata, XmlNode node, string xmlNodeName, 
			string namespaceUri, string prefix, bool predefined) 
			:base(metadata, node, xmlNodeName, namespaceUri, prefix, predefined)
		{
		}
		#endregion
		
		#region Methods
		protected override void InitializeEntities()
		{
		}
		#endregion
	}
}
