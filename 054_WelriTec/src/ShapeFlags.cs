/// <summary>
/// Holds a shape's effect formats and on/off states, and ComputeFlags packs them into one integer
/// bit mask.
/// </summary>
internal class ShapeFlags
{
    internal BorderFormat hasShadow = new BorderFormat();
    internal BorderFormat hasGlow = new BorderFormat();
    internal BorderFormat hasReflection = new BorderFormat();
    internal BorderFormat hasSoftEdges = new BorderFormat();
    internal BorderFormat hasBevel = new BorderFormat();
    internal BorderFormat hasOutline = new BorderFormat();
    internal bool isLocked;
    internal bool isFlipped;
    internal bool isFilled;
    internal bool isStroked;
    internal bool isShadowed;
    internal bool isVisibleInText;
    internal bool isHidden;
    internal ArrowInfo startArrow;
    internal ArrowInfo endArrow;

    /// <summary>
    /// An effect counts when its BorderFormat reports IsDefined. Bit 64 is never set, and the arrow
    /// fields take no part. For example, a locked, filled shape yields 8192 | 16 = 8208.
    /// </summary>
    internal int ComputeFlags()
    {
        int result = 0;
        result |= isLocked ? 8192 : 0;
        result |= hasGlow.IsDefined() ? 4096 : 0;
        result |= hasShadow.IsDefined() ? 2048 : 0;
        result |= hasOutline.IsDefined() ? 1024 : 0;
        result |= hasBevel.IsDefined() ? 512 : 0;
        result |= hasSoftEdges.IsDefined() ? 256 : 0;
        result |= hasReflection.IsDefined() ? 128 : 0;
        result |= isFlipped ? 32 : 0;
        result |= isFilled ? 16 : 0;
        result |= isStroked ? 8 : 0;
        result |= isShadowed ? 4 : 0;
        result |= isHidden ? 2 : 0;
        result |= isVisibleInText ? 1 : 0;
        return result;
    }
}
