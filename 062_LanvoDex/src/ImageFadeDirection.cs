// The fade direction 024 ImageEditor.ApplyFade takes (strips across the width or down the height), with the members its callers name.
internal enum ImageFadeDirection
{
    Horizontal,
    Vertical
}
