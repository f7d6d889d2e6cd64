/*
 * Reads a styles XML section one child element at a time, passing each child to a reader for
 * document defaults, latent styles or individual styles, and adding the built styles to
 * document.Styles. Some references between styles (base styles, linked styles and list styles) are
 * resolved only after the whole section has been read, using the maps in baseStyleNames,
 * linkedStyleNames, GetStyleNameIds and GetCommentIds. The ApplyBaseStyles, ApplyLinkedStyles and
 * ApplyListStyles passes must therefore run after the read loop, because a reference may name a
 * style that appears later in the feed.
 */
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using System;
using System.Xml;

internal partial class ShapeXmlReader : IDisposable
{
    /// <summary>
    /// reads the styles from the reader
    /// </summary>
    private void ReadStyles(XmlReader reader)
    {
        // Set to true when the branch that ran has already moved the reader past the child, so the
        // extra reader.Read() below is skipped.
        bool handled = false;
        if (reader != null)
        {
            // Steps over leading non-element nodes so the name check below looks at the section's
            // root element.
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();
            if (reader.LocalName != ClipboardData.b("", 2))
                throw new XmlException(ClipboardData.b("", 2) + reader.LocalName);
            // An empty root has no children, so this return also skips the three resolution
            // passes.
            if (reader.IsEmptyElement)
                return;
            reader.Read();
            SkipWhitespace(reader);
            while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != ClipboardData.b("呠䩢", 2))
            {
                handled = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Non-element nodes such as text or comments inside the section are skipped
                    // whole.
                    reader.Skip();
                    SkipWhitespace(reader);
                    continue;
                }
                string name = reader.LocalName;
                // Document defaults leave handled false, so the loop advances one more node
                // afterwards.
                if (name == ClipboardData.b("", 2))
                    ReadDocDefaults(reader);
                else if (name == ClipboardData.b("呤䩦", 2))
                {
                    ReadLatentStyles(reader);
                    handled = true;
                }
                else if (name == ClipboardData.b("", 2))
                    handled = ReadStyle(reader);
                if (!handled)
                    reader.Read();
                SkipWhitespace(reader);
            }
            // Each pass depends on document.Styles being complete, so reordering them before the
            // loop would leave forward references unresolved.
            ApplyBaseStyles();
            ApplyLinkedStyles();
            ApplyListStyles();
        }
        else throw new ArgumentNullException(ClipboardData.b("呖䪴", 2));
    }
    /// <summary>
    /// applies later in feed the base styles to all styles
    /// </summary>
    private void ApplyBaseStyles()
    {
        if (baseStyleNames != null)
            foreach (string name in baseStyleNames.Keys)
            {
                // Styles that cannot be found, or whose base name has no entry in GetStyleNameIds,
                // are left unchanged.
                Style style = document.Styles.FindByName(name);
                if (style != null)
                    if (GetStyleNameIds().ContainsKey(baseStyleNames[name]))
                        style.ApplyBaseStyle(GetStyleNameIds()[baseStyleNames[name]]);
            }
    }
    /// <summary>
    /// applies later in feed list styles to styles with list bases
    /// </summary>
    private void ApplyListStyles()
    {
        foreach (WelriTec.Interface.IStyle style in document.Styles)
            if ((style as ParagraphStyle) != null)
            {
                // Resolves a list style in two chained lookups through GetCommentIds: the base
                // list style name, then the value found for it. The style is applied only if both
                // lookups succeed.
                WelriTec.Documents.ListStyle listStyle = (style as ParagraphStyle).ListFormat.CurrentListStyle;
                if (listStyle != null)
                    if (listStyle.BaseListStyleName != null)
                        if (GetCommentIds().ContainsKey(listStyle.BaseListStyleName))
                        {
                            string baseName = GetCommentIds()[listStyle.BaseListStyleName];
                            if (GetCommentIds().ContainsKey(baseName))
                            {
                                string listStyleName = GetCommentIds()[baseName];
                                (style as ParagraphStyle).ListFormat.ApplyStyle(listStyleName);
                            }
                        }
            }
    }
    /// <summary>
    /// applies later in feed the linked styles to all styles
    /// </summary>
    private void ApplyLinkedStyles()
    {
        if (linkedStyleNames != null)
            foreach (string name in linkedStyleNames.Keys)
            {
                Style style = document.Styles.FindByName(name);
                string linkName = linkedStyleNames[name];
                // A link name with no entry in GetStyleNameIds leaves LinkStyle unset.
                if (GetStyleNameIds().ContainsKey(linkName))
                    style.LinkStyle = GetStyleNameIds()[linkName];
            }
    }
    /// <summary>
    /// reads a document style from the reader
    /// </summary>
    private bool ReadStyle(XmlReader reader)
    {
        string type = null;
        if (reader != null)
        {
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();
            if (reader.LocalName != ClipboardData.b("周䩮", 10))
                throw new XmlException(ClipboardData.b("", 10) + reader.LocalName);
            // Returning false here lets the caller's reader.Read() step past the empty element.
            if (reader.IsEmptyElement)
                return false;
            if (!reader.HasAttributes)
            {
                reader.Read();
                return false;
            }
            type = reader.GetAttribute(ClipboardData.b("呴䩪", 10), ClipboardData.b("呶䩬", 10)).ToLower();
            // One type value is not turned into a Style. That element is copied raw with
            // CopyNodeToStream, and returning true tells the caller the reader has already
            // advanced.
            if (type != ClipboardData.b("呪䩰", 10))
            {
                Style style = CreateStyle(type);
                style.StyleId = reader.GetAttribute(ClipboardData.b("呬䩲", 10), ClipboardData.b("呮䩴", 10));
                string customStyle = reader.GetAttribute(ClipboardData.b("呰䩶", 10), ClipboardData.b("呲䩸", 10));
                // The custom flag is parsed only when present. XmlConvert.ToBoolean accepts
                // "true", "false", "1" or "0".
                if (customStyle != null)
                    style.IsCustomStyle = System.Xml.XmlConvert.ToBoolean(customStyle);
                // Moves the reader back from the attributes to the element so the overload reads
                // its content.
                reader.MoveToElement();
                ReadStyle(reader, style);
                // The style is added only after its content is read, so FindByName can locate it
                // in the later resolution passes.
                document.Styles.Add(style);
                return false;
            }
            else
            {
                CopyNodeToStream(reader);
                return true;
            }
        }
        else throw new ArgumentNullException(ClipboardData.b("呴䩪", 10));
    }
}
