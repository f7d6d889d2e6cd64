using System;


namespace LanvoDex.General.Paper.Drawing.Rendering.Ps
{
    /// <summary>
    /// Represents category of text element.
    /// </summary>
    [Flags]
    internal enum PsGroupCategory
    {
        /// <summary>
        /// No category.
        /// </summary>
        None = 0,
        /// <summary>
        /// Tab element.
        /// </summary>
        Tab = 0x00000001,
        /// <summary>
        /// Space element.
        /// </summary>
        Space = 0x00000002,
        /// <summary>
        /// Paragraph mark element.
        /// </summary>
        ParagraphMark = 0x00000004,
        /// <summary>
        /// Bookmark element.
        /// </summary>
        Bookmark = 0x00000008,
        /// <summary>
        /// Highlight element.
        /// </summary>
        Highlight = 0x00000010,
        /// <summary>
        /// Smart tag element.
        /// </summary>
        SmartTag = 0x00000020,
        /// <summary>
        /// Image place holder element.
        /// </summary>
        PicturePlaceholder = 0x00000040,
        /// <summary>
        /// Optional hyphen element.
        /// </summary>
        OptionalHyphen = 0x00000080,
        /// <summary>
        /// Object anchor element.
        /// </summary>
        ObjectAnchor = 0x00000100,
        /// <summary>
        /// Text box bounds element.
        /// </summary>
        TextBounds = 0x00000200,
        /// <summary>
        /// Background graphics element.
        /// </summary>
        BackgroundGraphics = 0x00000400,
        /// <summary>
        /// Filed shading element.
        /// </summary>
        FieldShading = 0x00000800,
        /// <summary>
        /// Field codes element.
        /// </summary>
        FieldCodes = 0x00001000,
        /// <summary>
        /// Table grid element.
        /// </summary>
        TableGrid = 0x00002000,
        /// <summary>
        /// Unknown elements.
        /// </summary>
        UnknownElements = 0x00004000,
        /// <summary>
        /// All elements.
        /// </summary>
        All = -1
    }
}
