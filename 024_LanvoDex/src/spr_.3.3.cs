/*
 * Draws text strings for a content renderer, with a separate path for Type3 fonts. The
 * text-showing method joins the fragments, fetches the current font object, resets it, attaches
 * two callbacks and passes the encoded text to the private drawing method. For Type3 fonts it
 * brackets that call with a begin/end pair on the font and then stores an updated matrix in ggx.
 * The drawing method measures the text, builds a render result, adds it, and finally passes two
 * offsets that depend on a measurement flag. Another method replays a stream with a nested
 * renderer, and two helpers copy dictionary entries into string-keyed maps.
 */
using LanvoDex.General.Render.Font;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

internal partial class spr᷑ : spr᱐, IDisposable
{
	/// <summary>
	/// Looks the key up in ghk, returning null when no aao is found; a found font is reset with 0
	/// before being returned.
	/// </summary>
	private aao ᜀ(string A_0)
	{
		aao aao = null;
		if (ghk.ᜁ(A_0) || ghk.ᜁ(A_0 + string.Empty))
		{
			if (ghk.ᜁ(A_0 + string.Empty))
			{
				aao = (ghk.ᜂ(A_0 + string.Empty) as aao);
			}
			else
			{
				aao = (ghk.ᜂ(A_0) as aao);
			}
		}
		if (aao == null)
		{
			return null;
		}
		aao.ᜃ(0f);
		return aao;
	}

	private void ᜀ(string[] A_0, string A_1)
	{
		Type3Font type3Font = null;
		string text = string.Join(string.Empty, A_0);
		aao aao = ᜮ().sxx().ᜊ() as aao;
		if (aao == null)
		{
			return;
		}
		if (!aao.lgl())
		{
			text = aao.lge(text);
		}
		aao.ᜃ(0f);
		aao.lfi = ᜀ;
		aao.lfj = ᜀ;
		string text2 = string.Empty;
		// Non-Type3 fonts, or any font while gij is set, are drawn in one step with no begin/end
		// bracketing.
		if (!(aao.lft is Type3Font) || gij)
		{
			text2 = aao.ᜀ(this, A_1, text);
			this.ᜀ(A_1, aao, text2, ggp);
			return;
		}
		// The saved ggx matrix is turned into a render value and passed on only when ggw is false.
		if (!ggw && ggx != null)
		{
			sprᤁ renderCachobvoVia = bry.ᜀ(ggx.Elements[0], ggx.Elements[1], ggx.Elements[2], ggx.Elements[3], ggx.OffsetX, ggx.OffsetY, LanvoDex.General.Render.ViewLayer.LayerType.PS);
			ᜮ().ᜋ().ᜨ().ᜈ().ᜀ(renderCachobvoVia);
		}
		type3Font = (aao.lft as Type3Font);
		// The finally block makes type3Font.ᜁ run even if drawing throws, so it always pairs with
		// ᜂ.
		try
		{
			type3Font.ᜂ();
			text2 = aao.ᜀ(this, A_1, text);
			this.ᜀ(A_1, aao, text2, ggp);
			if (ggu != null && type3Font != null && type3Font.ᜄ != null)
			{
				float[] elements = ggu.Elements;
				// Keeps ggu's linear part and Y offset and shifts X by elements[0] times the
				// font's X offset times the factor, e.g. 2 × 5 × 1 adds 10.
				ggx = new Matrix(elements[0], elements[1], elements[2], elements[3], ggu.OffsetX + elements[0] * type3Font.ᜄ.OffsetX * __ndaa8f60f065c43639695d66b(), ggu.OffsetY);
			}
		}
		finally
		{
			type3Font.ᜁ();
		}
	}

