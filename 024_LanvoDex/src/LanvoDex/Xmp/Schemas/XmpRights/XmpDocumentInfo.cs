/*
 * Reads and writes named properties of an XMP structure through the base lookups cfq and cfr,
 * keyed by strings from PdfNamedAction.b. String values go through hpl and hpm, a boolean through
 * hpm, and one key yields an ordered array. Each string setter throws ArgumentNullException on
 * null before writing.
 */
using System;
using LanvoDex.Actions;

namespace LanvoDex.Xmp.Schemas.XmpRights{
	internal class XmpDocumentInfo:XmpStructure{
		/// <summary>
		/// The two key overrides supply the names the base structure asks for through these virtual
		/// methods.
		/// </summary>
		protected override string GetFirstKey()
		{
			return PdfNamedAction.b("", 13);
		}

		protected override string GetSecondKey()
		{
			return PdfNamedAction.b("", 15);
		}

		public string GetTitleText()
		{
			return this.cfq(PdfNamedAction.b("", 13)).hpl();
		}

		public void SetTitleText(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 17));
			}
			this.cfq(PdfNamedAction.b("", 17)).hpm(value);
		}

		public string GetAuthorText()
		{
			return this.cfq(PdfNamedAction.b("", 11)).hpl();
		}

		public void SetAuthorText(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 2));
			}
			this.cfq(PdfNamedAction.b("", 2)).hpm(value);
		}

		public string GetSubjectText()
		{
			return this.cfq(PdfNamedAction.b("", 7)).hpl();
		}

		public void SetSubjectText(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 13));
			}
			this.cfq(PdfNamedAction.b("", 13)).hpm(value);
		}

		public string GetKeywordsText()
		{
			return this.cfq(PdfNamedAction.b("", 18)).hpl();
		}

		public void SetCreatorText(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 9));
			}
			this.cfq(PdfNamedAction.b("", 9)).hpm(value);
		}

		public string GetProducerText()
		{
			return this.cfq(PdfNamedAction.b("", 12)).hpl();
		}

		public void SetKeywordsText(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 9));
			}
			this.cfq(PdfNamedAction.b("", 9)).hpm(value);
		}

		public bool GetBooleanFlag()
		{
			// The same key read here is written by SetBooleanFlag.
			return this.cfq(PdfNamedAction.b("", 1)).hpm();
		}

		public void SetBooleanFlag(bool value)
		{
			this.cfq(PdfNamedAction.b("", 1)).hpm(value);
		}

		public string GetDateText()
		{
			return this.cfq(PdfNamedAction.b("", 0)).hpl();
		}

		public void SetFirstKey(string value)
		{
			if (value == null)
			{
				throw new ArgumentNullException(PdfNamedAction.b("", 11));
			}
			this.cfq(PdfNamedAction.b("", 11)).hpm(value);
		}

		public XmpArray GetSequenceArray()
		{
			// Requests the property as an XmpArray of type Seq.
			return this.cfr(PdfNamedAction.b("", 18), XmpArrayType.Seq);
		}

		/// <summary>
		/// All arguments are passed unchanged to the base constructor.
		/// </summary>
		internal XmpDocumentInfo(XmpMetadata metadata, System.Xml.XmlNode node, string text1, string text2, string text3, bool flag)
			: base(metadata, node, text1, text2, text3, flag)
		{
		}
		
        /// <summary>
        /// Adds no entities of its own when the base structure initializes.
        /// </summary>
        protected override void InitializeEntities()
        {
			
        }
 
	}
}
