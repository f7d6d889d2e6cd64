/*
 * Gathers output for a zip archive tied to a source folder. The constructor creates an in-memory
 * buffer and a NamedEntryCollection rooted at that folder. SaveToFile copies the buffer to disk,
 * and ResolveEntryPath maps a container path to a location using the collection's entries.
 */
using System;
using System.IO;

class ZipArchiveBuilder
{
    private readonly string _sourceFolder;
    private readonly NamedEntryCollection entry_table;
    private Stream _store;
    private string _output_filename;

    public ZipArchiveBuilder(string sourceFolder, string output_filename)
    {
        GeneralUtils.RequireText(sourceFolder, "");
        _sourceFolder = sourceFolder;
        EntryName = output_filename;
        _store = new MemoryStream();
        entry_table = new NamedEntryCollection(sourceFolder);
    }
    public string SourcePath
    {
        get { return _sourceFolder; }
    }
    public string Extension
    {
        // Taken from the source folder path with its leading dot removed, so "C:\out\book.zip"
        // gives "zip".
        get { return Path.GetExtension(_sourceFolder).TrimStart('.'); }
    }
    public string EntryName
    {
        get { return _output_filename; }
        set { _output_filename = value; }
    }
    public Stream Buffer
    {
        get { return _store; }
        set { _store = value; }
    }
    public NamedEntryCollection Archive
    {
        get { return entry_table; }
    }

    public void SaveToFile(string path)
    {
        Stream fs = File.Create(path);
        try
        {
            _store.Position = 0;
            GeneralUtils.CopyStream(_store, fs);
            _store.Position = 0;
        }
        finally
        {
            // The buffer is closed along with the file, so the builder's buffer is no longer open
            // after saving.
            _store.Close();
            fs.Close();
        }
    }

    public string ResolveEntryPath(string containerpath)
    {
        string entryst;
        // A blank path and a path the collection doesn't know both return "" rather than throwing.
        if (!GeneralUtils.HasText(containerpath))
        {
            return "";
        }

        var uze = entry_table.GetEntry(containerpath);
        if (uze == null)
        {
            return "";
        }

        if (uze.alug())
        {
            entryst = uze.aluf();
            if (entryst.StartsWith(""))
            {
                entryst = entryst.Replace("", "");
                entryst = UrlUtil.Unescape(entryst);
            }
            return entryst;
        }

        // Values with a prefix accepted by UrlUtil.HasSpecialPrefix are returned untouched, and
        // only the rest are joined to the source folder.
        if (UrlUtil.HasSpecialPrefix(uze.aluf()))
        {
            return uze.aluf();
        }
        return CombineWithSource(uze);
    }
    public string CombineWithSource(CollectionEntry pszz)
    {
        // Rejects entries whose alug() is true, which ResolveEntryPath handles itself before it
        // reaches this call.
        if (pszz.alug())
        {
            throw new InvalidOperationException(" File doesn't exist.");
        }
        return ArchiveBase2.vkc(_sourceFolder, pszz.aluf());
    }
    public MemoryStream GetBufferCopy()
    {
        return GeneralUtils.ToMemoryStream(_store);
    }
}
