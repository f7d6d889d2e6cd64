/*
 * Enums naming options for annotations and 3D views. They carry no code, so each value is only its
 * number. Several have no zero-valued None, so a default or unset field reads as whichever member
 * is 0.
 */
namespace LanvoDex.Annotations
{
    public enum PDF3DAnimationType
    {
        None = 0,
        Linear = 1,
        Oscillating = 2,
    }

    public enum Pdf3DActivationMode
    {
        PageOpen = 0,
        PageVisible = 1,
        ExplicitActivation = 2,
    }

    /// <summary>
    /// These names also appear in Pdf3DDeactivationState, but with other numbers: Instantiated is 0
    /// here and 1 there, and Live is 1 here and 2 there. Converting between the two enums must go
    /// by name, not by casting the int.
    /// </summary>
    public enum Pdf3DActivationState
    {
        Instantiated = 0,
        Live = 1,
    }

    public enum Pdf3DDeactivationMode
    {
        PageClose = 0,
        PageInvisible = 1,
        ExplicitDeactivation = 2,
    }

    public enum Pdf3DDeactivationState
    {
        Uninstantiated = 0,
        Instantiated = 1,
        Live = 2,
    }

    /// <summary>
    /// None is 1, not 0, so default(Pdf3DLightingStyle) is Artwork.
    /// </summary>
    public enum Pdf3DLightingStyle
    {
        Artwork = 0,
        None = 1,
        White = 2,
        Day = 3,
        Night = 4,
        Hard = 5,
        Primary = 6,
        Blue = 7,
        Red = 8,
        Cube = 9,
        CAD = 10,
        Headlamp = 11,
    }

    public enum Pdf3DProjectionClipStyle
    {
        ExplicitNearFar = 0,
        AutomaticNearFar = 1,
    }

    public enum Pdf3DProjectionOrthoScaleMode
    {
        Width = 0,
        Height = 1,
        Min = 2,
        Max = 3,
        Absolute = 4,
    }

    public enum Pdf3DProjectionType
    {
        Orthographic = 0,
        Perspective = 1,
    }

    public enum Pdf3DRenderStyle
    {
        Solid = 0,
        SolidWireframe = 1,
        Transparent = 2,
        TransparentWireframe = 3,
        BoundingBox = 4,
        TransparentBoundingBox = 5,
        TransparentBoundingBoxOutline = 6,
        Wireframe = 7,
        ShadedWireframe = 8,
        HiddenWireframe = 9,
        Vertices = 10,
        ShadedVertices = 11,
        Illustration = 12,
        SolidOutline = 13,
        ShadedIllustration = 14,
    }

    /// <summary>
    /// Bits combine with |, so Print | ReadOnly is 4 + 64 = 68. Default is 0, so HasFlag(Default)
    /// is true for every value and cannot test for it; compare with == instead.
    /// </summary>
    [System.Flags]
    public enum PdfAnnotationFlags
    {
        Default = 0,
        Invisible = 1,
        Hidden = 2,
        Print = 4,
        NoZoom = 8,
        NoRotate = 16,
        NoView = 32,
        ReadOnly = 64,
        Locked = 128,
        ToggleNoView = 256,
    }

    /// <summary>
    /// There is no None member, so the default value is FreeTextCallout.
    /// </summary>
    public enum PdfAnnotationIntent
    {
        FreeTextCallout = 0,
        FreeTextTypeWriter = 1,
    }

    public enum PdfAttachmentIcon
    {
        PushPin = 0,
        Tag = 1,
        Graph = 2,
        Paperclip = 3,
    }

    public enum PdfLineBorderStyle
    {
        Solid = 0,
        Dashed = 1,
        Beveled = 2,
        Inset = 3,
        Underline = 4,
    }

    public enum PdfLineCaptionType
    {
        Inline = 0,
        Top = 1,
    }

    /// <summary>
    /// None is 5, so default(PdfLineEndingStyle) is Square, and an unset ending reads as Square
    /// rather than None.
    /// </summary>
    public enum PdfLineEndingStyle
    {
        Square = 0,
        Circle = 1,
        Diamond = 2,
        OpenArrow = 3,
        ClosedArrow = 4,
        None = 5,
        ROpenArrow = 6,
        Butt = 7,
        RClosedArrow = 8,
        Slash = 9,
    }

    public enum PdfLineIntent
    {
        LineArrow = 0,
        LineDimension = 1,
    }

    public enum PdfPopupIcon
    {
        Note = 0,
        Comment = 1,
        Help = 2,
        Insert = 3,
        Key = 4,
        NewParagraph = 5,
        Paragraph = 6,
    }

    /// <summary>
    /// Fourteen icons are numbered 0 to 13 with no gaps, so a value is named exactly when it lies
    /// in that range.
    /// </summary>
    public enum PdfRubberStampAnnotationIcon
    {
        Approved = 0,
        AsIs = 1,
        Confidential = 2,
        Departmental = 3,
        Draft = 4,
        Experimental = 5,
        Expired = 6,
        Final = 7,
        ForComment = 8,
        ForPublicRelease = 9,
        NotApproved = 10,
        NotForPublicRelease = 11,
        Sold = 12,
        TopSecret = 13,
    }

    public enum PdfSoundIcon
    {
        Speaker = 0,
        Mic = 1,
    }

    public enum PdfTextMarkupAnnotationType
    {
        Highlight = 0,
        Underline = 1,
        Squiggly = 2,
        StrikeOut = 3,
    }
}