	public Type3FontGraphics ᜀ(ij A_0, sprᶠ A_1, Matrix A_2, Type3FontGraphics A_3, ref float A_4)
	{
		// Invisible and clip-only rendering modes return before anything is drawn.
		if (ᜮ().ᜋ().ᜨ().ᜅ() == LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode.Invisible)
		{
			return null;
		}
		if (ᜮ().ᜋ().ᜨ().ᜅ() == LanvoDex.General.Render.ViewLayer.Entities.TextRenderingMode.AddPathToClipping)
		{
			return null;
		}
		try
		{
			ᜮ().ᜋ().ᜬ();
			ᜮ().ᜋ().ᜀ(ᜮ().ᜋ().ᜨ().ᜈ().ᜀ(), ᜮ().ᜋ().ᜨ().ᜈ().ᜁ(), ᜮ().ᜋ().ᜨ().ᜈ().ᜂ(), ᜮ().ᜋ().ᜨ().ᜈ().ᜃ(), ᜮ().ᜋ().ᜨ().ᜈ().ᜄ(), ᜮ().ᜋ().ᜨ().ᜈ().ᜅ());
			if (A_2 != null && A_1.ᜈ(string.Empty) is cbf)
			{
				float[] elements = A_2.Elements;
				// The first five matrix elements are scaled by the same factor and the sixth is
				// set to 0.
				ᜮ().ᜋ().ᜀ(elements[0] * (float)ᜮ().ᜋ().ᜨ().ᜂ(), elements[1] * (float)ᜮ().ᜋ().ᜨ().ᜂ(), elements[2] * (float)ᜮ().ᜋ().ᜨ().ᜂ(), elements[3] * (float)ᜮ().ᜋ().ᜨ().ᜂ(), elements[4] * (float)ᜮ().ᜋ().ᜨ().ᜂ(), 0f);
			}
			bxn resources = new bxn();
			spr᷑ renderer = null;
			sprᭇ stream = A_0 as sprᭇ;
			stream.ᜆ();
			cho parser = new cho(stream.ᜇ().ToArray());
			renderer = new spr᷑(parser.ᜆ(), resources, ᜮ(), ᜧ(), false, resources);
			renderer.ᜡ();
			// Always returns null; the nested renderer is run only for its drawing.
			return null;
		}
		finally
		{
			ᜮ().syb();
		}
	}

	internal sprỆ giz()
	{
		// A null at any link of the chain gives null instead of an exception.
		if (gig == null || gig.ᜅ() == null || gig.ᜅ().Document == null)
		{
			return null;
		}
		return gig.ᜅ().Document.DocumentFontCache;
	}

