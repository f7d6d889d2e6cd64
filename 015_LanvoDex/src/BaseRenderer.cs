/*
 * Renders one glyph of a font face through a matrix. Each public overload funnels into RenderCore:
 * an int is wrapped in an sprᾼ entry, and a missing matrix becomes a freshly constructed sprṸ.
 * RenderCore adjusts the matrix, obtains a glyph run and passes it with the stored options to the
 * subclass's Emit.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal abstract class BaseRenderer : IRenderer
{
	private RenderOptions options;

	public BaseRenderer(RenderOptions A_0)
	{
		options = A_0;
	}

	public void Render(IFontFace A_0, int A_1)
	{
		Render(A_0, A_1, new sprṸ());
	}

	public void Render(IFontFace A_0, int A_1, sprṸ A_2)
	{
		RenderCore(A_0, new sprᾼ(A_1), A_2);
	}

	public void Render(IFontFace A_0, GlyphEntry A_1)
	{
		RenderCore(A_0, A_1, new sprṸ());
	}

	public void RenderCore(IFontFace A_0, GlyphEntry A_1, sprṸ A_2)
	{
		GlyphRun glyphRun = null;
		sprṸ matrix = new sprṸ();
		// When the face's ᜀ() value is the one from the sprᰲ instance, the matrix is rebuilt
		// component by component in a permuted order; otherwise the face's own ᜂ() object maps
		// A_2.
		if (A_0.ᜀ().ᜀ() == sprᰲ.ᜀ().ᜀ())
		{
			matrix.ᜀ(A_2.ᜂ());
			matrix.ᜂ(A_2.ᜄ());
			matrix.ᜁ(A_2.ᜃ());
			matrix.ᜅ(A_2.ᜆ());
			matrix.ᜃ(A_2.ᜀ());
			matrix.ᜄ(A_2.ᜁ());
			A_2 = matrix;
		}
		else
		{
			A_2 = A_0.ᜈ().ᜂ().ᜀ(A_2);
		}
		// Entries whose ᜄ() is true load their run directly from the face; the rest resolve an
		// outline and apply the matrix. A null run emits nothing.
		glyphRun = ((!A_1.ᜄ()) ? ((sprṠ)A_0.ᜈ()).ResolveOutline(A_1).ᜀ(A_2) : LoadGlyphRun(A_0, A_1, A_2));
		if (glyphRun != null)
		{
			Emit(A_2, glyphRun, options);
		}
	}

	void IRenderer.ᜀ(IFontFace A_0, GlyphEntry A_1, sprṸ A_2)
	{
		RenderCore(A_0, A_1, A_2);
	}

	private GlyphRun LoadGlyphRun(IFontFace A_0, GlyphEntry A_1, sprṸ A_2)
	{
		return A_0.ᜀ(A_1);
	}

	protected abstract void Emit(sprṸ A_0, GlyphRun A_1, RenderOptions A_2);
}
