/*
 * Holds one stream reference, storage reference and DATADIR kind, set once in the constructor and
 * read back through accessor methods.
 */
using Spire.CompoundFile.XLS.Native;

internal class StreamBinding
{
  private ComStreamRef streamRef;
  private ClipboardData2 storageRef;
  private DATADIR kind;

  public ComStreamRef StreamRef() => this.streamRef;

  public ClipboardData2 StorageRef() => this.storageRef;

  public DATADIR Kind() => this.kind;

  public StreamBinding(DATADIR kind, ComStreamRef streamRef, ClipboardData2 storageRef)
  {
    this.streamRef = streamRef;
    this.storageRef = storageRef;
    this.kind = kind;
  }
}
