/*
 * Gives each document style generated unique names and looks them up later. AddStyle assigns a
 * numbered base name by style index, maps the style identifier to it, and gives each
 * comma-separated alias its own unique name. All names pass through the shared stylesName set, so
 * no two names in one cache are the same.
 */
using System.Text.RegularExpressions;

internal class StyleNameCache
{
    private readonly System.Collections.Hashtable styleCollection;
    private readonly System.Collections.Hashtable stylesCommandMap;
    private readonly System.Collections.Hashtable stylesIDMap;
    private readonly NameSet stylesName;
    private static readonly Regex populateAliasRegex;

    private void AddStyle(
        WelriTec.Documents.Style style)
    {
        int id = style.Istd;
        string styleName = GetUniqueName(WelriTec.BookmarkStart.b("", 9), string.Empty);
        // Hashtable.Add throws on a duplicate key, so each Istd may be added only once, whereas a
        // repeated StyleId overwrites the earlier name.
        styleCollection.Add(id, styleName);
        if (stylesCommandMap.ContainsKey(style.StyleId))
        {
            stylesCommandMap[style.StyleId] = styleName;
        }
        else
        {
            stylesCommandMap.Add(style.StyleId, styleName);
        }

        string aliases = style.Document.Styles.cjq(style, false);
        // Styles without alias text get no stylesIDMap entry, so GetStyleIdList returns null for
        // them.
        if (!SupportUtils.HasText(aliases))
        {
            return;
        }

        string[] names = aliases.Split(new char[] { ',' });
        // Numbering runs last to first, while each result stays at its alias's original position.
        for (int i = names.Length - 1; i >= 0; i--)
        {
            names[i] = GetUniqueName(styleName, names[i]);
        }
        stylesIDMap.Add(id, names);
    }

    private string GetUniqueName(
        string input,
        string alias)
    {
        string name = alias.Replace(WelriTec.BookmarkStart.b("", 5), string.Empty);
        if (name == string.Empty)
        {
            name = input;
        }

        name = MakeUniqueName(name);
        stylesName.Add(name);
        return name;
    }

    private string MakeUniqueName(
        string name)
    {
        SupportUtils.ValidateNotEmpty(name, WelriTec.BookmarkStart.b("", 15));
        int num = 0;
        string input = name + num;
        // A number is always appended: with name "Main" and "Main0" taken, input becomes "Main0"
        // again and num 1, then "Main1", which is returned if free.
        while (stylesName.__n5feceb66ffc86f38d952786c(input))
        {
            input = name + num;
            num++;
        }
        return input;
    }

    static StyleNameCache()
    {
        populateAliasRegex = new Regex(
            WelriTec.BookmarkStart.b("", 19),
            RegexOptions.Compiled | RegexOptions.Singleline);
    }

    internal string GetStyleNameById(
        int id)
    {
        return (string)styleCollection[id];
    }

    internal string GetStyleNameByKey(
        string styleName)
    {
        return (string)stylesCommandMap[styleName];
    }

    internal string[] GetStyleIdList(
        int id)
    {
        return (string[])stylesIDMap[id];
    }
}
