/// <summary>
/// Builds a glyph transform from the caller's transform and passes it through the font's hinting.
/// It then looks up the glyph and hands both to the subclass through OnSend.
/// </summary>
internal abstract class SenderBase : HandlerBase
{
	private Options options;

	protected abstract void OnSend(GlyphTransform transform, Glyph glyph, Options options);

	public SenderBase(Options options)
	{
		this.options = options;
	}

	public void Send(IFont font, int id)
	{
		Send(font, id, new GlyphTransform());
	}

	public void Send(IFont font, int id, GlyphTransform transform)
	{
		// An int id is wrapped in an Attempt so every overload ends in SendCore.
		SendCore(font, new Attempt(id), transform);
	}

	public void Send(IFont font, Identity identity)
	{
		SendCore(font, identity, new GlyphTransform());
	}

	public void SendCore(IFont font, Identity identity, GlyphTransform transform)
	{
		// Values move across accessors into a new transform rather than one to one; for example,
		// tqk is set from tqm.
		GlyphTransform current = new GlyphTransform();
		current.tql(transform.tqk());
		current.tqk(transform.tqm());
		current.tqo(transform.tqn());
		current.tqq(transform.tqp());
		current.tqn(transform.tql());
		current.tqm(transform.tqo());
		// When the glyph sets match the platform's, hinting is cast to Client and given the
		// identity; otherwise the identity is not passed.
		if (font.Glyphs().__n4fc82b26aecb47d2868c4efb() == Platform.nps().__n4fc82b26aecb47d2868c4efb())
		{
			current = ((Client)font.Hinting()).__n3d914f9348c9cc0ff8a79716(identity).tql(current);
		}
		else
		{
			current = font.Hinting().__n6b51d431df5d7f141cbececc().tql(current);
		}
		Glyph glyph = GetGlyph(font, identity, current);
		// A null lookup ends the send silently, so OnSend only ever sees a glyph.
		if (glyph != null)
		{
			OnSend(current, glyph, options);
		}
	}

	private Glyph GetGlyph(IFont font, Identity identity, GlyphTransform transform)
	{
		return font.__n6b51d431df5d7f141cbececc(identity);
	}
}
