using System;
using System.Collections;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;

abstract class LayoutConstants
{
    internal const int MinimumLevel = 2;

    internal const int DefaultCount = 20;

    internal const int MaxCount = 50;

    internal const float DefaultRatio = 35.3f;

    protected LayoutConstants()
    {
    }

    internal enum OptionFlags
    {
        None = 0,

        Single = 1,

        Double = 2,

        Quad = 4,
    }
}

#if WELRITEC_UNNAMED_CLASSES // BookmarkCollection: named by no file
class BookmarkCollection : IEnumerable 
{
    //fields:
    private readonly BookmarkTable byName;
    private readonly string text;
    private readonly BookmarkTable byBookmark;
    private int nextIndex = 1;

    public BookmarkCollection(string text)
    {
        this.text = text;

        byName = new BookmarkTable(true);
        byBookmark = new BookmarkTable(false);
    }


    public int Count
    {
        get { return byName.Count; }
    }

    public string Name
    {
        get { return text; }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return byName.GetValueList().GetEnumerator();
    }

    public string Add(string value, string key, bool isField)
    {
        ArchiveItem item = null;
        if (isField)
        {
            if (AddressFormatter.rza(key))
            {
                key = Parser.Prepr + key;
                key = AddressFormatter.rzi(key);
            }
        }
        else
        {
            key = ArchiveFolder.jkp(text, key);
        }
        item = (ArchiveItem)byBookmark[key];
        if (item != null)
        {
            return item.aexl();
        }

        string s = string.Format(Prefix.CaptionName, nextIndex);
        nextIndex++;
        Add(s, value, key, isField);
        return (s);
    }

    public void Add(string name, string value, string key, bool isField)
    {
        ArchiveItem item =
            new ArchiveItem(name, value, key, isField);
        byName[name] = item;
        byBookmark[key] = item;
    }

    public ArchiveItem FindByName(string name)
    {
        return (ArchiveItem)byName[name];
    }

    public ArchiveItem FindByBookmark(string value)
    {
        foreach (ArchiveItem item in byName.GetValueList())
        {
            if (item.aexm() == value)
                return item;
        }
        return null;
    }
}
#endif
