internal partial class SharedInstanceHolder : GlyphEncoding {
  private static SharedInstanceHolder instance;
  /// <summary>
  /// The runtime calls this once, before first use, creating the shared object.
  /// </summary>
  static SharedInstanceHolder() {
    instance = new SharedInstanceHolder();
  }
  /// <summary>
  /// Returns the object the static constructor created.
  /// </summary>
  public static SharedInstanceHolder GetInstance() {
    return instance;
  }
}
