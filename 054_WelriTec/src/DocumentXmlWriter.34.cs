/*
 * Writes a collection of text boxes as XML and picks one of two markup layouts for each box.
 * WriteTextBoxes passes each box to WriteTextBox2. That method sends boxes with a non-zero
 * rotation to WriteRotatedTextBox and all others to WriteShape with the group flag set.
 * WriteRotatedTextBox wraps the box in run, picture and shape elements, then calls WriteShape with
 * the flag cleared. Every method writes through the shared xmlWriter, so start and end elements
 * must stay balanced across calls.
 */
using System;
using System.Text;
using WelriTec.Collections;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
    private void WriteTextBoxes(TextBoxItemCollection collection)
    {
        foreach (TextBox node in collection)
        {
            WriteTextBox2(node);
        }
    }
    private void WriteTextBox2(TextBox node)
    {
        // A rotation of zero takes the plain path, and any other value, positive or negative,
        // takes the rotated one.
        if (node.Format.Rotation != 0)
        {
            WriteRotatedTextBox(node);
        }
        else
        {
            WriteShape(node,true);
        }
    }
    private void WriteShape(TextBox tb,bool IsGroupShape)
    {
        StringBuilder pParaIDText = new StringBuilder();
        // The matching end element for this AlternateContent wrapper is written at the end of the
        // method under the same flag.
        if (IsGroupShape)
        {
            xmlWriter.WriteStartElement("mc", "AlternateContent");
            WriteCharacterFormat3(tb.CharacterFormat);
        }
        xmlWriter.WriteStartElement("mc", "Choice");
        xmlWriter.WriteStartElement("mc", "Choice");
        xmlWriter.WriteAttributeString("Requires", string.Format("wps", tb.Format.ShapeTypeId));
        WriteTextBox(tb.Format);
        WriteFill(tb);
        xmlWriter.WriteStartElement("wps", "bodyPr");
        pParaIDText = new StringBuilder();
        if (tb.Format.IsFitShapeToText)
        {
            pParaIDText.Append("");
        }
        // Each check compares the same LayoutFlowAlt value, so at most one of these strings is
        // appended; for example, TopToBottom yields "VERT".
        if (tb.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.LeftToRightRotated)
        {
            pParaIDText.Append("vert270");
        }
        if (tb.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.RightToLeftRotated)
        {
            pParaIDText.Append("horzOverflow");
        }
        if (tb.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.RightToLeft)
        {
            pParaIDText.Append("vertOverflow");
        }
        if (tb.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.TopToBottom)
        {
            pParaIDText.Append("VERT");
        }
        if (tb.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.TopToBottomRotated)
        {
            pParaIDText.Append("vert");
        }
        // A flow that matches none of the checks leaves the builder empty, so no vert attribute is
        // written.
        if (!string.IsNullOrEmpty(pParaIDText.ToString()))
        {
            xmlWriter.WriteAttributeString("vert", pParaIDText.ToString());
        }
        // Margins are written only when the shape is not sized to fit its text.
        if (!tb.Format.IsFitShapeToText)
        {
            WriteTextBoxMargins(tb);
        }
        xmlWriter.WriteStartElement("wps", "spAutoFit");
        // Body items are written in their collection order inside the spAutoFit element opened
        // just above.
        for (int i = 0; i < tb.Body.Items.Count; i++)
        {
          WriteRegion(tb.Body.Items[i],false);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        WriteWrapping(tb.Format.TextWrappingStyle, tb.Format.TextWrappingType);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        if (IsGroupShape)
        {
            xmlWriter.WriteEndElement();
        }
    }
    private void WriteRotatedTextBox(TextBox tb)
    {
       xmlWriter.WriteStartElement("w", "r");
       WriteCharacterFormat3(tb.CharacterFormat);
       xmlWriter.WriteStartElement("w", "pict");
       xmlWriter.WriteStartElement("v", "shape");
       xmlWriter.WriteAttributeString("id", "Text");
       WriteTextBox(tb);
       xmlWriter.WriteEndElement();
       // This nested run writes the same box again through WriteShape, this time without the
       // AlternateContent wrapper.
       xmlWriter.WriteStartElement("w", "r");
       WriteShape(tb,false);
       xmlWriter.WriteEndElement();
       xmlWriter.WriteEndElement();
       xmlWriter.WriteEndElement();
    }
}
