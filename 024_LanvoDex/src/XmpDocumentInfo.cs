/*
 * Typed accessors over one XMP structure. Each accessor fetches a FloatProperty from the base
 * class by a key passed through Tranlate.ST and reads or writes it as a string or bool. The street
 * key is fetched as an ordered Seq array node. Getters and setters pair by key, not by name:
 * Title() reads the city entry that Subject(string) writes. String setters reject null with an
 * ArgumentNullException named after the key. Node creation is left to the XmpStructure base.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpDocumentInfo : XmpStructure
	{
		protected override string NamespacePrefix()
		{
			// The prefix uses the same key string as the city property.
			return Tranlate.ST("city");
		}

		protected override string NamespaceUri()
		{
			return Tranlate.ST("CreatorCity");
		}

		public string Title()
		{
			FloatProperty property = base.ceb(Tranlate.ST("city"));
			return property.rxw();
		}

		/// <summary>
		/// Writes the city entry that Title() reads; a null value throws before any property is
		/// fetched.
		/// </summary>
		public void Subject(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("city"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("city"));
			property.rxx(value);
		}

		/// <summary>
		/// Reads the country entry, which Keywords(string) writes.
		/// </summary>
		public string Producer()
		{
			FloatProperty property = base.ceb(Tranlate.ST("country"));
			return property.rxw();
		}

		public void Keywords(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("country"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("country"));
			property.rxx(value);
		}

		/// <summary>
		/// Reads the email entry, which Title(string) writes.
		/// </summary>
		public string Language()
		{
			FloatProperty property = base.ceb(Tranlate.ST("email"));
			return property.rxw();
		}

		public void Title(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("email"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("email"));
			property.rxx(value);
		}

		/// <summary>
		/// Reads the extadr entry, which Producer(string) writes.
		/// </summary>
		public string Copyright()
		{
			FloatProperty property = base.ceb(Tranlate.ST("extadr"));
			return property.rxw();
		}

		public void Producer(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("extadr"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("extadr"));
			property.rxx(value);
		}

		public string Publisher()
		{
			FloatProperty property = base.ceb(Tranlate.ST("phone"));
			return property.rxw();
		}

		public void Copyright(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("phone"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("phone"));
			property.rxx(value);
		}

		/// <summary>
		/// Reads the pobox entry as a bool; Trapped(bool) writes it and needs no null check.
		/// </summary>
		public bool IsLocked()
		{
			FloatProperty property = base.ceb(Tranlate.ST("pobox"));
			return property.rxx();
		}

		public void Trapped(bool value)
		{
			FloatProperty property = base.ceb(Tranlate.ST("pobox"));
			property.rxx(value);
		}

		/// <summary>
		/// Reads the postcode entry, which the public NamespacePrefix(string) overload writes.
		/// </summary>
		public string Keywords()
		{
			FloatProperty property = base.ceb(Tranlate.ST("postcode"));
			return property.rxw();
		}

		public void NamespacePrefix(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("postcode"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("postcode"));
			property.rxx(value);
		}

		public XmpArrayNode Creators()
		{
			XmpArrayNode result = base.cec(Tranlate.ST("street"), XmpArrayType.Seq);
			return result;
		}

		/// <summary>
		/// Passes every argument, including the create flag, straight to XmpStructure.
		/// </summary>
		internal XmpDocumentInfo(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, bool create)
			: base(metadata, parent, prefix, localName, namespaceUri, create)
		{
		}

		protected override void InitializeEntities()
		{
		}
	}
