namespace Spire.CompoundFile.XLS.Native {
  /// <summary>
  /// The direction of the data flow
  /// </summary>
  internal enum DATADIR:int {
    DATADIR_GET = 1,
/// <summary>
/// Takes the next value, 2. Numbering starts at 1, so 0 names no direction.
/// </summary>
DATADIR_SET,
  }
}
