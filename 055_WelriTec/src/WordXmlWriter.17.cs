/*
 * Writes three groups of character formatting from a CharacterFormat to the shared xmlWriter field
 * as XML: font feature settings gated on property 124, contextual alternates gated on property
 * 120, and text colors with texture, which are always written. Each method opens its own elements,
 * adds attributes to them and closes them itself, so the writer's element nesting is the same
 * before and after each call. Element names, attribute names, namespaces and fixed values all come
 * from BookmarkStart.b calls. Colors and texture are turned into strings by ToRgbString and
 * ToTextureName.
 */
#pragma warning disable
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Emits the font feature block only when property 124 is set; the block is two nested elements
    /// carrying at most one attribute, whose value is picked by StylisticSetType.
    /// </summary>
    private void WriteFontFeatures(CharacterFormat A_0)
    {
        // Returning before any write leaves no trace in the output, whereas an enum value with no
        // case still yields the two elements without the attribute.
        if (!A_0.HasValue(124))
        {
            return;
        }
        // The outer and inner elements are opened back to back, so the attribute written in the
        // switch lands on the inner one.
        xmlWriter.WriteStartElement(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
        xmlWriter.WriteStartElement(BookmarkStart.b("", 17), BookmarkStart.b("", 17));
        // Each case uses the four-argument overload (prefix, local name, namespace, value); the
        // cases differ in the value and in which of two namespace strings is passed. An enum value
        // with no case leaves the switch without writing an attribute.
        switch (A_0.StylisticSetType)
        {
            case StylisticSetType.StylisticSet14:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨⠪⡬", 17));
                break;
            case StylisticSetType.StylisticSet11:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⤪㡬", 17));
                break;
            case StylisticSetType.StylisticSet02:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⠪㑬", 17));
                break;
            case StylisticSetType.StylisticSet18:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⠪构", 17));
                break;
            // Default has its own case, so the attribute is written even when no stylistic set is
            // chosen.
            case StylisticSetType.Default:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨⠪∬", 17));
                break;
            case StylisticSetType.StylisticSet15:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨⡪⡬", 17));
                break;
            case StylisticSetType.StylisticSet10:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨⡪㡬", 17));
                break;
            case StylisticSetType.StylisticSet20:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⡪㑬", 17));
                break;
            case StylisticSetType.StylisticSet07:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⡪构", 17));
                break;
            case StylisticSetType.StylisticSet06:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⡪∬", 17));
                break;
            case StylisticSetType.StylisticSet19:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨\u2ee8⡬", 17));
                break;
            case StylisticSetType.StylisticSet03:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨\u2ee8㡬", 17));
                break;
            case StylisticSetType.StylisticSet09:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨\u2ee8㑬", 17));
                break;
            case StylisticSetType.StylisticSet08:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨\u2ee8∬", 17));
                break;
            case StylisticSetType.StylisticSet16:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨㠪⡬", 17));
                break;
            case StylisticSetType.StylisticSet12:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨㠪㡬", 17));
                break;
            case StylisticSetType.StylisticSet05:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨㠪构", 17));
                break;
            case StylisticSetType.StylisticSet17:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨㠪∬", 17));
                break;
            case StylisticSetType.StylisticSet13:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨㨪⡬", 17));
                break;
            case StylisticSetType.StylisticSet04:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆响", 17), BookmarkStart.b("嫰夸撒曦䕨㨪∬", 17));
                break;
            case StylisticSetType.StylisticSet01:
                xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 17), BookmarkStart.b("娼夰攐塆䕵䤩婱㩳", 17), BookmarkStart.b("娼夰攐⡆", 17), BookmarkStart.b("嫰夸撒曦䕨⠪∬", 17));
                break;
        }
        // Closes the inner and then the outer element, matching the two starts above.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Writes the contextual alternates element only when property 120 is set.
    /// </summary>
    private void WriteContextualAlternates(CharacterFormat A_0)
    {
        if (!A_0.HasValue(120))
        {
            return;
        }
        xmlWriter.WriteStartElement(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 7), BookmarkStart.b("嫰夸撒曦䕨嬪夰风ㅦ⡨", 7));
        // The attribute is added only for false, so a true setting produces the element with no
        // attributes.
        if (!A_0.AllowContextualAlternates)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 7), BookmarkStart.b("嫰夸撒曦䕨⡪㑬", 7), BookmarkStart.b("嫰夸撒曦䕨㩪掬", 7), BookmarkStart.b("嫰夸撒曦䕨得⌭㝮暐∲", 7));
        }
        // Ends the element in both branches, which keeps the writer's nesting balanced.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Always writes one color element, whatever properties are set. The texture attribute comes
    /// first, followed by optional foreground and background attributes.
    /// </summary>
    private void WriteTextColors(CharacterFormat A_0)
    {
        xmlWriter.WriteStartElement(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9), BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9));
        // ToTextureName converts TextureStyle into the attribute value; this attribute is written
        // on every call.
        xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9), BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9), BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9), ToTextureName(A_0.TextureStyle));
        // Under System.Drawing Color equality, a color built from ARGB zero does not equal
        // Color.Empty, so it still goes through ToRgbString; only Color.Empty itself takes the
        // else branch.
        if (A_0.ForeColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9), BookmarkStart.b("嫰夸撒曦䕨㨪構", 9), ToRgbString(A_0.ForeColor));
        }
        else if (A_0.HasKey(80))
        {
            // When ForeColor is Color.Empty, this fixed three-argument attribute is written only
            // if key 80 is present; otherwise the foreground is left out entirely.
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        }
        // The background follows the same two-step rule as the foreground, with key 9 as the
        // fallback test.
        if (A_0.TextBackgroundColor != Color.Empty)
        {
            xmlWriter.WriteAttributeString(BookmarkStart.b("嫰夸撒曦䕨䨬夰擕⡷㉙㑛", 9), BookmarkStart.b("嫰夸撒曦䕨⡪㡬", 9), ToRgbString(A_0.TextBackgroundColor));
        }
        else if (A_0.HasKey(9))
        {
            // This fixed attribute is written when the background is Color.Empty but key 9 is
            // present.
            xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9));
        }
        // Closes the color element; because the start at the top is unconditional, this end is
        // unconditional too.
        xmlWriter.WriteEndElement();
    }
}
