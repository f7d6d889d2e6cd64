/*
 * Writes the Word numbering part of a DOCX package, built either from a numbering part already
 * stored in a source package or from the document's list styles and list overrides.
 * writeNumberings builds the part in memory, writing every abstract list definition before the num
 * entries that point back to it by index, and then stores the stream under the numbering
 * relationship key. Output goes through the shared nzz object, which writeNumberings assigns, and
 * element names use the namespace that odc holds, so the helper methods here need writeNumberings
 * to have set both first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;

internal partial class sprᬶ : IDisposable
{
    void writePackagedNumbering()
    {
        if (nzy.DocxPackage == null)
            return;

        // The part is looked up by the numbering relationship key; nothing is copied unless its
        // dictionary holds that same key.
        ex package = nzy.DocxPackage.ᜁ(WordModel.Relationships.numbering);
        if (package.ᜇ().ContainsKey(WordModel.Relationships.numbering))
        {
            im packagePart = package.ᜇ()[WordModel.Relationships.numbering];
            // The stored content is written back under the same key with the Archive attribute,
            // the same way writeNumberings stores a freshly built part.
            nzx.ᜁ(WordModel.Relationships.numbering, packagePart.ᜆ(), false, FileAttributes.Archive);
        }
    }

    private string getWebTargetName(WebTarget target)
    {
        switch (target)
        {
            case WebTarget.None:
                return "";
            case WebTarget.XhtmlPlusCss1:
                return "";
            case WebTarget.Html4PlusCss1:
                return "";
            case WebTarget.XhtmlPlusCss2:
                return "";
            case WebTarget.Html4PlusCss2:
                return "";
            default:
                return "";
        }
    }

    void writeNumberings()
    {
        ListStyleCollection listStyles = nzy.ListStyles;
        ListOverrideCollection listOverrides = nzy.ListOverrides;
        // When both collections are empty, no numbering part is written at all.
        if ((listStyles.Count == 0) && (listOverrides.Count == 0))
            return;

        odc = nzy.DocxNameSpace.ᜃ()[WordModel.Relationships.numbering];

        MemoryStream stream = new MemoryStream();
        nzz = ᜂ(stream);

        ᜆ(true);
        nzz.ᜂ("w", "numbering", odc["schemasDocument"]);

        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, odc["schemasDocument"]);
        nzz.ᜀ("", "", null, "");

        // The overrides are written only inside this branch, so overrides with no list styles give
        // a part with no list content.
        if (listStyles.Count > 0)
        {
            // Abstract definitions come before the num entries, which refer to them by index.
            ᜀ(listStyles);
            writeListStyleSectionAbstractNum(listStyles);
            writeNumSection(listStyles);
            ᜀ(listOverrides);
        }

        nzz.ᜁ();
        nzz.ᜅ();

        // The same relationship key and attribute are used as when a packaged part is copied.
        nzx.ᜁ(WordModel.Relationships.numbering, stream, false, FileAttributes.Archive);
    }


    private void writeListStyleSection(sprᥕ packagePart)
    {
        // A null or empty oam writes nothing.
        if (oam == null || oam.Count == 0)
            return;

        // The outer key becomes the abstractNumId and each inner key a numId, so one abstract
        // definition can back several num entries.
        foreach (int key in oam.Keys)
        {
            Dictionary<int, string> sectionData = oam[key];
            foreach (int c in sectionData.Keys)
            {
                string listData = sectionData[c];
                nzz.ᜃ("num", odc["schemasDocument"]);
                nzz.ᜁ("numId", odc["schemasDocument"], c.ToString());
                nzz.ᜃ("abstractNumId", odc["schemasDocument"]);
                nzz.ᜁ("val", odc["schemasDocument"], key.ToString());
                nzz.ᜁ();

                // The inner string selects override data from the package part; when that lookup
                // gives null, the num entry has no level overrides.
                es overrideList = packagePart.ᜀ(listData);
                if (overrideList != null)
                    writeOverrideLevel(overrideList);

                nzz.ᜁ();
            }
        }
    }

    private void writeOverrideLevel(es overrideList)
    {
        foreach (KeyValuePair<int, int> overrideLevel in overrideList.ᜅ().ᜂ())
        {
            // The pair's key serves both as the level number and as the lookup key for that
            // level's override format.
            writeLevelOverride(overrideLevel.Key, overrideList.ᜅ().ᜀ(overrideLevel.Key));
        }
    }

    private void writeLevelOverride(int levelNumber, OverrideLevelFormat overrideLevel)
    {
        nzz.ᜃ("lvlOverride", odc["schemasDocument"]);
        nzz.ᜁ("ilvl", odc["schemasDocument"], levelNumber.ToString());
        // The start value and the formatting are written independently, so a level may override
        // one, both or neither.
        if (overrideLevel.OverrideStartAtValue)
        {
            nzz.ᜃ("startOverride", odc["schemasDocument"]);
            nzz.ᜁ("val", odc["schemasDocument"], overrideLevel.StartAt.ToString());
            nzz.ᜁ();
        }
        if (overrideLevel.OverrideFormatting)
        {
            ᜁ(overrideLevel.OverrideListLevel, levelNumber);
        }
        nzz.ᜁ();
    }

    private void writeNumSection(ListStyleCollection listStyles)
    {
        int i = 0;
        // Each num entry's id is one higher than the abstract index it refers to: with three list
        // styles, numIds 1, 2 and 3 map to abstractNumIds 0, 1 and 2.
        for (; i < listStyles.Count; i++)
        {
            nzz.ᜃ("num", odc["schemasDocument"]);
            nzz.ᜁ("numId", odc["schemasDocument"], (i + 1).ToString());
            nzz.ᜃ("abstractNumId", odc["schemasDocument"]);
            nzz.ᜁ("val", odc["schemasDocument"], i.ToString());
            nzz.ᜁ();
            nzz.ᜁ();
        }
    }

    private void writeListStyleSectionAbstractNum(ListStyleCollection listStyles)
    {
        int i = 0;
        // The counter i follows enumeration order, which must match the index order
        // writeNumSection uses, or num entries would point at the wrong definitions.
        foreach (ListStyle listStyle in listStyles)
        {
            nzz.ᜃ("abstractNum", odc["schemasDocument"]);
            nzz.ᜁ("abstractNumId", odc["schemasDocument"], i.ToString());

            // IsHybrid is tested first. A simple style with several levels, or a non-simple style
            // with one level or none, gets no multiLevelType element.
            if (listStyle.IsHybrid)
            {
                nzz.ᜃ("multiLevelType", odc["schemasDocument"]);
                nzz.ᜁ("val", odc["schemasDocument"], "");
                nzz.ᜁ();
            }
            else if (listStyle.IsSimple && listStyle.Levels.Count == 1)
            {
                nzz.ᜃ("multiLevelType", odc["schemasDocument"]);
                nzz.ᜁ("val", odc["schemasDocument"], "");
                nzz.ᜁ();
            }
            else if (!listStyle.IsSimple && listStyle.Levels.Count > 1)
            {
                nzz.ᜃ("multiLevelType", odc["schemasDocument"]);
                nzz.ᜁ("val", odc["schemasDocument"], "multilevel");
                nzz.ᜁ();
            }

            int index = 0;
            int listLevelsCount = listStyle.Levels.Count;

            for (; index < listLevelsCount; index++)
            {
                // Each level gets its zero-based position, the same level number
                // writeLevelOverride passes for overrides.
                ᜁ(listStyle.Levels[index], index);
            }

            nzz.ᜁ();
            i++;
        }
    }
}
