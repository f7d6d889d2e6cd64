/*
 * Exposes one metadata schema's elements as typed accessors. Each property or Read/Write pair
 * passes one fixed element name to a base-class helper: GetEntity for single values,
 * AddNewOrGetExistingArrayItems for Bag or Seq arrays, and AddNewOrGetExistingNode for
 * language-alternative nodes. To know which element a member touches, go by the string it passes,
 * not by the member's name.
 */
using System;
using LanvoDex;

namespace LanvoDex.Xmp
{
	internal class DublinCoreSchema : XmpSchema
	{
		#region XmpSchema Overrides
		protected internal DublinCoreSchema(XmpMetadata metadata) : base(metadata) {}

		public override XmpSchemaType SchemaType
		{
			get{return XmpSchemaType.DublinCoreSchema;}
		}
		protected override string NamespaceUri
		{
			get{return @"http://purl.org/dc/elements/1.1/";}
		}
		protected override string PreferredPrefix
		{
			get{return @"dc";}
		}
		#endregion

		#region DublinCore Schema Properties
		public XmpArray KeywordsBag
		{
			get{return AddNewOrGetExistingArrayItems("creator", LanvoDex.Xmp.XmpArrayType.Bag);}
		}
		
		public string ReadAuthor()
		{
			return GetEntity("description").Value;
		}

		/// <summary>
		/// Null is rejected before the node is fetched, so a failed call leaves the "description"
		/// value as it was.
		/// </summary>
		public void WriteAuthor(string value)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueNode e = GetEntity("description");
			e.Value = value;
		}

		public XmpArray Creators
		{
			get
			{
				// The array kind depends on a plain substring test over the whole inner XML, so
				// any element name or value containing "title" also counts. When the text is
				// found, "title" is fetched as a Bag; otherwise it is fetched as a Seq.
				if(XmlData.InnerXml.Contains("title"))
				{
					return AddNewOrGetExistingArrayItems("title", LanvoDex.Xmp.XmpArrayType.Bag);
				}
				else
				{			
					return AddNewOrGetExistingArrayItems("title", LanvoDex.Xmp.XmpArrayType.Seq);
				}
			}
		}

		public XmpArray Citations
		{
			get{ return AddNewOrGetExistingArrayItems("date", LanvoDex.Xmp.XmpArrayType.Seq);}
		}

		public XmpLangAlt AuthorStructure
		{
			get{ return  AddNewOrGetExistingNode("creatortool"); }
		}
		
		public string ReadPublisher()
		{
			return GetEntity("subject").Value;
		}

		public void WritePublisher(string value)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueNode e = GetEntity("subject");
			e.Value = value;
		}

		public XmpArray Languages
		{
			get{return AddNewOrGetExistingArrayItems("keywords", LanvoDex.Xmp.XmpArrayType.Bag);}
		}

		public XmpArray Keywords
		{
			get{return AddNewOrGetExistingArrayItems("language", LanvoDex.Xmp.XmpArrayType.Bag);}
		}

		public XmpLangAlt ExtraStructure
		{
			get{return AddNewOrGetExistingNode("rights");}
		}

		public string ReadTitle()
		{
			return GetEntity("unknown1").Value;
		}

		public void WriteTitle(string value)
		{
			if(value == null)
			{
				throw new ArgumentNullException("value");
			}
			XmpValueNode e = GetEntity("unknown1");
			e.Value = value;
		}

		public XmpArray Rights
		{
			get{return AddNewOrGetExistingArrayItems("publisher", LanvoDex.Xmp.XmpArrayType.Bag);}
		}

		public XmpLangAlt GetStructure
		{
			get{return AddNewOrGetExistingNode("unknown2");}
		}

		public XmpArray Tags
		{
			get{return AddNewOrGetExistingArrayItems("unknown3", LanvoDex.Xmp.XmpArrayType.Bag);}
		}
		
		#endregion

		/// <summary>
		/// The base setup runs first, and then the "DublinCore" entity is given the value
		/// "DublinCore".
		/// </summary>
		protected override void CreateEntity()
		{
			base.CreateEntity();
			XmpValueNode a = GetEntity("DublinCore");
			a.Value = "DublinCore";
		}
	}
}
