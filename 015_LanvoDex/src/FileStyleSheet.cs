/*
 * Ties a stylesheet file path to a sprᴕ buffer, which is also exposed as the destination item's
 * object. The constructor checks and stores the path, then registers a change handler on the
 * buffer. Each buffer change triggers LoadFile, which reads the file's whole contents into the
 * buffer.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class FileStyleSheet : DestinationItem
{
    private string filePath = string.Empty;

    private sprᴕ buffer = new sprᴕ();

    public sprᴕ Buffer
    {
        get
        {
            return buffer;
        }
        set
        {
            buffer = value;
        }
    }

    public string FilePath
    {
        get
        {
            return filePath;
        }
        // A null value throws ArgumentNullException and an empty one throws ArithmeticException.
        // Any other value is stored as a full path resolved against the current directory.
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(PdfNamedAction.b("", 14));
            }
            if (value.Length == 0)
            {
                throw new ArithmeticException(PdfNamedAction.b("", 14));
            }
            filePath = System.IO.Path.GetFullPath(value);
        }
    }

    public FileStyleSheet(string filePath)
    {
        if (filePath == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 2));
        }
        Logger.ᜆ(filePath);
        // Assigns through the property, so the constructor gets the same empty check and path
        // resolution.
        FilePath = filePath;
        ((DestinationNameTree)buffer).ᜁ(new ChangeHandler(OnBufferChanged));
    }

    private void OnBufferChanged(object sender, ValueChangedEventArgs e)
    {
        LoadFile();
    }

    protected void LoadFile()
    {
        // Opens the file read-only with FileMode.Open, so a missing file throws here.
        using (FileStream stream = new FileStream(FilePath, FileMode.Open, FileAccess.Read))
        {
            byte[] data = sprᴕ.ᜁ(stream);
            // The data is read in full before ᜋ() and the write through ᜂ() are called on the
            // buffer.
            buffer.ᜋ();
            buffer.ᜂ().Write(data, 0, data.Length);
        }
    }

    /// <summary>
    /// Returns the current buffer field, so assigning Buffer changes what this member returns.
    /// </summary>
    PdfObject DestinationItem.ᜀ
    {
        get
        {
            return buffer;
        }
    }
}
