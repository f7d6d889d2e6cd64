/*
 * Typed accessors over one XMP structure. Each one fetches a FloatProperty from the base class by
 * a key passed through Tranlate.ST and reads or writes it as a float or a string. Getters and
 * setters pair by key rather than by name. Caption alone uses matching names, and its key is also
 * the namespace prefix.
 */
using System;
using System.Xml;
using LanvoDex.Xmp;

internal class XmpGraphicsInfo : XmpStructure
	{
		/// <summary>
		/// Reads the gAChanL entry, which Rotation(float) writes.
		/// </summary>
		public float Scale()
		{
			FloatProperty property = base.ceb(Tranlate.ST("gAChanL"));
			return property.rxy();
		}

		public void Rotation(float value)
		{
			FloatProperty property = base.ceb(Tranlate.ST("gAChanL"));
			property.rxx(value);
		}

		/// <summary>
		/// Reads the gACyanB entry, which Alpha(float) writes.
		/// </summary>
		public float Rotation()
		{
			FloatProperty property = base.ceb(Tranlate.ST("gACyanB"));
			return property.rxy();
		}

		public void Alpha(float value)
		{
			FloatProperty property = base.ceb(Tranlate.ST("gACyanB"));
			property.rxx(value);
		}

		public string Caption()
		{
			FloatProperty property = base.ceb(Tranlate.ST("gAModeT"));
			return property.rxw();
		}

		/// <summary>
		/// A null caption throws before the property is fetched.
		/// </summary>
		public void Caption(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(Tranlate.ST("gAModeT"));
			}
			FloatProperty property = base.ceb(Tranlate.ST("gAModeT"));
			property.rxx(value);
		}

		protected override string NamespacePrefix()
		{
			return Tranlate.ST("gAModeT");
		}

		protected override string NamespaceUri()
		{
			return Tranlate.ST("GrapharContrastSwatchMode");
		}

		/// <summary>
		/// Passes every argument, including the create flag, straight to XmpStructure.
		/// </summary>
		internal XmpGraphicsInfo(XmpMetadata metadata, XmlNode parent, string prefix, string localName, string namespaceUri, bool create)
			: base(metadata, parent, prefix, localName, namespaceUri, create)
		{
		}

		protected override void InitializeEntities()
		{
		}
	}
