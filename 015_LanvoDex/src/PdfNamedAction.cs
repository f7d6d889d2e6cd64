using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Exporting;

// ResourceResolverBase: another copy of the package-part container 015 ResourceContainerBase (compiled; the same members:
// entries, root links, FindEntry/GetEntry/ResolveEntry/AddEntry, Save = WriteTo, MakeRelativePath/CombinePath) on a part
// class Attachment (= ArchiveEntry) held nowhere; nothing derives from it.
#if LANVODEX_015_RESOLVER_COPY
internal abstract class ResourceResolverBase
{
    private const string PathSeparator = "/";
    private const string UpDir = "../";

    protected ResourceContext context;

    private ResourceCollection entries;

    private readonly DestinationRegistry root;

    public ResourceCollection GetEntries()
    {
        return this.entries;
    }

    public void SetEntries(ResourceCollection value)
    {
        this.entries = value;
    }

    public DestinationRegistry GetRootDictionary()
    {
        return this.root;
    }

    internal void ResolveEntries()
    {
        string path = null;
        foreach (Attachment entry in (IEnumerable)this.entries)
        {
            if (entry.GetContentType() != PdfNamedAction.b("", 16))
            {
                continue;
            }

            path = entry.GetPath().Replace(PdfNamedAction.b("", 16), "").Replace(PdfNamedAction.b("", 16), "");
            if (path == PdfNamedAction.b("", 16))
            {
                ReadRelationships(entry, this.root);
            }
            else
            {
                ReadRelationships(entry, this.GetEntry(path).GetRelationships());
            }
        }
    }

    private static void ReadRelationships(Attachment entry, DestinationRegistry registry)
    {
        XmlElementReader reader = new XmlElementReader(entry.GetStream());
        while (reader.MoveToNamedElement(PdfNamedAction.b("", 16)))
        {
            string elementName = reader.LocalName;
            if (elementName == null || elementName != PdfNamedAction.b("", 16))
            {
                reader.SkipElements();
                continue;
            }

            string id = null;
            string type = null;
            string target = null;
            bool external = false;
            while (reader.MoveToFirstAttribute())
            {
                string attributeName = reader.LocalName;
                if (attributeName == null)
                {
                    continue;
                }

                if (attributeName == PdfNamedAction.b("", 16))
                {
                    id = reader.Value;
                }
                else if (attributeName == PdfNamedAction.b("", 16))
                {
                    type = reader.Value;
                }
                else if (attributeName == PdfNamedAction.b("", 16))
                {
                    target = reader.Value;
                }
                else if (attributeName == PdfNamedAction.b("", 16))
                {
                    external = reader.Value == PdfNamedAction.b("", 16);
                }
            }
            registry.Add(id, type, target, external);
        }
    }

    public Attachment FindEntry(string name)
    {
        return this.entries[name];
    }

    public Attachment GetEntry(string name)
    {
        Attachment entry = this.FindEntry(name);
        if (entry == null)
        {
            throw new InvalidOperationException(
                    string.Format(
                        PdfNamedAction.b("XVMQ", 6),
                        name));
        }
        return entry;
    }

    public Attachment ResolveEntry(Attachment source, string id)
    {
        DestinationRegistry registry;
        string basePath;
        if (source == null)
        {
            registry = this.root;
            basePath = PdfNamedAction.b("", 0);
        }
        else
        {
            registry = source.GetRelationships();
            basePath = source.GetPath();
        }

        PageEntry found = registry.FindEntry(id);
        if (found == null)
        {
            return null;
        }
        return this.GetEntry(CombinePath(basePath, found.GetTarget()));
    }

    public Attachment GetResolvedEntry(Attachment source, string id)
    {
        Attachment entry = this.ResolveEntry(source, id);
        if (entry == null)
        {
            throw new InvalidOperationException(
                    string.Format(
                        PdfNamedAction.b("", 13),
                        id));
        }
        return entry;
    }

    public Attachment AddEntry(Attachment source, string path, string contentType, string relationType)
    {
        string id;
        Attachment entry = this.AddEntryWithName(source, path, contentType, relationType, out id);
        return entry;
    }

