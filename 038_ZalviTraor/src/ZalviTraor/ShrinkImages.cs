// Written from its caller (Program.Main's PDF-to-PDF shrink branch): pages rendered over LanvoDex, shrunk to 1/nRate, pixels lighter than the white threshold made white, and put back into a new PDF.
using LanvoDex;
using LanvoDex.Graphics;
using System;
using System.Drawing;

namespace ZalviTraor
{
    class ShrinkImages
    {
        public static int Convert(string input, string password, string output, int nStart, int nEnd, int nThresold, int nRate)
        {
            int status = 0;
            try
            {
                int rate = nRate < 1 ? 1 : nRate;
                PdfDocument doc = new PdfDocument(input, password);
                PdfDocument docNew = new PdfDocument();
                int nLen = nEnd > doc.Pages.Count ? doc.Pages.Count : nEnd;
                for (int i = nStart; i <= nLen; i++)
                {
                    SizeF size = doc.Pages[i - 1].Size;
                    using (Image page = doc.SaveAsImage(i - 1))
                    using (Bitmap small = new Bitmap(page, Math.Max(1, page.Width / rate), Math.Max(1, page.Height / rate)))
                    {
                        for (int y = 0; y < small.Height; y++)
                        {
                            for (int x = 0; x < small.Width; x++)
                            {
                                Color c = small.GetPixel(x, y);
                                if ((c.R + c.G + c.B) / 3 >= nThresold)
                                {
                                    small.SetPixel(x, y, Color.White);
                                }
                            }
                        }
                        PdfPageBase pageNew = docNew.Pages.Add(size, new PdfMargins(0));
                        pageNew.Canvas.DrawImage(PdfImage.FromImage(small), 0, 0, size.Width, size.Height);
                    }
                }
                docNew.SaveToFile(output);
                docNew.Close();
                doc.Close();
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
