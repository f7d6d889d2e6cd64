/*
 * Keeps one workbook file in step with an in-memory WorkbookWriter, which the constructor creates
 * bound to this session. FilePath must be set before Save or SaveAs. Save opens the existing file
 * through a StorageStreamReader and passes it to the writer's Load method. SaveAs writes the
 * writer's content through a StorageStreamWriter. Both close the stream in a finally block, and
 * IsSaved turns true only when the transfer finishes without throwing. Discard resets the writer
 * and clears IsSaved. Settings is only stored and returned here.
 */
using System;
using System.IO;
using Spire.DataExport.Common;
using Spire.DataExport.ResourceMgr;

internal class DocumentSession
{
    private TransferStream stream;

    private WorkbookWriter host;

    /// <summary>
    /// True only while Save is running; the finally in Save clears it again even when loading
    /// throws.
    /// </summary>
    private bool busy;

    private bool saved;

    private ExportEventHandler settings;

    private string filePath = string.Empty;

    public DocumentSession()
    {
        host = new WorkbookWriter(this);
    }

    /// <summary>
    /// Throws before any stream is created when FilePath is empty, and in read mode also when the
    /// file does not exist, so callers never receive a half-opened stream.
    /// </summary>
    private void OpenStream(bool forReading)
    {
        if (filePath.Length == 0)
        {
            throw new Exception(ResManager.GetResourceManager().GetString(FormatsExport.b("", 4)));
        }

        if (forReading && !File.Exists(filePath))
        {
            throw new Exception(string.Format(ResManager.GetResourceManager().GetString(FormatsExport.b("", 4)), filePath));
        }

        if (forReading)
        {
            stream = new StorageStreamReader(filePath);
        }
        else
        {
            stream = new StorageStreamWriter(filePath);
        }
    }

    private void CloseStream()
    {
        if (stream != null)
        {
            stream.Close();
            stream = null;
        }
    }

    /// <summary>
    /// Leaves FilePath and Settings as they are; only the writer's content and the saved flag are
    /// cleared.
    /// </summary>
    public void Discard()
    {
        host.Reset();
        saved = false;
    }

    /// <summary>
    /// The inner finally closes the stream before the outer one clears busy, so IsBusy is still
    /// true while the file is being closed.
    /// </summary>
    public void Save()
    {
        busy = true;
        try
        {
            OpenStream(true);
            try
            {
                host.Load(stream);
                saved = true;
            }
            finally
            {
                CloseStream();
            }
        }
        finally
        {
            busy = false;
        }
    }

    /// <summary>
    /// Unlike Save, this does not set busy, so IsBusy stays false while writing.
    /// </summary>
    public void SaveAs()
    {
        OpenStream(false);
        try
        {
            host.Save(stream);
            saved = true;
        }
        finally
        {
            CloseStream();
        }
    }

    public bool IsBusy
    {
        get
        {
            return busy;
        }
    }

    public bool IsSaved
    {
        get
        {
            return saved;
        }
    }

    public string FilePath
    {
        get
        {
            return filePath;
        }
        set
        {
            filePath = value;
        }
    }

    public WorkbookWriter Host
    {
        get
        {
            return host;
        }
    }

    public ExportEventHandler Settings
    {
        get
        {
            return settings;
        }
        set
        {
            settings = value;
        }
    }
}
