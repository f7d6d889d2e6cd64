/*
 * Writes parts of a DOCX package being saved. CopyDocxParts copies one entry, keyed by the
 * comments relationships name, from the document's source package into the output archive, and
 * only when a source package exists. WriteCompatSettings writes one compatibility element with
 * three kinds of children in a fixed order: flag elements chosen from document settings and DOP
 * values, then stored 2010-namespace fragments copied as they are, then any of four compatSetting
 * entries those fragments did not already supply. Both methods use the shared fields document,
 * archive and xmlWriter. WriteCompatSettings opens and closes only its own element, so xmlWriter
 * must already be where that element belongs.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.IO;
using System.Xml;
using WelriTec.Interface;
internal partial class DocxWriter
    {
        private void CopyDocxParts()
        {
            // Does nothing when DocxPackage is null.
            if (document.DocxPackage != null)
            {
                CustomXmlPart part = document.DocxPackage.ᜁ(DocxConstructor.CommentsRelationshipsName);
                // Copies only when the lookup on part contains the name; otherwise the archive
                // gets no entry under that name.
                if (part.ᜃ().ContainsKey(DocxConstructor.CommentsRelationshipsName))
                {
                    PackagePart2 fastPart = part.ᜃ()[DocxConstructor.CommentsRelationshipsName];
                    // The entry is stored under the same name it was found under, with the Archive
                    // file attribute.
                    archive.ᜁ(DocxConstructor.CommentsRelationshipsName, fastPart.ᜆ(), false, System.IO.FileAttributes.Archive);
                }
            }
        }

        private void WriteCompatSettings()
        {
            xmlWriter.WriteStartElement(DocxConstructor.DocxCompatibility, DocxConstructor.WordNameSpace);
            // This test is negated, so the flag element is written when the option is not set.
            if (!document.Settings.ᜀ().ᜁ(WelriTec.Documents.CompatibilityOptions.DontMakeSpaceForUL))
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxDontMakeSpaceForUL, "1");
                xmlWriter.WriteEndElement();
            }
            if (document.Settings.ᜀ().ᜁ(WelriTec.Documents.CompatibilityOptions.AllowSpaceOfSameStyleInTable))
            {
                xmlWriter.WriteStartElement(DocxConstructor.Compatibility_AllowSpaceOfSameStyleInTable, "1");
                xmlWriter.WriteEndElement();
            }
            // This test and the next two are negated, so each of those flags is written when its
            // DOP value is false; the test after them writes its flag when the value is true.
            if (!document.DOP.ᜣ().ᜀ().ᜂ().ᜈ())
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxUseWord2010TableStyleRules, "1");
                xmlWriter.WriteEndElement();
            }
            if (!document.DOP.ᜣ().ᜀ().ᜂ().ᜎ())
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxDontUseHTMLParagraphAutoSpacing, "1");
                xmlWriter.WriteEndElement();
            }
            if (!document.DOP.gtm().ᜆ().ᜇ())
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxUseWord2002TableStyleRules, "1");
                xmlWriter.WriteEndElement();
            }
            if (document.DOP.gtm().ᜆ().ᜍ())
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxAutoSpaceLikeWord95, "1");
                xmlWriter.WriteEndElement();
            }
            if (document.Settings.ᜀ().ᜁ(WelriTec.Documents.CompatibilityOptions.DontUseIndentAsNumberingTabStop))
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxCompatibilityFlag, "1");
                xmlWriter.WriteEndElement();
            }

            // Collects the name attribute of each copied compatSetting, so the defaults below are
            // not written a second time.
            List<string> list = new List<string>();
            int startindex = 0;
            int count = document.DocxPropsCompat2010.Count;
            while (startindex < count)
            {
                // Each stored entry is parsed on its own; MoveToContent moves to its root element
                // so that LocalName can be compared.
                XmlReader xmlReader = CreateXmlReader(document.DocxPropsCompat2010[startindex]);
                xmlReader.MoveToContent();
                // Fragments whose root is the skipped node are dropped entirely; all other
                // fragments are copied.
                if (xmlReader.LocalName != DocxConstructor.DocxSkippedCompatibilityNode)
                {
                    if (xmlReader.LocalName == DocxConstructor.DocxCompatibilitySetting)
                    {
                        // When the attribute is absent, GetAttribute returns null and null is
                        // added, which matches none of the names checked below.
                        string attribute = xmlReader.GetAttribute(DocxConstructor.DocxCompatibilityName, DocxConstructor.MicrosoftNameSpace2010);
                        list.Add(attribute);
                    }
                    // Passing false to WriteNode copies the fragment without adding default
                    // attributes.
                    xmlWriter.WriteNode(xmlReader, false);
                }
                startindex++;
            }

            // Example: if a stored fragment was a compatSetting named CompatibilityModeName, this
            // block is skipped and only the stored value is written; otherwise a new entry is
            // written with its value taken from GetFileExtension.
            if (!list.Contains(DocxConstructor.CompatibilityModeName))
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxCompatibilitySetting, DocxConstructor.MicrosoftNameSpace2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityName, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.CompatibilityModeName);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityUri, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.NS_Wordprocessingml2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityVal, DocxConstructor.MicrosoftNameSpace2010, GetFileExtension());
                xmlWriter.WriteEndElement();
            }
            // The remaining three defaults differ only in their name, and each carries the value
            // "1".
            if (!list.Contains(DocxConstructor.CompatibilitySettingName2))
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxCompatibilitySetting, DocxConstructor.MicrosoftNameSpace2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityName, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.CompatibilitySettingName2);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityUri, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.NS_Wordprocessingml2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityVal, DocxConstructor.MicrosoftNameSpace2010, "1");
                xmlWriter.WriteEndElement();
            }
            if (!list.Contains(DocxConstructor.CompatibilitySettingName3))
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxCompatibilitySetting, DocxConstructor.MicrosoftNameSpace2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityName, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.CompatibilitySettingName3);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityUri, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.NS_Wordprocessingml2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityVal, DocxConstructor.MicrosoftNameSpace2010, "1");
                xmlWriter.WriteEndElement();
            }
            if (!list.Contains(DocxConstructor.CompatibilitySettingName4))
            {
                xmlWriter.WriteStartElement(DocxConstructor.DocxCompatibilitySetting, DocxConstructor.MicrosoftNameSpace2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityName, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.CompatibilitySettingName4);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityUri, DocxConstructor.MicrosoftNameSpace2010, DocxConstructor.NS_Wordprocessingml2010);
                xmlWriter.WriteAttributeString(DocxConstructor.WordPrefix, DocxConstructor.DocxCompatibilityVal, DocxConstructor.MicrosoftNameSpace2010, "1");
                xmlWriter.WriteEndElement();
            }
            list.Clear();
            list = null;
            // Closes the compatibility element opened at the start of this method, after all
            // flags, copied fragments and defaults.
            xmlWriter.WriteEndElement();
        }
    }
