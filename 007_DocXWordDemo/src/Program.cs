/*
 * Console entry point that runs every demo once, in a fixed order: conversions, content insertion,
 * mail merge, form fields, then miscellaneous settings. It prints a line after each step and a
 * dashed banner between groups. Inputs come from ../../Document/ and outputs go to a Result
 * folder, both relative to the working directory; the Result folder is created first if missing.
 * No step catches exceptions, so a failing step stops all later ones. At the end the output folder
 * is opened and the program waits for a key.
 */
using System.IO;
using System.Diagnostics;
using System;

namespace DocX_WordDemo
{
    class Program
    {
        static void Main(string[] args)
        {
            // Paths are joined by plain string concatenation, so both must end with a separator.
            // The output path uses a backslash.
            string inputPath = @"../../Document/";
            string outputPath = @"Result\";
            string banner = new String('-', 30);
            // Must run before any step, because every save call writes into outputPath.
            UpdateDirectory(outputPath);
            #region Document Conversion
            Conversion.ConvertToDoc(inputPath + "Sample01.docx", outputPath + "ToDoc.doc");
            Console.WriteLine("ConvertToDoc finish.");
            // No extension is given here because ConvertToImg appends -index.png for each page.
            Conversion.ConvertToImg(inputPath + "Sample01.docx", outputPath + "ToImage");
            Console.WriteLine("ConverToImg finish.");
            Conversion.ConvertToPdf(inputPath + "Sample01.docx", outputPath + "ToPdf.pdf");
            Console.WriteLine("ConvertToPdf finish.");
            Conversion.ConvertToRtf(inputPath + "Sample01.docx", outputPath + "ToRtf.rtf");
            Console.WriteLine("ConvertToRtf finish.");
            Conversion.ConvertToTxt(inputPath + "Sample02.docx", outputPath + "ToTxt.txt");
            Console.WriteLine("ConvertToTxt finish.");
            #endregion
            Console.WriteLine(banner);
            #region Contents Manipulation
            Context.InsertComment(inputPath + "Sample01.docx", outputPath + "InsertComment.docx");
            Console.WriteLine("InsertComment finish.");
            Context.InsertEndnote(inputPath + "Sample01.docx", outputPath + "InsertEndnote.docx");
            Console.WriteLine("InsertEndnote finish");
            Context.InsertFootnote(inputPath + "Sample01.docx", outputPath + "InsertFootnote.docx");
            Console.WriteLine("InsertFootnote finish.");
            Context.InsertSubSuperScript(inputPath + "Sample02.docx", outputPath + "InsertSubSuperScript.docx");
            Console.WriteLine("InsertSubSuperScript finish.");
            Context.InsertTextbox(inputPath + "Sample02.docx", outputPath + "InsertTextbox.docx");
            Console.WriteLine("InsertTextbox finish.");
            Context.InsertWatermark(inputPath + "Sample02.docx", outputPath + "InsertWatermark.docx");
            Console.WriteLine("InsertWatermark finish.");
            Context.FindAndHighlight(inputPath + "Sample01.docx", outputPath + "FindAndHighlight.docx");
            Console.WriteLine("FindAndHighlight finish.");
            #endregion
            Console.WriteLine(banner);
            #region Data Binding
            MailMerge.DoMailMerge(inputPath + "Fax01.docx", outputPath + "SimpleMailMerge.docx");
            Console.WriteLine("DoMailMerge finish.");

            MailMerge.DoMailMergeEvent(inputPath + "Fax02.docx", outputPath + "MailMergeEvent.docx");
            Console.WriteLine("DoMailMergeEvent finish.");

            MailMerge.DoNestedMailMerge(inputPath + "Invoice.docx", outputPath + "NestedMailMerge.docx");
            Console.WriteLine("DoNestedMailMerge finish.");
            #endregion
            Console.WriteLine(banner);
            #region Form Field
            // Form.xml is the form description, not a document. The fill step below reads
            // UserForm.docx plus a fixed User.xml, not the output of this step.
            FormFieldOp.CreateFormField(inputPath + "Form.xml", outputPath + "CreateFormField.docx");
            Console.WriteLine("CreateFormField finish.");

            FormFieldOp.FillFormField(inputPath + "UserForm.docx", outputPath + "FillFormField.docx");
            Console.WriteLine("FillFormField finish.");
            #endregion
            Console.WriteLine(banner);
            #region Miscellaneous
            // The third argument is the password for the encrypted copy.
            Miscellaneous.Encrypt(inputPath + "Sample01.docx", outputPath + "Encrypt.docx", "Ish'kafel");
            Console.WriteLine("Encrypt finish.");

            Miscellaneous.InsertOLEObject(inputPath + "Sample02.docx", outputPath + "OLEObject.docx");
            Console.WriteLine("InsertOLEObject finish.");

            Miscellaneous.PageSetup(inputPath + "Sample01.docx", outputPath + "PageSetup.docx");
            Console.WriteLine("PageSetup finish.");

            // The macro-enabled .docm input is saved under a .docx name.
            Miscellaneous.RemoveMacro(inputPath + "Macros.docm", outputPath + "RemoveMacro.docx");
            Console.WriteLine("RemoveMacro finish.");

            Miscellaneous.SetViewMode(inputPath + "Sample01.docx", outputPath + "SetViewMode.docx");
            Console.WriteLine("SetViewMode finish");
            #endregion
            Console.WriteLine(banner);
            // Starts Explorer on the output folder as a separate process without waiting for it.
            Process.Start("explorer.exe", outputPath);
            Console.WriteLine("Press any key to quit...");
            Console.ReadKey();
        }

        /// <summary>
        /// If output directory does not exist, create it.
        /// </summary>
        /// <param name="path">directory path</param>
        static void UpdateDirectory(string path)
        {
            // CreateDirectory also creates any missing parent folders; the Exists check only skips
            // the call when the folder is already there.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }
    }
}