    public Attachment AddEntryWithName(Attachment source, string path, string contentType, string relationType, out string id)
    {
        if (source != null)
        {
            path = CombinePath(source.GetPath(), path);
        }

        Attachment entry = new Attachment(path, contentType);
        this.entries.Add(entry);

        DestinationRegistry registry = (source != null) ? source.GetRelationships() : this.root;
        id = registry.Add(relationType, entry.GetPath(), false);
        return entry;
    }

    public virtual void Save(Stream stream)
    {
    }

    public static string MakeRelativePath(string basePath, string path)
    {
        if (!path.StartsWith(PdfNamedAction.b("", 0)))
        {
            return path;
        }

        int lastSeparator = 0;
        int length = Math.Min(basePath.Length, path.Length);
        for (int i = 0; i < length; i++)
        {
            if (basePath[i] == '/')
            {
                lastSeparator = i;
            }
            if (basePath[i] != path[i])
            {
                break;
            }
        }

        int start = lastSeparator + 1;
        StringBuilder sb = new StringBuilder();
        for (int i = start; i < basePath.Length; i++)
        {
            if (basePath[i] == '/')
            {
                sb.Append(PdfNamedAction.b("", 0));
            }
        }
        sb.Append(path, start, path.Length - start);
        return sb.ToString();
    }

    public static string CombinePath(string path1, string path2)
    {
        if (path2.StartsWith(PdfNamedAction.b(@"zq\sy]s", 3)))
        {
            return path2;
        }
        if (CommonHelpers.AreEqualStrings(path2, PdfNamedAction.b(@"zq\sy]s", 3)))
        {
            return "";
        }

        string result = RemoveLastPath(path1);
        int start = 0;
        int pos;
        while ((pos = path2.IndexOf(PdfNamedAction.b(@"zq\sy]s", 3), start)) >= start)
        {
            if (pos > start)
            {
                result += path2.Substring(start, pos - start);
            }
            result = RemoveLastPath(result);
            start = pos + PdfNamedAction.b(@"zq\sy]s", 3).Length;
        }
        result += path2.Substring(start, path2.Length - start);
        return result;
    }

    private static string RemoveLastPath(string path)
    {
        if (!CommonHelpers.IsNotEmpty(path))
        {
            return path;
        }
        if (path == PdfNamedAction.b("", 16))
        {
            return path;
        }

        int last = path.Length - 1;
        int pos = last;
        while (pos >= 0)
        {
            if (path[pos] == '/' && pos < last)
            {
                return path.Substring(0, pos + 1);
            }
            pos--;
        }
        return "";
    }

    protected ResourceResolverBase()
    {
        this.entries = new ResourceCollection();
        this.root = new DestinationRegistry(PdfNamedAction.b("", 13));
    }
}
#endif

#if LANVODEX_015_UNNAMED_COPIES // ResourceCache: named by no compiled file; GetParentFolder and PageResourceValue are held nowhere
internal sealed partial class ResourceCache
{
    private static ResourceCache instance;

    private static object syncRoot;

    public static ResourceCache Instance()
    {
        if (instance == null)
        {
            lock (syncRoot)
            {
                instance = new ResourceCache();
            }
        }
        return instance;
    }

    public string GetPageResourceValue(PdfPageBase page, string name, string destination)
    {
        PdfPageResources resources = GetParentFolder(page);
        object value = resources[name];
        return (value as PageResourceValue).GetDestinationPathByName(destination);
    }

    internal PdfPageResources CopyResources(
        PdfPageResources dest,
        Dictionary<string, object> nameObjs)
    {
        foreach (KeyValuePair<string, object> pair in nameObjs)
        {
            if (pair.Value is PdfContentStream)
            {
                dest.Add(pair.Key + PdfNamedAction.b("", 0), pair.Value);
                continue;
            }
            dest.Add(pair.Key, pair.Value);
        }
        return dest;
    }

    public ResourceCache()
    {
    }

    static ResourceCache()
    {
        syncRoot = new object();
    }
}
#endif
