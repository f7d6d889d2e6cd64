/*
 * Each static method here loads a Word document from one path, adds one kind of content or
 * formatting, and saves the result to a second path. Every method opens its own document instance,
 * so the methods share no state and can run in any order. New paragraphs are added at the end of
 * the last section. The comment, footnote and endnote methods instead attach to that section's
 * first paragraph.
 */
using System;
using System.Drawing;

namespace DocX_WordDemo
{
    /// <summary>
    /// Provides methods for inserting contents into document.
    /// </summary>
    public static class Context
    {
        /// <summary>
        /// The last section is fetched only to reach its document, where the watermark is set:
        /// 90-point text laid out diagonally.
        /// </summary>
        public static void InsertWatermark(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            WelriTec.Section section = document.LastSection;
            WelriTec.TextWatermark watermark = new WelriTec.TextWatermark();
            watermark.Text = "TextWatermark Demo";
            watermark.FontSize = 90f;
            watermark.Layout = WelriTec.Documents.WatermarkLayout.Diagonal;
            section.Document.Watermark = watermark;
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// Each AppendText call returns its own text range, so setting SubSuperScript on the
        /// returned range formats only that run. The first paragraph reads E=mc with a raised 2,
        /// and the second reads Fn=Fn-1+Fn-2 with lowered indices.
        /// </summary>
        public static void InsertSubSuperScript(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            WelriTec.Section section = document.LastSection;
            // append new paragraph to insert content
            WelriTec.Documents.Paragraph paragraph = section.AddParagraph();
            // The base text goes in a separate run so that the next run can be raised without
            // affecting it.
            paragraph.AppendText("E=mc");
            paragraph.AppendText("2").CharacterFormat.SubSuperScript = WelriTec.Documents.SubSuperScript.SuperScript;
            // append new paragraph to insert content
            paragraph = section.AddParagraph();
            paragraph.AppendText("F");
            paragraph.AppendText("n").CharacterFormat.SubSuperScript = WelriTec.Documents.SubSuperScript.SubScript;
            paragraph.AppendText("=F");
            paragraph.AppendText("n-1").CharacterFormat.SubSuperScript = WelriTec.Documents.SubSuperScript.SubScript;
            paragraph.AppendText("+F");
            paragraph.AppendText("n-2").CharacterFormat.SubSuperScript = WelriTec.Documents.SubSuperScript.SubScript;
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// Builds a 200 by 30 textbox in a new paragraph at the end of the last section, styles its
        /// frame, and then fills the box's own body with one line of text.
        /// </summary>
        public static void InsertTextbox(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            WelriTec.Section section = document.LastSection;
            // append paragraph to insert the textbox
            WelriTec.Fields.TextBox textBox = section.AddParagraph().AppendTextBox(200, 30);
            // This centers the box shape itself; the text inside is centered separately, on the
            // inner paragraph further down.
            textBox.Format.HorizontalAlignment = WelriTec.ShapeHorizontalAlignment.Center;
            textBox.Format.LineColor = Color.DarkBlue;
            textBox.Format.LineStyle = WelriTec.Documents.TextBoxLineStyle.Simple;
            textBox.Format.FillColor = Color.MediumPurple;
            // add new paragraph to insert content
            WelriTec.Documents.Paragraph paragraph = textBox.Body.AddParagraph();
            // append text to textbox
            WelriTec.Fields.TextRange range = paragraph.AppendText("Textbox in Word Document");
            // Font settings apply only to the returned range, which is the single run holding the
            // text.
            range.CharacterFormat.FontName = "Century Gothic";
            range.CharacterFormat.FontSize = 20;
            range.CharacterFormat.TextColor = Color.White;
            // align text to the center
            paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// Paragraphs[0] requires the last section to have at least one paragraph. The comment is
        /// appended to that paragraph, and its author and initials are then set on the comment's
        /// format.
        /// </summary>
        public static void InsertComment(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // get the first paragraph of the last section
            WelriTec.Documents.Paragraph paragraph = document.LastSection.Paragraphs[0];
            // insert comment to this paragraph
            WelriTec.Fields.Comment comment = paragraph.AppendComment("Produced by Microsoft");
            comment.Format.Author = "Ish'kafel";
            comment.Format.Initial = "Dark Seer";
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// The note text is not passed to AppendFootnote; it goes into a fresh paragraph added to
        /// the note's own text body.
        /// </summary>
        public static void InsertFootnote(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // get the first paragraph of the last section
            WelriTec.Documents.Paragraph paragraph = document.LastSection.Paragraphs[0];
            // insert a footnote
            WelriTec.Fields.Footnote footnote = paragraph.AppendFootnote(WelriTec.FootnoteType.Footnote);
            footnote.TextBody.AddParagraph().AppendText("This is a footnote.");
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// Same steps as InsertFootnote; only the FootnoteType argument passed to AppendFootnote
        /// differs.
        /// </summary>
        public static void InsertEndnote(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // get the first paragraph of the last section
            WelriTec.Documents.Paragraph paragraph = document.LastSection.Paragraphs[0];
            // insert an endnote
            WelriTec.Fields.Footnote endnote = paragraph.AppendFootnote(WelriTec.FootnoteType.Endnote);
            endnote.TextBody.AddParagraph().AppendText("This is an endnote.");
            document.SaveToFile(outputFileName);
        }

        /// <summary>
        /// FindAllString is called with both flags false. Every match becomes a single range with a
        /// yellow highlight, and when nothing matches the document is saved unchanged.
        /// </summary>
        public static void FindAndHighlight(String fileName, String outputFileName)
        {
            WelriTec.Document document = new WelriTec.Document(fileName);
            // find all the matched string of document
            WelriTec.Documents.TextSelection[] textSelections = document.FindAllString("Adventure", false, false);
            foreach (WelriTec.Documents.TextSelection selection in textSelections)
            {
                // highlight it
                selection.GetAsOneRange().CharacterFormat.HighlightColor = Color.Yellow;
            }
            document.SaveToFile(outputFileName);
        }
    }
}
