using System.Windows;

/// <summary>
/// Adds no members; behaviour is inherited entirely from ExtendedFormat2.
/// </summary>
internal class ContextAdapter : ExtendedFormat2
{
    /// <summary>
    /// The cast to ApplicationHost must succeed for the given handle.
    /// </summary>
    internal ContextAdapter(ContextHandle handle, object parent) : base((ApplicationHost)handle, parent) { }
}
