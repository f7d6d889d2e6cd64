/// <summary>
/// Expands a file path pattern into one FileResource for each file DataUtilities lists, optionally
/// searching subfolders; an empty pattern or any exception gives an empty array.
/// </summary>
internal class PathPattern : ByteContentSource
{
    private readonly string pattern;

    private readonly bool recursive;

    public PathPattern(string path, bool includeSubfolders)
    {
        pattern = path;
        recursive = includeSubfolders;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Pattern()
    {
        return pattern;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Recursive()
    {
        return recursive;
    }

    internal override StreamSource[] GetParts()
    {
        StreamSource[] result;
        try
        {
            if (DataUtilities.IsNonEmpty(pattern))
            {
                System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
                // The recursive flag decides whether subfolders are included in the listing.
                foreach (string file in DataUtilities.GetFilesList(pattern, recursive))
                {
                    arrayList.Add(new FileResource(file));
                }
                result = (StreamSource[])arrayList.ToArray(typeof(StreamSource));
            }
            else
            {
                result = new StreamSource[0];
            }
        }
        catch (global::System.Exception)
        {
            // Any failure while listing or wrapping files becomes an empty result, so callers
            // cannot tell an error from no matches.
            result = new StreamSource[0];
        }
        return result;
    }
}
