using System;

/// <summary>
/// Holds the converter of the current thread.
/// </summary>
internal class ThreadContext
{
    static ThreadContext()
    {
    }
    [ThreadStatic]
    private static ConverterBase current;

    /// <summary>
    /// Gets the converter of the current thread.
    /// </summary>
    internal static ConverterBase GetCurrent()
    {
        if (current == null)
        {
            current = new HtmlImporter();
        }
        return current;
    }

    /// <summary>
    /// Sets the converter of the current thread.
    /// </summary>
    internal static void SetCurrent(ConverterBase A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException("font");
        }
        current = A_0;
    }
}
