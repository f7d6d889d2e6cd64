/*
 * Copies the header of document1's first section into the first-page header of document2's first
 * section, enables the first-page header setting on every section of document2, and saves
 * document2 as output.docx.
 */
using WelriTec;


namespace InsertHeader
{
    class Program
    {
        static void Main(string[] args)
        {

            Document document1 = new Document();


            document1.LoadFromFile("document1.docx");

            Document document2 = new Document();
            document2.LoadFromFile("document2.docx");

            HeaderFooter fheader = document1.Sections[0].HeadersFooters.Header;
            HeaderFooter sheader = document2.Sections[0].HeadersFooters.FirstPageHeader;
            foreach (Section section in document2.Sections)
            {


                section.PageSetup.DifferentFirstPageHeaderFooter = true;

            }
            // Clearing first keeps document2's old paragraphs from staying ahead of the copied
            // objects.
            sheader.Paragraphs.Clear();  
            foreach (DocumentObject obj in fheader.ChildObjects)
            {
                sheader.ChildObjects.Add(obj.Clone());
            }
            document2.SaveToFile("output.docx", FileFormat.Docx);
            
        }
    }
}
