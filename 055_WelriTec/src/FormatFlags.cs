/// <summary>
/// Holds text-format switches, as booleans and FlagToggle objects, and packs them into one integer
/// bitmask in ComputeFlags.
/// </summary>
internal class FormatFlags
{
    #region Fields

    internal bool isHidden;
    internal bool isItalic;
    internal bool isUnderlined;
    internal bool isStrikethrough;
    internal bool isDoubleStrikethrough;
    internal bool isSmallCaps;
    internal bool isShadowed;
    /// <summary>
    /// Both borders start null and are not read by ComputeFlags.
    /// </summary>
    internal AnchorSpec primaryBorder;
    internal AnchorSpec secondaryBorder;
    /// <summary>
    /// Created with the instance so ComputeFlags can read IsSet on a fresh object.
    /// </summary>
    internal FlagToggle outline = new FlagToggle();
    internal FlagToggle shading = new FlagToggle();
    internal FlagToggle shadow = new FlagToggle();
    internal FlagToggle glow = new FlagToggle();
    internal FlagToggle reflection = new FlagToggle();
    internal FlagToggle emboss = new FlagToggle();

    #endregion

    #region Methods

    /// <summary>
    /// Each switch sets its own bit, from 0x2000 for isHidden down to 0x1 for isSmallCaps, and bit
    /// 0x40 is never set; for example isItalic plus shadow gives 0x20 | 0x80 = 0xA0.
    /// </summary>
    internal int ComputeFlags()
    {
        int result = 0;
        result |= this.isHidden ? 0x2000 : 0x0;
        result |= this.shading.IsSet ? 0x1000 : 0x0;
        result |= this.outline.IsSet ? 0x800 : 0x0;
        result |= this.emboss.IsSet ? 0x400 : 0x0;
        result |= this.reflection.IsSet ? 0x200 : 0x0;
        result |= this.glow.IsSet ? 0x100 : 0x0;
        result |= this.shadow.IsSet ? 0x80 : 0x0;
        result |= this.isItalic ? 0x20 : 0x0;
        result |= this.isUnderlined ? 0x10 : 0x0;
        result |= this.isStrikethrough ? 0x8 : 0x0;
        result |= this.isDoubleStrikethrough ? 0x4 : 0x0;
        result |= this.isShadowed ? 0x2 : 0x0;
        result |= this.isSmallCaps ? 0x1 : 0x0;

        return result;
    }

    #endregion
}
