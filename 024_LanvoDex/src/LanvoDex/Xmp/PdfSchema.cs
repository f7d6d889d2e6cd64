/*
 * Reports a fixed schema type, supplies prefix and description strings from PdfNamedAction.b, and
 * exposes three string property pairs. Each getter passes a PdfNamedAction.b result to ᜆ and
 * returns that object's GetXmlContent. Each setter throws ArgumentNullException on null before
 * calling SetXmlContent.
 */
using LanvoDex.Actions;
using System;
using System.Runtime.CompilerServices;

namespace LanvoDex.Xmp
{
	internal class PdfSchema : XmpSchema
	{
		[SpecialName]
		public override XmpSchemaType SchemaType()
		{
			return XmpSchemaType.PDFSchema;
		}

		[SpecialName]
		protected override string Prefix()
		{
			return PdfNamedAction.b("", 5);
		}

		[SpecialName]
		protected override string Description()
		{
			return PdfNamedAction.b("", 7);
		}

		[SpecialName]
		public string GetValue()
		{
			return this.ᜆ(PdfNamedAction.b("", 11)).GetXmlContent();
		}

		[SpecialName]
		public void SetValue(string value)
		{
			// The null check comes before any lookup, so a rejected call leaves the stored content
			// unchanged.
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 17));
			}
			this.ᜆ(PdfNamedAction.b("", 17)).SetXmlContent(value);
		}

		[SpecialName]
		public string GetLabel()
		{
			return this.ᜆ(PdfNamedAction.b("", 6)).GetXmlContent();
		}

		[SpecialName]
		public void SetLabel(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 17));
			}
			this.ᜆ(PdfNamedAction.b("", 17)).SetXmlContent(value);
		}

		[SpecialName]
		public string GetKeywords()
		{
			return this.ᜆ(PdfNamedAction.b("", 3)).GetXmlContent();
		}

		[SpecialName]
		public void SetKeywords(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 10));
			}
			this.ᜆ(PdfNamedAction.b("", 10)).SetXmlContent(value);
		}

		/// <summary>
		/// Only code in this assembly or derived types can construct it, and it must supply the
		/// XmpMetadata that the base class receives.
		/// </summary>
		protected internal PdfSchema(XmpMetadata metadata) : base(metadata)
		{
		}
	}
}
