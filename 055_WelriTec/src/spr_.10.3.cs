/*
 * Builds one XML part in memory from the document's view, protection, page-setup and DOP values,
 * then passes the finished stream to archive.ᜁ. The method assigns the shared xmlWriter field
 * first, opens a root element and writes child elements in a fixed order, most of them only when a
 * condition on the document holds. Between those writes it calls helper methods for protection,
 * the default section, compatibility, language and variables, and it copies stored property
 * entries and XML fragments. The order of the writes and calls is the order in which the elements
 * appear.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class sprọ : IDisposable
{
    private void WriteSettingsXml()
    {
        int key = 7;
        MemoryStream stream = new MemoryStream();
        // xmlWriter is a field, so any helper called below that writes to it adds to this same
        // stream while the root element is open.
        xmlWriter = CreateXmlWriter((Stream)stream);
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Ten attributes go on the root element, each given a prefix, local name and value, with
        // the namespace left null for the writer to resolve.
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), (string)null, BookmarkStart.b("", key));
        // Set only when the proof-state element is written below. Both copy loops near the end
        // read it to skip a stored entry of the same kind, so that element is not emitted twice.
        bool proofStateWritten = false;

        if (document.WriteProtected)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        // An element is written for any view type other than print and normal layout. Outline and
        // web layout each get their own value; any other type leaves viewName empty.
        if (document.ViewSetup.DocumentViewType != DocumentViewType.PrintLayout
            && document.ViewSetup.DocumentViewType != DocumentViewType.NormalLayout)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            string viewName = string.Empty;
            if (document.ViewSetup.DocumentViewType == DocumentViewType.OutlineLayout)
            {
                viewName = BookmarkStart.b("", key);
            }
            else if (document.ViewSetup.DocumentViewType == DocumentViewType.WebLayout)
            {
                viewName = BookmarkStart.b("", key);
            }
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), viewName);
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        int zoomPercent = document.ViewSetup.ZoomPercent;
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), zoomPercent.ToString());
        xmlWriter.WriteEndElement();

        if (document.DOP.gtm().ᜉ())
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.Background.Type != BackgroundType.NoBackground)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.DOP.gtx())
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.GrammarSpellingData != null && document.GrammarSpellingData.ᜀ() == ProofState.Clean)
        {
            proofStateWritten = true;
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.TrackChanges)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.ProtectionType != ProtectionType.NoProtection)
        {
            WriteProtection(document.ProtectionType);
        }

        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Reads the first section, so the document must have at least one section. The tab width
        // is multiplied by 20 and rounded to an integer; for example, 36 becomes 720 and 35.99
        // becomes 719.8, which rounds to 720.
        int tabWidth = (int)Math.Round((double)(document.Sections[0].PageSetup.DefaultTabWidth * 20f));
        xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tabWidth.ToString());
        xmlWriter.WriteEndElement();

        // The three border elements are considered only when borders are offset from the text.
        // With any other offset, none of them is written, whatever the flags say.
        if (document.Sections[0].PageSetup.PageBorderOffsetFrom == PageBorderOffsetFrom.Text)
        {
            if (document.Sections[0].PageSetup.AlignBordersAndEdges)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteEndElement();
            }
            // The header and footer checks are negated, so an element appears only when the page
            // border excludes that area.
            if (!document.Sections[0].PageSetup.PageBorderIncludeFooter)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteEndElement();
            }
            if (!document.Sections[0].PageSetup.PageBorderIncludeHeader)
            {
                xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
                xmlWriter.WriteEndElement();
            }
        }

        // The element is always written. A CharacterSpacing value outside the three cases leaves
        // it without an attribute.
        xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
        CharacterSpacing characterSpacing = document.Sections[0].PageSetup.CharacterSpacingControl;
        switch (characterSpacing)
        {
            case CharacterSpacing.doNotCompress:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case CharacterSpacing.compressPunctuation:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case CharacterSpacing.compressPunctuationAndJapaneseKana:
                xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
        }
        xmlWriter.WriteEndElement();

        if (document.DOP.ᜆ())
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        // Only a positive value produces this element; zero or a negative value omits it.
        if (document.DOP.ᜡ() > 0)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            int dopValue = document.DOP.ᜡ();
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), dopValue.ToString());
            xmlWriter.WriteEndElement();
        }

        // A value of exactly 360 produces no element; any other value, including 0, is written as
        // an integer.
        if (document.DOP.ᜀ() != 360)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            int dopSetting = document.DOP.ᜀ();
            xmlWriter.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), dopSetting.ToString());
            xmlWriter.WriteEndElement();
        }

        // The element is written when the DOP flag is false, the opposite of the checks above it.
        if (!document.DOP.ᜏ())
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (document.Sections[0].PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        if (!document.DOP.ᜃ())
        {
            xmlWriter.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key));
            xmlWriter.WriteEndElement();
        }

        WriteDefaultSection();

        // Each stored property entry writes itself through WriteTo in list order. An entry whose
        // name contains the lookup string is skipped only when the proof-state element has already
        // been written.
        if (document.HasDocxProps)
        {
            int propCount = document.DocxProps.Count;
            for (int index = 0; index < propCount; index++)
            {
                if (document.DocxProps[index].Name.Contains(BookmarkStart.b("", key)) && proofStateWritten)
                {
                    continue;
                }
                document.DocxProps[index].WriteTo(xmlWriter);
            }
        }

        // Unlike the loop above, there is no Has check here, so DocxProps2010 must not be null.
        int extraCount = document.DocxProps2010.Count;
        for (int index = 0; index < extraCount; index++)
        {
            XmlReader reader = CreateXmlReader(document.DocxProps2010[index]);
            // MoveToContent skips any declaration or whitespace, so LocalName is the name of the
            // fragment's first element. That name is compared to decide whether to skip the
            // fragment.
            reader.MoveToContent();
            if (reader.LocalName == BookmarkStart.b("", key) && proofStateWritten)
            {
                continue;
            }
            // The fragment is copied node for node, children included. Passing false means
            // attribute defaults from a schema are not added.
            xmlWriter.WriteNode(reader, false);
        }

        WriteCompatSettings();

        if (document.ThemeFontLanguage != null)
        {
            WriteLanguageSettings(document.ThemeFontLanguage);
        }

        if (document.Variables.Count > 0)
        {
            WriteVariables(document.Variables);
        }

        // Closes the root element opened at the start. Flush then pushes the writer's buffered
        // output into the memory stream before the stream is passed on.
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        archive.ᜁ(BookmarkStart.b("", key), (Stream)stream, false, FileAttributes.Archive);
    }
}
