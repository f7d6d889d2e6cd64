/*
 * Writes each text box in a collection to the shared xmlWriter, choosing a path by its rotation. A
 * rotated box gets a wrapper holding WriteTextBox2 output and then a WriteShape call without the
 * inline element. An unrotated box goes straight to WriteShape, which writes format, background, a
 * style attribute, the body regions and the wrapping settings. Every start element here has an end
 * element, so later writes land in the right parent.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Text;

partial class WordXmlWriter : IDisposable
{
    private void WriteItems(TextBoxItemCollection textBoxes)
    {
        foreach (TextBox item in textBoxes)
        {
            WriteTextBox3(item);
        }
    }

    private void WriteTextBox3(TextBox textbox)
    {
        // Any nonzero rotation, positive or negative, takes the rotated path.
        if (textbox.Format.Rotation != 0)
        {
            WriteRotatedTextBox(textbox);
        }
        else
        {
            WriteShape(textbox, true);
        }
    }

    private void WriteShape(TextBox textbox, bool isInlineShape)
    {
        int i;

        // This outer element, with its run properties, is closed at the end of the method. The
        // rotated path passes false because it has already opened its own outer element.
        if (isInlineShape)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
            WriteRunProperties(textbox.CharacterFormat);
        }
        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), string.Format(BookmarkStart.b("", 10), textbox.Format.ShapeTypeId));
        WriteTextBox(textbox.Format);
        WriteBackground(textbox);
        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));

        // Gathers at most two fragments: one for fit-to-text and one for any of the five listed
        // flow directions. Any other direction adds nothing, and an empty result writes no
        // attribute.
        StringBuilder sb = new StringBuilder();
        if (textbox.Format.IsFitShapeToText)
        {
            sb.Append(BookmarkStart.b("", 10));
        }

        if (textbox.Format.LayoutFlowAlt == TextDirection.TopToBottom)
        {
            sb.Append(BookmarkStart.b("", 10));
        }
        else if (textbox.Format.LayoutFlowAlt == TextDirection.LeftToRightRotated)
        {
            sb.Append(BookmarkStart.b("", 10));
        }
        else if (textbox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
        {
            sb.Append(BookmarkStart.b("", 10));
        }
        else if (textbox.Format.LayoutFlowAlt == TextDirection.RightToLeft)
        {
            sb.Append(BookmarkStart.b("", 10));
        }
        else if (textbox.Format.LayoutFlowAlt == TextDirection.RightToLeftRotated)
        {
            sb.Append(BookmarkStart.b("", 10));
        }

        if (!string.IsNullOrEmpty(sb.ToString()))
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), sb.ToString());
        }

        // The text box's own settings are written only when the shape does not fit its text.
        if (!textbox.Format.IsFitShapeToText)
        {
            WriteTextBox(textbox);
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
        // The body items are written in order, each with the flag false.
        for (i = 0; i < textbox.Body.Items.Count; i++)
        {
            WriteBodyRegion(textbox.Body.Items[i], false);
        }

        xmlWriter.WriteEndElement();

        // Closes the element opened before the style attribute, so the wrapping lands in the
        // shape's middle element.
        xmlWriter.WriteEndElement();
        WriteTextWrapping(textbox.Format.TextWrappingStyle, textbox.Format.TextWrappingType);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        if (isInlineShape)
        {
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteRotatedTextBox(TextBox textbox)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        WriteRunProperties(textbox.CharacterFormat);

        // Nesting: the element at 109 holds the rotated content, and the one at 113 holds the
        // shape. Both sit inside 108, which sits inside 105.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        WriteTextBox2(textbox);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        WriteShape(textbox, false);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
