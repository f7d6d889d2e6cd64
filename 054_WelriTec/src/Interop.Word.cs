/*
 * Maps image format values to a text, a name and a short name, and parses names and short names
 * back to format values. The static constructor builds five lookup tables once by passing flat
 * groups of four values to Register. The Parse methods read the two name-to-kind tables, and
 * NameOf, ShortNameOf and TextOf read the three kind-to-string tables. No shown member adds to the
 * tables after static construction.
 */
using System;

internal class ImageEncoder {
    private static readonly PropertyBag textsByKind;
    private static readonly BookmarkTable kindsByName;
    private static readonly BookmarkTable kindsByShortName;
    private static readonly PropertyBag namesByKind;
    private static readonly PropertyBag shortNamesByKind;

    /// <summary>
    /// All five tables must exist before Register runs, because Register reads and writes each of
    /// them; calling it above these assignments would hit null fields.
    /// </summary>
    static ImageEncoder()
    {
        int key = 10;
        textsByKind = new PropertyBag(50);
        kindsByName = new BookmarkTable(false);
        kindsByShortName = new BookmarkTable(false);
        namesByKind = new PropertyBag();
        shortNamesByKind = new PropertyBag();
        // Twelve groups of kind, text, name and short name. Kinds 8, 4 and 10 appear twice, the
        // second time with a null name, so that group adds nothing to the name tables, and its
        // short name can only add another alias for the same kind.
        Register((WelriTec.Documents.ImageFormat)8,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)8,
                    WelriTec.BookmarkStart.b("", key),
                    null,
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)1,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)5,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)4,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)4,
                    WelriTec.BookmarkStart.b("", key),
                    null,
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)2,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)6,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)10,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)10,
                    WelriTec.BookmarkStart.b("", key),
                    null,
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)3,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    (WelriTec.Documents.ImageFormat)11,
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key),
                    WelriTec.BookmarkStart.b("", key));
    }
    private ImageEncoder() { }
    /// <summary>
    /// No text, judged by HasText, and an unknown name both give kind 1, which is also a registered
    /// kind, so this result alone cannot tell a failed lookup from a real match.
    /// </summary>
    public static WelriTec.Documents.ImageFormat ParseKind(String name) {
        Object found;
        if (!SupportUtils.HasText(name)) {
            return (WelriTec.Documents.ImageFormat)1;
        }

        if ((found = kindsByName[name]) == null) {
            return (WelriTec.Documents.ImageFormat)1;
        }

        return (WelriTec.Documents.ImageFormat)found;
    }

    /// <summary>
    /// Works like ParseKind against kindsByShortName, but failures give Undefined instead of kind
    /// 1. When alias begins with the prefix string tested below, one leading character is cut off
    /// before the lookup.
    /// </summary>
    public static WelriTec.Documents.ImageFormat ParseAlias(String alias) {
        int key = 18;
        Object found;
        if (!SupportUtils.HasText(alias))
        {
            return WelriTec.Documents.ImageFormat.Undefined;
        }

        if (alias.StartsWith(WelriTec.BookmarkStart.b("", key)))
        {
            alias = alias.Substring(1);
        }

        if ((found = kindsByShortName[alias]) == null)
        {
            return (WelriTec.Documents.ImageFormat.Undefined);
        }

        return (WelriTec.Documents.ImageFormat)found;
    }

    /// <summary>
    /// For kind 8 this is the name from its first group, since its second group has a null name.
    /// </summary>
    public static String NameOf(WelriTec.Documents.ImageFormat kind) {
        return (String)namesByKind.qbd((int)kind);
    }

    public static String ShortNameOf(WelriTec.Documents.ImageFormat kind)
    {
        return (String)shortNamesByKind.qbd((int)kind);
    }

    public static String TextOf(WelriTec.Documents.ImageFormat kind)
    {
        return (string)textsByKind.qbd((int)kind);
    }

    private static void Register(params Object[] entries) {
        for (int i = 0; i < entries.Length; i += 4)
        {
            WelriTec.Documents.ImageFormat kind = (WelriTec.Documents.ImageFormat)entries[i];
            String text = (String)entries[i + 1];
            String name = (String)entries[i + 2];
            String shortName = (String)entries[i + 3];
            // Each kind-to-string table is written only when qbf reports false for the kind, so
            // for a repeated kind the values from its earliest group stay.
            if (!textsByKind.qbf((int)kind))
            {
                textsByKind.qbf((int)kind, text);
            }

            if (name != null)
            {
                if (!namesByKind.qbf((int)kind))
                {
                    namesByKind.qbf((int)kind, name);
                }

                if (kindsByName.Contains(name) == false)
                {
                    kindsByName.Add(name, kind);
                }
            }

            if (shortName != null)
            {
                if (!shortNamesByKind.qbf((int)kind))
                {
                    shortNamesByKind.qbf((int)kind, shortName);
                }

                // Add is called only when Contains is false, so a short name already present keeps
                // the kind it got first.
                if (kindsByShortName.Contains(shortName) == false) {
                    kindsByShortName.Add(shortName, kind);
                }
            }
        }
    }
}
