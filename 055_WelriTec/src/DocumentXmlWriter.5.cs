/*
 * Writes parts of a CharacterFormat as XML through the class's shared xmlWriter field: stylistic
 * sets, contextual alternates, and colors with texture. Each method opens its own elements, adds
 * attributes chosen from the format's properties, and closes what it opened, so the writer ends at
 * the same nesting depth it started at. The first two methods write nothing unless the format
 * reports a value for their key through HasValue, while the color method writes its element on
 * every call. Callers must make these calls where a new child element is allowed in the output,
 * since each method starts elements directly.
 */
using System;
using System.Xml;
using System.Drawing;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Formatting;
using System.Xml.Schema;
using System.Security.Cryptography;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Writes two nested elements holding one attribute that encodes A_0.StylisticSetType, then
    /// closes the inner and outer elements in reverse order.
    /// </summary>
    private void WriteStylisticSets(WelriTec.Formatting.CharacterFormat A_0)
    {
        // Key 124 is checked with HasValue, so a format that never set this property produces no
        // markup at all, not even an empty element pair.
        if (!A_0.HasValue(124))
        {
            return;
        }
        // Both elements are opened before the switch so that the attribute written in any case
        // lands on the inner one. WriteAttributeString is only legal while that start tag is still
        // open.
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        // Each case writes one attribute with the four-argument overload (prefix, local name,
        // namespace, value). The case picks the name and value strings for its enum member,
        // Default through StylisticSet20, which is twenty-one cases in all.
        switch (A_0.StylisticSetType)
        {
            // Default still writes an attribute, so an explicitly set default appears in the
            // output, while an unset property returned early above and wrote nothing.
            case StylisticSetType.Default:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u6937\u6968\u695f\u6966\u695f\u6941\u6954", 1), BookmarkStart.b("\u6930", 1), BookmarkStart.b("\u6930\u696f\u6931\u697c\u6934\u6947\u6935\u6941\u695f\u6939", 1));
                break;
            case StylisticSetType.StylisticSet01:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6953", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6953", 1));
                break;
            case StylisticSetType.StylisticSet02:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6952", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6952", 1));
                break;
            case StylisticSetType.StylisticSet03:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6951", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6951", 1));
                break;
            case StylisticSetType.StylisticSet04:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u6937\u696c\u6941\u695f\u6961\u695f\u6935\u6945\u6968\u696e", 1), BookmarkStart.b("\u6930", 1), BookmarkStart.b("\u6930\u696f\u6931\u697c\u695f\u6935\u6945\u6968\u696e", 1));
                break;
            case StylisticSetType.StylisticSet05:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6950", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6950", 1));
                break;
            case StylisticSetType.StylisticSet06:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6958", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6958", 1));
                break;
            case StylisticSetType.StylisticSet07:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6957", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6957", 1));
                break;
            case StylisticSetType.StylisticSet08:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6956", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6956", 1));
                break;
            case StylisticSetType.StylisticSet09:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6955", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6955", 1));
                break;
            case StylisticSetType.StylisticSet10:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6954", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6954", 1));
                break;
            case StylisticSetType.StylisticSet11:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6953", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6953", 1));
                break;
            case StylisticSetType.StylisticSet12:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6952", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6952", 1));
                break;
            case StylisticSetType.StylisticSet13:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6968\u6959", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6968\u6959", 1));
                break;
            case StylisticSetType.StylisticSet14:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6951", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6951", 1));
                break;
            case StylisticSetType.StylisticSet15:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6950", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6950", 1));
                break;
            case StylisticSetType.StylisticSet16:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6958", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6958", 1));
                break;
            case StylisticSetType.StylisticSet17:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6957", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6957", 1));
                break;
            case StylisticSetType.StylisticSet18:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6959", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6959", 1));
                break;
            case StylisticSetType.StylisticSet19:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6956", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6956", 1));
                break;
            case StylisticSetType.StylisticSet20:
                this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u695f\u6937", 1), BookmarkStart.b("\u695c\u6957\u6945\u695b\u6930\u6935\u695f\u6936\u6945\u6968\u696e\u695f\u6937\u6969\u6955", 1), BookmarkStart.b("\u6934", 1), BookmarkStart.b("\u6934\u6954\u6961\u6954\u6935\u6965\u6955\u6954\u695f\u6937\u6969\u6955", 1));
                break;
        }
        // A StylisticSetType value outside the listed cases matches no case, so the two elements
        // are still written and closed but carry no attribute.
        this.xmlWriter.WriteEndElement();
        // This second WriteEndElement closes the outer element opened first. Dropping either call
        // would leave later output nested inside these elements.
        this.xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes one element for contextual alternates when key 120 has a value, and adds an attribute
    /// only for the disabled state.
    /// </summary>
    private void WriteContextualAlternates(WelriTec.Formatting.CharacterFormat A_0)
    {
        if (!A_0.HasValue(120))
        {
            return;
        }
        // The element is started before the flag is read, so the attribute, if written, is
        // attached to it.
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        // When AllowContextualAlternates is true, nothing is written between start and end, so
        // true yields an empty element with no attribute; only false adds the attribute.
        if (!A_0.AllowContextualAlternates)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("\u696f\u695e\u6931\u6965\u6961\u695f\u6937\u6931\u695a\u696e\u6941\u695f\u695b\u6934\u695d\u696c\u695b\u695a", 1), BookmarkStart.b("\u696f\u695e\u6931\u6965\u6961\u695f\u6934\u6939\u695d\u695c\u6939\u6961\u6941", 1), BookmarkStart.b("\u696f\u695e\u6931\u6965\u6961\u695f\u6937\u6931\u695a\u696e\u6941\u695f\u695b\u6934\u695d\u696c\u695b\u695a", 1), BookmarkStart.b("\u6968\u6965\u6957", 1));
        }
        // Closes the element on both paths, so the start and end calls stay balanced whatever the
        // flag holds.
        this.xmlWriter.WriteEndElement();
    }
    /// <summary>
    /// Writes a single element carrying the texture name and, when present, foreground and
    /// background color attributes. There is no HasValue guard, so the element is written on every
    /// call.
    /// </summary>
    private void WriteColorsAndTexture(WelriTec.Formatting.CharacterFormat A_0)
    {
        this.xmlWriter.WriteStartElement(BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        // The texture attribute is always written, with whatever GetTextureName returns for
        // A_0.TextureStyle, and it comes first so the color attributes follow it on the same start
        // tag.
        this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1), GetTextureName(A_0.TextureStyle));
        // A ForeColor that is not Color.Empty is converted by ColorToHexString and written with
        // the three-argument overload (local name, namespace, value). System.Drawing equality
        // compares more than the ARGB value, so a color built from all-zero components is still
        // not equal to Color.Empty and is written as hex.
        if (A_0.ForeColor != Color.Empty)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), ColorToHexString(A_0.ForeColor));
        }
        else if (A_0.HasKey(80))
        {
            // With no foreground color, the fallback attribute with a fixed value is written only
            // when HasKey(80) is true. For example, an empty ForeColor with key 80 present gives
            // this one attribute, while an empty ForeColor with the key absent gives no foreground
            // attribute at all.
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        }
        // The background follows the same pattern as the foreground. A non-empty
        // TextBackgroundColor is written as hex; otherwise key 9 decides whether the fixed-value
        // attribute is written.
        if (A_0.TextBackgroundColor != Color.Empty)
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), ColorToHexString(A_0.TextBackgroundColor));
        }
        else if (A_0.HasKey(9))
        {
            this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1), BookmarkStart.b("", 1));
        }
        // Closes the element opened at the top of the method. Every branch above writes only
        // attributes, so nothing is nested inside this element.
        this.xmlWriter.WriteEndElement();
    }
}
