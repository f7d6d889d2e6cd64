/*
 * Imports markup into a document body and checks markup against an embedded schema. ImportBody
 * parses the markup into Document, walks the root's children to collect a base address and
 * style-bearing elements, and feeds their style text to styleResolver. It then turns the content
 * node's context into page-level settings and converts the node's children into a detached
 * TextBodyPart, which is pasted into the target body. ValidateXhtml runs the markup through a
 * chain of replacement passes, wraps it in a root carrying the schema's target namespace and reads
 * it through a validating reader, where any exception means failure.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class HtmlImporter : ConverterBase, IDisposable
{
    /// <summary>
    /// Content is built in a separate TextBodyPart and reaches body only through PasteAt with index
    /// and count. Afterwards the first imported paragraph's format and style are copied onto
    /// body.ChildObjects[index], which is cast to Paragraph.
    /// </summary>
    public void ImportBody(IBody body, string html, int index, int count)
    {
        // Runs before the fields below are assigned, so nothing it resets can overwrite them.
        ResetState();
        BaseDirectoryText = body.Document.HtmlBaseUrl;
        // baseUri is set only when the document's base is a well-formed absolute URI; a relative
        // path leaves it unset here.
        if (Uri.IsWellFormedUriString(BaseDirectoryText, UriKind.Absolute))
            baseUri = new Uri(BaseDirectoryText);

        // New items go into bodyRegions, the item list of this detached part, so body is untouched
        // until PasteAt.
        TextBodyPart textBodyPart = new TextBodyPart(body.Document);
        bodyRegions = textBodyPart.BodyItems;
        currentParagraph = null;
        bodyRegions.Document.Settings.drl().dxk();
        // Document.DocumentElement is read just below, so this parse has to come first.
        ValidateDocument(html);
        TextState = new ImportState();
        // contentNode starts as the root element and is replaced only by a matching child found in
        // the loop. If none matches, the root itself is converted.
        XmlNode contentNode = Document.DocumentElement;
        List<XmlElement> styleElements = new List<XmlElement>();

        // Names are lower-cased before every comparison, so element matching ignores case.
        if (contentNode.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 17))
        {
            foreach (XmlNode node in contentNode.ChildNodes)
            {
                if (node.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 17)
                    && node.NodeType == XmlNodeType.Element)
                {
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.NodeType != XmlNodeType.Element)
                            continue;
                        string childName = child.LocalName.ToLower();
                        if (childName == WelriTec.Collections.ColumnCollection.b("", 17))
                        {
                            SetBaseDirectory(GetAttributeValue(child, WelriTec.Collections.ColumnCollection.b("", 17)));
                            // A child attribute updates the base directory, but baseUri is taken
                            // from it only when no absolute URI came from the document setting.
                            if (baseUri == null && Uri.IsWellFormedUriString(GetBaseDirectory(), UriKind.Absolute))
                                baseUri = new Uri(GetBaseDirectory());
                        }
                        else if (childName == WelriTec.Collections.ColumnCollection.b("", 17))
                        {
                            styleElements.Add(child as XmlElement);
                        }
                        else if (childName == WelriTec.Collections.ColumnCollection.b("", 17))
                        {
                            XmlElement element = child as XmlElement;
                            string firstValue = element.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 17));
                            string secondValue = element.GetAttribute(WelriTec.Collections.ColumnCollection.b("", 17));
                            // The element is kept only when both attributes are non-empty after
                            // trimming and the first matches case-insensitively. A second
                            // attribute holding only spaces drops it.
                            if (!string.IsNullOrEmpty(firstValue)
                                && (firstValue = firstValue.Trim()).Length > 0
                                && firstValue.ToLower() == WelriTec.Collections.ColumnCollection.b("", 17)
                                && !string.IsNullOrEmpty(secondValue)
                                && (secondValue = secondValue.Trim()).Length > 0)
                            {
                                styleElements.Add(element);
                            }
                        }
                    }
                }
                // This test runs after the inner loop for each child, so the walk stops at the
                // first match and later children are not scanned.
                if (node.LocalName.ToLower() == WelriTec.Collections.ColumnCollection.b("", 17))
                {
                    contentNode = node;
                    break;
                }
            }
        }

        // Style sources go to styleResolver in document order, after the walk and before any
        // content is converted.
        foreach (XmlElement styleElement in styleElements)
        {
            string elementName = styleElement.LocalName.ToLower();
            // One kind passes its inner text directly; the other has its text loaded through
            // LoadSourceText.
            if (elementName == WelriTec.Collections.ColumnCollection.b("", 17))
                styleResolver.mxf(styleElement.InnerText);
            else if (elementName == WelriTec.Collections.ColumnCollection.b("", 17))
                styleResolver.mxf(LoadSourceText(styleElement));
        }

        // pushed decides whether ElementStack is peeked here, and the same flag goes to PopStyle
        // after the children are converted.
        bool pushed = ConvertXmlValue(contentNode);
        if (pushed)
        {
            ElementContext context = ElementStack.Peek();
            // RootElement keeps a clone taken before the highlight color is cleared on the context
            // below.
            RootElement = context.Clone();
            Color backColor = context.GetHighlightColor();
            if (!backColor.IsEmpty)
            {
                body.Document.Background.Type = BackgroundType.Color;
                Color color = context.GetHighlightColor();
                // A zero alpha is replaced by rebuilding the color from its RGB parts;
                // Color.FromArgb with three arguments sets alpha to 255, so (0,10,20,30) becomes
                // (255,10,20,30).
                if (color.A != 0)
                {
                    body.Document.Background.Color = context.GetHighlightColor();
                }
                else
                {
                    Background background = body.Document.Background;
                    Color red = context.GetHighlightColor();
                    Color green = context.GetHighlightColor();
                    Color blue = context.GetHighlightColor();
                    background.Color = Color.FromArgb((int)red.R, (int)green.G, (int)blue.B);
                }
                // Once moved to the document background, the color is cleared on the root context.
                context.SetHighlightColor(Color.Empty);
            }
            else if (context.GetPicture() != null)
            {
                body.Document.Background.Type = BackgroundType.Picture;
                body.Document.Background.Picture = context.GetPicture();
            }

            SizeF pageSize = body.Document.Sections[0].PageSetup.PageSize;
            // Width comes from GetKerning and height from GetScaling. For example, 800 and 600 set
            // Landscape and an 800×600 page, while 600 and 800 keep the orientation.
            if (context.GetKerning() != 0 && context.GetScaling() != 0)
            {
                if (context.GetKerning() > context.GetScaling())
                    body.Document.Sections[0].PageSetup.Orientation = PageOrientation.Landscape;
                body.Document.Sections[0].PageSetup.PageSize = new SizeF((float)context.GetKerning(), (float)context.GetScaling());
            }
            else if (context.GetKerning() != 0)
            {
                // With only a width present, the first section keeps its current page height.
                body.Document.Sections[0].PageSetup.PageSize = new SizeF((float)context.GetKerning(), pageSize.Height);
            }

            // Line pitch and pitch type are applied together, only for a positive value.
            if (context.GetCharacterSpacing() > 0f)
            {
                body.Document.Sections[0].PageSetup.LinePitch = context.GetCharacterSpacing();
                body.Document.Sections[0].PageSetup.PitchType = context.GetGridPitch();
            }
        }

        // Children are converted into bodyRegions, the context is popped, and only then is the
        // finished part pasted.
        ProcessChildNodes(contentNode.ChildNodes);
        PopStyle(pushed);
        textBodyPart.PasteAt(body, index, count);

        if (textBodyPart.BodyItems.Count <= 0)
            return;
        // Format and style are copied only when the first imported item is a paragraph.
        if (textBodyPart.BodyItems[0].DocumentObjectType != DocumentObjectType.Paragraph)
            return;

        Paragraph firstParagraph = textBodyPart.BodyItems[0] as Paragraph;
        ParagraphFormat localFormat = firstParagraph.Format;
        (body.ChildObjects[index] as Paragraph).Format.ImportContainer(localFormat);
        if (string.IsNullOrEmpty(firstParagraph.StyleName))
            return;
        (body.ChildObjects[index] as Paragraph).ApplyStyle(firstParagraph.StyleName);
    }

    /// <summary>
    /// Same check with the error message discarded.
    /// </summary>
    public bool ValidateXhtml(string html, WelriTec.Documents.XHTMLValidationType validationType)
    {
        string result;
        return this.ValidateXhtml(html, validationType, out result);
    }

    /// <summary>
    /// None returns true without parsing. Strict and Transitional each read their schema from an
    /// embedded resource stream. This method replaces Document, so any parse from an earlier import
    /// is lost.
    /// </summary>
    public bool ValidateXhtml(string html, XHTMLValidationType validationType, out string errorMessage)
    {
        errorMessage = string.Empty;
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        XmlSchema xmlSchema = (XmlSchema) null;
        // Normalization runs before the schema is chosen and before wrapping.
        html = this.NormalizeMarkup2(html);
        switch (validationType)
        {
            case XHTMLValidationType.Strict:
                Stream manifestResourceStream1 = executingAssembly.GetManifestResourceStream(WelriTec.Collections.ColumnCollection.b("", 10));
                xmlSchema = XmlSchema.Read(manifestResourceStream1, new ValidationEventHandler(this.HandleValidationError));
                break;
            case XHTMLValidationType.Transitional:
                Stream manifestResourceStream2 = executingAssembly.GetManifestResourceStream(WelriTec.Collections.ColumnCollection.b("", 10));
                xmlSchema = XmlSchema.Read(manifestResourceStream2, new ValidationEventHandler(this.HandleValidationError));
                break;
            case XHTMLValidationType.None:
                return true;
        }

        // The prefix test and marker search use a lower-cased copy so they ignore case; the
        // position found is then applied to the original string.
        string lowerHtml = html.ToLower();
        this.Document = new XmlDocument();
        this.Document.PreserveWhitespace = true;
        string str = WelriTec.Collections.ColumnCollection.b("", 10) + xmlSchema.TargetNamespace + WelriTec.Collections.ColumnCollection.b("", 10);
        // With the prefix, everything up to and including the first marker is removed and the
        // wrapper opening is put in its place. Without it, the whole markup is enclosed in the
        // wrapper's opening and closing text.
        if (lowerHtml.StartsWith(WelriTec.Collections.ColumnCollection.b("", 10)))
        {
            int position = lowerHtml.IndexOf(WelriTec.Collections.ColumnCollection.b("", 10));
            html = str + html.Remove(0, position + 1);
        }
        else
        {
            html = str + html + WelriTec.Collections.ColumnCollection.b("", 10);
        }
        // This runs after wrapping, so it sees the wrapper text as well.
        html = this.StripMarkedSection(html);

        try
        {
            // With XmlResolver set to null the reader loads no external resources. The empty loop
            // reads every node so validation covers the whole document, and the first exception's
            // message becomes errorMessage.
            XmlValidatingReader validatingReader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext((XmlNameTable) null, (XmlNamespaceManager) null, (string) null, XmlSpace.None));
            validatingReader.XmlResolver = null;
            validatingReader.Schemas.Add(xmlSchema);
            while (validatingReader.Read())
            {
            }
        }
        catch (Exception ex)
        {
            errorMessage = ex.Message;
            return false;
        }
        return true;
    }

    /// <summary>
    /// When either marker occurs, text is removed starting at the first marker found. The second
    /// marker is searched only when the first is absent.
    /// </summary>
    private string StripMarkedSection(string html)
    {
        if (html.Contains(WelriTec.Collections.ColumnCollection.b("", 3))
            || html.Contains(WelriTec.Collections.ColumnCollection.b("", 3)))
        {
            int startIndex = html.IndexOf(WelriTec.Collections.ColumnCollection.b("", 3));
            if (startIndex == -1)
                startIndex = html.IndexOf(WelriTec.Collections.ColumnCollection.b("", 3));
            int num = html.IndexOf(WelriTec.Collections.ColumnCollection.b("", 3));
            html = html.Remove(startIndex, num + 1);
        }
        return html;
    }

    private string NormalizeMarkup2(string html)
    {
        // Six passes run in a fixed order, each taking the previous pass's output.
        html = this.ReplaceEntityReferences(html);
        html = this.ApplyFirstReplacementPass(html);
        html = this.ApplySecondReplacementPass(html);
        html = this.NormalizeTextFirst(html);
        html = this.NormalizeTextSecond(html);
        html = this.ReplaceSpecialCharacters(html);
        return html;
    }

    #region Handle html sepcial characters
    private string ReplaceEntityReferences(string html)
    {
        // Each call replaces one string looked up with this key by another from the same key, in
        // the order shown.
        int stringKey = 18;
        html = html.Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        html = html.Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        html = html.Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        html = html.Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        html = html.Replace(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        return html;
    }
    #endregion
}
