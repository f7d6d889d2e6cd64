/*
 * Keeps a collection of named destinations, each addressed by a slash-separated path, plus a root
 * link table; each destination also carries its own link table. AddNamedDest registers a
 * destination under a path resolved against an optional parent and records a link to it.
 * GetNamedDest follows a link by name and resolves its target against the owning destination's
 * path. ResolveNamedDests parses Dest elements out of each XYZ destination's content into link
 * tables, so every destination named in that content must already be in the collection.
 */
using System;
using System.IO;
using System.Text;

internal abstract class PdfActionBase
{
    /// <summary>
    /// Serves both as the root path and as the leading character that marks a path as absolute.
    /// </summary>
    private const string Separator = "/";
    /// <summary>
    /// Each occurrence in a relative path climbs one folder.
    /// </summary>
    private const string UpSeparator = "../";
    
    protected ActionData _data;
    
    private PdfActionDestCollection _namedDests;

    public PdfActionDestCollection NamedDests
    {
        get
        {
            return _namedDests;
        }
        set
        {
            _namedDests = value;
        }
    }

    private readonly PdfDestLinkTable _links;

    public PdfDestLinkTable Links
    {
        get { return _links; }
    }

    protected PdfActionBase()
    {
        _namedDests = new PdfActionDestCollection();
        // The root link table is used whenever a call gets no parent destination.
        _links = new PdfDestLinkTable(Separator);
    }

    internal void ResolveNamedDests()
    {
        string nameValue;

        foreach (PdfActionDest dest in _namedDests)
        {
            if (dest.Mode == "XYZ")
            {
                // Strips parentheses, so "(a/b)" becomes "a/b"; an empty result sends links to the
                // root table, otherwise the named destination must exist or this throws.
                nameValue = dest.NameString.Replace("(", "").Replace(")", "");

                if (nameValue == "")
                    ResolveNamedDest(dest, _links);
                else
                    ResolveNamedDest(dest, GetNamedDest_OrThrow(nameValue).Links);
            }
        }

    }


