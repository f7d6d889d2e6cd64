using System.Drawing;
using MellaRio.Core;

internal partial class TextRunCopy : ExtendedFormat2
{
  /// <summary>
  /// Initializes a new instance of the <see cref="TextRunCopy"/> class.
  /// </summary>
  /// <param name="source">The format to copy.</param>
  public TextRunCopy(ExtendedFormat2 source): base((AppHost)source.AppImplementation, source.Parent)
  {
    // The font is taken from the source, then replaced with a private clone so that changes to
    // this copy do not reach the source font.
    source.CopyStyleFrom(this);
    this.font = ((AppHost)this.AppImplementation).CreateFont(source.Font);
    // Index -1 detaches the copy from any shared font table entry.
    this.SetFormatIndex(-1);
    // Color objects must exist before CopyOColorsFrom can fill them.
    this.InitializeOColors();
    this.CopyOColorsFrom(source);
  }

  /// <summary>
  /// Gets the font.
  /// </summary>
  public override MellaRio.Core.IFont Font
  {
    get
    {
      return this.font;
    }
  }
}
