#pragma warning disable 1591, 108
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

#if WELRITEC_UNREACHED_SETTINGSUPDATER // the settings-part import of the DocumentWriter reader: named by no built file
internal class DocumentSettingsUpdater
{
    private DocumentSettingsUpdater()
    {
    }

    internal static void UpdateDocumentSettings(DocumentWriter writer)
    {
        writer.wvn(false);
        DocumentPart3 part =
            writer.Reader().krw(BookmarkStart.b("", 11));
        if (part != null)
        {
            StreamContentReader reader =
                new StreamContentReader(part.dhc());
            writer.wva(reader);
            while (reader.jgl(BookmarkStart.b("", 11)))
            {
                string elementName = reader.jgd();
                if (elementName == BookmarkStart.b("", 11))
                {
                    StyleReset.absa(writer);
                }
                else if (elementName == BookmarkStart.b("", 11))
                {
                    DocumentOptions.ImportDocumentContent(writer);
                }
                else if (elementName == BookmarkStart.b("", 11))
                {
                    DocumentBackgroundCleaner.StripDocumentBackground(writer);
                }
                else if (elementName == BookmarkStart.b("", 11))
                {
                    HeaderFooterCopier.CopyHeadersFooters(writer);
                }
                else
                {
                    reader.jgl();
                }
            }
        }
    }
}
#endif

internal partial class StyleNameCache
{
    private readonly Hashtable namesByIstd;

    private readonly Hashtable namesByStyleId;

    private readonly Hashtable aliasesByIstd;

    private readonly ArrayList usedNames;

    private static readonly System.Text.RegularExpressions.Regex namePattern;

    private void AddStyle(Style style)
    {
        string name;
        if (!style.BuiltIn)
        {
            name = style.Name;
        }
        else
        {
            name = EmptyMarker.StyleIdentifierNameWithDefault(style.StyleIdentifier, style.Name);
            name = EmptyMarker.ResolveStyleName(name);
        }
        int istd = style.Istd;
        string uniqueName = CreateUniqueAlias(BookmarkStart.b("", 6), name);
        namesByIstd.Add(istd, uniqueName);
        if (namesByStyleId.ContainsKey(style.StyleId))
        {
            namesByStyleId[style.StyleId] = uniqueName;
        }
        else
        {
            namesByStyleId.Add(style.StyleId, uniqueName);
        }
#if WELRITEC_UNSETTLED_STYLEALIASES // StyleCollection.cjg (a style's aliases, w:aliases) held nowhere; twin StyleNameCache.cs:26 cjq; the built model keeps no style aliases (the readers that split w:aliases are out), so the table stays empty
        string aliases = style.Document.Styles.cjg(style, false);
        if (!StringHelper.nns(aliases))
        {
            return;
        }
        string[] aliasNames = aliases.Split(',');
        for (int i = aliasNames.Length - 1; i >= 0; i--)
        {
            aliasNames[i] = CreateUniqueAlias(uniqueName, aliasNames[i]);
        }
        aliasesByIstd.Add(istd, aliasNames);
#endif
    }

    private string CreateUniqueAlias(string fallbackName,
        string name)
    {
        string alias =
            name.Replace(BookmarkStart.b("", 4), string.Empty);
        if (alias == string.Empty)
        {
            alias = fallbackName;
        }

        alias = CreateUniqueName(alias);
        usedNames.Add(alias);
        return alias;
    }

    private string CreateUniqueName(string name)
    {
        int num = 0;
        StringHelper.nno(name, BookmarkStart.b("", 15));
        string result = name + num;
        while (usedNames.Contains(result))
        {
            result = name + num;
            num++;
        }
        return result;
    }

    internal string GetStyleNameByIstd(int istd)
    {
        return (string)namesByIstd[istd];
    }

    internal string GetStyleNameByStyleId(string styleId)
    {
        return (string)namesByStyleId[styleId];
    }

    internal string[] GetAliasesByIstd(int istd)
    {
        return (string[])aliasesByIstd[istd];
    }

    static StyleNameCache()
    {
        namePattern = new System.Text.RegularExpressions.Regex(BookmarkStart.b("", 17),
            System.Text.RegularExpressions.RegexOptions.Compiled |
            System.Text.RegularExpressions.RegexOptions.Singleline);
    }
}

internal class StyleHolder
{
    internal IStyle Style;

    internal object BaseValue;

    internal object ParentValue;

    internal object CachedValue;

    internal StyleHolder(IStyle style)
    {
        Style = style;
    }
}
