/*
 * Apply returns the same buffer instance unchanged, and subclasses may override it to replace it.
 */
using System.Runtime.CompilerServices;

internal class PassthroughFilter : TextBuffer {
    public virtual TextBuffer Apply(TextBuffer buffer) {
        return buffer;
    }
}
