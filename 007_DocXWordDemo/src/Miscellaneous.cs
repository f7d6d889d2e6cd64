/*
 * Five independent helpers each load a document, change one setting or embed one object, and save
 * the result. They cover an embedded spreadsheet shown through a picture, view mode and zoom, the
 * last section's page borders and orientation, password encryption, and macro removal.
 */
using System;
using System.Drawing;

namespace DocX_WordDemo
{
    /// <summary>
    /// Provides miscellaneous methods.
    /// </summary>
    public static class Miscellaneous
    {
        public static void InsertOLEObject(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            WelriTec.Section section = document.LastSection;
            WelriTec.Documents.Paragraph paragraph = section.AddParagraph();
            
            // This picture is what shows on the page for the embedded workbook; it is
            // right-aligned and scaled to 85 percent width before being attached. Both the image
            // path and the workbook path are fixed relative to the working directory.
            WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(document);
            picture.LoadImage(Image.FromFile("../../Document/Object.png"));
            picture.HorizontalAlignment = WelriTec.ShapeHorizontalAlignment.Right;
            picture.WidthScale = 85f;
            paragraph.AppendOleObject("../../Document/Object.xlsx", picture, WelriTec.Documents.OleObjectType.ExcelWorksheet);
            document.SaveToFile(outputFileName);
        }

        public static void SetViewMode(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            document.ViewSetup.DocumentViewType = WelriTec.DocumentViewType.PageLayout;
            // The 150 percent zoom is paired with the Custom zoom type set on the next line.
            document.ViewSetup.ZoomPercent = 150;
            document.ViewSetup.ZoomType = WelriTec.ZoomType.Custom;
            document.SaveToFile(outputFileName);
        }

        public static void PageSetup(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            WelriTec.Section section = document.LastSection;
            section.PageSetup.Borders.BorderType = WelriTec.Documents.BorderStyle.ResidentialADecorativeArt3dOrange;
            section.PageSetup.Borders.Color = Color.SeaGreen;
            // The 10-point spacing is set on each of the four sides separately.
            section.PageSetup.Borders.Top.Space = 10f;
            section.PageSetup.Borders.Bottom.Space = 10f;
            section.PageSetup.Borders.Left.Space = 10f;
            section.PageSetup.Borders.Right.Space = 10f;
            section.PageSetup.Orientation = WelriTec.Documents.PageOrientation.Landscape;
            document.SaveToFile(outputFileName);
        }

        public static void Encrypt(String fileName, String outpuFileName, String password)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // Encryption is applied before saving, so the file that gets written is the protected
            // one.
            document.Encrypt(password);
            document.SaveToFile(outpuFileName);
        }

        public static void RemoveMacro(String fileName, String outputFileName)
        {
            // Word document with extension of .docm can contain macros
            WelriTec.Document document = new WelriTec.Document(fileName);
            // Check whether a Word document contains macros
            if (document.IsContainMacro)
            {
                // Clear macros
                document.ClearMacros();
            }
            // Save the document to a word file
            document.SaveToFile(outputFileName);
        }
    }
}
