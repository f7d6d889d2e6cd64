/*
 * Renders an HTML toolbar for a PDF viewer as the inner markup of an ASP.NET Panel: the Panel's
 * own rendering writes its opening tag, then calls RenderContents, then writes the closing tag.
 * RenderContents writes one outer div holding three groups. The first has image buttons, a text
 * input and the page count, followed by two or four more images depending on countPage. The second
 * has a zoom input and a select whose options AddZoomFactors builds. The third has more images.
 * Every element id starts with the viewer id, and the event handler text embeds that id in lower
 * case. The settings must be assigned before rendering, because RenderContents reads them and
 * AddZoomFactors fills the zoomFactors dictionary.
 */
using Spire.PdfViewer.Forms;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Spire.PdfViewer.Asp
{
    /// <summary>
    /// Web control the designer places with the ToolboxData markup, where {0} is replaced by the
    /// page's tag prefix; being a Panel, it wraps the toolbar markup and any child controls in the
    /// panel's own element.
    /// </summary>
    [ToolboxData("<{0}:PdfViewerToolbar runat=server></{0}:PdfViewerToolbar>")]
    public class PdfViewerToolbar : Panel
    {
        /// <summary>
        /// Number of pages shown in the toolbar text; the default of 1 selects the two-image branch
        /// in RenderContents, while any other value, including 0 or a negative number, selects the
        /// four-image branch.
        /// </summary>
        private int countPage = 1;
        /// <summary>
        /// Viewer id used as the prefix of every element id and, in lower case, inside the event
        /// handler text; it stays empty until PdfViewerID or PdfDocumentViewerID is assigned, and
        /// both properties write this one field.
        /// </summary>
        private string pdfDocumentViewerId = string.Empty;
        /// <summary>
        /// Zoom as a plain ratio where 1 is 100 percent; it is multiplied by 100 wherever it is
        /// shown as a label or an input value.
        /// </summary>
        private float zoomFactor = 1f;
        /// <summary>
        /// Maps each zoom factor's ToString() text to its option label; it is filled only by
        /// AddZoomFactors and read by the select loop in RenderContents.
        /// </summary>
        private Dictionary<string, string> zoomFactors = new Dictionary<string, string>();

        public PdfViewerToolbar()
        {
        }

        /// <summary>
        /// Write-only; the value is read only by RenderContents and is not range-checked.
        /// </summary>
        public int CountPage
        {
            set
            {
                this.countPage = value;
            }
        }


        /// <summary>
        /// Internal read/write access to the same field that the public, write-only
        /// PdfDocumentViewerID sets, so the last assignment to either one wins.
        /// </summary>
        internal string PdfViewerID
        {
            get
            {
                return this.pdfDocumentViewerId;
            }
            set
            {
                this.pdfDocumentViewerId = value;
            }
        }

        /// <summary>
        /// Public write-only entry point for the viewer id; a null value would make the ToLower()
        /// calls in RenderContents throw NullReferenceException.
        /// </summary>
        public string PdfDocumentViewerID
        {
            set
            {
                this.pdfDocumentViewerId = value;
            }
        }

        /// <summary>
        /// No range check is applied, so 0, negative or NaN values flow unchanged into the zoom
        /// list and the rendered values.
        /// </summary>
        public float ZoomFactor
        {
            get
            {
                return this.zoomFactor;
            }
            set
            {
                this.zoomFactor = value;
            }
        }

        /// <summary>
        /// Builds the zoom choices from seven fixed ratios plus the current ZoomFactor when it is
        /// not already among them, sorts them, and inserts them into zoomFactors in ascending
        /// order. For example, a ZoomFactor of 0.8 gives eight entries, 0.5, 0.75, 0.8, 1, 1.25,
        /// 1.5, 2 and 4, while a ZoomFactor of 1.25 leaves seven.
        /// </summary>
        private void AddZoomFactors()
        {
            int index = 9;
            List<float> list = new List<float>();
            list.Add(0.5f);
            list.Add(0.75f);
            list.Add(1f);
            list.Add(1.25f);
            list.Add(1.5f);
            list.Add(2f);
            list.Add(4f);
            // Contains uses float equality, so a ZoomFactor equal to one of the fixed ratios is
            // not added twice; a duplicate would later make Dictionary.Add throw.
            if (!list.Contains(this.ZoomFactor))
            {
                list.Add(this.ZoomFactor);
            }
            // Sorting puts a custom factor in its numeric place, so 0.8 ends up between 0.75 and 1
            // rather than at the end.
            list.Sort();
            foreach (float num in list)
            {
                // The key is the factor's culture-dependent ToString() text and the label is the
                // factor times 100 followed by the PdfPagePonit.Unscramble text, so 0.75 is keyed
                // "0.75" and its label starts with "75". Dictionary.Add throws ArgumentException
                // if a key is already present, so this method can fill the dictionary only once
                // per instance.
                this.zoomFactors.Add(num.ToString(), num * 100f + PdfPagePonit.Unscramble("", index));
            }
        }

        private void ZoomFactorOptions(HtmlTextWriter writer)
        {
            int index = 3;
            writer.AddAttribute(HtmlTextWriterAttribute.Value, this.ZoomFactor.ToString());
            writer.AddAttribute(HtmlTextWriterAttribute.Selected, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Option);
            writer.Write(this.ZoomFactor * 100f + PdfPagePonit.Unscramble("", index));
            writer.RenderEndTag();
        }

        /// <summary>
        /// The Panel base writes the begin tag and the panel's attributes, then calls
        /// RenderContents, then writes the end tag, so the toolbar markup always sits inside the
        /// panel element.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
        }

        /// <summary>
        /// HtmlTextWriter queues each AddAttribute and AddStyleAttribute call and attaches the
        /// queue to the next RenderBeginTag, so every attribute block must come before its tag.
        /// RenderEndTag closes the most recently opened tag, so the order of begin and end calls
        /// fixes the nesting. Page must not be null here, because every image source goes through
        /// Page.ClientScript.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            int index = 3;
            // Outer div that wraps all three groups; it stays open until the second-to-last
            // RenderEndTag in this method.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            // First inner div, opened inside the outer one and closed only after the page
            // navigation images further down.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Height, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            // GetWebResourceUrl resolves the resource name against the assembly of the runtime
            // type, which base.GetType() returns just as GetType() would; a subclass declared in
            // another assembly would look the image up in that assembly.
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            // The click handler text is built from three PdfPagePonit.Unscramble pieces with the
            // lower-cased viewer id inserted twice; the other images below build their handlers
            // the same way.
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            // This image gets an extra Display style that the preceding image lacks; the same
            // holds for the fourth image.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Display, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            // The change handler for the text input embeds the lower-cased viewer id once, unlike
            // the click handlers, which embed it twice.
            writer.AddAttribute(HtmlTextWriterAttribute.Onchange, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.BorderStyle, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Color, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.TextAlign, PdfPagePonit.Unscramble("", index));
            // The input's initial value is fixed text and does not depend on countPage or
            // ZoomFactor.
            writer.AddAttribute(HtmlTextWriterAttribute.Value, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            // Writes countPage as text between two literal pieces, so a count of 12 puts "12" in
            // the middle; this text follows the input inside the first inner div.
            writer.Write(PdfPagePonit.Unscramble("", index) + this.countPage + PdfPagePonit.Unscramble("", index));
            // With the default count of 1 only the two images in the else branch are written; any
            // other count writes four images, two of which carry an extra Display style.
            if (this.countPage != 1)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, PdfPagePonit.Unscramble("", index));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.Display, PdfPagePonit.Unscramble("", index));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            else
            {
                // Single-page case: two images with no Display style, each with its own id, source
                // and click handler.
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
                writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
                writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
                writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
                writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
                writer.RenderBeginTag(HtmlTextWriterTag.Img);
                writer.RenderEndTag();
            }
            // Literal text written after whichever navigation branch ran and before the last two
            // images of the first group.
            writer.Write(PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            // Closes the first inner div; the outer div is still open.
            writer.RenderEndTag();
            // Second inner div, holding the zoom input and the zoom select.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Height, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            // The input starts with the zoom shown as a percentage, so a ZoomFactor of 1.5 gives a
            // value beginning with "150".
            writer.AddAttribute(HtmlTextWriterAttribute.Value, this.ZoomFactor * 100f + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Onchange, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Height, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.ZIndex, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Position, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Color, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            // The select's change handler embeds the lower-cased viewer id twice, like the image
            // click handlers.
            writer.AddAttribute(HtmlTextWriterAttribute.Name, PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Onchange, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.ZIndex, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Width, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontSize, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.FontFamily, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.Color, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Select);
            // The options are built here, immediately before the loop that reads them, so
            // zoomFactors is empty before this call and the call must happen once per instance.
            this.AddZoomFactors();
            // Options are written in the order the dictionary enumerates its keys; the keys were
            // inserted in ascending numeric order.
            foreach (string text in this.zoomFactors.Keys)
            {
                string key = text;
                // AddZoomFactors always inserts ZoomFactor and keys it by the same ToString()
                // call, so exactly one option, the current zoom, gets the Selected attribute.
                if (key.Equals(this.ZoomFactor.ToString()))
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, text);
                    writer.AddAttribute(HtmlTextWriterAttribute.Selected, PdfPagePonit.Unscramble("", index));
                }
                else
                {
                    writer.AddAttribute(HtmlTextWriterAttribute.Value, text);
                }
                writer.RenderBeginTag(HtmlTextWriterTag.Option);
                // The visible option text is the percentage label stored in zoomFactors, while its
                // value attribute is the ratio text used as the key.
                writer.Write(this.zoomFactors[text]);
                writer.RenderEndTag();
            }
            // The first call closes the select and the second closes the second inner div.
            writer.RenderEndTag();
            writer.RenderEndTag();
            // Third inner div, holding a line of literal text and three more images.
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Height, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginTop, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write(PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            writer.AddAttribute(HtmlTextWriterAttribute.Id, this.PdfViewerID + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Src, this.Page.ClientScript.GetWebResourceUrl(base.GetType(), PdfPagePonit.Unscramble("", index)));
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index) + this.PdfViewerID.ToLower() + PdfPagePonit.Unscramble("", index));
            writer.AddAttribute(HtmlTextWriterAttribute.Style, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.VerticalAlign, PdfPagePonit.Unscramble("", index));
            writer.AddStyleAttribute(HtmlTextWriterStyle.MarginLeft, PdfPagePonit.Unscramble("", index));
            writer.RenderBeginTag(HtmlTextWriterTag.Img);
            writer.RenderEndTag();
            // The first call closes the third inner div and the second closes the outer div opened
            // at the start of this method.
            writer.RenderEndTag();
            writer.RenderEndTag();
            // Child controls declared inside the panel are rendered after the toolbar markup,
            // still within the panel element.
            base.RenderContents(writer);
        }
    }
}
