using System;
using System.IO;
using System.Text;

/// <summary>
/// Entry collection base class
/// </summary>
internal abstract class ResourceCache
{
    private const string strUpRef = "/";
    private const string strUpRelativeRef = "../";

    protected ArchiveWriter Context;

    private EntryList _relationlist;
    private readonly Folder _parentUri;


    /// <summary>
    /// Stock of entries
    /// </summary>
    public EntryList Entries
    {
        get { return _relationlist; }
        set { _relationlist = value; }
    }

    /// <summary>
    /// Root folder
    /// </summary>
    public Folder RootFolder
    {
        get { return _parentUri; }
    }



    /// <summary>
    /// Transfer the links stored in the entries to their folders.
    /// </summary>
    internal void RebindEntries()
    {
        string relativeUri = null;

        foreach (NamedNode tmpRelationship in _relationlist)
        {
            if (tmpRelationship.kpl() != WelriTec.BookmarkStart.b("", 18))
            {
                continue;
            }
            relativeUri = tmpRelationship.kpk().Replace(WelriTec.BookmarkStart.b("", 18), "").Replace(WelriTec.BookmarkStart.b("", 18), "");
            if (relativeUri == WelriTec.BookmarkStart.b("", 18))
            {
                ParseRelationshipsElement(tmpRelationship, _parentUri);
            }
            else
            {
                ParseRelationshipsElement(tmpRelationship, GetEntry(relativeUri).kpo());
            }
        }
    }

