/*
 * Builds an XML part in memory from the document's list styles and list overrides and adds it to
 * the archive. WriteNumbering points the shared xmlWriter field at a fresh MemoryStream, opens the
 * root element and then, in a fixed order, writes the list styles, the numbered entries that point
 * back to them, and the list entries. WriteLists reads the levelMap field but does not fill it.
 * WriteLists hands each override it resolves by name to WriteListOverrides, which emits one level
 * override per stored level index.
 */
using System;
using System.IO;
using System.Collections.Generic;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class WordXmlWriter : IDisposable
{
   private void WriteNumbering()
   {
      // With overrides but no list styles, the part is still created and holds only the root
      // element, because the inner check skips all content.
      if (document.ListStyles.Count != 0 || document.ListOverrides.Count != 0)
      {
         MemoryStream memoryStream = new MemoryStream();
         // Reassigns the shared writer, so every helper called below writes into this stream
         // rather than into a previous part.
         xmlWriter = CreateWriter(memoryStream);
         SaveComment(true);
         // The root carries fifteen attributes, each given a prefix and a local name with no
         // namespace URI argument.
         xmlWriter.WriteStartElement(Lang.pḩ(666307177), Lang.pḩ(1650387150), Lang.pḩ(188817189));
         xmlWriter.WriteAttributeString(Lang.pḩ(1679948205), Lang.pḩ(1679948224), null, Lang.pḩ(243062064));
         xmlWriter.WriteAttributeString(Lang.pḩ(1679947658), Lang.pḩ(1679947664), null, Lang.pḩ(243062888));
         xmlWriter.WriteAttributeString(Lang.pḩ(1650316905), Lang.pḩ(1650316934), null, Lang.pḩ(243062816));
         xmlWriter.WriteAttributeString(Lang.pḩ(1650317332), Lang.pḩ(1650317339), null, Lang.pḩ(243062808));
         xmlWriter.WriteAttributeString(Lang.pḩ(666315318), Lang.pḩ(666315322), null, Lang.pḩ(243062720));
         xmlWriter.WriteAttributeString(Lang.pḩ(666316034), Lang.pḩ(666316039), null, Lang.pḩ(666316017));
         xmlWriter.WriteAttributeString(Lang.pḩ(188807001), Lang.pḩ(188807000), null, Lang.pḩ(666309402));
         xmlWriter.WriteAttributeString(Lang.pḩ(188807077), Lang.pḩ(188807078), null, Lang.pḩ(666309579));
         xmlWriter.WriteAttributeString(Lang.pḩ(1650329618), Lang.pḩ(1650329596), null, Lang.pḩ(666309683));
         xmlWriter.WriteAttributeString(Lang.pḩ(1650329225), Lang.pḩ(1650329252), null, Lang.pḩ(666309917));
         xmlWriter.WriteAttributeString(Lang.pḩ(1650330814), Lang.pḩ(1650330841), null, Lang.pḩ(666309911));
         xmlWriter.WriteAttributeString(Lang.pḩ(1912458091), Lang.pḩ(1912458128), null, Lang.pḩ(666309001));
         xmlWriter.WriteAttributeString(Lang.pḩ(1912475100), Lang.pḩ(1912475127), null, Lang.pḩ(666309135));
         xmlWriter.WriteAttributeString(Lang.pḩ(1912473088), Lang.pḩ(1912473066), null, Lang.pḩ(666309069));
         xmlWriter.WriteAttributeString(Lang.pḩ(188806410), Lang.pḩ(188806443), null, Lang.pḩ(2071999132));
         if (document.ListStyles.Count > 0)
         {
            WriteListStyles(document.ListStyles);
            WriteListStyles2(document.ListStyles);
            WriteStyleIds(document.ListStyles);
            WriteLists(document.ListOverrides);
         }
         xmlWriter.WriteEndElement();
         // Flushing pushes buffered output into memoryStream before the stream is handed to the
         // archive.
         xmlWriter.Flush();
         archive.AddEntry(Lang.pḩ(666307177), memoryStream, false, FileAttributes.Archive);
      }
   }

   private void WriteLists(NumberingResolver resolver)
   {
      // A null or empty levelMap writes no list entries.
      if (levelMap != null && levelMap.Count != 0)
      {
         foreach (int num in levelMap.Keys)
         {
            Dictionary<int, string> dictionary = levelMap[num];
            string text = string.Empty;
            // For levelMap {3: {5: "A"}}, this writes one element with attribute "5", a child with
            // attribute "3", and then the overrides of the style named "A".
            foreach (int num2 in dictionary.Keys)
            {
               text = dictionary[num2];
               xmlWriter.WriteStartElement(Lang.pḩ(1679798779), Lang.pḩ(1679798779));
               xmlWriter.WriteAttributeString(Lang.pḩ(1679798755), Lang.pḩ(1679798755), num2.ToString());
               xmlWriter.WriteStartElement(Lang.pḩ(2114947378), Lang.pḩ(2114947378));
               xmlWriter.WriteAttributeString(Lang.pḩ(2114947398), Lang.pḩ(2114947398), num.ToString());
               xmlWriter.WriteEndElement();
               ListOverrideStyle listOverride = resolver.FindByName(text);
               // If no override matches the name, the entry keeps only its child element.
               if (listOverride != null)
               {
                  WriteListOverrides(listOverride);
               }
               xmlWriter.WriteEndElement();
            }
         }
      }
   }

   private void WriteListOverrides(ListOverrideStyle listOverride)
   {
      // Only the keys are used; each level is fetched again by its index.
      foreach (KeyValuePair<int, int> keyValuePair in listOverride.GetOverrideLevels().GetLevelIndices())
      {
         WriteLevelOverride(keyValuePair.Key, listOverride.GetOverrideLevels().GetLevel(keyValuePair.Key));
      }
   }

   private void WriteLevelOverride(int number, OverrideLevelFormat overrideLevel)
   {
      xmlWriter.WriteStartElement(Lang.pḩ(1668062520), Lang.pḩ(1668062551));
      xmlWriter.WriteAttributeString(Lang.pḩ(1668062575), Lang.pḩ(1668062575), number.ToString());
      // The start value and the level formatting are written independently, so an override may
      // carry either one, both or neither.
      if (overrideLevel.OverrideStartAtValue)
      {
         xmlWriter.WriteStartElement(Lang.pḩ(1666834996), Lang.pḩ(1666834996));
         xmlWriter.WriteAttributeString(Lang.pḩ(1666834938), Lang.pḩ(1666834938), overrideLevel.StartAt.ToString());
         xmlWriter.WriteEndElement();
      }
      if (overrideLevel.OverrideFormatting)
      {
         WriteListLevel2(overrideLevel.OverrideListLevel, number);
      }
      xmlWriter.WriteEndElement();
   }

   private void WriteStyleIds(ListStyleCollection listStyles)
   {
      // Ids are one-based while the referenced index is zero-based: three styles yield the pairs
      // (1,0), (2,1) and (3,2).
      for (int num = 0; num < listStyles.Count; num++)
      {
         xmlWriter.WriteStartElement(Lang.pḩ(666312849), Lang.pḩ(666312849));
         xmlWriter.WriteAttributeString(Lang.pḩ(188801738), Lang.pḩ(188801738), (num + 1).ToString());
         xmlWriter.WriteStartElement(Lang.pḩ(666314104), Lang.pḩ(666314104));
         xmlWriter.WriteAttributeString(Lang.pḩ(666314076), Lang.pḩ(666314076), num.ToString());
         xmlWriter.WriteEndElement();
         xmlWriter.WriteEndElement();
      }
   }
}
