/*
 * Supplies a stream source backed by a file path: each Open call opens the file read-only, and
 * Clone returns a new source for the same path.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
internal partial class FileSource : StreamSource
{
  private FileSource()
  {
  }

  public FileSource(string path)
  {
    filePath = path;
  }

  public string GetFilePath()
  {
    return filePath;
  }

  public void SetFilePath(string value)
  {
    filePath = value;
  }

  public override Stream Open()
  {
    return File.OpenRead(filePath);
  }

  public override object Clone()
  {
    return new FileSource(filePath);
  }
}
