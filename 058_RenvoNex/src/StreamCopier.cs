/*
 * Copies a source stream to a destination through a ProgressStream that wraps the source and
 * receives this object as its IWriter. IWriter.Write forwards to the virtual OnProgress, which is
 * empty here, so subclasses override it to react to those calls. The chunk size sets the length of
 * the copy buffer, while the buffer size is only stored and read back.
 */
using System;
using System.Web;
using System.Net.Cache;
using System.Net.Mime;
using System.Net.Security;
using System.Net.Sockets;
using System.Net.Mail;

using System.Security.AccessControl;
using System.IO;
using System.IO.Compression;

using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

internal abstract partial class StreamCopier : IWriter
{
  internal int bufferSize2 = 4096;
  internal int chunkSize2 = 4096;
  internal bool leaveOpen;

  public void CopyStream(Stream source, Stream destination)
  {
    if (destination == null)
      throw new ArgumentNullException();
    Stream stream = new ProgressStream(source, this);
    byte[] buffer = new byte[this.chunkSize2];
    int read;
    // Copies until Read returns 0. With the default chunk of 4096, a 10000-byte source may arrive
    // as 4096, 4096 and 1808 bytes. The destination is flushed but left open.
    while ((read = stream.Read(buffer, 0, buffer.Length)) != 0)
      destination.Write(buffer, 0, read);
    destination.Flush();
  }

  void IWriter.Write(ExportFormat format, object state)
  {
    this.OnProgress(format, state);
  }

  internal virtual void OnProgress(ExportFormat format, object state)
  {
  }

  [SpecialName]
  internal int BufferSize()
  {
    return this.bufferSize2;
  }

  [SpecialName]
  internal void SetBufferSize(int value)
  {
    this.bufferSize2 = value;
  }

  [SpecialName]
  internal int ChunkSize()
  {
    return this.chunkSize2;
  }

  [SpecialName]
  internal void SetChunkSize(int value)
  {
    this.chunkSize2 = value;
  }

  internal abstract ParseResult BeginTransform(Stream source, BlockStream destination);

  internal abstract ParseResult BeginTransformSource(BlockStream source, Stream destination);
}
