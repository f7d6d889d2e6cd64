/*
 * A text node that returns its stored content and, when attached, registers with the document
 * registry and keeps the registration it gets back.
 */
using LanvoDex.General.Paper;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal partial class TextTokenElement : TextNode {
  public TextTokenElement(INamedItem A_0, string A_1, TextTokenType A_2)
      : base(A_0, A_1, A_2) {}

  protected override string Content() { return content; }

  protected override void Attach() {
    registration = Document().Registry().Register(this);
  }
}
