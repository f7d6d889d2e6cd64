/*
 * Writes three optional character-format properties to the shared xmlWriter, one element each,
 * with its value carried as a single attribute. Each method first asks the CharacterFormat whether
 * its property key is set and writes nothing if it is not. It then opens one element, uses a
 * switch to pick the attribute for the format's enum value, and closes the element. Element and
 * attribute names come from BookmarkStart.b calls, using a key that is fixed within each method.
 * Every written element is closed before its method returns, so the writer is left at the depth it
 * had on entry.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// Emits the ligature setting as one element whose attribute is chosen by the format's
    /// LigaturesType. The switch has one branch per listed LigatureType member.
    /// </summary>
    private void WriteLigatures(CharacterFormat format)
    {
        // This key is passed to every BookmarkStart.b call in this method. Changing it changes
        // every name and value this method writes.
        int stringKey = 2;
        // The format is checked for key 121 before anything is written. When the key is absent, no
        // start tag is emitted, so there is nothing to close.
        if (!format.HasValue(121))
        {
            return;
        }
        // The element is opened before the switch so the attribute written in the chosen branch
        // belongs to it.
        xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        LigatureType ligatures = format.LigaturesType;
        // A value outside the listed cases matches no branch, so the element is still opened and
        // closed but carries no attribute.
        switch (ligatures)
        {
            case LigatureType.None:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.Standard:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.Contextual:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.DefaultContextual:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.Historical:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.DefaultHistorical:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.ContextualHistorical:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.DefaultContextualHistorical:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.Discretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.DefaultDiscretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.ContextualDiscretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.DefaultContextualDiscretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.HistoricalDiscretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.DefaultHistoricalDiscretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.ContextualHistoricalDiscretional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case LigatureType.All:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
        }
        // Pairs with the WriteStartElement above and runs on every path past the HasValue check,
        // including the no-match case.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Emits the number-form setting in the same shape as the ligature writer. It uses its own key
    /// and presence key, and switches over the three NumberFormType members.
    /// </summary>
    private void WriteNumberForm(CharacterFormat format)
    {
        // This key feeds every name lookup in this method. It is distinct from the keys used by
        // the other two methods.
        int stringKey = 15;
        // When key 122 is not set on the format, the method returns before opening any element.
        if (!format.HasValue(122))
        {
            return;
        }
        xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        NumberFormType numberForm = format.NumberFormType;
        // A NumberFormType value other than Default, Lining or Old writes the element with no
        // attribute.
        switch (numberForm)
        {
            case NumberFormType.Default:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case NumberFormType.Lining:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case NumberFormType.Old:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
        }
        // Closes the element opened for the number form so the writer's nesting stays balanced.
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Emits the number-spacing setting with the same open, pick-attribute, close pattern. The
    /// choice is driven by NumberSpaceType.
    /// </summary>
    private void WriteNumberSpacing(CharacterFormat format)
    {
        int stringKey = 12;
        // Presence is tested under key 123. An unset property produces no output at all.
        if (!format.HasValue(123))
        {
            return;
        }
        xmlWriter.WriteStartElement(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
        NumberSpaceType numberSpace = format.NumberSpaceType;
        // Only Default, Proportional and Tabular get an attribute; any other value leaves the
        // element bare.
        switch (numberSpace)
        {
            case NumberSpaceType.Default:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case NumberSpaceType.Proportional:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
            case NumberSpaceType.Tabular:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
                break;
        }
        // Runs after whichever branch was taken, closing the number-spacing element before
        // returning.
        xmlWriter.WriteEndElement();
    }
}
