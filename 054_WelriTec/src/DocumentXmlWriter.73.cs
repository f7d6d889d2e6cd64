/*
 * Writes three optional typographic settings of a character format (ligatures, number form and
 * number spacing) as elements in the w14 namespace, each carrying the text of its enum value. The
 * three methods follow the same pattern and share only the xmlWriter field, so each one's output
 * lands wherever that writer currently stands, and the caller decides their order. Each method
 * first asks the format whether its property key is set, writes nothing when it is not, and
 * otherwise writes one complete start-to-end element.
 */
using System;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Fields.Shapes;
using Util = WelriTec.Util;
using Entities = WelriTec.Entities;

internal partial class DocumentXmlWriter : IDisposable
{
    #region convert setting's properties in character format

    /// <summary>
    /// Emits the ligature setting of the given character format as one w14 ligatures element.
    /// </summary>
    private void WriteLigatures(CharacterFormat direct)
    {
        // A format without the ligature key produces no element at all, rather than an element
        // holding a default.
        if (!direct.HasValue(121))
        {
            return;
        }
        // The element opens before the switch so that the single end call below always closes it,
        // whichever case runs.
        xmlWriter.WriteStartElement(Entities.XML.w14.ligatures, Entities.XML.w14.Xml_namespace);
        LigatureType type = direct.LigaturesType;
        // Every case passes the exact member it matched, so the attribute text is always
        // Util.Helper.ToString of the stored value; for example, Contextual writes the string that
        // helper returns for Contextual. A value matching none of the cases leaves the element
        // without the attribute.
        switch (type)
        {
            case LigatureType.None:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.None));
                break;
            case LigatureType.Standard:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.Standard));
                break;
            case LigatureType.Contextual:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.Contextual));
                break;
            case LigatureType.DefaultContextual:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.DefaultContextual));
                break;
            case LigatureType.Historical:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.Historical));
                break;
            case LigatureType.DefaultHistorical:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.DefaultHistorical));
                break;
            case LigatureType.ContextualHistorical:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.ContextualHistorical));
                break;
            case LigatureType.DefaultContextualHistorical:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.DefaultContextualHistorical));
                break;
            case LigatureType.Discretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.Discretional));
                break;
            case LigatureType.DefaultDiscretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.DefaultDiscretional));
                break;
            case LigatureType.ContextualDiscretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.ContextualDiscretional));
                break;
            case LigatureType.DefaultContextualDiscretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.DefaultContextualDiscretional));
                break;
            case LigatureType.HistoricalDiscretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.HistoricalDiscretional));
                break;
            case LigatureType.DefaultHistoricalDiscretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.DefaultHistoricalDiscretional));
                break;
            case LigatureType.ContextualHistoricalDiscretional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.ContextualHistoricalDiscretional));
                break;
            case LigatureType.All:
                xmlWriter.WriteAttributeString(Entities.XML.w14.ligatures_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(LigatureType.All));
                break;
        }
        // Closes the ligatures element on every path past the presence check, keeping the writer's
        // nesting balanced for later writes.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Emits the number form setting (Default, Old or Lining) as one w14 numForm element, following
    /// the same pattern as the ligature writer.
    /// </summary>
    private void WriteNumberForm(CharacterFormat direct)
    {
        // When the number form key is not set, the method returns before touching the writer.
        if (!direct.HasValue(122))
        {
            return;
        }
        xmlWriter.WriteStartElement(Entities.XML.w14.numForm, Entities.XML.w14.Xml_namespace);
        NumberFormType numFormType = direct.NumberFormType;
        // Each of the three cases writes the helper's text for its own member as the attribute
        // value; any other value leaves the element with no attribute.
        switch (numFormType)
        {
            case NumberFormType.Default:
                xmlWriter.WriteAttributeString(Entities.XML.w14.numForm_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(NumberFormType.Default));
                break;
            case NumberFormType.Old:
                xmlWriter.WriteAttributeString(Entities.XML.w14.numForm_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(NumberFormType.Old));
                break;
            case NumberFormType.Lining:
                xmlWriter.WriteAttributeString(Entities.XML.w14.numForm_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(NumberFormType.Lining));
                break;
        }
        // Closes numForm whatever the switch chose, so the start and end calls always pair up.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Emits the number spacing setting (Default, Proportional or Tabular) as one w14 numSpacing
    /// element.
    /// </summary>
    private void WriteNumberSpacing(CharacterFormat direct)
    {
        // Without the number spacing key the writer is left untouched and no empty element
        // appears.
        if (!direct.HasValue(123))
        {
            return;
        }
        xmlWriter.WriteStartElement(Entities.XML.w14.numSpacing, Entities.XML.w14.Xml_namespace);
        NumberSpaceType numSpaceType = direct.NumberSpaceType;
        // The attribute text comes from Util.Helper.ToString of the matched member, so Tabular
        // writes the helper's string for Tabular.
        switch (numSpaceType)
        {
            case NumberSpaceType.Default:
                xmlWriter.WriteAttributeString(Entities.XML.w14.numSpacing_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(NumberSpaceType.Default));
                break;
            case NumberSpaceType.Proportional:
                xmlWriter.WriteAttributeString(Entities.XML.w14.numSpacing_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(NumberSpaceType.Proportional));
                break;
            case NumberSpaceType.Tabular:
                xmlWriter.WriteAttributeString(Entities.XML.w14.numSpacing_val, Entities.XML.w14.Xml_namespace, string.Empty, Util.Helper.ToString(NumberSpaceType.Tabular));
                break;
        }
        // Ends numSpacing on every path through the switch, so the writer's position is the same
        // after this call whichever value was stored.
        xmlWriter.WriteEndElement();
    }

    #endregion
}
