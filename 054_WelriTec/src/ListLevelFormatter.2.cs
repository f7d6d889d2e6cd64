/*
 * Reads a list level's indent, number alignment and picture-bullet size values from the writer's
 * current tokenizer into a ListLevel, then reads tab entries if the indent pass saw the tab name.
 * ApplyListLevel runs ReadIndents first and then ReadTabs, which calls ReadTab. All three read
 * from the reader returned by writer.CurrentTokenizer(), so they depend on it advancing in that
 * order. Indent values are collected as locals and written to ParagraphFormat only after the loop
 * ends.
 */
using System.Collections.Generic;
using WelriTec.Documents;

internal class ListLevelFormatter {
    private ListLevelFormatter() {
    }

    internal static void ApplyListLevel(DocumentWriter writer, ListLevel level) {
        // Tabs are read only when ReadIndents matched the name mapped to index 6; otherwise the
        // reader stays where the indent loop stopped.
        if (ReadIndents(writer, level)) {
            ReadTabs(writer, level);
        }
    }

    private static bool ReadIndents(DocumentWriter writer, ListLevel level) {
        StreamContentReader reader = writer.CurrentTokenizer();
        float startIndent = 0f;
        float leftIndent = 0f;
        float hangingIndent = 0f;
        bool hasTabs = false;
        while (reader.jgo()) {
            string name = reader.jgd();
            if (name == null) {
                continue;
            }
            // The name-to-index table is built on first use and cached in a static field, so later
            // calls reuse it.
            if (LookupTables.ahug == null) {
                Dictionary<string, int> table = new Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("", 4), 0);
                table.Add(WelriTec.BookmarkStart.b("", 4), 1);
                table.Add(WelriTec.BookmarkStart.b("", 4), 2);
                table.Add(WelriTec.BookmarkStart.b("", 4), 3);
                table.Add(WelriTec.BookmarkStart.b("", 4), 4);
                table.Add(WelriTec.BookmarkStart.b("", 4), 5);
                table.Add(WelriTec.BookmarkStart.b("", 4), 6);
                LookupTables.ahug = table;
            }
            int index;
            if (!LookupTables.ahug.TryGetValue(name, out index)) {
                continue;
            }
            switch (index) {
                case 0:
                    startIndent = (float)UnitConverter3.nss(reader.jgf());
                    break;
                case 1:
                    leftIndent = (float)UnitConverter3.nss(reader.jgf());
                    break;
                case 2:
                    hangingIndent = (float)UnitConverter3.nss(reader.jgf());
                    break;
                case 3:
                    level.NumberAlignment = DocEnumConverter.ParseListNumberAlignment(reader.jgf());
                    break;
                case 4:
                    // The value is stored only when the level has a picture bullet; otherwise the
                    // name matches but nothing is set.
                    if (level.HasPictureBullet) {
                        level.PicBullet.ShapePr.SetAttr(4131, (object)UnitConverter3.nss(reader.jgf()));
                    }
                    break;
                case 5:
                    if (level.HasPictureBullet) {
                        level.PicBullet.ShapePr.SetAttr(4132, (object)UnitConverter3.nss(reader.jgf()));
                    }
                    break;
                case 6:
                    hasTabs = true;
                    break;
            }
        }
        // Right alignment uses the left and hanging values: left 720 and hanging 360 give
        // LeftIndent 720 and FirstLineIndent 720-360-720 = -360. A zero left value keeps the
        // existing LeftIndent.
        if (level.NumberAlignment == ListNumberAlignment.Right) {
            if (leftIndent != 0f) {
                level.ParagraphFormat.LeftIndent = leftIndent;
            }
            level.ParagraphFormat.FirstLineIndent = leftIndent - hangingIndent - level.ParagraphFormat.LeftIndent;
        } else {
            // Other alignments add start and left: start 360 and left 360 give LeftIndent 720 and
            // FirstLineIndent 360-720 = -360. A zero sum keeps the prior LeftIndent.
            if (leftIndent + startIndent != 0f) {
                level.ParagraphFormat.LeftIndent = leftIndent + startIndent;
            }
            level.ParagraphFormat.FirstLineIndent = startIndent - level.ParagraphFormat.LeftIndent;
        }
        return hasTabs;
    }

    private static void ReadTabs(DocumentWriter writer, ListLevel level) {
        StreamContentReader reader = writer.CurrentTokenizer();
        // Names other than the tab name go to the parameterless jgl overload instead of ReadTab.
        while (reader.jgl(WelriTec.BookmarkStart.b("", 11))) {
            string name = reader.jgd();
            if (name != null && name == WelriTec.BookmarkStart.b("", 11)) {
                ReadTab(writer, level);
            } else {
                reader.jgl();
            }
        }
    }

    private static void ReadTab(DocumentWriter writer, ListLevel level) {
        StreamContentReader reader = writer.CurrentTokenizer();
        // Values read here overwrite the indents that ReadIndents already set, because ReadTab
        // runs after it.
        while (reader.jgo()) {
            string name = reader.jgd();
            if (name == null) {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 11)) {
                level.TabSpaceAfter = (float)UnitConverter3.nss(reader.jgf());
            } else if (name == WelriTec.BookmarkStart.b("", 11)) {
                level.ParagraphFormat.FirstLineIndent = (float)UnitConverter3.nss(reader.jgf());
            } else if (name == WelriTec.BookmarkStart.b("", 11)) {
                level.ParagraphFormat.LeftIndent = (float)UnitConverter3.nss(reader.jgf());
            }
        }
    }
}
