// Tests of 046_PDFpagesDLL: the page count of a PDF, the access word check and a missing file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PDFpagesDLL;
using Xunit;

namespace PDFpagesDLL.Tests
{
    public class PagesInfoTests : IDisposable
    {
        const string AccessWord = "madeinLantanex";
        readonly string dir = Path.Combine(Path.GetTempPath(), "pdfpages-tests-" + Guid.NewGuid().ToString("N"));

        public PagesInfoTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>Writes a plain PDF with the given number of empty pages (objects and cross-reference table by hand).</summary>
        string MakePdf(string name, int pages)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>" };
            var kids = new StringBuilder();
            for (int i = 0; i < pages; i++)
            {
                kids.Append(3 + i).Append(" 0 R ");
            }
            objects.Add("<< /Type /Pages /Kids [" + kids + "] /Count " + pages + " >>");
            for (int i = 0; i < pages; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 200 200] >>");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            var path = Path.Combine(dir, name);
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            return path;
        }

        [Fact]
        public void CountsThePagesOfAPdf()
        {
            var pdf = MakePdf("three.pdf", 3);

            Assert.Equal("3", new PagesInfo().GetFilePages(pdf, AccessWord, ""));
        }

        [Fact]
        public void WrongAccessWordAnswersZeroWithoutReading()
        {
            var pdf = MakePdf("three.pdf", 3);

            Assert.Equal("0", new PagesInfo().GetFilePages(pdf, "madeinlantanex", ""));
            Assert.Equal("0", new PagesInfo().GetFilePages(pdf, "", ""));
        }

        [Fact]
        public void PathShorterThanAnExtensionAnswersZero()
        {
            Assert.Equal("0", new PagesInfo().GetFilePages("a", AccessWord, ""));
        }

        [Fact]
        public void MissingFileAnswersZero()
        {
            Assert.Equal("0", new PagesInfo().GetFilePages(Path.Combine(dir, "none.pdf"), AccessWord, ""));
        }
    }
}
