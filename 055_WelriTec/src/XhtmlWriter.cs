/*
 * Writes list definitions as nested XML elements through the shared xmlWriter. WriteAbstractNums
 * writes one List_Normal per list style, with its levels numbered from zero, and WriteNumIds
 * writes List elements that point back to those numbers by TemplateID. WriteAbstractLists walks
 * listLevelTexts, a map from list id to level to text, and writes one Style per level. When the
 * source holds an override for that level's text, WriteListOverrides and WriteOverrideLevel add
 * its Levels elements inside that Style.
 */
using System.Collections.Generic;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;

internal partial class XhtmlWriter
{
    #region Writing Methods

    private void WriteAbstractLists(ContentSource source)
    {
        // A null or empty map writes nothing; returning early also avoids enumerating a null map.
        if (listLevelTexts == null || listLevelTexts.Count == 0)
        {
            return;
        }
        using (Dictionary<int, Dictionary<int, string>>.KeyCollection.Enumerator listsEnumerator = this.listLevelTexts.Keys.GetEnumerator())
        {
            while (listsEnumerator.MoveNext())
            {
                int listId = listsEnumerator.Current;
                Dictionary<int, string> overrides = this.listLevelTexts[listId];
                string levelText = string.Empty;

                using (Dictionary<int, string>.KeyCollection.Enumerator overridesEnumerator = overrides.Keys.GetEnumerator())
                {
                    while (overridesEnumerator.MoveNext())
                    {
                        int level = overridesEnumerator.Current;
                        xmlWriter.WriteStartElement("Style");
                        xmlWriter.WriteAttributeString("Level", level.ToString());
                        // The Property element's Name holds the outer list id, and it is closed at
                        // once, so any override elements become its siblings inside Style.
                        xmlWriter.WriteStartElement("Property");
                        xmlWriter.WriteAttributeString("Name", listId.ToString());
                        xmlWriter.WriteEndElement();
                        levelText = overrides[level];
                        // The override is looked up by level text, so levels that share the same
                        // text get the same override.
                        ListOverrideStyle listOverride = source.FindListOverride(levelText);
                        if (listOverride != null)
                        {
                            WriteListOverrides(listOverride);
                        }
                        xmlWriter.WriteEndElement();
                    }
                }
            }
        }
    }

    private void WriteListOverrides(ListOverrideStyle listOverride)
    {
        // Each key is a level number; the dictionary value is not used here, and the level format
        // is fetched again by that key.
        using (Dictionary<int, int>.Enumerator overridesEnumerator = listOverride.GetOverrideLevels().GetOverrideNumbers().GetEnumerator())
        {
            while (overridesEnumerator.MoveNext())
            {
                KeyValuePair<int, int> entry = overridesEnumerator.Current;
                WriteOverrideLevel(entry.Key, listOverride.GetOverrideLevels().GetLevelOverride(entry.Key));
            }
        }
    }

    private void WriteOverrideLevel(int num, OverrideLevelFormat overrideLevelFormat)
    {
        xmlWriter.WriteStartElement("Levels");
        xmlWriter.WriteAttributeString("Num", num.ToString());

        // StartAt is written only when its flag is set, so an override may change formatting
        // alone, start value alone, both or neither.
        if (overrideLevelFormat.OverrideStartAtValue == true)
        {
            xmlWriter.WriteStartElement("Level");
            xmlWriter.WriteAttributeString("StartAt", overrideLevelFormat.StartAt.ToString());
            xmlWriter.WriteEndElement();
        }

        if (overrideLevelFormat.OverrideFormatting == true)
        {
            // WriteLevel is reused with num as the level index, so the level's formatting ends up
            // nested inside this Levels element.
            WriteLevel(overrideLevelFormat.OverrideListLevel, num);
        }

        xmlWriter.WriteEndElement();
    }

    private void WriteNumIds(ListStyleCollection doc)
    {
        for (int i = 0; i < doc.Count; i++)
        {
            xmlWriter.WriteStartElement("List");
            // The ID is one more than the TemplateID: for i = 0 this writes List ID 1 with
            // TemplateID 0, the number WriteAbstractNums gives its first List_Normal.
            xmlWriter.WriteAttributeString("ID", (i + 1).ToString());
            xmlWriter.WriteStartElement("TemplateID");
            xmlWriter.WriteAttributeString("ID", i.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }
    }

    private void WriteAbstractNums(ListStyleCollection listDoc)
    {
        int listId = 0;
        foreach (ListStyle listStyle in listDoc)
        {
            xmlWriter.WriteStartElement("List_Normal");
            xmlWriter.WriteAttributeString("ID", listId.ToString());

            // The branches are checked in order and only one runs, so a hybrid style never gets a
            // second marker; a simple style with several levels, or a non-simple one with at most
            // one, gets no marker.
            if (listStyle.IsHybrid)
            {
                xmlWriter.WriteStartElement("List_Normal_Mixed");
                xmlWriter.WriteAttributeString("Type", "");
                xmlWriter.WriteEndElement();
            }
            else if (listStyle.IsSimple && listStyle.Levels.Count == 1)
            {
                xmlWriter.WriteStartElement("Principal");
                xmlWriter.WriteAttributeString("Time", "");
                xmlWriter.WriteEndElement();
            }
            else if (!listStyle.IsSimple && listStyle.Levels.Count > 1)
            {
                xmlWriter.WriteStartElement("Mix_Level");
                xmlWriter.WriteAttributeString("Num", "");
                xmlWriter.WriteEndElement();
            }

            for (int i = 0; i < listStyle.Levels.Count; i++)
            {
                WriteLevel(listStyle.Levels[i], i);
            }

            xmlWriter.WriteEndElement();
            // listId counts from zero in enumeration order, so the second style gets ID 1.
            listId++;
        }
    }
    #endregion
}
