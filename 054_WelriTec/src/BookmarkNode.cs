/*
 * Holds one bookmark tree node: a name, a reference string, a mark flag and a child list. The
 * constructor keeps the caller's ArrayList by reference, so changes made through Children show up
 * in the caller's list.
 */
using System.Collections;


internal class BookmarkNode
{
    private string name;
    private string reference;
    private bool isMarked;
    private readonly ArrayList children = new ArrayList();

    internal BookmarkNode(string name, ArrayList children, string reference)
    {
        this.name = name;
        this.children = children;
        this.reference = reference;
    }

    internal string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// Decodes HTML entities in the name and keeps only the text before the first '?'. For example,
    /// "Intro?x=1" gives "Intro", and a name with no '?' is returned whole.
    /// </summary>
    internal string BaseName
    {
        get
        {
            return HtmlEntityDecoder.Decode(name).Split(new char[] { '?' })[0];
        }
    }

    internal string Reference
    {
        get
        {
            return reference;
        }
        set
        {
            reference = value;
        }
    }

    internal ArrayList Children
    {
        get
        {
            return children;
        }
    }

    internal bool IsUserBookmark
    {
        get
        {
            return (name.StartsWith(WelriTec.BookmarkStart.b("", 9))) == false;
        }
    }

    internal bool IsMarked
    {
        get
        {
            return isMarked;
        }
        set
        {
            isMarked = value;
        }
    }
}
