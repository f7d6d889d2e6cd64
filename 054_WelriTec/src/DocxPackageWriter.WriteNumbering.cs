internal partial class DocxPackageWriter : System.IDisposable {
    private void WriteNumbering() {
        int key = 10;
        // Nothing is written and no archive entry is added when both collections are empty; if
        // only the overrides are non-empty, the root element and its namespaces are still written
        // but get no children, because of the check further down.
        if (document.ListStyles.Count == 0 && document.ListOverrides.Count == 0) {
            return;
        }
        // The tagNames field and, two lines below, the writer field are set here and then used by
        // every helper in this method, so those helpers must only run after these assignments.
        tagNames = document.DocxNameSpace.TagNameTables()[WelriTec.BookmarkStart.b("vs/ ..9029cd", key)];
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        writer = CreateWriter(stream);
        SetIsFooterScope(true);
        // The root element opened here stays open until the matching WriteEndElement at the end,
        // and all numbering content is nested inside it.
        writer.WriteStartElement(WelriTec.BookmarkStart.b("xtS ..e7104b", key), WelriTec.BookmarkStart.b("vBnr ..ff0d70", key), tagNames[WelriTec.BookmarkStart.b("x/1", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b(" 5R/ ..04c18f", key), WelriTec.BookmarkStart.b("Pxvx ..9a9e28", key), null, tagNames[WelriTec.BookmarkStart.b("Z0x/ ..bf8f3a", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("Uqgd ..fbfa73", key), WelriTec.BookmarkStart.b("jS3t ..3b0a2f", key), null, tagNames[WelriTec.BookmarkStart.b("vBn ..ae088e", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("vBn1 ..1a0e05", key), WelriTec.BookmarkStart.b("i+d ..17b921", key), null, tagNames[WelriTec.BookmarkStart.b("/ucf ..451363", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("5wuQ ..ad6be1", key), WelriTec.BookmarkStart.b("kqlt ..c2c6d1", key), null, tagNames[WelriTec.BookmarkStart.b("LjSu ..6a3635", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("23qu ..8122da", key), WelriTec.BookmarkStart.b("Gxi/ ..638425", key), null, tagNames[WelriTec.BookmarkStart.b("zWhw ..3f3ac0", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("Qujl ..64a835", key), WelriTec.BookmarkStart.b("jp/ ..d61539", key), null, tagNames[WelriTec.BookmarkStart.b("LzW ..3e7e72", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("lSyq ..af7120", key), WelriTec.BookmarkStart.b("cQ3p ..c16a25", key), null, tagNames[WelriTec.BookmarkStart.b("elX ..ef99ba", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("rjwx ..dbde69", key), WelriTec.BookmarkStart.b("Eg4L ..490411", key), null, tagNames[WelriTec.BookmarkStart.b("1tH ..b16c7f", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("Dw2v ..00844f", key), WelriTec.BookmarkStart.b("xtP ..895876", key), null, tagNames[WelriTec.BookmarkStart.b("EuE ..7c6b7e", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("6Nf9 ..0f9c31", key), WelriTec.BookmarkStart.b("6MD6 ..0926e3", key), null, tagNames[WelriTec.BookmarkStart.b("jSz ..197e72", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("7d3d ..9fc7dc", key), WelriTec.BookmarkStart.b("xtuf ..99c065", key), null, tagNames[WelriTec.BookmarkStart.b("1as ..61c4a3", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("cEFz ..dec1ed", key), WelriTec.BookmarkStart.b("iCD/ ..82e838", key), null, tagNames[WelriTec.BookmarkStart.b("RERk ..887903", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("rjG1 ..e5deec", key), WelriTec.BookmarkStart.b("LTEx ..75c07b", key), null, tagNames[WelriTec.BookmarkStart.b("Ru0 ..6e8d25", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("dxRL ..475cf5", key), WelriTec.BookmarkStart.b("gX6o ..90fb28", key), null, tagNames[WelriTec.BookmarkStart.b("Pxw ..335f7a", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("xs2D ..464ed4", key), WelriTec.BookmarkStart.b("Llvu ..c6b013", key), null, tagNames[WelriTec.BookmarkStart.b("W3R ..96479c", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("NTrQ ..cf41d8", key), WelriTec.BookmarkStart.b("Rk3r ..64cd6d", key), null, tagNames[WelriTec.BookmarkStart.b("23j ..1be666", key)]);
        writer.WriteNamespace(WelriTec.BookmarkStart.b("dURX ..606188", key), WelriTec.BookmarkStart.b("iTDy ..f598ee", key), null, tagNames[WelriTec.BookmarkStart.b("lyU ..03eeca", key)]);
        // Unlike the namespace declarations above it, the last argument here is passed directly
        // instead of being looked up in tagNames.
        writer.WriteNamespace(WelriTec.BookmarkStart.b("aSxc ..f792f7", key), WelriTec.BookmarkStart.b("iGRs ..dc7f7a", key), null, WelriTec.BookmarkStart.b("w6ify   ", key));
        // The four writers run in a fixed order, and the identifiers they emit depend on each
        // other: abstract ids come from WriteAbstractNumbers, and WriteListStyleIds and
        // WriteOverrideTables both refer back to them.
        if (document.ListStyles.Count > 0) {
            WritePictureBullets(document.ListStyles);
            WriteAbstractNumbers(document.ListStyles);
            WriteListStyleIds(document.ListStyles);
            // ListOverrides is only used here to look up overrides by style name; the entries
            // themselves come from the levelNumbers field.
            WriteOverrideTables(document.ListOverrides);
        }
        writer.WriteEndElement();
        writer.Close();
        // The writer is closed before the stream is handed to the archive, so nothing further is
        // written to the stream after the entry is added.
        archive.AddEntry(WelriTec.BookmarkStart.b("54/I ..89ce1b", key), stream, false, System.IO.FileAttributes.Archive);
    }
    private void WriteOverrideTables(WelriTec.Collections.ListOverrideCollection overrides) {
        int key = 14;
        // levelNumbers maps an abstract id to a dictionary of number id to style name; when it is
        // null or empty, no extra entries are written.
        if (levelNumbers == null || levelNumbers.Count == 0) {
            return;
        }
        // Each style name in levelNumbers produces one element that carries its number id and a
        // child referencing its abstract id; for example, abstract id 2 with entries {5: "A", 6:
        // "B"} yields two elements, with number ids 5 and 6, both pointing at 2.
        foreach (int abstractId in levelNumbers.Keys) {
            System.Collections.Generic.Dictionary<int, string> entries = levelNumbers[abstractId];
            foreach (int numberId in entries.Keys) {
                string styleName = entries[numberId];
                writer.WriteStartElement(WelriTec.BookmarkStart.b("brFs ..048125", key), tagNames[WelriTec.BookmarkStart.b("2LTF ..b9fab1", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("Ex3 ..dc639f", key), tagNames[WelriTec.BookmarkStart.b("siZg ..686be0", key)], numberId.ToString());
                writer.WriteStartElement(WelriTec.BookmarkStart.b("im13 ..6a7a19", key), tagNames[WelriTec.BookmarkStart.b("Q7Px ..cb4642", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("c3Ss ..92fcb7", key), tagNames[WelriTec.BookmarkStart.b("1Ylb ..0a631d", key)], abstractId.ToString());
                // This closes only the inner reference element, so any level overrides written
                // next become siblings of it inside the outer element.
                writer.WriteEndElement();
                WelriTec.ListOverride listOverride = overrides.FindOverride(styleName);
                // When no override matches the style name, the element keeps only its number id
                // and abstract id reference.
                if (listOverride != null) {
                    WriteOverrideEntries(listOverride);
                }
                // This closes the outer element opened at the top of this loop body.
                writer.WriteEndElement();
            }
        }
    }
    private void WriteOverrideEntries(WelriTec.ListOverride listOverride) {
        // Only the key of each index pair is used; the level format is fetched again by that key
        // through a second GetLevels call.
        foreach (System.Collections.Generic.KeyValuePair<int, int> entry in listOverride.GetLevels().GetIndices()) {
            WriteLevelOverride(entry.Key, listOverride.GetLevels().GetLevel(entry.Key));
        }
    }
    private void WriteLevelOverride(int levelIndex, WelriTec.Formatting.OverrideLevelFormat format) {
        int key = 7;
        writer.WriteStartElement(WelriTec.BookmarkStart.b("dxEg ..e3733b", key), tagNames[WelriTec.BookmarkStart.b("dxEg ..e3733b", key)]);
        // Level indexes above 8 are clamped to 8, so an index of 11 is written as 8, and the
        // clamped value is also what WriteLevel receives below; negative indexes are left
        // unchanged.
        if (levelIndex > 8) {
            levelIndex = 8;
        }
        writer.WriteAttribute(WelriTec.BookmarkStart.b("TUjY ..4db6cb", key), tagNames[WelriTec.BookmarkStart.b("GhRn ..57ed6d", key)], levelIndex.ToString());
        // The start value is written only when the override asks for it, so a level override can
        // carry a start value, new formatting, both, or neither.
        if (format.OverrideStartAtValue) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("vjdH ..af0987", key), tagNames[WelriTec.BookmarkStart.b("z0Ne ..775090", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("QjMS ..234066", key), tagNames[WelriTec.BookmarkStart.b("dhM0 ..a2c756", key)], format.StartAt.ToString());
            writer.WriteEndElement();
        }
        // The full level definition is written only when the formatting itself is overridden;
        // otherwise the element holds just its index and an optional start value.
        if (format.OverrideFormatting) {
            WriteLevel(format.OverrideListLevel, levelIndex);
        }
        writer.WriteEndElement();
    }
    private void WriteListStyleIds(WelriTec.Collections.ListStyleCollection listStyles) {
        int key = 11;
        // Each style at position index gets number id index + 1, which points back at abstract id
        // index; for example, the third style (index 2) gets number id 3 referencing abstract id
        // 2. This pairing holds only because WriteAbstractNumbers numbers the same collection from
        // 0 in the same order.
        for (int index = 0; index < listStyles.Count; index++) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("k+h ..4f2dc1", key), tagNames[WelriTec.BookmarkStart.b("tXun ..8a4c10", key)]);
            int numberId = index + 1;
            writer.WriteAttribute(WelriTec.BookmarkStart.b("lsDw ..879f46", key), tagNames[WelriTec.BookmarkStart.b("cnY7 ..c23b9c", key)], numberId.ToString());
            writer.WriteStartElement(WelriTec.BookmarkStart.b("eKX ..f558c8", key), tagNames[WelriTec.BookmarkStart.b("qEj/ ..3331e8", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("Fb9a ..a8010f", key), tagNames[WelriTec.BookmarkStart.b("tHg ..d5b69b", key)], index.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
    private void WriteAbstractNumbers(WelriTec.Collections.ListStyleCollection listStyles) {
        int key = 16;
        // Abstract ids start at 0 and go up by one per style in iteration order, which is the
        // order WriteListStyleIds relies on.
        int abstractId = 0;
        foreach (WelriTec.Documents.ListStyle style in listStyles) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("DiQs ..07a5df", key), tagNames[WelriTec.BookmarkStart.b("Wf3X ..a07ef2", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("uYqJ ..7129e5", key), tagNames[WelriTec.BookmarkStart.b("S2UA ..b1f794", key)], abstractId.ToString());
            // Only one child is chosen, and the hybrid check comes first, so a hybrid style gets
            // this element whatever its level count. A simple style with more than one level, or a
            // non-simple style with one or no levels, gets none of the three.
            if (style.IsHybrid) {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("DiQs ..07a5df", key), tagNames[WelriTec.BookmarkStart.b("Wf3X ..a07ef2", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("uYqJ ..7129e5", key), tagNames[WelriTec.BookmarkStart.b("S2UA ..b1f794", key)], WelriTec.BookmarkStart.b("f5vl ..e94e1c", key));
                writer.WriteEndElement();
            } else if (style.IsSimple && style.Levels.Count == 1) {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("Ug+u ..4ceb1f", key), tagNames[WelriTec.BookmarkStart.b("Wf3X ..a07ef2", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("uYqJ ..7129e5", key), tagNames[WelriTec.BookmarkStart.b("S2UA ..b1f794", key)], WelriTec.BookmarkStart.b("jW6P ..90ebe7", key));
                writer.WriteEndElement();
            } else if (!style.IsSimple && style.Levels.Count > 1) {
                writer.WriteStartElement(WelriTec.BookmarkStart.b("aCUs ..6592bc", key), tagNames[WelriTec.BookmarkStart.b("Wf3X ..a07ef2", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("uYqJ ..7129e5", key), tagNames[WelriTec.BookmarkStart.b("S2UA ..b1f794", key)], WelriTec.BookmarkStart.b("QSN0 ..19a8ef", key));
                writer.WriteEndElement();
            }
            // Each level is written with its position in the style as its index, so a style with
            // three levels writes indexes 0, 1 and 2.
            int levelCount = style.Levels.Count;
            for (int levelIndex = 0; levelIndex < levelCount; levelIndex++) {
                WriteLevel(style.Levels[levelIndex], levelIndex);
            }
            // The style's element is closed before abstractId is incremented, so the next style
            // opens a new element with the next id.
            writer.WriteEndElement();
            abstractId++;
        }
    }
}