    private static void ParseRelationshipsElement(NamedNode element, Folder partUri)
    {
        string id = null;
        string type = null;
        string target = null;
        bool targetMode = false;
        string elementName;
        string attrName;

        ContentReaderBase xmlReader = new ContentReaderBase(element.kpn());
        while (xmlReader.jgl(WelriTec.BookmarkStart.b("", 0)))
        {
            if ((elementName = xmlReader.jgd()) == null || elementName != WelriTec.BookmarkStart.b("", 0))
            {
                xmlReader.jgl();
                continue;
            }
            id = null;
            type = null;
            target = null;
            targetMode = false;
            while (xmlReader.jgo())
            {
                if ((attrName = xmlReader.jgd()) == null)
                {
                    continue;
                }
                if (attrName == WelriTec.BookmarkStart.b("", 0))
                {
                    id = xmlReader.jgf();
                }
                else if (attrName == WelriTec.BookmarkStart.b("", 0))
                {
                    type = xmlReader.jgf();
                }
                else if (attrName == WelriTec.BookmarkStart.b("", 0))
                {
                    target = xmlReader.jgf();
                }
                else if (attrName == WelriTec.BookmarkStart.b("", 0))
                {
                    targetMode = xmlReader.jgf() == WelriTec.BookmarkStart.b("", 0);
                }
            }
            partUri.Add(id, type, target, targetMode);
        }
    }
    /// <summary>
    /// Look up the stock of entries by Id
    /// </summary>
    /// <param name="id">Entry ID</param>
    public NamedNode FindEntry(string id)
    {
        return _relationlist.adee(id);
    }
    /// <summary>
    /// Look up the stock of entries by Id, failing when none is found
    /// </summary>
    /// <param name="id">Entry ID</param>
    public NamedNode GetEntry(string id)
    {
        NamedNode tmpRelationship = FindEntry(id);
        if (tmpRelationship == null)
        {
            throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 3), id));
        }
        else
        {
            return tmpRelationship;
        }
    }
    /// <summary>
    /// Find the entry that a link of the parent refers to
    /// </summary>
    /// <param name="Parent">Source of the link</param>
    /// <param name="ID">Link ID</param>
    public NamedNode FindChildEntry(NamedNode Parent, string ID)
    {
        Folder partUri;
        string parentPath;
        PathResult tmpRoot;

        if (Parent != null)
        {
            partUri = Parent.kpo();
            parentPath = Parent.kpk();
        }
        else
        {
            partUri = _parentUri;
            parentPath = WelriTec.BookmarkStart.b("", 15);
        }

        tmpRoot = partUri.psv(ID);
        if (tmpRoot == null)
        {
            return null;
        }
        return GetEntry(CollapsePath(parentPath, tmpRoot.aewn()));
    }

    /// <summary>
    /// Get the entry that a link of the parent refers to, failing when none is found
    /// </summary>
    /// <param name="Parent">Source of the link</param>
    /// <param name="ID">Link ID</param>
    public NamedNode GetChildEntry(NamedNode Parent, string ID)
    {
        NamedNode tmpRelationship;

        tmpRelationship = this.FindChildEntry(Parent, ID);
        if (tmpRelationship == null)
        {
            throw new InvalidOperationException(string.Format(WelriTec.BookmarkStart.b("", 10), ID));
        }
        else
        {
            return tmpRelationship;
        }
    }

    /// <summary>
    /// Add a new entry to the collection
    /// </summary>
    /// <param name="Parent">Source of the link</param>
    /// <param name="TargetUri">Target part name</param>
    /// <param name="RelationType">Link type</param>
    /// <param name="ID">Link ID</param>
    public NamedNode AddEntry(NamedNode Parent, string TargetUri, string RelationType, string ID)
    {
        string tmpNewString;

        return AddEntryWithKey(Parent, TargetUri, RelationType, ID, out tmpNewString);
    }

    /// <summary>
    /// Add a new entry to the collection
    /// </summary>
    /// <param name="Parent">Source of the link</param>
    /// <param name="TargetUri">Target part name</param>
    /// <param name="RelationType">Link type</param>
    /// <param name="ID">Link ID</param>
    /// <param name="NewId">New ID</param>
    public NamedNode AddEntryWithKey(NamedNode Parent, string TargetUri, string RelationType, string ID, out string NewId)
    {
        NamedNode tmpRelationship;
        Folder partUri;

        if (Parent != null)
        {
            TargetUri = CollapsePath(Parent.kpk(), TargetUri);
        }

        tmpRelationship = new NamedNode(TargetUri, RelationType);
        _relationlist.Add(tmpRelationship);

        if (Parent != null)
        {
            partUri = Parent.kpo();
        }
        else
        {
            partUri = _parentUri;
        }

        NewId = partUri.Add(ID, tmpRelationship.kpk(), false);

        return tmpRelationship;
    }

    /// <summary>
    /// While implementing node saving behavior.
    /// </summary>
    /// <param name="stream">Output stream</param>
    public virtual void Save(Stream stream)
    {
        //can be overridden
    }

    #region static method

    /// <summary>
    /// Relative path to get the target URI
    /// </summary>
    /// <param name="sourcePartUriString">Source path</param>
    /// <param name="targetPartUriString">Target path</param>
    public static string MakeRelativePath(string sourcePartUriString, string targetPartUriString)
    {
        if (!targetPartUriString.StartsWith(WelriTec.BookmarkStart.b("", 19)))
        {
            return targetPartUriString;
        }
        int forwardslashLocation = 0;
        int limit = Math.Min(sourcePartUriString.Length, targetPartUriString.Length);
        StringBuilder targetRelativeUriStr;
        int startPosition;
        int currentPosition;

        //Find out the last forward slash of the matching part of the UriString
        for (int i = 0; i < limit; i++)
        {
            if (sourcePartUriString[i] == '/')
                forwardslashLocation = i;
            if (sourcePartUriString[i] != targetPartUriString[i])
                break;
        }

        //Make all "parent directory" segments for the remainder of the sourcePartUriString string
        startPosition = forwardslashLocation + 1;
        targetRelativeUriStr = new StringBuilder();

        for (currentPosition = startPosition; currentPosition < sourcePartUriString.Length; currentPosition++)
        {
            if (sourcePartUriString[currentPosition] == '/')
            {
                targetRelativeUriStr.Append(WelriTec.BookmarkStart.b("", 19));
            }
        }
        //Add the remainder of the target to the new relative string
        targetRelativeUriStr.Append(targetPartUriString, startPosition, targetPartUriString.Length - startPosition);

        return targetRelativeUriStr.ToString();

    }


    /// <summary>
    /// Relative path back to the absolute path
    /// </summary>
    /// <param name="sourcePartUriString">Source path</param>
    /// <param name="targetPartUriString">Target path</param>
    public static string CollapsePath(string sourcePartUriString, string targetPartUriString)
    {
        int position;
        int index;
        string initialStr;

        if (targetPartUriString.StartsWith(WelriTec.BookmarkStart.b("", 16)))
        {
            return targetPartUriString;
        }

        if (StringHelper.nnn(targetPartUriString, WelriTec.BookmarkStart.b("", 16)))
        {
            return "";
        }

        //Walk up one folder for each parent directory segment
        initialStr = RemoveLastSegment(sourcePartUriString);
        position = 0;
        index = targetPartUriString.IndexOf(WelriTec.BookmarkStart.b("", 16), position);
        while (index >= position)
        {
            if (index > position)
            {
                initialStr += targetPartUriString.Substring(position, index - position);
            }
            initialStr = RemoveLastSegment(initialStr);
            position = index + WelriTec.BookmarkStart.b("", 16).Length;
            index = targetPartUriString.IndexOf(WelriTec.BookmarkStart.b("", 16), position);
        }
        initialStr += targetPartUriString.Substring(position, targetPartUriString.Length - position);
        return initialStr;
    }

    /// <summary>
    /// remove the last part of path
    /// </summary>
    /// <param name="sSourceString">Path</param>
    /// <returns></returns>
    private static string RemoveLastSegment(string sSourceString)
    {
        if (!StringHelper.nns(sSourceString))
        {
            return sSourceString;
        }

        if (sSourceString == WelriTec.BookmarkStart.b("", 13))
        {
            return sSourceString;
        }

        int lastIndex = sSourceString.Length - 1;
        //A slash at the very end is skipped
        for (int i = lastIndex; i >= 0; i--)
        {
            if (sSourceString[i] == '/' && i < lastIndex)
            {
                return sSourceString.Substring(0, i + 1);
            }
        }
        return "";
    }
    #endregion static method

    protected ResourceCache()
    {
        _relationlist = new EntryList();
        _parentUri = new Folder(WelriTec.BookmarkStart.b("", 14));
    }
}
