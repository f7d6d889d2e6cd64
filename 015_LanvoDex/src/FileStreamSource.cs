/*
 * Supplies streams read from a file path that can be changed after construction.
 */
using System.IO;
using System.Runtime.CompilerServices;

#pragma warning disable CS0108
#pragma warning disable CS0109
#pragma warning disable CS1591
#pragma warning disable CS1573
#pragma warning disable CS8073
#pragma warning disable CA1063
#pragma warning disable CA1416
#pragma warning disable CA1822
#pragma warning disable CA1861
#pragma warning disable CA2243
#pragma warning disable BC42375

 internal class FileStreamSource : StreamSource
 {
  private string path;

  private FileStreamSource()
  {
  }

  public FileStreamSource(string path)
  {
   this.path = path;
  }

  public string FilePath()
  {
   return path;
  }

  public void SetFilePath(string value)
  {
   path = value;
  }

  /// <summary>
  /// Each call opens a new read-only stream on the current path. The caller must dispose it, and
  /// File.OpenRead throws if the file is missing.
  /// </summary>
  public override Stream OpenStream()
  {
   return File.OpenRead(path);
  }

  public override object Clone()
  {
   return new FileStreamSource(path);
  }
 }
