/*
 * Subclasses HtmlDocumentWriter to give its overridable hooks fixed values: the document name
 * "Document", the web name "marble_blue", a footer meta element and a bare format string for
 * content.
 */
using System;
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;

internal class SectionElement : HtmlDocumentWriter
	{
		#region Constructors

		public SectionElement(HtmlExportContext htmlDoc, string documentName, string imagePath)
			: base(htmlDoc, documentName, imagePath)
		{

		}
		public SectionElement(HtmlExportContext htmlDoc,String ke): base(htmlDoc,ke)
		{
		}
		#endregion

		#region Methods

		protected override void OpenDocument()
		{
            string strDocName = "Document";
            // The same name is passed for all three string arguments; the fourth is null.
            this.GetHtmlWriter().Document(strDocName, strDocName, strDocName, null);

        }

		protected override void WebName()
		{
            string strWebName = "marble_blue";
			this.GetHtmlWriter().Web(strWebName);
		}

		protected override void WriteFooter()
		{
			// The http-equiv attribute holds the charset string, and content holds the writer's
			// current web name.
			this.GetHtmlWriter().AddChild(HtmlElementTag.Meta).Attribute(
                HtmlElement.HttpEquiv,
				"text/html; charset=utf-8").Attribute(
                HtmlElement.Content,
				string.Format("{0}", this.GetHtmlWriter().Web().WebName)).Close();
		}
        protected override  string Content{
            get
            {
                // A lone "{0}" placeholder, so formatting with it returns its single argument
                // unchanged.
                return "{0}";
            }

        }

		#endregion

	}
