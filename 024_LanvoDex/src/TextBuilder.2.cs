/*
 * Accumulates text in a StringBuilder. Append and Write format the value through different format
 * strings, and Text returns everything appended so far. Both capability flags are always true.
 */
using System.Text;

#pragma warning disable 0282

internal class TextBuilder : TextBase
{
    public string Text
    {
        get
        {
            return builder.ToString();
        }
    }
	public bool CanAppend {
		get {
			return true;
		}
	}
	public bool CanWrite {
		get {
			return true;
		}
	}
	public void Append(string value) {
		builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("h6DuoiBG", 5), value);
	}
	public void Write(string value) {
		// Write adds to the same builder as Append and does not replace earlier text.
		builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("/GuX", 7), value);
	}
	private System.Text.StringBuilder builder = new System.Text.StringBuilder();
}
