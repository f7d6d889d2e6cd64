/*
 * Maps Dublin Core schema properties onto accessors built on the XmpSchema base, with most
 * property names fetched through PdfNamedAction.b using a fixed index. Array-valued accessors cast
 * the base lookup to sprៅ and choose Bag or Seq, while single-valued ones obtain a sprᯨ and read
 * or write through it. CreateEntity runs the base setup before adding its own property.
 */
using System;
using LanvoDex.Xmp;
using LanvoDex.Actions;

namespace LanvoDex.Xmp 
{

	internal class XmpDublinCore : XmpSchema 
    {

		public override XmpSchemaType ᜋ()
		{
            return XmpSchemaType.DublinCoreSchema;
		}
		
		protected override string ᜏ() 
		{
			return PdfNamedAction.b("", 11);
		}
		
		protected override string ᜃ() 
		{
			return PdfNamedAction.b("", 18);
		}
		
		public sprៅ ᜉ() 
		{
			return (sprៅ) ᜀ(PdfNamedAction.b("", 11), XmpArrayType.Bag);
		}

		public string ᜁ()
		{
			sprᯨ prop = ᜅ(PdfNamedAction.b("", 1));
			return prop.ᜆ();
		}

		public void ᜀ(string A_0)
		{
            // The null check throws before the property is looked up, so a null value is never
            // written.
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 2));
            }

            sprᯨ prop = ᜅ(PdfNamedAction.b("", 2));
            prop.ᜀ(A_0);
		}
		
		public sprៅ ᜍ()
		{
			// Array kind follows the existing XML: a plain substring test over InnerXml, so the
			// name appearing anywhere selects Bag; otherwise Seq.
			if (XmlData.InnerXml.Contains(PdfNamedAction.b("", 7))) 
			{
				return (sprៅ) ᜀ(PdfNamedAction.b("", 7), XmpArrayType.Bag);
			}
			return (sprៅ) ᜀ(PdfNamedAction.b("", 7), XmpArrayType.Seq);
		}

		public sprៅ ᜊ()
		{
			return (sprៅ) ᜀ(PdfNamedAction.b("", 12), XmpArrayType.Seq);
		}

		public aku ᜎ()
		{
			return ᜄ(PdfNamedAction.b("", 14));
		}

		public string ᜌ()
		{
			sprᯨ prop = ᜅ(PdfNamedAction.b("", 8));
			return prop.ᜆ();
		}

		public void ᜁ(string A_0)
		{
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 2));
            }

            sprᯨ prop = ᜅ(PdfNamedAction.b("", 2));
            prop.ᜀ(A_0);
		}
		
		public sprៅ ᜇ()
		{
			return (sprៅ) ᜀ(PdfNamedAction.b("", 13), XmpArrayType.Bag);
		}

		public sprៅ ᜐ()
		{
			return (sprៅ) ᜀ(PdfNamedAction.b("", 9), XmpArrayType.Bag);
		}

		public aku ᜆ()
		{
			return ᜄ(PdfNamedAction.b("", 18));
		}

		public string ᜈ()
		{
			sprᯨ prop = ᜅ(PdfNamedAction.b("", 5));
			return prop.ᜆ();
		}

		public void ᜂ(string A_0)
		{
            if (A_0 == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 8));
            }

            sprᯨ prop = ᜅ(PdfNamedAction.b("", 8));
            prop.ᜀ(A_0);
		}
		
		public sprៅ ᜀ()
		{
			return (sprៅ) ᜀ(PdfNamedAction.b("", 13), XmpArrayType.Bag);
		}
		
		public aku ᜂ()
		{
			return ᜄ(PdfNamedAction.b("", 1));
		}
		
		public sprៅ ᜄ()
		{
			return (sprៅ) ᜀ(PdfNamedAction.b("", 14), XmpArrayType.Bag);
		}
		
		protected internal XmpDublinCore(XmpMetadata A_0) : base(A_0) 
		{
		}
		
		protected override void CreateEntity() 
		{
			// Base setup runs first; the property then receives the same string as its key (index
			// 13).
			base.CreateEntity();
			sprᯨ prop = ᜅ(PdfNamedAction.b("", 13));
			prop.ᜀ(PdfNamedAction.b("", 13));
		}
	}
}
