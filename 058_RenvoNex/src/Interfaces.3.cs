using System.Text;

/// <summary>
/// Maps a path string to its property value; a path that cannot be resolved may come back as null.
/// </summary>
internal interface IPathResolver
{
    PropertyValue Resolve(string path);
}


internal interface IDisplayName
{
    string DisplayName { get; }
}

internal interface IExtendedStore : EntryBase
{
    EntryBase GetEntry(string name);

    int Revision { get; }
}


#if RENVONEX_SERIALIZER_COPY
internal interface ICurrentItem
{
    ContentLineCollection Lines { get; }
}
#endif

internal interface IStreamInfo
{
    int Length { get; }

    Encoding TextEncoding { get; }

    int Capacity { get; }
}

internal interface IDispatcher
{
    void Dispatch(OptionKey key, object value);
}
