/*
 * Two private DocxWriter steps that put package content into the output. CopyPackagePart copies
 * one embedded part from the source DOCX package into the archive, if both the package and the
 * part exist. WriteCompatibilityOptions writes one enclosing element through xmlWriter. It first
 * writes empty children chosen by flags in document.Settings and document.DOP, then replays the
 * stored fragments in DocxPropsCompat2010, then adds up to four default children. Both methods use
 * the shared document field; the first also uses archive and the second xmlWriter, which must
 * already be positioned where the element belongs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxWriter : IDisposable
{
    private void CopyPackagePart()
    {
        int key = 12;
        // A document with no source package has nothing to copy, so the archive gets no such
        // entry.
        if (document.DocxPackage == null)
        {
            return;
        }

        ContentFolder folder = document.DocxPackage.GetFolder(BookmarkStart.GetString("", key));
        if (!folder.GetParts().ContainsKey(BookmarkStart.GetString("", key)))
        {
            return;
        }

        EmbeddedPart part = folder.GetParts()[BookmarkStart.GetString("", key)];
        // The part goes in from its stored stream rather than being rebuilt, so its content comes
        // straight from the source package.
        archive.AddItem(BookmarkStart.GetString("", key), part.GetStream(), false, FileAttributes.Archive);
    }

    private void WriteCompatibilityOptions()
    {
        int key = 6;
        xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));

        // The tests differ in polarity: some children are written when a flag is set and others,
        // like this one, only when it is clear.
        if (!document.Settings.GetCompatibilityOptions().IsSet(CompatibilityOptions.DontMakeSpaceForUL))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.Settings.GetCompatibilityOptions().IsSet(CompatibilityOptions.AllowSpaceOfSameStyleInTable))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        // This and the next three tests read the DOP extended and layout option flags instead of
        // Settings, each with its own polarity.
        if (!document.DOP.GetExtendedInfo().GetCompatibility().GetFlags().HasFlagA())
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (!document.DOP.GetExtendedInfo().GetCompatibility().GetFlags().HasFlagB())
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (!document.DOP.GetLayoutInfo().GetOptions().HasFlagC())
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.DOP.GetLayoutInfo().GetOptions().HasFlagD())
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.Settings.GetCompatibilityOptions().IsSet(CompatibilityOptions.DontUseIndentAsNumberingTabStop))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        // Holds attribute values taken from the replayed fragments, so the default children after
        // the loop are skipped when a fragment already supplies one with the same value.
        List<string> names = new List<string>();
        int count = document.DocxPropsCompat2010.Count;
        for (int i = 0; i < count; i++)
        {
            // Each stored fragment is parsed separately, and MoveToContent moves to its root
            // element so its LocalName can be tested.
            XmlReader reader = CreateReader(document.DocxPropsCompat2010[i]);
            reader.MoveToContent();
            // A fragment whose root has this local name is dropped and never copied.
            if (reader.LocalName == BookmarkStart.GetString("", key))
            {
                continue;
            }

            if (reader.LocalName == BookmarkStart.GetString("", key))
            {
                string name = reader.GetAttribute(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
                names.Add(name);
            }

            // WriteNode with false copies the entire fragment, including its attributes and
            // children, but not default attributes.
            xmlWriter.WriteNode(reader, false);
        }

        // Each of these four blocks writes one default element with three attributes only when no
        // replayed fragment put the tested value into names; this block's third attribute comes
        // from GetFormatVersion.
        if (!names.Contains(BookmarkStart.GetString("", key)))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), GetFormatVersion());
            xmlWriter.WriteEndElement();
        }

        if (!names.Contains(BookmarkStart.GetString("", key)))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (!names.Contains(BookmarkStart.GetString("", key)))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        if (!names.Contains(BookmarkStart.GetString("", key)))
        {
            xmlWriter.WriteStartElement(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key), BookmarkStart.GetString("", key));
            xmlWriter.WriteEndElement();
        }

        names.Clear();
        names = null;
        xmlWriter.WriteEndElement();
    }
}
