/*
 * Imports an HTML or XHTML string into a document body. The markup first has known DOCTYPE
 * declarations stripped, is wrapped in a root element named after the chosen schema's target
 * namespace, and is read to the end through a schema-validating reader. ImportHtml then reads the
 * document held in usb: it scans the root's children for a base path and stylesheet elements and
 * hands the stylesheets to FragmentWriter. It converts the remaining nodes into a temporary
 * TextBodyPart and pastes that part at the requested index. Reset, the base path setup and the
 * call to ValidateXhtml must all run before DocumentElement is read.
 */
using System;
using System.Collections.Generic;
using WelriTec.Formatting;
using System.IO;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Documents;
using System.Drawing;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;

#region Html Fomatter
internal partial class BorderStyleParser : ConverterBase, IDisposable
{
    /// <summary>
    /// Converts HtmlString and inserts the result into body at index. If the first converted item
    /// is a paragraph, its format and style are also copied onto the body paragraph at that index.
    /// </summary>
    public void ImportHtml(WelriTec.Interface.IBody body, string HtmlString, int index, int dataformatstyle)
    {
        // Reset runs first so that state left by an earlier import is not mixed into this one.
        Reset();
        this.BasePath = body.Document.HtmlBaseUrl;

        // BaseUri is assigned here only when the base path is an absolute URI, so a relative or
        // empty path leaves it unassigned at this step.
        if (Uri.IsWellFormedUriString(this.BasePath, UriKind.Absolute))
        {
            this.BaseUri = new Uri(this.BasePath);
        }

        TextBodyPart textBodyPart;
        textBodyPart = new TextBodyPart(body.Document);

        // Converted content is collected in the temporary part's items instead of being written
        // straight into body, and no current paragraph is carried over.
        this.bodyRegions = textBodyPart.BodyItems;
        this.currentParagraph = null;

        // This call fills usb, whose DocumentElement is read just below.
        this.ValidateXhtml(HtmlString);

        this.CurrentStyleContext = new BorderStyleParser.ImportState();

        XmlNode xmlNode;
        // Conversion starts from the root element, but the scan below can replace xmlNode with one
        // of its children.
        xmlNode = this.usb.DocumentElement;

        List<XmlElement> styleElements = new List<XmlElement>();

        // Every name comparison lower-cases the local name first, so tag matching ignores case.
        if (xmlNode.LocalName.ToLower() == "")
        {
            foreach (XmlNode childNode in xmlNode.ChildNodes)
            {
                if (childNode.LocalName.ToLower() == "" && childNode.NodeType == XmlNodeType.Element)
                {
                    XmlNode xmlNode2;
                    xmlNode2 = childNode;

                    foreach (XmlNode headNode in xmlNode2.ChildNodes)
                    {
                        // Text, whitespace and comment children are skipped, so only element
                        // children can set the base path or add stylesheets.
                        if (headNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        string localName = headNode.LocalName.ToLower();

                        if (localName == "")
                        {
                            // The base path always takes the attribute value. BaseUri is set only
                            // if it is still null, so an absolute document-level base URL from
                            // above takes precedence over this one.
                            this.SetBasePath(this.GetAttributeValue(headNode, ""));
                            if (this.BaseUri == null && Uri.IsWellFormedUriString(this.GetBasePath(), UriKind.Absolute))
                            {
                                this.BaseUri = new Uri(this.GetBasePath());
                            }
                        }
                        else if (localName == "")
                        {
                            styleElements.Add(headNode as XmlElement);
                        }
                        else if (localName == "")
                        {
                            // The link is kept only when its trimmed rel matches and its trimmed
                            // href is not blank. The trimmed values are used only for this test,
                            // and the whole element is queued.
                            XmlElement linkElement = headNode as XmlElement;
                            string rel = linkElement.GetAttribute("");
                            string href = linkElement.GetAttribute("");

                            if (!string.IsNullOrEmpty(rel)
                                && (rel = rel.Trim()).Length > 0
                                && rel.ToLower() == ""
                                && !string.IsNullOrEmpty(href)
                                && (href = href.Trim()).Length > 0)
                            {
                                styleElements.Add(headNode as XmlElement);
                            }
                        }
                    }
                }

                // This test runs for every child, including one just scanned for head content. The
                // first match becomes the node to convert and ends the scan, so later siblings are
                // never examined.
                if (childNode.LocalName.ToLower() == "")
                {
                    xmlNode = childNode;
                    break;
                }
            }
        }

        // Stylesheets are added in document order, after the scan has finished. One kind of
        // element contributes its inner text, and the other kind passes through ReadImageSource.
        foreach (XmlElement styleElement in styleElements)
        {
            string localName = styleElement.LocalName.ToLower();

            if (localName == "")
            {
                this.FragmentWriter.AddStyleSheet(styleElement.InnerText);
            }
            else if (localName == "")
            {
                this.FragmentWriter.AddStyleSheet(this.ReadImageSource(styleElement));
            }
        }

        bool flag;
        // The flag returned for the chosen node decides both whether the page background is
        // applied and what ExitScope is told afterwards.
        flag = this.ReadFlag(xmlNode);

        this.ConvertNodes(xmlNode.ChildNodes);

        if (flag)
        {
            // Peek reads the top context without removing it; ExitScope below closes the scope.
            BorderStyleParser.ElementContext context = this.ContextStack.Peek();

            // A background color takes precedence over a picture, and a picture is used only when
            // no color is set.
            if (!context.HighlightColor().IsEmpty)
            {
                body.Document.Background.Type = BackgroundType.Color;
                // A color with zero alpha is rebuilt as opaque: ARGB (0, 255, 0, 0) becomes (255,
                // 255, 0, 0), because FromArgb with three arguments uses alpha 255.
                if (context.HighlightColor().A != 0)
                {
                    body.Document.Background.Color = context.HighlightColor();
                }
                else
                {
                    body.Document.Background.Color = Color.FromArgb(context.HighlightColor().R, context.HighlightColor().G, context.HighlightColor().B);
                }
            }
            else if (context.Picture() != null)
            {
                body.Document.Background.Type = BackgroundType.Picture;
                body.Document.Background.Picture = context.Picture();
            }
        }

        this.ExitScope(flag);

        // The temporary part's items are inserted into body at index, using dataformatstyle.
        textBodyPart.PasteAt(body, index, dataformatstyle);

        if (textBodyPart.BodyItems.Count > 0)
        {
            // Only a leading paragraph is handled. Its format is imported into whatever object
            // sits at body.ChildObjects[index] after pasting, read as a Paragraph.
            if (textBodyPart.BodyItems[0].DocumentObjectType == DocumentObjectType.Paragraph)
            {
                Paragraph p = textBodyPart.BodyItems[0] as Paragraph;

                ParagraphFormat currentParagraphfmt = p.Format;
                (body.ChildObjects[index] as Paragraph).Format.ImportContainer(currentParagraphfmt);

                // A style is applied only when the converted paragraph names one.
                if (!string.IsNullOrEmpty(p.StyleName))
                {
                    (body.ChildObjects[index] as Paragraph).ApplyStyle(p.StyleName);
                }
            }
        }
    }

    /// <summary>
    /// Runs the same validation as the three-argument overload and discards the error message.
    /// </summary>
    public bool ValidateXhtml(string html, XHTMLValidationType validationType)
    {
        string outString;
        return this.ValidateXhtml(html, validationType, out outString);
    }

    /// <summary>
    /// Returns true with an empty message when validation succeeds. Returns false with the
    /// exception message when parsing or validation throws. For XHTMLValidationType.None it returns
    /// true before any parsing, so usb is not replaced in that case.
    /// </summary>
    public bool ValidateXhtml(string html, XHTMLValidationType validationType, out string errorMessage)
    {
        errorMessage = string.Empty;
        Assembly executingAssembly;
        executingAssembly = Assembly.GetExecutingAssembly();
        XmlSchema xmlSchema = null;

        // DOCTYPE stripping runs before the schema is chosen, so every validation type receives
        // the same normalized text.
        html = this.NormalizeMarkup2(html);

        switch (validationType)
        {
            case XHTMLValidationType.Strict:
                {
                    Stream manifestResourceStream;
                    // The Strict and Transitional schemas are read from resources embedded in this
                    // assembly. Problems found while reading a schema are reported to
                    // HandleValidationError.
                    manifestResourceStream = executingAssembly.GetManifestResourceStream("WelriTec.Core.XHTML_Schemas.XHTML1_0_Strict.xhtml1-strict.xsd");

                    xmlSchema = XmlSchema.Read(manifestResourceStream, new ValidationEventHandler(this.HandleValidationError));
                    break;
                }
            case XHTMLValidationType.Transitional:
                {
                    Stream manifestResourceStream2;
                    manifestResourceStream2 = executingAssembly.GetManifestResourceStream("WelriTec.Core.XHTML_Schemas.XHTML1_0_Transitional.xhtml1-transitional.xsd");

                    xmlSchema = XmlSchema.Read(manifestResourceStream2, new ValidationEventHandler(this.HandleValidationError));
                    break;
                }
            case XHTMLValidationType.None:
                {
                    return true;
                }
        }

        string @string;
        // The lower-cased copy is used only for the prefix test, so an uppercase declaration such
        // as "<?XML" is also detected.
        @string = html.ToLower();

        this.usb = new XmlDocument();

        this.usb.PreserveWhitespace = true;

        string text;
        // The wrapper tag is the schema's target namespace string used as an element name.
        text = "<" + xmlSchema.TargetNamespace + ">";

        // With a leading XML declaration, num is 0, so only the first character is removed, the
        // opening wrapper is prepended and no closing tag is appended. Any other input is wrapped
        // on both sides.
        if (@string.StartsWith("<?xml"))
        {
            int num;
            num = @string.IndexOf("<");
            html = text + html.Remove(0, num + 1);
        }
        else
        {
            html = text + html + "</" + xmlSchema.TargetNamespace + ">";
        }

        html = this.StripMarkup(html);

        try
        {
            XmlValidatingReader xmlValidatingReader;
            // Setting XmlResolver to null stops the reader from fetching external DTDs or
            // entities. Reading to the end with the empty loop is what forces every node to be
            // parsed and validated.
            xmlValidatingReader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
            xmlValidatingReader.XmlResolver = null;

            xmlValidatingReader.Schemas.Add(xmlSchema);

            while (xmlValidatingReader.Read())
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
    /// Removes num2 + 1 characters starting at num, where num is the position of "&lt;?" or, if
    /// that is absent, of the other marker. When "?&gt;" is absent, num2 is -1 and nothing is
    /// removed.
    /// </summary>
    private string StripMarkup(string html)
    {
        if (html.Contains("<?") || html.Contains(""))
        {
            int num;
            num = html.IndexOf("<?");
            if (num == -1)
            {
                num = html.IndexOf("");
            }

            int num2;
            num2 = html.IndexOf("?>");

            html = html.Remove(num, num2 + 1);
        }

        return html;
    }

    /// <summary>
    /// The passes run in a fixed order: both DOCTYPE removals first, then the two sequence
    /// replacements, the general normalization, and finally removal of legacy tokens.
    /// </summary>
    private string NormalizeMarkup2(string html)
    {
        html = this.ReplaceHeaderTokens(html);

        html = this.ReplaceBodyTokens(html);
        html = this.ReplaceSequenceTwo(html);

        html = this.ReplaceSequenceOne(html);

        html = this.NormalizeMarkup(html);

        html = this.RemoveLegacyTokens(html);

        return html;
    }

    /// <summary>
    /// Removes the listed W3C HTML 4.0 and 4.01 DOCTYPE declarations. Matching is exact and
    /// case-sensitive, so a declaration that differs in spacing or case stays in the text.
    /// </summary>
    private string ReplaceHeaderTokens(string html)
    {

        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Frameset//EN\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Frameset//EN\" \"http://www.w3.org/TR/html4/loose.dtd\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0//EN\">", "");
        return html;
    }

    /// <summary>
    /// Removes the listed IETF HTML 2.0, Level and HTML 3 DOCTYPE declarations, plus the HTML 4.01
    /// Strict one. Matching is exact; a repeated entry finds nothing once the first replacement has
    /// removed every occurrence.
    /// </summary>
    private string ReplaceBodyTokens(string html)
    {
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 2//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML Level 0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML//EN\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML 3//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Tables//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 3//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 3//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 2//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Tables//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 2//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML Level 0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML//EN\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML 3//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Tables//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 3//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Level 3//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 2//EN\">", "");
        html = html.Replace("<!DOCTYPE html PUBLIC \"-//IETF//DTD HTML 2.0 Strict Level 1//EN\">", "");
        html = html.Replace("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01//EN\" \"http://www.w3.org/TR/html4/strict.dtd\">", "");
        return html;
    }
}


#endregion
