/*
 * Parses its value into an Orientation once at construction and matches only a media that reports
 * that same orientation.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Css;

#nullable disable
internal partial class OrientationMediaFeature : hx, sprỀ
{
  public OrientationMediaFeature(aoc name, aoc value)
    : base(name, value)
  {
    this.orientation = akc.ᜁ<Orientation>().ᜀ(value.ᜄ());
  }

  public override bool ᜀ(sprὺ media) => this.orientation == media.ᜂ();
}
