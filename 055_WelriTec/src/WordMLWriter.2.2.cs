/*
 * Rewrites the attributes of embedded OLE and drawing markup as it is copied to the output, and
 * resolves and writes OLE object pictures. WriteOleElement looks at the current element's local
 * name and sends it to one of several attribute-copy helpers. Some helpers swap non-empty values
 * of chosen attributes for fresh tags from NextRevisionTag and add each new tag to the caller's
 * list. One helper swaps them for ids from NextBookmarkId instead. WriteOleObject either writes
 * the object's stored XML as a paragraph or builds nested shape markup around its picture, using
 * the shared xmlWriter, field stack and id counters.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordMLWriter : IDisposable
{
    /// <summary>
    /// Routes by the reader's current element name; every helper walks all attributes, so the
    /// reader ends on the last attribute, not on the element. Elements that match no name have
    /// their attributes copied unchanged.
    /// </summary>
    private void WriteOleElement(XmlReader A_0, XmlWriter A_1, ref List<string> A_2)
    {
        if (A_0.LocalName == BookmarkStart.b(value, (byte)12)
            || A_0.LocalName == BookmarkStart.b(value, (byte)12)
            || A_0.LocalName == BookmarkStart.b(value, (byte)12)
            || A_0.LocalName == BookmarkStart.b(value, (byte)12)
            || A_0.LocalName == BookmarkStart.b(value, (byte)12)
            || A_0.LocalName == BookmarkStart.b(value, (byte)12)
            || A_0.LocalName == BookmarkStart.b(value, (byte)12))
        {
            // Names in the first group use the helper that replaces two kinds of attribute with
            // new tags.
            CopyAttributesAndCollectIds(A_0, A_1, ref A_2);
            return;
        }
        if (A_0.LocalName == BookmarkStart.b(value, (byte)12))
        {
            CopyAttributesAndAssignIds(A_0, A_1, ref A_2);
            return;
        }
        if (A_0.LocalName == BookmarkStart.b(value, (byte)12))
        {
            CopyAttributesAndRecordIds(A_0, A_1, ref A_2);
            return;
        }
        if (A_0.LocalName == BookmarkStart.b(value, (byte)12))
        {
            // This branch never touches the caller's list, because its replacement ids are numeric
            // and are not collected.
            WriteAttributesWithNumericId(A_0, A_1);
            return;
        }
        // Fallback copies each attribute with its original prefix, namespace and value.
        for (int num = 0; num < A_0.AttributeCount; num++)
        {
            A_0.MoveToAttribute(num);
            A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
        }
    }

    /// <summary>
    /// A matched attribute with a null or empty value is copied as is. Only a non-empty value is
    /// replaced by a new tag, and that tag is appended to A_2.
    /// </summary>
    private void CopyAttributesAndCollectIds(XmlReader A_0, XmlWriter A_1, ref List<string> A_2)
    {
        for (int num = 0; num < A_0.AttributeCount; num++)
        {
            A_0.MoveToAttribute(num);
            string text = A_0.LocalName;
            if ((text == BookmarkStart.b(value, (byte)15) || text == BookmarkStart.b(value, (byte)15))
                && A_0.Value != null && A_0.Value.Length > 0)
            {
                // Each matched attribute draws its own tag, so two matches on one element get two
                // different values and two list entries.
                string text2 = NextRevisionTag();
                A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, text2);
                A_2.Add(text2);
                continue;
            }
            A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
        }
    }

    /// <summary>
    /// Same pattern as the helper above, but it checks a single attribute name.
    /// </summary>
    private void CopyAttributesAndAssignIds(XmlReader A_0, XmlWriter A_1, ref List<string> A_2)
    {
        for (int i = 0; i < A_0.AttributeCount; i++)
        {
            A_0.MoveToAttribute(i);
            string text = A_0.LocalName;
            if (text == BookmarkStart.b(value, (byte)12) && A_0.Value != null && A_0.Value.Length > 0)
            {
                string value2 = NextRevisionTag();
                A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, value2);
                A_2.Add(value2);
                continue;
            }
            A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
        }
    }

    /// <summary>
    /// Same pattern as the helpers above, but any of a set of attribute names can trigger
    /// replacement.
    /// </summary>
    private void CopyAttributesAndRecordIds(XmlReader A_0, XmlWriter A_1, ref List<string> A_2)
    {
        for (int i = 0; i < A_0.AttributeCount; i++)
        {
            A_0.MoveToAttribute(i);
            string text = A_0.LocalName;
            if ((text == BookmarkStart.b(value, (byte)18)
                    || text == BookmarkStart.b(value, (byte)18)
                    || text == BookmarkStart.b(value, (byte)18)
                    || text == BookmarkStart.b(value, (byte)18))
                && A_0.Value != null && A_0.Value.Length > 0)
            {
                string value2 = NextRevisionTag();
                A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, value2);
                A_2.Add(value2);
                continue;
            }
            A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
        }
    }

    /// <summary>
    /// Replaces the matched non-empty attribute with NextBookmarkId formatted as a decimal string;
    /// for example, if the counter returns 7, the attribute is written as "7".
    /// </summary>
    private void WriteAttributesWithNumericId(XmlReader A_0, XmlWriter A_1)
    {
        for (int i = 0; i < A_0.AttributeCount; i++)
        {
            A_0.MoveToAttribute(i);
            string text = A_0.LocalName;
            if (text == BookmarkStart.b(value, (byte)17) && A_0.Value != null && A_0.Value.Length > 0)
            {
                int num = NextBookmarkId();
                string value2 = num.ToString();
                A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, value2);
                continue;
            }
            A_1.WriteAttributeString(A_0.Prefix, A_0.LocalName, A_0.NamespaceURI, A_0.Value);
        }
    }

    /// <summary>
    /// Works on an already loaded DOM node, not a reader. It checks four namespace-qualified
    /// attribute slots in turn and skips any the node lacks.
    /// </summary>
    private void CollectAttributeValues(XmlNode A_0, List<string> A_1)
    {
        for (int i = 0; i < 4; i++)
        {
            XmlAttribute xmlAttribute = null;
            switch (i)
            {
            case 0:
                xmlAttribute = A_0.Attributes[BookmarkStart.b(value, (byte)9), BookmarkStart.b(value, (byte)9)];
                break;
            case 1:
                xmlAttribute = A_0.Attributes[BookmarkStart.b(value, (byte)9), BookmarkStart.b(value, (byte)9)];
                break;
            case 2:
                xmlAttribute = A_0.Attributes[BookmarkStart.b(value, (byte)9), BookmarkStart.b(value, (byte)9)];
                break;
            case 3:
                xmlAttribute = A_0.Attributes[BookmarkStart.b(value, (byte)9), BookmarkStart.b(value, (byte)9)];
                break;
            }
            if (xmlAttribute != null)
            {
                // Unlike the reader-based helpers, a present attribute is overwritten even when
                // its value is empty. The node is changed in place, and the new tag is also
                // appended to A_1.
                xmlAttribute.Value = NextRevisionTag();
                A_1.Add(xmlAttribute.Value);
            }
        }
    }

    /// <summary>
    /// Adds A_1 with a fixed prefix to one of two lists, chosen by which name A_0 matches. Any
    /// other A_0 is ignored.
    /// </summary>
    private void RegisterNamePair(string A_0, string A_1)
    {
        if (!(A_0 == BookmarkStart.b(value, (byte)15)))
        {
            if (!(A_0 == BookmarkStart.b(value, (byte)15)))
            {
                return;
            }
            SecondNameList().Add(BookmarkStart.b(value, (byte)15) + A_1);
        }
        else
        {
            FirstNameList().Add(BookmarkStart.b(value, (byte)15) + A_1);
        }
    }

    private DocPicture ResolveImagePicture(string A_0, ExportContext A_1)
    {
        // With no DOCX package there is nothing to resolve, so the method returns null.
        if (A_1.Document.DocxPackage != null)
        {
            // A_0 is used as a relationship key, and the entry's value holds the target path of
            // the part.
            System.Collections.DictionaryEntry dictionaryEntry = A_1.GetRelations()[A_0];
            string text = dictionaryEntry.Value.ToString();
            // Replace with null deletes every occurrence of the prefix, which leaves the part's
            // name as it is keyed inside the folder.
            text = text.Replace(BookmarkStart.b(value, (byte)6), null);
            CustomXmlPart customXmlPart = A_1.Document.DocxPackage.GetFolder(BookmarkStart.b(value, (byte)6));
            if (customXmlPart != null)
            {
                // A missing folder or part name gives null instead of a picture.
                if (customXmlPart.GetParts().ContainsKey(text))
                {
                    return LoadPictureFromStream(customXmlPart.GetParts()[text]);
                }
            }
        }
        return null;
    }

    private DocPicture LoadPictureFromStream(PackagePart A_0)
    {
        // The stream length is cast to int, so the whole part is read into one buffer with a
        // single Read call.
        int length = (int)A_0.GetStream().Length;
        byte[] array = new byte[length];
        // Rewinds first, because the part's stream may already have been read.
        A_0.GetStream().Position = 0L;
        A_0.GetStream().Read(array, 0, length);
        // The picture is tied to the writer's document, not to the package.
        DocPicture docPicture = new DocPicture(document);
        docPicture.LoadImage(array);
        return docPicture;
    }

    private void WriteOleObject(DocOleObject A_0)
    {
        // Stored XML for the object takes priority: it is given the object's owner and written as
        // a paragraph, and nothing else is written.
        if (A_0.OleXmlItem != null)
        {
            ((OwnerHolder)A_0.OleXmlItem).SetOwner(A_0.Owner);
            WriteParagraph(A_0.OleXmlItem);
            return;
        }
        // An embedded object with no container, or any object without a picture, produces no
        // output.
        if (A_0.Container == null && A_0.LinkType == OleLinkType.Embed)
        {
            return;
        }
        if (A_0.OlePicture == null)
        {
            return;
        }
        // An embed-type Field goes onto the writer's field stack and emitCustomXml is set before
        // any markup is written.
        Field field = new Field(document);
        field.Type = FieldType.FieldEmbed;
        FieldStack().Push(field);
        emitCustomXml = true;
        xmlWriter.WriteStartElement(BookmarkStart.b(value, (byte)18), BookmarkStart.b(value, (byte)18));
        xmlWriter.WriteStartElement(BookmarkStart.b(value, (byte)18), BookmarkStart.b(value, (byte)18));
        xmlWriter.WriteStartElement(BookmarkStart.b(value, (byte)18), BookmarkStart.b(value, (byte)18));
        // The shape id is built from a fixed prefix and the next shape counter value. It is kept
        // in value2 so the object markup written later can refer to it.
        string value2 = BookmarkStart.b(value, (byte)18) + NextShapeId();
        xmlWriter.WriteAttributeString(BookmarkStart.b(value, (byte)18), value2);
        xmlWriter.WriteAttributeString(BookmarkStart.b(value, (byte)18), BookmarkStart.b(value, (byte)18));
        string value3 = FormatPictureSize(A_0.OlePicture);
        xmlWriter.WriteAttributeString(BookmarkStart.b(value, (byte)18), value3);
        xmlWriter.WriteAttributeString(BookmarkStart.b(value, (byte)18), BookmarkStart.b(value, (byte)18), "");
        // The picture is written inside the innermost element, which is then closed before the
        // object markup so the shape and object become siblings.
        WriteOlePicture(A_0);
        xmlWriter.WriteEndElement();
        // Calls the two-argument overload with the shape id. The two outer elements are closed
        // only after it returns.
        WriteOleObject(A_0, value2);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
