// Written from its caller (Program.Main, .dwg input): a drawing rendered to PDF through Aspose.CAD at the given page size.
using Aspose.CAD.ImageOptions;
using System;

namespace ZalviTraor
{
    class CadExport
    {
        public static int CadExportToPdf(string input, string output, int drawType, bool automaticLayoutsScaling, int pageWidth, int pageHeight)
        {
            int status = 0;
            try
            {
                using (Aspose.CAD.Image image = Aspose.CAD.Image.Load(input))
                {
                    CadRasterizationOptions rasterization = new CadRasterizationOptions
                    {
                        PageWidth = pageWidth,
                        PageHeight = pageHeight,
                        AutomaticLayoutsScaling = automaticLayoutsScaling,
                        DrawType = (CadDrawTypeMode)drawType
                    };
                    PdfOptions pdfOptions = new PdfOptions { VectorRasterizationOptions = rasterization };
                    image.Save(output, pdfOptions);
                }
            }
            catch (Exception ex1)
            {
                Console.WriteLine(ex1.Message);
                status = -1;
            }
            return status;
        }
    }
}
