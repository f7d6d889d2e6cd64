using System.IO;
using WelriTec;
using WelriTec.Documents;

/// <summary>
/// a named file held in memory.
/// </summary>
internal class FileBuffer
{
    private readonly string fileName;
    private readonly MemoryStream data;

    /// <summary>
    /// Initializes a new instance of the <see cref="FileBuffer"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    public FileBuffer(string fileName)
        : this(fileName, new MemoryStream())
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FileBuffer"/> class.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="data">The data.</param>
    public FileBuffer(string fileName, MemoryStream data)
    {
        int a = 10;
        Utilities2.ThrowIfEmpty(fileName, BookmarkStart.b("BookmarkEnd", a));

        this.fileName = fileName;
        this.data = data;
    }

    /// <summary>
    /// Saves the data into the specified file.
    /// </summary>
    /// <param name="outputStream">The output file path.</param>
    public void Save(string outputStream)
    {
        using (Stream mem_Stream = File.Create(outputStream))
        {
            data.Position = 0;

            Utilities2.CopyStream(data, mem_Stream);

            data.Position = 0;
        }
    }

    /// <summary>
    /// Gets the name of the file.
    /// </summary>
    /// <returns>The name of the file.</returns>
    public string FilePath()
    {
        return fileName;
    }

    /// <summary>
    /// Gets the format of the document.
    /// </summary>
    public string FileExtension()
    {
        return Path.GetExtension(fileName);
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    public MemoryStream MemoryBuffer()
    {
        return data;
    }
}
