/*
 * Imports an HTML string into a document body and validates HTML against embedded XHTML schemas.
 * PasteHtmlAt resets state, takes the base URL, scans the head for base, style and stylesheet link
 * elements, parses the collected style sheets, and moves page-level settings from the body's state
 * onto the document and its first section. It then converts the body's children into a separate
 * TextBodyPart and pastes that part into the target body. ValidateMarkupWithErrors normalizes the
 * text, wraps it in a prefix built from the chosen schema's namespace, strips a DOCTYPE block and
 * reads it through a schema-validating reader.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
using WelriTec.Binary;
using WelriTec.Interface;
using WelriTec.Tables;
using WelriTec.Common;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    public void PasteHtmlAt(IBody body, string html, int itemIndex, int pItemIndex)
    {
        // State from any earlier import is reset first, because converted content is built into
        // the fields set below.
        this.InitializeState();
        BasePath = body.Document.HtmlBaseUrl;
        // baseUri is only set from an absolute URL; a relative or empty base leaves it as it was.
        if (Uri.IsWellFormedUriString(BasePath, UriKind.Absolute))
        {
            baseUri = new Uri(BasePath);
        }
        TextBodyPart textBodyPart = new TextBodyPart(body.Document);
        // Converted items go into this detached part and not directly into the target body; they
        // are inserted only at the end by PasteAt.
        bodyRegions = textBodyPart.BodyItems;
        if (!KeepEmptyParagraphs)
        {
            bodyRegions.Document.Settings.GetHtmlImportOptions().ApplyDefaults();
        }
        currentParagraph = null;
        LoadHtml(html);
        TableStateCurrent = new ConversionContext();
        System.Xml.XmlNode documentElement = Document.DocumentElement;
        System.Xml.XmlNode p = Document.DocumentElement;
        List<XmlElement> list = new List<XmlElement>();
        // If the root is not html, the root itself is treated as the body and no head is scanned.
        if (documentElement.LocalName.ToLower() == "html")
        {
            foreach (XmlNode item in documentElement.ChildNodes)
            {
                if (item.LocalName.ToLower() == "head" && item.NodeType == XmlNodeType.Element)
                {
                    p = item;
                    foreach (XmlNode child in p.ChildNodes)
                    {
                        if (child.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        string localName = child.LocalName.ToLower();
                        if (localName == null)
                        {
                            continue;
                        }
                        if (localName == "base")
                        {
                            SetBasePath(GetAttributeValue(child, "href"));
                            // A base element always replaces the base path, but baseUri is only
                            // filled when it is still null, so an absolute document URL set
                            // earlier takes priority.
                            if (baseUri == null && Uri.IsWellFormedUriString(GetBasePath(), UriKind.Absolute))
                            {
                                baseUri = new Uri(GetBasePath());
                            }
                        }
                        else if (localName == "style")
                        {
                            list.Add(child as XmlElement);
                        }
                        else if (localName == "link")
                        {
                            XmlElement element = child as XmlElement;
                            string rel = element.GetAttribute("rel");
                            string href = element.GetAttribute("href");
                            // Only links whose rel is stylesheet and whose href is not blank are
                            // kept; for example rel=" Stylesheet " with href="a.css" passes after
                            // trimming and lowercasing.
                            if (!string.IsNullOrEmpty(rel) && (rel = rel.Trim()).Length > 0 && rel.ToLower() == "stylesheet"
                                && !string.IsNullOrEmpty(href) && (href = href.Trim()).Length > 0)
                            {
                                list.Add(child as XmlElement);
                            }
                        }
                    }
                }
                // The loop stops at body, so a head that appears after body is never scanned; with
                // no body element, documentElement stays the html root.
                if (item.LocalName.ToLower() == "body")
                {
                    documentElement = item;
                    break;
                }
            }
        }
        // Style sheets are parsed only after the head scan, in the order they appeared, so inline
        // style and linked sheets are applied in document order.
        foreach (XmlElement item2 in list)
        {
            string name = item2.LocalName.ToLower();
            if (name == null)
            {
                continue;
            }
            if (name == "style")
            {
                ElementStates.ParseStyleSheet(item2.InnerText);
            }
            else if (name == "link")
            {
                // The linked sheet's content comes from ResolveImageSource, which resolves the
                // link element's href.
                ElementStates.ParseStyleSheet(ResolveImageSource(item2));
            }
        }
        bool flag = ReadFlag(documentElement);
        // Only when ReadFlag returns true does the top of StateStack hold the body's state;
        // ExitContext later gets the same flag.
        if (flag)
        {
            CellStyleBuilder state = StateStack.Peek();
            // DefaultState is cloned before the background color is cleared below, so the clone
            // keeps the color while the live state loses it.
            DefaultState = state.Clone();
            Color backColor = state.GetBackgroundColor();
            if (!backColor.IsEmpty)
            {
                body.Document.Background.Type = BackgroundType.Color;
                Color color = state.GetBackgroundColor();
                // A color with zero alpha is made opaque; for example ARGB (0,255,0,0) becomes
                // (255,255,0,0), because Color.FromArgb with three arguments uses alpha 255.
                if (color.A != 0)
                {
                    body.Document.Background.Color = state.GetBackgroundColor();
                }
                else
                {
                    body.Document.Background.Color = Color.FromArgb(color.R, color.G, color.B);
                }
                state.SetBackgroundColor(Color.Empty);
            }
            else if (state.GetBackgroundPicture() != null)
            {
                body.Document.Background.Type = BackgroundType.Picture;
                body.Document.Background.Picture = state.GetBackgroundPicture();
            }
            SizeF pageSize = body.Document.Sections[0].PageSetup.PageSize;
            // With both width and height given, landscape is chosen when width exceeds height, for
            // example 842 by 595. With only a width, the section keeps its current height.
            if (state.GetPageWidth() != 0 && state.GetPageHeight() != 0)
            {
                if (state.GetPageWidth() > state.GetPageHeight())
                {
                    body.Document.Sections[0].PageSetup.Orientation = PageOrientation.Landscape;
                }
                body.Document.Sections[0].PageSetup.PageSize = new SizeF((float)state.GetPageWidth(), (float)state.GetPageHeight());
            }
            else if (state.GetPageWidth() != 0)
            {
                body.Document.Sections[0].PageSetup.PageSize = new SizeF((float)state.GetPageWidth(), pageSize.Height);
            }
            // Line pitch and pitch type are copied together and only for a positive pitch.
            if (state.GetLinePitch() > 0f)
            {
                body.Document.Sections[0].PageSetup.LinePitch = state.GetLinePitch();
                body.Document.Sections[0].PageSetup.PitchType = state.GetPitchType();
            }
        }
        ProcessNodes(documentElement.ChildNodes);
        ExitContext(flag);
        textBodyPart.PasteAt(body, itemIndex, pItemIndex);
        // After pasting, the first pasted paragraph's format and style are copied onto the
        // paragraph at itemIndex in the target body, which is assumed to be a Paragraph.
        if (textBodyPart.BodyItems.Count > 0 && textBodyPart.BodyItems[0].DocumentObjectType == DocumentObjectType.Paragraph)
        {
            Paragraph paragraph = textBodyPart.BodyItems[0] as Paragraph;
            ParagraphFormat format = paragraph.Format;
            (body.ChildObjects[itemIndex] as Paragraph).Format.ImportContainer(format);
            if (!string.IsNullOrEmpty(paragraph.StyleName))
            {
                (body.ChildObjects[itemIndex] as Paragraph).ApplyStyle(paragraph.StyleName);
            }
        }
    }

    /// <summary>
    /// Same check as ValidateMarkupWithErrors, with the error message discarded.
    /// </summary>
    public bool ValidateMarkup(string html, WelriTec.Documents.XHTMLValidationType type)
    {
        string exceptionMessage;
        return ValidateMarkupWithErrors(html, type, out exceptionMessage);
    }
    public bool ValidateMarkupWithErrors(string html, WelriTec.Documents.XHTMLValidationType type, out string exceptionMessage)
    {
        exceptionMessage = string.Empty;
        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        XmlSchema xmlSchema = null;
        // Normalization runs before the None check, but None returns true without any parsing.
        html = NormalizeHtml(html);
        switch (type)
        {
            case WelriTec.Documents.XHTMLValidationType.Strict:
                {
                    Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("WelriTec.Assembly.Base_Application.supportedhtml.xhtml1-strict.xsd");
                    xmlSchema = XmlSchema.Read(manifestResourceStream, OnValidationError);
                    break;
                }
            case WelriTec.Documents.XHTMLValidationType.Transitional:
                {
                    Stream manifestResourceStream = executingAssembly.GetManifestResourceStream("WelriTec.Assembly.Base_Application.supportedhtml.xhtml1-transitional.xsd");
                    xmlSchema = XmlSchema.Read(manifestResourceStream, OnValidationError);
                    break;
                }
            case WelriTec.Documents.XHTMLValidationType.None:
                return true;
        }
        // The lowercase copy is only used for matching; the inserted text keeps the original
        // casing.
        string text = html.ToLower();
        Document = new XmlDocument();
        Document.PreserveWhitespace = true;
        string text2 = "<WelriTec.Assembly.Base_Application.supportedhtml." + xmlSchema.TargetNamespace + ".xhtml1.dtd";
        if (text.StartsWith("<html"))
        {
            int num = text.IndexOf(">");
            // A leading html start tag, up to the first ">", is replaced by the prefix. Otherwise
            // the prefix is prepended and a closing html tag appended.
            html = text2 + html.Remove(0, num + 1);
        }
        else
        {
            html = text2 + html + "</html>";
        }
        html = RemoveBlocks(html);
        try
        {
            XmlValidatingReader reader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
            reader.Schemas.Add(xmlSchema);
            // With the resolver set to null, no external DTD or resource is fetched while reading.
            reader.XmlResolver = null;
            // No ValidationEventHandler is attached, so schema errors surface as exceptions.
            // Reading to the end without one therefore counts as valid.
            while (reader.Read())
            {
            }
            return true;
        }
        catch (Exception ex)
        {
            // Any exception, parse or schema, is reported through its message and a false result.
            exceptionMessage = ex.Message;
            return false;
        }
    }
    private string RemoveBlocks(string html)
    {
        // The removal starts at the first DOCTYPE and uses the position of the first ">" in the
        // whole string to set the length.
        if (!html.Contains("<!DOCTYPE"))
        {
            return html;
        }
        int num = html.IndexOf("<!DOCTYPE");
        int num2 = html.IndexOf(">");
        html = html.Remove(num, num2 + 1);
        return html;
    }
    private string NormalizeHtml(string html)
    {
        // The passes run in this fixed order, each on the previous one's output.
        html = ReplaceEntities(html);
        html = ReplaceBookmarkTokensEleven(html);
        html = ReplaceBookmarkTokensThirteen(html);
        html = ReplaceBookmarkTokensNine(html);
        html = ReplaceMarkupTokens(html);
        html = NormalizeTags(html);
        return html;
    }
    private string ReplaceEntities(string html)
    {
        // Spacing variants of the class attribute, and a non-Latin spelling, are folded into "
        // class=". For example ' class = "a"' becomes ' class= "a"' on the fourth replacement,
        // then ' class="a"' on the last.
        html = html.Replace(" 类=", " class=");
        html = html.Replace(" 类 =", " class=");
        html = html.Replace(" class  =", " class=");
        html = html.Replace(" class =", " class=");
        html = html.Replace(" class= ", " class=");
        return html;
    }
}
