/*
 * Writes two OpenType run properties of a character format as Word 2010 (w14) extension XML, and
 * writes each one only when the format holds an explicit value under that feature's key. Stylistic
 * sets become a stylisticSets element that wraps a single styleSet whose w14:id carries the set
 * number, or -1 for the default set. Contextual alternates become a cntxtAlts element, which gets
 * w14:val="0" only when alternates are turned off. Both methods write straight to the shared
 * xmlWriter, so their output lands inside whatever element the caller has open at that moment.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Ink;
using WelriTec.Delegate;
using Spire.CompoundFile.Doc;
using WelriTec.Collections;
using WelriTec.Fields.DocPropertyTypes;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// These are property keys passed to CharacterFormat.HasValue to test whether the format holds
    /// its own value for a feature; an unset feature produces no XML at all.
    /// </summary>
    private const int ContextualAlternatesKey = 120;
    private const int StylisticSetKey = 124;

    #region Conversion
    /// <summary>
    /// OpenType stylistic set
    /// </summary>
    /// <param name="characterFormat"></param>
    private void WriteStylisticSets(CharacterFormat characterFormat)
    {
        // Returning early here means a format with no stylistic set of its own leaves no empty
        // stylisticSets wrapper behind.
        if (!characterFormat.HasValue(StylisticSetKey))
            return;

        // stylistic sets
        xmlWriter.WriteStartElement("stylisticSets", OpenXmlNS.MicrosoftWord2010);
        xmlWriter.WriteStartElement("styleSet", OpenXmlNS.MicrosoftWord2010);
        // Each enum member maps to its set number as text; for example, StylisticSet07 writes
        // w14:id="7" and Default writes "-1". A value that matches none of these cases falls
        // through without an id attribute, but the styleSet element is still written and closed.
        switch (characterFormat.StylisticSetType)
        {
            case StylisticSetType.Default:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "-1");
                break;
            case StylisticSetType.StylisticSet01:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "1");
                break;
            case StylisticSetType.StylisticSet02:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "2");
                break;
            case StylisticSetType.StylisticSet03:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "3");
                break;
            case StylisticSetType.StylisticSet04:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "4");
                break;
            case StylisticSetType.StylisticSet05:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "5");
                break;
            case StylisticSetType.StylisticSet06:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "6");
                break;
            case StylisticSetType.StylisticSet07:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "7");
                break;
            case StylisticSetType.StylisticSet08:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "8");
                break;
            case StylisticSetType.StylisticSet09:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "9");
                break;
            case StylisticSetType.StylisticSet10:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "10");
                break;
            case StylisticSetType.StylisticSet11:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "11");
                break;
            case StylisticSetType.StylisticSet12:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "12");
                break;
            case StylisticSetType.StylisticSet13:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "13");
                break;
            case StylisticSetType.StylisticSet14:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "14");
                break;
            case StylisticSetType.StylisticSet15:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "15");
                break;
            case StylisticSetType.StylisticSet16:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "16");
                break;
            case StylisticSetType.StylisticSet17:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "17");
                break;
            case StylisticSetType.StylisticSet18:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "18");
                break;
            case StylisticSetType.StylisticSet19:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "19");
                break;
            case StylisticSetType.StylisticSet20:
                xmlWriter.WriteAttributeString("w14", "id", OpenXmlNS.MicrosoftWord2010, "20");
                break;
        }
        // This closes styleSet and then stylisticSets; these two end calls must stay paired with
        // the two start calls above, or later output would nest inside the wrong element.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// OpenType contextual alternates
    /// </summary>
    /// <param name="characterFormat"></param>
    private void WriteContextualAlternates(CharacterFormat characterFormat)
    {
        if (characterFormat.HasValue(ContextualAlternatesKey))
        {
            xmlWriter.WriteStartElement("cntxtAlts", OpenXmlNS.MicrosoftWord2010);
            // A bare OnOff element with no val attribute reads as on, so only the disabled state
            // needs an explicit "0".
            if (!characterFormat.AllowContextualAlternates)
            {
                xmlWriter.WriteAttributeString("w14", "val", OpenXmlNS.MicrosoftWord2010, "0");
            }
            // The element is closed on both paths, whether or not the val attribute was added.
            xmlWriter.WriteEndElement();
        }
    }

    #endregion
}
