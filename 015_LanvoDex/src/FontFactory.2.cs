using System.Drawing;

/// <summary>
/// Contains a collection of methods for loading and generating font objects.
/// </summary>
internal abstract class FontFactory
{
   /// <summary>
   /// Converts a font name string and FontStyle into a face.
   /// </summary>
   /// <param name="fontName">The name of the font.</param>
   /// <param name="style">The font weight style the resulting face should have.</param>
   /// <param name="source">Additional information on where the font comes from.</param>
   /// <returns>An instance of a face.</returns>
   public abstract FontFace CreateFace(string fontName, FontStyle style, string source);

   /// <summary>
   /// Convenience method for creating a font from its name, size and style.
   /// </summary>
   /// <param name="fontName">The name of the font e.g. Times New Roman.</param>
   /// <param name="size">The font size that should be applied.</param>
   /// <param name="style">The style of the font e.g. bold and then italic.</param>
   /// <returns>The created font object.</returns>
   public CodeKey CreateFont(string fontName, float size, FontStyle style)
   {
      return CreateFont(fontName, size, style, null);
   }

   /// <summary>
   /// Convenience method for creating a font from its name, size and style.
   /// </summary>
   /// <param name="fontName">The name of the font e.g. Times New Roman.</param>
   /// <param name="size">The font size that should be applied.</param>
   /// <param name="style">The style of the font e.g. bold and then italic.</param>
   /// <param name="source">Additional information on where the font comes from.</param>
   /// <returns>The created font object.</returns>
   public CodeKey CreateFont(string fontName, float size, FontStyle style, string source)
   {
      return CreateFont(fontName, size, style, source, style);
   }

   /// <summary>
   /// Convenience method for creating a font from its name, size and style.
   /// </summary>
   /// <param name="fontName">The name of the font e.g. Times New Roman.</param>
   /// <param name="size">The font size that should be applied.</param>
   /// <param name="style">The style of the font e.g. bold and then italic.</param>
   /// <param name="source">Additional information on where the font comes from.</param>
   /// <param name="faceStyle">The style used to create the face.</param>
   /// <returns>The created font object.</returns>
   public CodeKey CreateFont(string fontName, float size, FontStyle style, string source, FontStyle faceStyle)
   {
      return new CodeKey(
        size,
        style,
        CreateFace(fontName, faceStyle, source));
   }
}
