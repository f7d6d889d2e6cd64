/*
 * Bit flags naming kinds of rendered groups. Each named category is one distinct bit from 0x0001
 * to 0x4000, so categories combine with | and are tested with &.
 */
using System;

namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Specifies categories of rendered groups.
    /// </summary>
    [Flags]
    internal enum PsGroupCategory
    {
        Tab                = 0x0001,
        Space              = 0x0002,
        ParagraphMark      = 0x0004,
        Bookmark           = 0x0008,
        Highlight          = 0x0010,
        SmartTag           = 0x0020,
        PicturePlaceholder = 0x0040,
        OptionalHyphen     = 0x0080,
        ObjectAnchor       = 0x0100,
        TextBounds         = 0x0200,
        BackgroundGraphics = 0x0400,
        FieldShading       = 0x0800,
        FieldCodes         = 0x1000,
        TableGrid          = 0x2000,
        UnknownElements    = 0x4000,
        /// <summary>
        /// All is -1, with every bit set, so (All &amp; c) != 0 holds for any category c, while
        /// None is zero.
        /// </summary>
        All                = -1,
        None               = 0
    }
}
