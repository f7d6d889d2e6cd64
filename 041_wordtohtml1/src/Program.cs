/*
 * Converts each command-line file to an HTML file beside it, choosing a converter by the name's
 * ending: .docx, .xlsx, .pdf or .txt. Arguments are handled in turn, and each output path is the
 * input path with its extension replaced by .html. Names with any other ending are reported as
 * errors. After all arguments it waits for a line of input before exiting.
 */
using WelriTec;
using LanvoDex;
using MellaRio;
using System;




namespace wordtohtml1
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("Tohtml  Ver0.4  (2026.3.9) " + "\r\n");

            int count = args.Length;

            Console.WriteLine("infile count= {0} " + "\r\n", count);

            string filename;
            string str;
            int lok;

             for (int i = 0; i < count; i++)
            { // 指定したファイルを処理する
                // Reset for each file so an earlier success or output name never leaks into this
                // file's report.
                lok = 0;
                str = "";

                filename = args[i];
                Console.WriteLine("infile  : {0} ", filename);

                // The match is case-sensitive, and a length of at least 6 requires one character
                // before the 5-character extension, so "a.docx" becomes "a.html" while ".docx"
                // alone or "A.DOCX" is rejected.
                if (filename.Length >=6 && filename.EndsWith(".docx"))
                {
                    // 拡張子をhtmlに変換する
                    str = filename.Substring(0, filename.Length-5) + ".html";

                    // アプリケーションコントロールを作成する
                    using (WelriTec.Document document = new WelriTec.Document())
                    {
                        // ファイルをロードする
                        document.LoadFromFile(filename);
                        document.SaveToFile(str, WelriTec.FileFormat.Html);
                    }
                    lok = 1;
                }

                if (filename.Length >= 6 && filename.EndsWith(".xlsx"))
                {
                    // 拡張子をhtmlに変換する
                    str = filename.Substring(0, filename.Length - 5) + ".html";

                    using (Workbook workbook = new Workbook())
                    {
                        workbook.LoadFromFile(filename);

                        //コントロールを保存する
                        workbook.SaveToFile(str, MellaRio.FileFormat.Html);
                    }
                    lok = 1;
                }

                // The extension here is 4 characters, so 4 are cut: "r.pdf" becomes "r.html".
                if (filename.Length >= 5 && filename.EndsWith(".pdf"))
                {
                    // 拡張子をhtmlに変換する
                    str = filename.Substring(0, filename.Length - 4) + ".html";

                    // アプリケーションコントロールを作成する
                    using (PdfDocument pdf = new PdfDocument())
                    {
                        // ファイルをロードする
                        pdf.LoadFromFile(filename);
                        pdf.SaveToFile(str, LanvoDex.FileFormat.HTML);
                    }
                    lok = 1;
                }

                if (filename.Length >= 5 && filename.EndsWith(".txt"))
                {
                    // 拡張子をhtmlに変換する
                    str = filename.Substring(0, filename.Length - 4) + ".html";

                    Aspose.Words.Document doc = new Aspose.Words.Document(filename);

                    doc.Save(str);
                    lok = 1;
                }

                // At most one branch above can match because a name has only one ending, and lok
                // stays 0 if none did.
                if (lok == 1)
                {
                    Console.WriteLine("outfile : {0}  " + "\r\n", str);
                }
                else
                {
                    Console.WriteLine("  filename err ");
                    

                }


            }
            // Keeps the console open until Enter is pressed.
            Console.ReadLine();
        }
    }
}
