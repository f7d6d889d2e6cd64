// Written from its caller (Program.Main, input other than .pdf/.dwg): Office files to PDF is DocumentConverter.ConvertDocument, the part's own converter under another name.
namespace ZalviTraor
{
    class OtherToPDF
    {
        public static int Convert(string input, string output)
        {
            return DocumentConversion.DocumentConverter.ConvertDocument(input, output);
        }
    }
}