    private static void ResolveNamedDest(PdfActionDest dest, PdfDestLinkTable links)
    {
        PdfDestReader reader = new PdfDestReader(dest.Content);
        string mode, target, id;
        bool external;

        while (reader.ReadToFollowing("Dest"))
        {
            if (reader.Name == "Dest")
            {
                mode = null;
                target = null;
                id = null;
                external = false;

                // Attributes may come in any order; absent ones leave mode, target and id null and
                // external false, and unknown names are ignored.
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.Name)
                    {
                        case "Mode":
                            mode = reader.Value;
                            break;
                        case "Target":
                            target = reader.Value;
                            break;
                        case "Id":
                            id = reader.Value;
                            break;
                        case "External":
                            // Only the exact text "true" sets the flag.
                            external = reader.Value == "true";
                            break;
                    }
                }

                // Each Dest element adds one link, even when some of its fields are null.
                links.Add(mode, target, id, external);
            }
            else
            {
                reader.Skip();
            }
        }
    }



    public PdfActionDest GetNamedDest(string name)
    {
        return _namedDests[name];
    }

    public PdfActionDest GetNamedDest_OrThrow(string name)
    {
        PdfActionDest result = GetNamedDest(name);

        // A null lookup result is treated as a missing destination.
        if (result == null)
            throw new InvalidOperationException(String.Format("Named destination \"{0}\" does not exist", name));

        return result;
    }

    public PdfActionDest GetNamedDest_OrThrow(PdfActionDest dest, string name)
    {
        PdfActionDest result = GetNamedDest(dest, name);

        if (result == null) 
            throw new InvalidOperationException(String.Format("Named destination \"{0}\" does not exist", name));

        return result;
    }


    public PdfActionDest GetNamedDest(PdfActionDest dest, string name)
    {
        PdfDestLinkTable links;
        string basePath;

        // Link names are looked up in the parent's table, with the parent's path as the base;
        // without a parent, the root table and root path are used.
        if (dest != null)
        {
            links = dest.Links;
            basePath = dest.NameString;
        }
        else
        {
            links = _links;
            basePath = Separator;
        }

        PdfDestLink link = links.GetLink(name);

        if (link == null)
            return null;

        // A target of "c" under base "/a/b" resolves to "/a/c", which must name an existing
        // destination or this throws.
        return GetNamedDest_OrThrow(GetDestinationUri(basePath, link.Target));
    }

    public PdfActionDest AddNamedDest(PdfActionDest dest, string name, string sMode, string linkMode)
    {
        string linkId;
        return AddNamedDest(dest, name, sMode, linkMode, out linkId);
    }

    public PdfActionDest AddNamedDest(PdfActionDest dest, string name, string sMode, string linkMode, out string linkId)
    {
        PdfActionDest result;
        PdfDestLinkTable links;

        // Relative names resolve against the parent's path: parent "/doc/x" with name "y" gives
        // "/doc/y".
        if (dest != null)
            name = GetDestinationUri(dest.NameString, name);

        result = new PdfActionDest(name, sMode);
        _namedDests.Add(result);

        if (dest != null)
            links = dest.Links;
        else
            links = _links;

        // Adds a non-external link to the new destination and hands back its id.
        linkId = links.Create(linkMode, result.NameString, false);
        return result;
    }

    public virtual void ConvertTo(Stream outputStream)
    {
    }

    /// <summary> Makes an absolute URI relative to a base URI.</summary>
    /// <param name="baseUri">An absolute URI.</param>
    /// <param name="uri">The URI to make relative.</param>
    /// <returns>The relative URI, or the given one if it is not absolute.</returns>
    public static string GetRelativeUri(string baseUri, string uri)
    {
        int i;

        int n = 0;

        // Relative input is returned unchanged.
        if (!uri.StartsWith(Separator))
            return uri;

        int length = Math.Min(baseUri.Length, uri.Length);

        // Tracks the last slash inside the common prefix; for base "/a/b/c" and uri "/a/x" it
        // stops at index 3 with n = 2.
        for (i = 0; i < length; i++)
        {
            if (baseUri[i] == '/')
            {
                n = i;
            }

            if (baseUri[i] != uri[i])
            {
                break;
            }
        }

        int start = n + 1;
        StringBuilder sb = new StringBuilder();

        // Each slash left in the base after the shared folder adds one "../"; in the example "b/c"
        // adds one.
        for (i = start; i < baseUri.Length; i++)
        {
            if (baseUri[i] == '/')
            {
                sb.Append(UpSeparator);
            }
        }
        // Appends the rest of uri, giving "../x" for the example.
        sb.Append(uri, start, uri.Length - start);

        return sb.ToString();
    }

    /// <summary> Combines an absolute and a relative URI.</summary>
	/// <param name="baseUri">An absolute URI.</param>
	/// <param name="relativeUri">An absolute or relative URI.</param>
	/// <returns>An absolute URI.</returns>
	public static string GetDestinationUri(string baseUri, string relativeUri)
    {
        if (relativeUri.StartsWith(Separator))
            return relativeUri;

        // An empty relative path yields an empty result.
        if (StringUtils.IsEqual(relativeUri, ""))
            return "";

        string result = GetParentPath(baseUri);
        int start = 0;
        int index;

        while (true)
        {
            // Text before each "../" is appended, then one folder is dropped: base "/a/b/c" with
            // "../d" gives "/a/b/", then "/a/", then "/a/d".
            index = relativeUri.IndexOf(UpSeparator, start);

            // IndexOf returns -1 when nothing is found, which ends the loop.
            if (index < start)
                break;

            if (index > start)
                result += relativeUri.Substring(start, index - start);

            result = GetParentPath(result);
            start = index + UpSeparator.Length;
        }

        result += relativeUri.Substring(start, relativeUri.Length - start);
        return result;
    }

    /// <summary> Gets the parent folder of a URI.</summary>
	/// <param name="uri">An absolute URI.</param>
	/// <returns>The URI up to and including its last inner separator.</returns>
	private static string GetParentPath(string uri)
    {
        // Null, empty and root paths come back unchanged.
        if (!StringUtils.HasText(uri))
            return uri;

        if (uri == Separator)
            return uri;

        int last = uri.Length - 1;

        for (int i = last; i >= 0; i--)
        {
            // A trailing slash is ignored, so "/a/b/" gives "/a/" and "/a" gives "/"; a path with
            // no inner slash gives "".
            if (uri[i] == '/' && i < last)
                return uri.Substring(0, i + 1);
        }

        return "";
    }
}
