/*
 * Adds link annotations to a PDF loaded through LanvoDex, driven by a tab-separated links file,
 * and saves the result back over the PDF. For every page, each links line is parsed and applied
 * only when its page column equals the zero-based page index. Symbol and wire lines search the
 * page for their text and link each exact match to a target page. Free-page lines link a given
 * rectangle to a page, and free-external lines link a rectangle to a URL. Coordinates arrive in
 * tenths of a millimetre and become whole points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LanvoDex;
using LanvoDex.General;
using System.Drawing;
using LanvoDex.Texts;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Annotations;
using System.Diagnostics;

namespace AL2PDF
{
    class Worker
    {
        /// <summary>
        /// Numbered 0 to 4 in declaration order; column 0 of a links line holds this number. Both
        /// pdf_link_none (0) and unlisted numbers reach the default case and throw.
        /// </summary>
        private enum Pdf_link_type
        {
            pdf_link_none,
            pdf_link_symbol,
            pdf_link_wire,
            pdf_link_free_page, // free text link to a page
            pdf_link_free_external, // free text link to an external url
        }
        /// <summary>
        /// Returns true when the PDF is saved under its own path and false when the fallback name
        /// is used. Parse errors, unknown types and text not found on a page all throw out of this
        /// method.
        /// </summary>
        public static bool Add_Links_To_PDF(string as_file_pdf, string as_file_links)
        {
            // Each line needs at least eight tab-separated columns: type, text, left, top, right,
            // bottom, source page, target page. Every line is parsed before its page check, so a
            // malformed line throws while the first page is being processed.
            string[] las_content = File.ReadAllLines(as_file_links);
            PdfDocument pdfDocument = new PdfDocument();
            pdfDocument.LoadFromFile(as_file_pdf);
            // Starts at -1 so the increment at the top of the loop gives 0 for the first page.
            int li_page_cnt = -1;
            foreach (PdfPageBase lpb_page in pdfDocument.Pages)
            {
                ++li_page_cnt;
                Trace.WriteLine(string.Format("page {0}", li_page_cnt));
                foreach (string ls_line in las_content)
                {
                    string[] las_splitted = ls_line.Split('\t');
                    string ls_type_link = las_splitted[0];
                    string ls_link_text = las_splitted[1];
                    RectangleF lrf_rectangle = Rectangle_From_Strings(las_splitted[2], las_splitted[3], las_splitted[4], las_splitted[5]);
                    int li_inp_page = Convert.ToInt32(las_splitted[6]);
                    int li_target_page_number = Convert.ToInt32(las_splitted[7]);
                    // A line whose source page is 2 is applied only while the third page is
                    // processed.
                    if (li_inp_page != li_page_cnt)
                    {
                        continue;
                    }

                    // The cast does no validation; any integer is accepted here and undefined
                    // values fall to the default case.
                    Pdf_link_type le_type_link = (Pdf_link_type)Convert.ToInt32(ls_type_link);
                    switch (le_type_link)
                    {
                        case Pdf_link_type.pdf_link_symbol:
                            Process_Symbol_Or_Wire(li_page_cnt, pdfDocument, lpb_page, ls_link_text, li_target_page_number);
                            break;
                        case Pdf_link_type.pdf_link_wire:
                            Process_Symbol_Or_Wire(li_page_cnt, pdfDocument, lpb_page, ls_link_text, li_target_page_number);
                            break;
                        case Pdf_link_type.pdf_link_free_page:
                            Process_Free_Text_To_Page(pdfDocument, lpb_page, lrf_rectangle, li_target_page_number);
                            break;
                        case Pdf_link_type.pdf_link_free_external:
                            Process_Free_Text_To_External(pdfDocument, lpb_page, lrf_rectangle, ls_link_text);
                            break;
                        default:
                            throw new Exception("Unknown link type: " + le_type_link.ToString());
                    }
                }
            }
            // If saving over the loaded file throws, a second save goes beside it with "_new"
            // added, for example plan.pdf becomes plan_new.pdf. A failure of the second save
            // propagates.
            try
            {
                pdfDocument.SaveToFile(as_file_pdf, FileFormat.PDF);
            }
            catch(Exception)
            { 
                // file is locked by another process, save it under a different name
                as_file_pdf = Path.Combine(Path.GetDirectoryName(as_file_pdf), Path.GetFileNameWithoutExtension(as_file_pdf) + "_new" + Path.GetExtension(as_file_pdf));
                pdfDocument.SaveToFile(as_file_pdf, FileFormat.PDF);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Throws when the finder returns no fragments for the text on this page. One GoTo action
        /// is shared by all annotations made here, and only fragments whose Text equals
        /// as_link_text exactly are linked.
        /// </summary>
        private static void Process_Symbol_Or_Wire(int ai_current_page, PdfDocument pdfDocument, PdfPageBase pageBase, string as_link_text, int ai_target)
        {
            PdfTextFinder finder = new PdfTextFinder(pageBase);
            List<PdfTextFragment> list_Of_Text = finder.Find(as_link_text);
            if (list_Of_Text.Count == 0)
            {
                throw new Exception(string.Format("did not find string {0} in page {1}", as_link_text, ai_current_page));
            }
            Console.WriteLine(string.Format("going to create a link to page {0}", ai_target));
            PdfGoToAction action = new PdfGoToAction(new PdfDestination(pdfDocument.Pages[ai_target]));
            PdfStringFormat format = new PdfStringFormat();
            format.LineLimit = false;
            foreach (PdfTextFragment fragment in list_Of_Text)
            {
                if (fragment.Text == as_link_text)
                {
                    // Covers only the first bounds rectangle of the fragment; a zero border width
                    // leaves no visible frame.
                    PdfActionAnnotation annotation = new PdfActionAnnotation(fragment.Bounds[0], action);
                    annotation.Border.Width = 0;
                    pageBase.Annotations.Add(annotation);
                }
            }
        }

        private static void Process_Free_Text_To_Page(PdfDocument pdfDocument, PdfPageBase pageBase, RectangleF a_rect, int ai_target)
        {
            // Targets outside 0 to Count - 1 are skipped without error, so a target of -1 adds
            // nothing.
            if (ai_target < 0)
            {
                return;
            }
            if (ai_target >= pdfDocument.Pages.Count)
            {
                return;
            }
            PdfGoToAction action = new PdfGoToAction(new PdfDestination(pdfDocument.Pages[ai_target]));
            PdfStringFormat format = new PdfStringFormat();
            format.LineLimit = false;
            PdfActionAnnotation annotation = new PdfActionAnnotation(a_rect, action);
            annotation.Border.Width = 0;
            pageBase.Annotations.Add(annotation);
        }

        private static void Process_Free_Text_To_External(PdfDocument pdfDocument, PdfPageBase pageBase, RectangleF a_rect, string as_target_url)
        {
            // Unlike the page links, this one gets a visible blue border of width 1. The text
            // column of the links line supplies the URL.
            PdfUriAnnotation annotation = new PdfUriAnnotation(a_rect);
            annotation.Uri = as_target_url;
            annotation.Border = new PdfAnnotationBorder(1.0f);
            annotation.Color = (PdfRGBColor)Color.Blue;

            pageBase.Annotations.Add(annotation);
        }

        /// <summary>
        /// Each edge is converted and truncated on its own, and width and height are then taken as
        /// differences. For example, 100, 200, 300 and 250 tenths become 28, 56, 85 and 70 points,
        /// giving a rectangle at (28, 56) that is 57 wide and 14 high.
        /// </summary>
        private static RectangleF Rectangle_From_Strings(string as_left, string as_top, string as_right, string as_bottom)
        {
            int li_left = Convert.ToInt32(as_left);
            int li_top = Convert.ToInt32(as_top);
            int li_right = Convert.ToInt32(as_right);
            int li_bottom = Convert.ToInt32(as_bottom);

            li_left = Tenth_MM_ToPoint(li_left);
            li_top = Tenth_MM_ToPoint(li_top);
            li_right = Tenth_MM_ToPoint(li_right);
            li_bottom = Tenth_MM_ToPoint(li_bottom);
            return new RectangleF(li_left, li_top, li_right - li_left, li_bottom - li_top);
        }

        private static int Tenth_MM_ToPoint(int ai_input)
        {
            // A new convertor is created on every call, which is four times per parsed links line.
            var con = new PdfUnitConvertor();
            // The point value is truncated to a whole number, for example 157 tenths is
            // 15.7 mm, which is about 44.5 pt and becomes 44.
            var mm = ai_input / 10f;
            var n = con.ConvertUnits((float)mm, PdfGraphicsUnit.Millimeter, PdfGraphicsUnit.Point);
            return (int)n;
        }
    }
}
