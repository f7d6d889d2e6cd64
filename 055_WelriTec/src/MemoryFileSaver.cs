/*
 * Wraps a named MemoryStream and copies its full content into a newly created disk file; the name,
 * checked non-empty on construction, gives FileName and Extension.
 */
using System;
using System.IO;

internal class MemoryFileSaver
{
    private readonly MemoryStream _stream;
    private readonly String id;
    public MemoryFileSaver(String name)
        : this(name, new MemoryStream())
    {
    }
    public MemoryFileSaver(String name, MemoryStream stream)
    {
        StringHelper.EnsureNotEmpty(name, ExceptionMessages.NameIsNotBeEmpty);
        id = name;
        _stream = stream;
    }

    public void SaveToFile(string fileName)
    {
        using (Stream ifs = File.Create(fileName))
        {
            // The rewinds before and after the copy write the whole stream and leave Content
            // readable from the start.
            _stream.Position = 0;
            StringHelper.CopyStream(_stream, ifs);
            _stream.Position = 0;
        }
    }
    #region Properties
    public String FileName
    {
        get { return id; }
    }
    public String Extension
    {
        get { return Path.GetExtension(id); }
    }
    public MemoryStream Content
    {
        get { return _stream; }
    }
    #endregion
}
