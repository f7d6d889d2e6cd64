/// <summary>
/// Three methods return empty strings, and Is64BitProcess reports a 64-bit process when IntPtr is
/// eight bytes wide.
/// </summary>
internal class EnvironmentInfo
{
  internal static string EmptyText()
  {
    return string.Empty;
  }
  internal static string EmptyLabel()
  {
    return string.Empty;
  }
  internal static bool Is64BitProcess()
  {
    return System.IntPtr.Size == 8;
  }
  internal static string EmptyValue()
  {
    return string.Empty;
  }
}
