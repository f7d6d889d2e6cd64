/*
 * Extension methods that turn a Workbook into a PDF document, which is either returned to the
 * caller or written to a file or stream. Every overload forwards, directly or through another
 * overload, to SaveExcelToPdf. That method handles the empty-workbook case, fills in default
 * settings from the first worksheet's page setup when none are given, and then runs a new
 * ZalviTraer conversion. The file and stream overloads create, save and dispose the document in
 * one step, while the overloads that return a PdfDocument leave disposal to the caller.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex;
using LanvoDex.Graphics;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core;
using MellaRio.Converter;
namespace MellaRio
{
    public static class ZalviTraionHelper
    {
        public static void SaveToFile(this Workbook workbook, string fileName, ZalviTraerSettings settings)
        {
            SaveToPdf(workbook, fileName, null);
        }

        [Obsolete("This Function is Obsolete;use SaveToStream(stream, FileFormat.PDF) instead")]
        public static void SaveToStream(this Workbook workbook, Stream stream, ZalviTraerSettings settings)
        {
            SaveToPdf(workbook, stream, null);
        }

        /// <summary>
        /// Save the document to a PDF document
        /// </summary>
        /// <param name="workbook"></param>
        [Obsolete("This Function is Obsolete;use SaveToFile(fileName, FileFormat.PDF) instead")]
        public static LanvoDex.PdfDocument SaveToPdf(this Workbook workbook)
        {
            return SaveToPdf(workbook, (ZalviTraerSettings)null);
        }

        [Obsolete("This Function is Obsolete;use SaveToFile(fileName, FileFormat.PDF) instead")]
        public static void SaveToPdf(this Workbook workbook, string fileName)
        {
            SaveToPdf(workbook, fileName, null);
        }

        [Obsolete("This Function is Obsolete;use SaveToStream(stream, FileFormat.PDF) instead")]
        public static void SaveToPdf(this Workbook workbook, Stream stream)
        {
            SaveToPdf(workbook, stream, null);
        }

        [Obsolete("This Function is Obsolete;use SaveToFile(fileName, FileFormat.PDF) instead")]
        public static void SaveToPdf(this Workbook workbook, string fileName, ZalviTraerSettings settings)
        {
            // The using block disposes the generated document once it is written, even if saving
            // throws.
            using (LanvoDex.PdfDocument document = SaveToPdf(workbook, settings))
            {
                document.SaveToFile(fileName);
            }
        }

        [Obsolete("This Function is Obsolete;use SaveToStream(stream, FileFormat.PDF) instead")]
        public static void SaveToPdf(this Workbook workbook, Stream stream, ZalviTraerSettings settings)
        {
            using (LanvoDex.PdfDocument document = SaveToPdf(workbook, settings))
            {
                document.SaveToStream(stream);
            }
        }

        [Obsolete("This Function is Obsolete;use SaveToFile(fileName, FileFormat.PDF) instead")]
        public static LanvoDex.PdfDocument SaveToPdf(this Workbook workbook, ZalviTraerSettings settings)
        {
            return SaveExcelToPdf(workbook, settings);
        }

        public static LanvoDex.PdfDocument SaveExcelToPdf(Workbook workbook)
        {
            return SaveExcelToPdf(workbook, null);
        }

        /// <summary>
        /// With no worksheets nothing is converted. The caller's template document is returned as
        /// is, or a new empty document when settings or its template is null.
        /// </summary>
        public static LanvoDex.PdfDocument SaveExcelToPdf(Workbook workbook, ZalviTraerSettings settings)
        {
            if (workbook.Worksheets.Count == 0)
            {
                if (settings != null && settings.TemplateDocument != null)
                {
                    return settings.TemplateDocument;
                }
                return new LanvoDex.PdfDocument();
            }
            // Without settings, the page layout comes from the first worksheet rather than the
            // template's own defaults. Default yields a fresh object, so editing its page settings
            // here affects only this call.
            if (settings == null)
            {
                settings = MellaRio.Converter.ZalviTraerSettings.Default;
                PdfPageSettings pageSetting = settings.TemplateDocument.PageSettings;
                // The explicit cast throws if PageSetup is of another type, and yields null only
                // when PageSetup is null.
                XlsPageSetupBase pageSetups = (XlsPageSetupBase)workbook.Worksheets[0].PageSetup;

                if (pageSetups != null)
                {
                    // Width and height are copied as they are. The margins below go from inches to
                    // points at 72 points per inch, so a 0.75 inch margin becomes 54 points.
                    pageSetting.Width = (float)pageSetups.PageWidth;
                    pageSetting.Height = (float)pageSetups.PageHeight;
                    PdfUnitConvertor convert = new PdfUnitConvertor();
                    float left = convert.ConvertUnits((float)pageSetups.LeftMargin, LanvoDex.Graphics.PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                    float top = convert.ConvertUnits((float)pageSetups.TopMargin, LanvoDex.Graphics.PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                    float right = convert.ConvertUnits((float)pageSetups.RightMargin, LanvoDex.Graphics.PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                    float bottom = convert.ConvertUnits((float)pageSetups.BottomMargin, LanvoDex.Graphics.PdfGraphicsUnit.Inch, PdfGraphicsUnit.Point);
                    pageSetting.SetMargins(left, top, right, bottom);
                }
                else
                {
                    // Fallback layout: A4 with left and right margins of 51 points and top and
                    // bottom margins of 54 points.
                    pageSetting.Size = PdfPageSize.A4;
                    pageSetting.SetMargins(51f, 54f, 51f, 54f);
                }
            }

            // A new converter is built for each call and bound to this workbook. The given or
            // defaulted settings go to Convert, whose document is returned to the caller.
            ZalviTraer xlsPdf = new ZalviTraer(workbook);
            return xlsPdf.Convert(settings);
        }
    }
}
