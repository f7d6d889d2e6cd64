/*
 * Loads an RTF document, removes every break object from the paragraphs of its first section only,
 * then saves the result as a new RTF file and starts it.
 */
using WelriTec;
using WelriTec.Documents;

namespace LoadRTFfile
{
    class Program
    {
        static void Main(string[] args)
        {
            //Create document
            Document doc = new Document();

            //Load from rtf file
            doc.LoadFromFile("input.rtf", FileFormat.Rtf);

            for (int i = 0; i < doc.Sections[0].Paragraphs.Count; i++)
            {
                Paragraph paragraph = doc.Sections[0].Paragraphs[i];
                for (int j = 0; j < paragraph.ChildObjects.Count; j++)
                {
                    DocumentObject documentObject = paragraph.ChildObjects[j];
                    if (documentObject.DocumentObjectType == DocumentObjectType.Break)
                    {
                        Break b = documentObject as Break;
                        paragraph.ChildObjects.Remove(b);
                        // Removing a child shifts later children down one index, so stepping back
                        // rechecks that index; removing at j=2 moves the old child 3 to 2.
                        j--;
                    }
                }
            }

            doc.SaveToFile("output.rtf", FileFormat.Rtf);
            System.Diagnostics.Process.Start("output.rtf");
        }
    }
}
