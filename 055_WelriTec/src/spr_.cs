/*
 * Reads theme, font-scheme, custom XML part and VBA XML into the shared document object, each by
 * one forward-only XmlReader pass. LoadThemes scans a theme stream's children and copies each
 * matched child to its own MemoryStream with CopyNodeToStream. It then hands that copy to
 * LoadFontScheme, with true for the major type and false for the minor type, and LoadFontScheme
 * fills the document's theme dictionaries. ReadVbaDocument checks a root element and sends its
 * children to ReadVbaDataItems and ReadDocumentEvents, which append to document.VbaData and
 * document.DocEvents. Each loop depends on SkipToElement to bring the reader onto the next element
 * after every Read.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;

internal partial class sprᵮ : IDisposable
{
   /// <summary>
   /// Creates document.Themes only when it is missing, so later loads add to the same sprἃ instance
   /// instead of replacing it.
   /// </summary>
   private void LoadThemes(Stream A_0)
   {
      if (document.Themes == null)
      {
         document.Themes = new sprἃ(document);
      }
      string text = ColumnCollection.b("", 10);
      // Rewinding lets the stream be parsed from its start wherever an earlier read left its
      // position.
      A_0.Position = 0L;
      XmlReader xmlReader = XmlReader.Create(A_0);
      ReadToElement(xmlReader, text, ColumnCollection.b("", 10));
      // The reader is at EOF when ReadToElement found nothing to stop on, so there is nothing to
      // load.
      if (xmlReader.EOF)
      {
         return;
      }
      // Moves off the start tag so that the loop begins on the first child element.
      xmlReader.Read();
      SkipToElement(xmlReader);
      while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName != ColumnCollection.b("", 10))
      {
         // flag marks a child already handed to CopyNodeToStream; only unmatched children get the
         // extra Read, so the reader moves forward in both cases.
         bool flag = false;
         string qName = xmlReader.LocalName;
         if (qName != null)
         {
            if (qName == ColumnCollection.b("", 10))
            {
               MemoryStream memoryStream = CopyNodeToStream(xmlReader);
               // The first branch loads its child as the major scheme (true), the second as the
               // minor scheme (false).
               LoadFontScheme(memoryStream, true);
               flag = true;
            }
            else if (qName == ColumnCollection.b("", 10))
            {
               MemoryStream memoryStream = CopyNodeToStream(xmlReader);
               LoadFontScheme(memoryStream, false);
               flag = true;
            }
         }
         if (!flag)
         {
            xmlReader.Read();
         }
         SkipToElement(xmlReader);
      }
   }

   /// <summary>
   /// Works like LoadThemes but keeps the found element as raw XML instead of parsing it.
   /// </summary>
   private void LoadThemeParts(Stream A_0)
   {
      if (document.Themes == null)
      {
         document.Themes = new sprἃ(document);
      }
      string text = ColumnCollection.b("", 16);
      A_0.Position = 0L;
      XmlReader reader = XmlReader.Create(A_0);
      ReadToElement(reader, text, ColumnCollection.b("", 16));
      if (!reader.EOF)
      {
         MemoryStream value = CopyNodeToStream(reader);
         // A second load under the same key replaces the stored stream, where Add on an existing
         // key would throw.
         if (document.Themes.ᜃ().ContainsKey(text))
         {
            document.Themes.ᜃ()[text] = value;
         }
         else
         {
            document.Themes.ᜃ().Add(text, value);
         }
      }
   }

   /// <summary>
   /// A_1 picks the target: true stores entries with Major type in document.Themes.ᜄ(), false
   /// stores them with Minor type in document.Themes.ᜂ().
   /// </summary>
   private void LoadFontScheme(Stream A_0, bool A_1)
   {
      A_0.Position = 0L;
      XmlReader xmlReader = XmlReaderFactory.ᜀ(A_0);
      if (xmlReader.EOF)
      {
         return;
      }
      // Holds the root element's name so the loop stops when the reader comes back to that
      // element's end tag.
      string text = xmlReader.LocalName;
      xmlReader.Read();
      SkipToElement(xmlReader);
      // Parses as (LocalName == text) == false, so the loop runs until an element named like the
      // root is reached.
      while (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == text == false)
      {
         // A new FontScheme for each child, so no two dictionary entries share an object.
         FontScheme knVar = new FontScheme();
         if (A_1)
         {
            knVar.ᜀ(ThemeFontTypes.Major);
         }
         else
         {
            knVar.ᜀ(ThemeFontTypes.Minor);
         }
         string localName = xmlReader.LocalName;
         if (localName != null)
         {
            // For these three names the child's own element name becomes the key; loading the same
            // name again overwrites the earlier entry.
            if (localName == ColumnCollection.b("", 16) || localName == ColumnCollection.b("", 16) || localName == ColumnCollection.b("", 16))
            {
               string attribute2 = xmlReader.GetAttribute(ColumnCollection.b("", 16));
               knVar.ᜂ(attribute2);
               knVar.ᜁ(xmlReader.LocalName);
               if (A_1)
               {
                  if (document.Themes.ᜄ().ContainsKey(xmlReader.LocalName))
                  {
                     document.Themes.ᜄ()[xmlReader.LocalName] = knVar;
                  }
                  else
                  {
                     document.Themes.ᜄ().Add(xmlReader.LocalName, knVar);
                  }
               }
               else if (document.Themes.ᜂ().ContainsKey(xmlReader.LocalName))
               {
                  document.Themes.ᜂ()[xmlReader.LocalName] = knVar;
               }
               else
               {
                  document.Themes.ᜂ().Add(xmlReader.LocalName, knVar);
               }
            }
            else if (localName == ColumnCollection.b("", 16))
            {
               // For this element the key comes from an attribute value, text2, which is also
               // passed to both ᜀ and ᜁ.
               string attribute = xmlReader.GetAttribute(ColumnCollection.b("", 16));
               string text2 = xmlReader.GetAttribute(ColumnCollection.b("", 16));
               knVar.ᜂ(attribute);
               knVar.ᜀ(text2);
               knVar.ᜁ(text2);
               if (A_1)
               {
                  if (document.Themes.ᜄ().ContainsKey(text2))
                  {
                     document.Themes.ᜄ()[text2] = knVar;
                  }
                  else
                  {
                     document.Themes.ᜄ().Add(text2, knVar);
                  }
               }
               else if (document.Themes.ᜂ().ContainsKey(text2))
               {
                  document.Themes.ᜂ()[text2] = knVar;
               }
               else
               {
                  document.Themes.ᜂ().Add(text2, knVar);
               }
            }
         }
         // Children that match no name are passed over, and their FontScheme is dropped without
         // being stored.
         xmlReader.Read();
         SkipToElement(xmlReader);
      }
   }

   private void LoadCustomXmlParts(OpcPackage A_0)
   {
      PackageFolder folder = A_0.ᜁ(ColumnCollection.b("", 19));
      // Each entry in the folder becomes a CustomXmlPart whatever its key; three keys are also
      // parsed into properties below.
      foreach (string item in folder.ᜃ()
         .Keys)
      {
         Stream a_ = folder.ᜃ()[item].ᜆ();
         WelriTec.Documents.Markup.CustomXmlPart customXmlPart = new WelriTec.Documents.Markup.CustomXmlPart();
         customXmlPart.Data = XmlReaderFactory.ᜂ(a_);
         document.CustomXmlParts.Add(customXmlPart);
         // Keys other than these three are kept only as custom parts.
         switch (item)
         {
            case "ThemeOverride":
            {
               // Each case opens its own reader over a_ and closes it before the next entry is
               // handled.
               XmlReader xmlReader = XmlReaderFactory.ᜀ(a_);
               ReadDocumentProperties(xmlReader);
               xmlReader.Close();
               break;
            }
            case "Themes":
            {
               XmlReader xmlReader = XmlReaderFactory.ᜀ(a_);
               ReadCoreProperties(xmlReader);
               xmlReader.Close();
               break;
            }
            case "DrawExtentions":
            {
               XmlReader xmlReader = XmlReaderFactory.ᜀ(a_);
               ReadExtendedProperties(xmlReader);
               xmlReader.Close();
               break;
            }
         }
      }
   }

   private void SetVbaProject(Stream A_0)
   {
      document.VbaProject = A_0;
   }

   private void ReadVbaDocument(Stream A_0)
   {
      XmlReader xmlReader = XmlReaderFactory.ᜀ(A_0);
      string text = ColumnCollection.b("", 3);
      if (xmlReader == null)
      {
         throw new Exception(ColumnCollection.b("", 3));
      }
      // Passes over the declaration, whitespace and comments to reach the root element.
      while (xmlReader.NodeType != XmlNodeType.Element)
      {
         xmlReader.Read();
      }
      // A root with a different name is rejected with XmlException before anything is stored.
      if (xmlReader.LocalName != text)
      {
         throw new XmlException(ColumnCollection.b("", 3));
      }
      // An empty root has no children and no end tag, so returning here skips PushNamespace and
      // keeps the push/pop pair balanced.
      if (xmlReader.IsEmptyElement)
      {
         return;
      }
      PushNamespace(xmlReader, text);
      xmlReader.Read();
      SkipToElement(xmlReader);
      while (xmlReader.LocalName != ColumnCollection.b("", 3))
      {
         if (xmlReader.NodeType == XmlNodeType.Element)
         {
            string localName = xmlReader.LocalName;
            if (localName == ColumnCollection.b("", 3))
            {
               // Read moves the reader into the child before handing it to the sub-reader, which
               // then looks for its own element.
               xmlReader.Read();
               ReadVbaDataItems(xmlReader);
            }
            else if (localName == ColumnCollection.b("", 3))
            {
               xmlReader.Read();
               ReadDocumentEvents(xmlReader);
            }
         }
         xmlReader.Read();
         SkipToElement(xmlReader);
      }
      PopNamespace();
   }

   /// <summary>
   /// Expects the reader to be at or before the container element; every matching child inside it
   /// adds one VbaDataItem.
   /// </summary>
   private void ReadVbaDataItems(XmlReader A_0)
   {
      if (A_0 == null)
      {
         throw new Exception(ColumnCollection.b("", 1));
      }
      while (A_0.NodeType != XmlNodeType.Element)
      {
         A_0.Read();
      }
      if (A_0.LocalName != ColumnCollection.b("", 1))
      {
         throw new XmlException(ColumnCollection.b("", 1));
      }
      SkipToElement(A_0);
      while (A_0.LocalName != ColumnCollection.b("", 1))
      {
         if (A_0.NodeType == XmlNodeType.Element && A_0.LocalName == ColumnCollection.b("", 1))
         {
            VbaDataItem value = new VbaDataItem();
            // The two-argument GetAttribute reads by local name within a namespace URI, here taken
            // from attributeDefaults.
            value.ᜂ(A_0.GetAttribute(ColumnCollection.b("", 1), attributeDefaults[ColumnCollection.b("", 1)]));
            value.ᜁ(A_0.GetAttribute(ColumnCollection.b("", 1), attributeDefaults[ColumnCollection.b("", 1)]));
            value.ᜀ(A_0.GetAttribute(ColumnCollection.b("", 1), attributeDefaults[ColumnCollection.b("", 1)]));
            document.VbaData.Add(value);
         }
         A_0.Read();
         SkipToElement(A_0);
      }
   }

   /// <summary>
   /// Each element before the one named text adds its local name to document.DocEvents, so events
   /// are stored only as names, duplicates included.
   /// </summary>
   private void ReadDocumentEvents(XmlReader A_0)
   {
      string text = ColumnCollection.b("", 15);
      if (A_0 == null)
      {
         throw new Exception(ColumnCollection.b("", 15));
      }
      while (A_0.NodeType != XmlNodeType.Element)
      {
         A_0.Read();
      }
      SkipToElement(A_0);
      while (A_0.LocalName != text)
      {
         if (A_0.NodeType == XmlNodeType.Element)
         {
            document.DocEvents.Add(A_0.LocalName);
         }
         A_0.Read();
         SkipToElement(A_0);
      }
   }

   /// <summary>
   /// Follows the same root check and push/pop pattern as ReadVbaDocument.
   /// </summary>
   private void ReadDocumentProperties(Stream A_0)
   {
      XmlReader xmlReader = XmlReaderFactory.ᜀ(A_0);
      string text = ColumnCollection.b("", 4);
      if (xmlReader == null)
      {
         throw new Exception(ColumnCollection.b("", 4));
      }
      while (xmlReader.NodeType != XmlNodeType.Element)
      {
         xmlReader.Read();
      }
      if (xmlReader.LocalName != text)
      {
         throw new XmlException(ColumnCollection.b("", 4));
      }
      if (xmlReader.IsEmptyElement)
      {
         return;
      }
      PushNamespace(xmlReader, text);
      xmlReader.Read();
      SkipToElement(xmlReader);
      while (xmlReader.LocalName != ColumnCollection.b("", 4))
      {
         if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.LocalName == ColumnCollection.b("", 4))
         {
            // ReadFontEntry gets the reader at the matched element together with that element's
            // attribute, so it continues from the current position.
            string attribute = xmlReader.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
            ReadFontEntry(xmlReader, attribute);
         }
         xmlReader.Read();
         SkipToElement(xmlReader);
      }
      PopNamespace();
   }
}
