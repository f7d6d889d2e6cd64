namespace Spire.CompoundFile.XLS.Native {
  /// <summary>
  /// display or content aspects of the object
  /// </summary>
  internal enum DVASPECT:int {
    /// <summary>
    /// what the object wants to be displayed as
    /// </summary>
    DVASPECT_CONTENT = 1,

      /// <summary>
    /// a thumbnail representation is adequate
    /// </summary>
    DVASPECT_THUMBNAIL,

    /// <summary>
    /// an icon representation is adequate
    /// </summary>
    DVASPECT_ICON = 4,

    /// <summary>
    /// Non-zero values are single bits. DVASPECT_THUMBNAIL implicitly takes 2, and 3 is skipped.
    /// </summary>
    DVASPECT_DOCPRINT = 8,
  }
}
