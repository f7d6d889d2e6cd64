using System.Windows;

/// <summary>
/// Adds no members; behaviour is inherited entirely from ExtendedFormat.
/// </summary>
internal class ContextAdapter : ExtendedFormat
{
    /// <summary>
    /// The cast to ApplicationHost must succeed for the given handle.
    /// </summary>
    internal ContextAdapter(ContextHandle handle, object parent) : base((ApplicationHost)handle, parent) { }
}