	private void ᜀ(string A_0, aao A_1, string A_2, bool A_3)
	{
		chm[] array = default(chm[]);
		double num = default(double);
		double num2 = 0.0;
		bool flag = default(bool);
		abl abl4 = default(abl);
		string text = default(string);
		LanvoDex.General.Render.ViewLayer.Entities.FontFlags font_FontFlags = default(LanvoDex.General.Render.ViewLayer.Entities.FontFlags);
		abl abl = default(abl);
		PDFFontViewer baseFont = null;
		float num3 = 0f;
		// Type3 fonts outside gij mode only hand the text to the font and return.
		if (A_1.lft is Type3Font && !gij)
		{
			A_1.lgh(A_2);
			return;
		}
		if (!ᜮ().ᜐ())
		{
			return;
		}
		if (ᜮ().ᜐ())
		{
			text = A_1.ᜀ(A_1.lgd(A_2), string.Empty, true);
		}
		else
		{
			text = A_2;
		}
		A_1.ᜀ(this, A_1.lgd(A_2), ᜮ().sxx().ᜂ(), out num, out num2, out array, out flag);
		// The font is prepared only when lfx or lfy is still missing, retrying with an empty name
		// when the first attempt gives null.
		if (A_1.lfx == null || A_1.lfy == null)
		{
			if (!A_1.lgl())
			{
				A_1.lfz(A_1.ᜑ());
			}
			else
			{
				abl = A_1.lft.GetRenderTTFont();
				if (abl != null)
				{
					A_1.ᜀ(giz());
				}
				else
				{
					abl4 = A_1.lfz(A_1.ᜑ());
					if (abl4 == null)
					{
						A_1.lfz(string.Empty);
					}
				}
			}
		}
		font_FontFlags = LanvoDex.General.Render.ViewLayer.Entities.FontFlags.Standart;
		if (A_1.lft == null)
		{
			font_FontFlags |= LanvoDex.General.Render.ViewLayer.Entities.FontFlags.System;
		}
		else
		{
			font_FontFlags |= LanvoDex.General.Render.ViewLayer.Entities.FontFlags.Embedded;
		}
		double num4 = ᜮ().sxx().ᜂ();
		A_1.ᜀ(A_1.lgd(text), A_2, giz());
		float num6 = 0f;
		// Only when A_3 is true is num6 taken from the font; otherwise 0 is passed.
		if (A_3)
		{
			num6 = A_1.ᜊ();
		}
		sprឮ result = bry.ᜀ(ᜮ().ᜋ(), text, array, (abl)A_1.lfy, num, num4, num6, flag, giz(), gij);
		ᜮ().ᜋ().ᜀ(result);
		float num7 = 0f;
		float num8 = 0f;
		// Only one of num7 and num8 is computed per call; with flag set, num7 falls back to summed
		// glyph widths times 0.68 when num9 is 0.
		if (flag)
		{
			double num9 = result.ᜀ().ᜉ();
			if (num9 != 0.0)
			{
				num7 = (float)(num9 - result.ᜀ().ᜏ());
			}
			else
			{
				baseFont = A_1.lft;
				// A Type0 font is measured through its descendant at index 0.
				if (baseFont is Type0Font)
				{
					baseFont = (baseFont as Type0Font).GetDescendantFont(0);
				}
				num3 = 0f;
				if (baseFont is OutlineFont)
				{
					for (int num5 = 0; num5 < text.Length; num5++)
					{
						char c = text[num5];
						num3 += (float)(baseFont as OutlineFont).GetWidth(c, c.ToString());
					}
				}
				num7 = (float)((double)num3 * 0.68 - result.ᜀ().ᜏ());
			}
		}
		else
		{
			num8 = (float)result.ᜀ().ᜊ() - (float)result.ᜀ().ᜏ();
		}
		ᜮ().ᜋ().ᜨ().ᜈ().ᜀ(num7, num8);
	}

	/// <summary>
	/// Resolves entry A_1, unwrapping one sprᝑ level, then copies its entries with converted keys
	/// and unwrapped values. Null input, a missing key or a non-dictionary value gives an empty
	/// map; duplicate converted keys make Add throw.
	/// </summary>
	private Dictionary<string, object> ᜀ(sprᶠ A_0, string A_1)
	{
		ij ij = default(ij);
		sprᶠ sprᶠ = default(sprᶠ);
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		if (A_0 == null)
		{
			return dictionary;
		}
		ij = A_0.ᜈ(A_1);
		if (ij == null)
		{
			return dictionary;
		}
		if (!(ij is sprᝑ))
		{
			sprᶠ = (ij as sprᶠ);
		}
		else
		{
			sprᶠ = ((ij as sprᝑ).ᜅ() as sprᶠ);
		}
		if (sprᶠ == null)
		{
			return dictionary;
		}
		foreach (KeyValuePair<azy, ij> item in sprᶠ.hlh())
		{
			if (item.Value is sprᝑ)
			{
				dictionary.Add(item.Key.ᜅ(), (item.Value as sprᝑ).ᜅ());
			}
			else
			{
				dictionary.Add(item.Key.ᜅ(), item.Value);
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Same copy as above, applied directly to A_0 with no lookup.
	/// </summary>
	private Dictionary<string, object> ᜀ(sprᶠ A_0)
	{
		Dictionary<string, object> dictionary = new Dictionary<string, object>();
		if (A_0 == null)
		{
			return dictionary;
		}
		foreach (KeyValuePair<azy, ij> item in A_0.hlh())
		{
			if (item.Value is sprᝑ)
			{
				dictionary.Add(item.Key.ᜅ(), (item.Value as sprᝑ).ᜅ());
			}
			else
			{
				dictionary.Add(item.Key.ᜅ(), item.Value);
			}
		}
		return dictionary;
	}
}
