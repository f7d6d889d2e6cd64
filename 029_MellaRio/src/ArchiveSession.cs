/*
 * Wraps an ArchiveWriter over an output stream. AddEntry creates a named entry stamped with the
 * current local time, copies the content stream into it in 1024-byte chunks, then flushes and
 * closes it. Finish flushes the writer and completes the archive.
 */
using System;

internal class ArchiveSession
{
  private readonly ArchiveWriter writer;

  internal ArchiveSession(System.IO.Stream output)
  {
    this.writer = new ArchiveWriter(output);
    this.writer.SetCompression(default(TrendType2));
  }

  internal void AddEntry(string name, System.IO.Stream content)
  {
    ArchiveEntry entry = this.writer.CreateEntry(name);
    entry.SetLastModified(System.DateTime.Now);
    byte[] buffer = new byte[1024];
    int count;
    // The loop stops only when Read returns 0, so each content stream is read to its end.
    do
    {
      count = content.Read(buffer, 0, buffer.Length);
      this.writer.Write(buffer, 0, count);
    }
    while (count > 0);
    this.writer.Flush();
    this.writer.CloseEntry();
  }

  public void Finish()
  {
    this.writer.Flush();
    this.writer.Finish();
  }

  public void SetCompression(int level)
  {
    this.writer.SetCompression((ResolveResult) level);
  }
}
