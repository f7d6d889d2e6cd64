/*
 * Exposes a label, a description and a URL kept as simple properties of an XMP structure node.
 * Each getter and setter fetches its property by a key string from PdfActionAnnotation.b, then
 * reads or writes the value. Setters throw ArgumentNullException on null before touching any
 * property.
 */
using System;
using System.Xml;
using LanvoDex.Annotations;

namespace LanvoDex.Xmp
{
	internal class XmpLinkStructure : XmpStructure
	{
		public string GetLabel ()
		{
			var property = GetSimpleProperty (PdfActionAnnotation.b ("", 18));
			return property.GetValue ();
		}
	
		public void SetLabel (string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException (PdfActionAnnotation.b ("", 2));
			}
			var property = GetSimpleProperty (PdfActionAnnotation.b ("", 2));
			property.SetValue (A_0);
		}
	
		public string GetDescription ()
		{
			var property = GetSimpleProperty (PdfActionAnnotation.b ("", 11));
			return property.GetValue ();
		}
	
		public void SetDescription (string A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException (PdfActionAnnotation.b ("", 3));
			}
			var property = GetSimpleProperty (PdfActionAnnotation.b ("", 3));
			property.SetValue (A_0);
		}
	
		public Uri GetUrl ()
		{
			var property = GetSimpleProperty (PdfActionAnnotation.b ("", 2));
			// Reads the value through GetUri, so the URL comes back as a Uri rather than raw text.
			return property.GetUri ();
		}
	
		public void SetUrl (Uri A_0)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException (PdfActionAnnotation.b ("", 13));
			}
			var property = GetSimpleProperty (PdfActionAnnotation.b ("", 13));
			property.SetValue (A_0);
		}
	
		protected override string DefaultName ()
		{
			return PdfActionAnnotation.b ("", 12);
		}
	
		protected override string DefaultValue ()
		{
			return PdfActionAnnotation.b ("", 3);
		}
	
		/// <summary>
		/// Passes every argument unchanged to XmpStructure and sets no state of its own.
		/// </summary>
		internal XmpLinkStructure (XmpMetadata A_0, XmlNode A_1, string A_2, string A_3, string A_4, bool A_5)
			: base (A_0, A_1, A_2, A_3, A_4, A_5)
		{
		}
	
		protected override void InitializeEntities ()
		{
		}
	}
}
