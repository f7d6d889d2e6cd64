/*
 * Base class that stores a StorageKind once and returns it from Link.
 */
using System.Web.Services;

internal abstract class TransportHolder {
  private StorageKind kind;

  protected TransportHolder(StorageKind storageKind) {kind = storageKind;}

  public StorageKind Link()
  {return kind;}
}
