/*
 * Names a file by path and opens it for reading on each OpenStream call, letting other readers
 * share it; Clone copies only the path into a new instance.
 */
using System.IO;

internal partial class FileSource : StreamSource
{
  private FileSource()
  {
  }

  public FileSource(string A_0)
  {
    zzq = A_0;
  }

  [System.Runtime.CompilerServices.SpecialName]
  public string FilePath()
  {
    return zzq;
  }
  
  [System.Runtime.CompilerServices.SpecialName]
  public void SetFilePath(string A_0)
  {
    zzq = A_0;
  }
  
  public override Stream OpenStream()
  {
    return new FileStream(zzq, FileMode.Open, FileAccess.Read, FileShare.Read);
  }
  
  public override object Clone()
  {
    return new FileSource(zzq);
  }
}
