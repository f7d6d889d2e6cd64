/*
 * Specializes HtmlWriter for XHTML 1.0 Transitional output by overriding three page hooks.
 * BeginPage passes Title to the page builder, Save emits a meta http-equiv element whose content
 * formats MimeType with the WebName from the builder's ᜐ(), and EndPage returns Title.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml.Html;


namespace LanvoDex.Implementation.Exporting.PdfToHtml.Writers.Impl
{
    internal class XhtmlTransitionalWriter : HtmlWriter
    {
        #region Constants

        /// <summary>
        /// System identifier of the XHTML 1.0 Transitional DTD.
        /// </summary>
        private const string hki = "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd";

        /// <summary>
        /// Public identifier that goes with that DTD in a doctype.
        /// </summary>
        private const string hkj = "-//W3C//DTD XHTML 1.0 Transitional//EN";

        /// <summary>
        /// XHTML namespace URI.
        /// </summary>
        private const string hkk = "http://www.w3.org/1999/xhtml";

        #endregion Constants


        #region Constructors

        public XhtmlTransitionalWriter(HtmlDocumentBase document, string value, string format)
            : base(document, value, format)
        {
        }

        public XhtmlTransitionalWriter(HtmlDocumentBase document, string value)
            : base(document, value)
        {
        }

        #endregion Constructors

        #region Overrides

        protected override void BeginPage()
        {
            PageBuilder().ᜀ(this.Title, this.Title, this.Title, null);
        }

        protected override void Save()
        {
            // With MimeType empty, string.Format returns an empty string, so the content attribute
            // is empty whatever WebName holds.
            PageBuilder().ᜀ(HtmlElementTag.Meta).ᜀ(HtmlElement.HttpEquiv, this.MimeType).ᜀ(HtmlElement.Content, string.Format(this.MimeType, this.PageBuilder().ᜐ().WebName)).ᜍ();
        }

        protected override string EndPage()
        {
            return this.Title;
        }

        private readonly string Title = "";

        private readonly string MimeType = "";

        #endregion Overrides
    }
}
