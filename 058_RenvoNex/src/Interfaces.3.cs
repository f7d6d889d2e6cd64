using System.Text;

/// <summary>
/// Maps a path string to its property value; a path that cannot be resolved may come back as null.
/// </summary>
internal interface IPathResolver
{
    PropertyValue Resolve(string path);
}

internal interface IChainable
{
    IChainable Next();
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

/// <summary>
/// The reader hands out a window into its buffer; Consume then advances past the bytes just used.
/// </summary>
internal interface IBufferReader
{
    bool ReadBuffer(out byte[] buffer, out int offset, out int count);

    void Consume(int count);
}

internal interface ICurrentItem
{
    ContentLineCollection Lines { get; }
}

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
