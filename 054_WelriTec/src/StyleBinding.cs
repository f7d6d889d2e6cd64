/*
 * Holds a style plus three untyped slots that the constructor leaves null.
 */
using WelriTec.Interface;

internal class StyleBinding
{
    internal IStyle Style;
    internal object Payload;
    internal object Annotation;
    internal object Marker;

    internal StyleBinding(IStyle style)
    {
        Style = style;
    }
}
