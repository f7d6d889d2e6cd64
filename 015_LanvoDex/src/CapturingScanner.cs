/*
 * Extends dr to collect bytes as text. Each ᜀ(index) call appends ghj[index] to a buffer as one
 * character, ᜂ copies the buffer into text, and ᜁ() clears both before calling the base.
 */
using System.Text;

internal class CapturingScanner : dr
{
	private string text;

	private StringBuilder buffer;

	public CapturingScanner(dr parent, byte[] data)
		: base(parent, data)
	{
		base.ᜁ(true);
		char aCh = '\n';
		byte[][] array = new byte[1][] { Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("ῩỡⱸⱻⱾⱰⱳⱴⱵ\u2032ↅↄↇↆ↠↢↡ↀↁↂↈ↉Ↄ↊↋↌⇽⇾⇿⇼⇱⇲⇳∀∁∂∄∅∆∇∈∉∊∋∌∍῝῞Ὴἴῆῇἵῃἷἶἳᾇᾆᾅᾄὶί", aCh)) };
		ghh = array;
		array = new byte[1][] { Encoding.ASCII.GetBytes(global::LanvoDex.Actions.PdfNamedAction.b("â‹¦â‹§â‰¼âª¯âª°âª³âª´∫∬∲∱∰≾≿∈∉⋐⋑⋒⋓⋦⋪⋨⋫⋩³²¹°¯®¬«ª©¨§¦¥¤£¢¡", aCh)) };
		ghg = array;
		buffer = new StringBuilder();
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}

	public override void ᜁ()
	{
		// text reads as null again until the next ᜂ call.
		text = null;
		buffer = new StringBuilder();
		base.ᜁ();
	}

	protected override void ᜀ(int index)
	{
		// ASCII decoding turns a byte above 127 into '?', so each byte adds exactly one character.
		buffer.Append(Encoding.ASCII.GetString(new byte[1] { ghj[index] }));
		base.ᜀ(index);
	}

	protected override void ᜂ()
	{
		// The buffer is not cleared here, so text keeps everything appended since the last reset.
		text = buffer.ToString();
		base.ᜂ();
	}
}
