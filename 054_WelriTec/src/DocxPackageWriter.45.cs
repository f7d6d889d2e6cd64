internal partial class DocxPackageWriter : System.IDisposable {
    private void WriteNumbering() {
        int key = 10;
        if (document.ListStyles.Count == 0 && document.ListOverrides.Count == 0) {
            return;
        }
        tagNames = document.DocxNameSpace.TagNameTables()[WelriTec.BookmarkStart.b("vs/ ..9029cd", key)];
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        writer = CreateXmlWriter(stream);
        BeginPart(true);
        writer.WriteRootStart(WelriTec.BookmarkStart.b("xtS ..e7104b", key), WelriTec.BookmarkStart.b("vBnr ..ff0d70", key), tagNames[WelriTec.BookmarkStart.b("x/1", key)]);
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
        writer.WriteNamespace(WelriTec.BookmarkStart.b("aSxc ..f792f7", key), WelriTec.BookmarkStart.b("iGRs ..dc7f7a", key), null, WelriTec.BookmarkStart.b("w6ify   ", key));
        if (document.ListStyles.Count > 0) {
            WriteListStyles(document.ListStyles);
            WriteAbstractNumbers(document.ListStyles);
            WriteListStyleIds(document.ListStyles);
            WriteOverrideTables(document.ListOverrides);
        }
        writer.WriteEndElement();
        writer.Close();
        packageWriter.AddEntry(WelriTec.BookmarkStart.b("54/I ..89ce1b", key), stream, false, System.IO.FileAttributes.Archive);
    }
    private void WriteOverrideTables(ListStyleWriter overrides) {
        int key = 14;
        if (levelOverrides == null || levelOverrides.Count == 0) {
            return;
        }
        foreach (int abstractId in levelOverrides.Keys) {
            System.Collections.Generic.Dictionary<int, string> entries = levelOverrides[abstractId];
            foreach (int numberId in entries.Keys) {
                string styleName = entries[numberId];
                writer.WriteStartElement(WelriTec.BookmarkStart.b("brFs ..048125", key), tagNames[WelriTec.BookmarkStart.b("2LTF ..b9fab1", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("Ex3 ..dc639f", key), tagNames[WelriTec.BookmarkStart.b("siZg ..686be0", key)], numberId.ToString());
                writer.WriteStartElement(WelriTec.BookmarkStart.b("im13 ..6a7a19", key), tagNames[WelriTec.BookmarkStart.b("Q7Px ..cb4642", key)]);
                writer.WriteAttribute(WelriTec.BookmarkStart.b("c3Ss ..92fcb7", key), tagNames[WelriTec.BookmarkStart.b("1Ylb ..0a631d", key)], abstractId.ToString());
                writer.WriteEndElement();
                ListOverride listOverride = overrides.FindOverride(styleName);
                if (listOverride != null) {
                    WriteOverrideEntries(listOverride);
                }
                writer.WriteEndElement();
            }
        }
    }
    private void WriteOverrideEntries(ListOverride listOverride) {
        foreach (System.Collections.Generic.KeyValuePair<int, int> entry in listOverride.GetLevels().GetIndices()) {
            WriteLevelOverride(entry.Key, listOverride.GetLevels().GetLevel(entry.Key));
        }
    }
    private void WriteLevelOverride(int levelIndex, WelriTec.Formatting.OverrideLevelFormat format) {
        int key = 7;
        writer.WriteStartElement(WelriTec.BookmarkStart.b("dxEg ..e3733b", key), tagNames[WelriTec.BookmarkStart.b("dxEg ..e3733b", key)]);
        if (levelIndex > 8) {
            levelIndex = 8;
        }
        writer.WriteAttribute(WelriTec.BookmarkStart.b("TUjY ..4db6cb", key), tagNames[WelriTec.BookmarkStart.b("GhRn ..57ed6d", key)], levelIndex.ToString());
        if (format.OverrideStartAtValue) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("vjdH ..af0987", key), tagNames[WelriTec.BookmarkStart.b("z0Ne ..775090", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("QjMS ..234066", key), tagNames[WelriTec.BookmarkStart.b("dhM0 ..a2c756", key)], format.StartAt.ToString());
            writer.WriteEndElement();
        }
        if (format.OverrideFormatting) {
            WriteLevel(format.OverrideListLevel, levelIndex);
        }
        writer.WriteEndElement();
    }
    private void WriteListStyleIds(WelriTec.Collections.ListStyleCollection listStyles) {
        int key = 11;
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
        int abstractId = 0;
        foreach (WelriTec.Documents.ListStyle style in listStyles) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("DiQs ..07a5df", key), tagNames[WelriTec.BookmarkStart.b("Wf3X ..a07ef2", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("uYqJ ..7129e5", key), tagNames[WelriTec.BookmarkStart.b("S2UA ..b1f794", key)], abstractId.ToString());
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
            int levelCount = style.Levels.Count;
            for (int levelIndex = 0; levelIndex < levelCount; levelIndex++) {
                WriteLevel(style.Levels[levelIndex], levelIndex);
            }
            writer.WriteEndElement();
            abstractId++;
        }
    }
    private void WriteLevel(WelriTec.Documents.ListLevel level, int levelIndex) {
        int key = 12;
        writer.WriteStartElement(WelriTec.BookmarkStart.b("Uqgd ..fbfa73", key), tagNames[WelriTec.BookmarkStart.b("aSxc ..f792f7", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("aSx ..9cbe4c", key), tagNames[WelriTec.BookmarkStart.b("icH0 ..377445", key)], levelIndex.ToString());
        writer.WriteStartElement(WelriTec.BookmarkStart.b("ICoW ..5e4e2e", key), tagNames[WelriTec.BookmarkStart.b("iCBt ..68c006", key)]);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("w6iA ..87b008", key), tagNames[WelriTec.BookmarkStart.b("1Eha ..e60fa3", key)], level.StartAt.ToString());
        writer.WriteEndElement();
        if (level.PatternType != WelriTec.Documents.ListPatternType.CustomType) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("IGvU ..f35f8c", key), tagNames[WelriTec.BookmarkStart.b("icA8 ..20a527", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("Vmrb ..7245e3", key), tagNames[WelriTec.BookmarkStart.b("iCDC ..53d0e2", key)], FormatListPattern(level.PatternType));
            writer.WriteEndElement();
        } else {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("jisU ..97e21a", key), tagNames[WelriTec.BookmarkStart.b("Pxvo ..eebd14", key)]);
            writer.WriteStartElement(WelriTec.BookmarkStart.b("l43r ..6617a2", key), tagNames[WelriTec.BookmarkStart.b("gCjC ..071622", key)]);
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("yAqw ..907e56", key), WelriTec.BookmarkStart.b("gQkd ..07a560", key));
            writer.WriteStartElement(WelriTec.BookmarkStart.b("gUAy ..70a260", key), tagNames[WelriTec.BookmarkStart.b("gCjC ..071622", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("5eVi ..35a821", key), tagNames[WelriTec.BookmarkStart.b("/+/5 ..676d95", key)], WelriTec.BookmarkStart.b("y3j6 ..47d341", key));
            CustomPatternPart part = level.CustomPattern.GetPart();
            if (part == CustomPatternPart.ThreeDigits) {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("2+zi ..f08ba2", key), tagNames[WelriTec.BookmarkStart.b("VxzQ ..145c86", key)], WelriTec.BookmarkStart.b("V4qx ..527612", key));
            } else if (part == CustomPatternPart.FourDigits) {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("ZWip ..dcb34f", key), tagNames[WelriTec.BookmarkStart.b("ssDT ..ef949d", key)], WelriTec.BookmarkStart.b("0lrE ..031113", key));
            } else if (part == CustomPatternPart.FiveDigits) {
                writer.WriteAttribute(WelriTec.BookmarkStart.b("1Yky ..56c1ee", key), tagNames[WelriTec.BookmarkStart.b("iApl ..7fd4d0", key)], WelriTec.BookmarkStart.b("LDEi ..0c3a49", key));
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement(WelriTec.BookmarkStart.b("rutU ..51e175", key), tagNames[WelriTec.BookmarkStart.b("gkFM ..f4ca81", key)]);
            writer.WriteStartElement(WelriTec.BookmarkStart.b("QxJn ..fa4ebd", key), tagNames[WelriTec.BookmarkStart.b("1tLj ..c42a24", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("0l/F ..8d246b", key), tagNames[WelriTec.BookmarkStart.b("InW+ ..342f8b", key)], FormatPatternText(level.CustomPattern.GetPattern()));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        if (level.NoRestartByHigher) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("jWTt ..73abde", key), tagNames[WelriTec.BookmarkStart.b("Gh8T ..165831", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("1Kg6 ..487bd9", key), tagNames[WelriTec.BookmarkStart.b("IC4q ..006856", key)], WelriTec.BookmarkStart.b("h5o5 ..a338b3", key));
            writer.WriteEndElement();
        }
        if (!string.IsNullOrEmpty(level.ParaStyleName)) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("a3jn ..6325db", key), tagNames[WelriTec.BookmarkStart.b("icUa ..a61c84", key)]);
            writer.WriteAttribute(WelriTec.BookmarkStart.b("+/t6 ..b857a2", key), tagNames[WelriTec.BookmarkStart.b("dhQq ..77d648", key)], level.ParaStyleName);
            writer.WriteEndElement();
        }
        if (level.IsLegalStyleNumbering) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("UmJC ..c3bd2d", key), tagNames[WelriTec.BookmarkStart.b("IhV6 ..e8b6a5", key)]);
            writer.WriteEndElement();
        }
        WriteFollowCharacter(level);
        WriteLevelText(level, levelIndex + 1);
        WriteLegacyAttributes(level);
        if (level.PicBulletId > 0) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("Jk31 ..990a7e", key), tagNames[WelriTec.BookmarkStart.b("IGxh ..97cc58", key)]);
            short pictureBulletId = level.PicBulletId;
            writer.WriteAttribute(WelriTec.BookmarkStart.b("Vjw/ ..e72e76", key), tagNames[WelriTec.BookmarkStart.b("5UmD ..d57a9d", key)], pictureBulletId.ToString());
            writer.WriteEndElement();
        }
        if (level.NumberAlignment != WelriTec.Documents.ListNumberAlignment.Left) {
            writer.WriteStartElement(WelriTec.BookmarkStart.b("HmVB ..5248d9", key), tagNames[WelriTec.BookmarkStart.b("1Er2 ..1a28c1", key)]);
            string alignment;
            if (level.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Right) {
                alignment = WelriTec.BookmarkStart.b("RDPn ..2e3f44", key);
            } else {
                alignment = WelriTec.BookmarkStart.b("aEzM ..da159b", key);
            }
            writer.WriteAttribute(WelriTec.BookmarkStart.b("0Fdf ..cf4e40", key), tagNames[WelriTec.BookmarkStart.b("icL4 ..8d03d1", key)], alignment);
            writer.WriteEndElement();
        }
        writer.WriteStartElement(WelriTec.BookmarkStart.b("qEin ..3cd713", key), tagNames[WelriTec.BookmarkStart.b("dyRa ..ecbfe9", key)]);
        WriteParagraph(level.ParagraphFormat, null);
        writer.WriteEndElement();
        WriteRunProperties(level.CharacterFormat);
        writer.WriteEndElement();
    }
}
