/*
 * Reads view and compatibility settings from a stored record and applies them to a document
 * context, next to two small container types. ApplyViewSettings gets a record through wwe().ksj,
 * wraps its dhp() data in a DocumentStreamReader and hands that reader to the context with wwa. It
 * then walks nested elements through ReadDocumentSettings, ReadSettings, ReadConfigItemSet,
 * ReadConfigItemEntry and ReadConfigItem. The helpers take their reader from context.wwf() instead
 * of a parameter, so they work on whatever the context holds after wwa. Each level loops on jgy
 * with a name, reads the current name with jgq, and either descends or calls the parameterless
 * jgy.
 */
using System.Collections;
using WelriTec;

internal class StringPair {
    internal string Key;
    internal string Value;
    internal string[] Values;
    internal string Note;
    internal StringPair() {
    }
    /// <summary>
    /// Only Key and Value are set here, so Values and Note stay null, as all four fields do with
    /// the parameterless constructor.
    /// </summary>
    internal StringPair(string A_0, string A_1) {
        this.Key = A_0;
        this.Value = A_1;
    }
}

[System.Reflection.DefaultMember("Item")]
internal class SectionList : System.Collections.ArrayList {
    public SectionList() {
    }

    /// <summary>
    /// Returns the first section whose Title equals title by ordinal string comparison, or null
    /// when none matches or the list is empty. The foreach cast means every element must be a
    /// DocumentContext, or an InvalidCastException is thrown.
    /// </summary>
    internal DocumentContext FindSection(string title) {
        foreach (DocumentContext section in this) {
            if (section.Title == title) {
                return section;
            }
        }
        return null;
    }

    /// <summary>
    /// Asks each section's Settings.fig in list order and returns the first non-null result, so an
    /// earlier section wins when several define the same name.
    /// </summary>
    internal ShapeSettings FindField(string name) {
        for (int i = 0; i < Count; i++) {
            ShapeSettings shape = ((DocumentContext)this[i]).Settings.fig(name);
            if (shape != null) {
                return shape;
            }
        }
        return null;
    }
}

internal class ViewSettingsApplier {
    private ViewSettingsApplier() {
    }

    /// <summary>
    /// zkn(true) runs before any reading, so it still holds when the record is missing and the
    /// method returns early. A later zkn call from ReadConfigItem comes after it.
    /// </summary>
    internal static void ApplyViewSettings(DocumentContext4 context) {
        context.wwd().Settings.zjf().zkn(true);
        BookmarkRecord record = context.wwe().ksj(BookmarkStart.b("", 14));
        if (record == null) {
            return;
        }
        DocumentStreamReader reader = new DocumentStreamReader(record.dhp());
        // The nested readers fetch their reader through wwf, so this call has to come before the
        // loop.
        context.wwa(reader);
        while (reader.jgy(BookmarkStart.b("", 14))) {
            string name = reader.jgq();
            if (name != null && name == BookmarkStart.b("", 14)) {
                ReadDocumentSettings(context);
            } else {
                reader.jgy();
            }
        }
    }

    private static void ReadDocumentSettings(DocumentContext4 context) {
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(BookmarkStart.b("", 10))) {
            string name = reader.jgq();
            if (name != null && name == BookmarkStart.b("", 10)) {
                ReadSettings(context);
            } else {
                reader.jgy();
            }
        }
    }

    private static void ReadSettings(DocumentContext4 context) {
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(BookmarkStart.b("", 14))) {
            string name = reader.jgq();
            if (name == null) {
                context.wwf().jgy();
            } else if (name == BookmarkStart.b("", 14)) {
                ReadConfigItem(context);
            } else if (name == BookmarkStart.b("", 14)) {
                ReadConfigItemSet(context);
            } else {
                context.wwf().jgy();
            }
        }
    }

    private static void ReadConfigItemEntry(DocumentContext4 context) {
        DocumentStreamReader reader = context.wwf();
        while (reader.jgy(BookmarkStart.b("", 18))) {
            string name = reader.jgq();
            if (name != null && name == BookmarkStart.b("", 18)) {
                ReadConfigItem(context);
            } else {
                context.wwf().jgy();
            }
        }
    }

    private static void ReadConfigItemSet(DocumentContext4 context) {
        DocumentStreamReader reader = context.wwf();
        // When jgr's result differs from the expected name, the method returns before the loop,
        // and none of this set's children are visited.
        if (reader.jgr(BookmarkStart.b("", 5), "") != BookmarkStart.b("", 5)) {
            return;
        }
        while (reader.jgy(BookmarkStart.b("", 5))) {
            string name = reader.jgq();
            if (name != null && name == BookmarkStart.b("", 5)) {
                ReadConfigItemEntry(context);
            } else {
                context.wwf().jgy();
            }
        }
    }

    /// <summary>
    /// Each matching branch returns after one assignment, so a single call applies at most one
    /// value. A null item name or a non-matching attribute only moves on to the next pass of jhb.
    /// </summary>
    private static void ReadConfigItem(DocumentContext4 context) {
        CompatibilityFlags flags = context.wwd().Settings.zjf();
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb()) {
            string attributeName = reader.jgq();
            if (attributeName != BookmarkStart.b("", 12)) {
                continue;
            }
            string itemName = reader.jgs();
            if (itemName == null) {
                continue;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                context.wxg(reader.jhe());
                return;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                context.wwd().Settings.zjd(reader.jhe());
                return;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                flags.zkn(reader.jhe());
                return;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                // The value read is negated before it is passed to zky, unlike the other flags.
                flags.zky(!reader.jhe());
                return;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                // The integer is cast without a range check, so an unlisted number is stored as an
                // undefined ZoomType value.
                context.wwd().ViewSetup.ZoomType = (ZoomType)reader.jhd();
                return;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                context.wwd().ViewSetup.ZoomPercent = reader.jhd();
                return;
            }
            if (itemName == BookmarkStart.b("", 12)) {
                flags.zmb(reader.jhe());
                return;
            }
        }
    }
}
