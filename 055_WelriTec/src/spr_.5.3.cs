/*
 * Serializes text boxes as nested XML elements through the shared xmlWriter. Each box goes to
 * WriteShapeElement, or to WriteRotatedTextBox when its rotation is nonzero; that method writes
 * rotated shape properties and then reuses WriteShapeElement without its outer wrapper. Every
 * element opened is closed in reverse order, keeping the output balanced.
 */
using WelriTec;
using System.Text;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class sprọ
{
    #region Methods

    private void WriteTextBoxes(TextBoxItemCollection textBoxes)
    {
        foreach (TextBox textBox in textBoxes)
        {
            WriteTextBox(textBox);
        }
    }

    /// <summary>
    /// Any rotation other than 0, for example 90, takes the rotated path; 0 writes the shape inside
    /// its own outer element.
    /// </summary>
    private void WriteTextBox(TextBox textBox)
    {
        if (textBox.Format.Rotation != 0)
        {
            WriteRotatedTextBox(textBox);
        }
        else
        {
            WriteShapeElement(textBox, true);
        }
    }

    /// <summary>
    /// inRun controls only the outermost element and its character properties; the rotated path
    /// passes false because it has already written them.
    /// </summary>
    private void WriteShapeElement(TextBox textBox, bool inRun)
    {
        string styleName = "style";

        if (inRun)
        {
            xmlWriter.WriteStartElement(styleName, styleName);
            WriteRunProperties(textBox.CharacterFormat);
        }

        xmlWriter.WriteStartElement(styleName, styleName);
        xmlWriter.WriteStartElement(styleName, styleName);
        // The value is "v:" followed by the shape type id, so id 202 gives "v:202".
        xmlWriter.WriteAttributeString(styleName, string.Format("v:{0}", textBox.Format.ShapeTypeId));
        WriteTextBox(textBox.Format);
        WriteBackground(textBox);

        xmlWriter.WriteStartElement(styleName, styleName);
        StringBuilder style = new StringBuilder();

        // Fragments are appended in order: the fit-to-text fragment first, then at most one for
        // the layout flow; the default case adds nothing.
        if (textBox.Format.IsFitShapeToText)
        {
            style.Append(styleName);
        }

        switch (textBox.Format.LayoutFlowAlt)
        {
            case TextDirection.LeftToRightRotated:
                style.Append(styleName);
                break;
            case TextDirection.TopToBottom:
                style.Append(styleName);
                break;

            case TextDirection.TopToBottomRotated:
                style.Append(styleName);
                break;

            case TextDirection.RightToLeft:
                style.Append(styleName);
                break;

            case TextDirection.RightToLeftRotated:
                style.Append(styleName);
                break;

            default:
                break;
        }
        // The attribute is written only when at least one fragment was appended.
        if (!string.IsNullOrEmpty(style.ToString()))
            xmlWriter.WriteAttributeString(styleName, style.ToString());

        // Margins are written only when the shape does not fit to text.
        if (!textBox.Format.IsFitShapeToText)
        {
            WriteTextBoxMargins(textBox);
        }

        xmlWriter.WriteStartElement(styleName, styleName);
        for (int index = 0; index < textBox.Body.Items.Count; index++)
        {
            WriteBodyRegion(textBox.Body.Items[index], false);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        // Wrapping follows the closed text content, inside the shape element.
        WriteTextWrapping(textBox.Format.TextWrappingStyle, textBox.Format.TextWrappingType);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // Closes the outer element opened only when inRun was true.
        if (inRun)
            xmlWriter.WriteEndElement();
    }

    private void WriteRotatedTextBox(TextBox textBox)
    {
        string styleName = "style";

        xmlWriter.WriteStartElement(styleName, styleName);
        WriteRunProperties(textBox.CharacterFormat);

        xmlWriter.WriteStartElement(styleName, styleName);

        xmlWriter.WriteStartElement(styleName, styleName);

        xmlWriter.WriteAttributeString(styleName, styleName);
        WriteRotatedShapeProperties(textBox);
        xmlWriter.WriteEndElement();

        // The three closes below end this wrapper, the middle container and the outer element.
        xmlWriter.WriteStartElement(styleName, styleName);

        WriteShapeElement(textBox, false);

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
    #endregion
}
