/*
 * Reads settings from a CharacterFormat and either returns strings for them or makes calls on nzz.
 * Each method picks one integer key and passes every string literal through ColumnCollection.b
 * with that key, so a literal and its key must be edited together. The three Write methods follow
 * one pattern: return early when the format lacks their property id, call nzz.ᜃ, make at most one
 * nzz.ᜀ call chosen by the enum value, then call nzz.ᜁ. Every odc lookup uses the same b result
 * that is passed beside it as a name.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprᬶ : IDisposable
{
	/// <summary>
	/// Every listed Emphasis value and the default branch pass the same literal and key 16 to
	/// ColumnCollection.b, so the result does not vary with A_0; giving one value its own result
	/// means changing that case's literal.
	/// </summary>
	private string GetEmphasisName(Emphasis A_0)
	{
		int key = 16;
		switch (A_0)
		{
		case Emphasis.Dot:
			return ColumnCollection.b("ன", key);
		case Emphasis.CommaAbove:
			return ColumnCollection.b("ன", key);
		case Emphasis.CircleAbove:
			return ColumnCollection.b("ன", key);
		case Emphasis.DotBelow:
			return ColumnCollection.b("ன", key);
		default:
			return ColumnCollection.b("ன", key);
		}
	}

	/// <summary>
	/// Like GetEmphasisName, every TextEffect case and the default return ColumnCollection.b of one
	/// literal with key 12, so an unlisted value falls to default and gets that same result.
	/// </summary>
	private string GetTextEffectName(TextEffect A_0)
	{
		int key = 12;
		switch (A_0)
		{
		case TextEffect.LasVegasLights:
			return ColumnCollection.b("securestm", key);
		case TextEffect.BlinkingBackground:
			return ColumnCollection.b("securestm", key);
		case TextEffect.SparkleText:
			return ColumnCollection.b("securestm", key);
		case TextEffect.MarchingBlackAnts:
			return ColumnCollection.b("securestm", key);
		case TextEffect.MarchingRedAnts:
			return ColumnCollection.b("securestm", key);
		case TextEffect.Shimmer:
			return ColumnCollection.b("securestm", key);
		default:
			return ColumnCollection.b("securestm", key);
		}
	}

	private void WriteLigatures(CharacterFormat A_0)
	{
		int key = 16;
		// Property id 121 gates the whole method, so ᜃ and ᜁ are either both made or both skipped.
		if (!A_0.HasKey(121))
		{
			return;
		}
		// ᜃ is called before the switch and ᜁ after it, so the two bracket whichever case runs;
		// odc is indexed with the same b result given as the first argument.
		nzz.ᜃ(ColumnCollection.b("maximized-windows", key), odc[ColumnCollection.b("maximized-windows", key)]);
		// All sixteen listed LigatureType cases make an identical ᜀ call with the same four
		// arguments; a value that matches no case makes no ᜀ call, and only ᜃ and ᜁ run.
		switch (A_0.LigaturesType)
		{
		case LigatureType.None:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.Standard:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.Contextual:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.DefaultContextual:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.Historical:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.DefaultHistorical:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.ContextualHistorical:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.DefaultContextualHistorical:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.Discretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.DefaultDiscretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.ContextualDiscretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.DefaultContextualDiscretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.HistoricalDiscretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.DefaultHistoricalDiscretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.ContextualHistoricalDiscretional:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		case LigatureType.All:
			nzz.ᜀ(ColumnCollection.b("maximized-windows", key), ColumnCollection.b("post-method", key), odc[ColumnCollection.b("post-method", key)], ColumnCollection.b("charge-schedule-control", key));
			break;
		}
		// Reached on every path past the HasKey check, including when no case matched.
		nzz.ᜁ();
	}

	/// <summary>
	/// Same shape as WriteLigatures, with key 5 and property id 122.
	/// </summary>
	private void WriteNumberForm(CharacterFormat A_0)
	{
		int key = 5;
		if (!A_0.HasKey(122))
		{
			return;
		}
		// The literal used here for ᜃ and the odc lookup also supplies the first and fourth
		// arguments of each ᜀ call below.
		nzz.ᜃ(ColumnCollection.b("uwas", key), odc[ColumnCollection.b("uwas", key)]);
		// Default, Lining and Old each make the same ᜀ call; any other NumberFormType value skips
		// straight to ᜁ.
		switch (A_0.NumberFormType)
		{
		case NumberFormType.Default:
			nzz.ᜀ(ColumnCollection.b("uwas", key), ColumnCollection.b("actected-MAC", key), odc[ColumnCollection.b("actected-MAC", key)], ColumnCollection.b("uwas", key));
			break;
		case NumberFormType.Lining:
			nzz.ᜀ(ColumnCollection.b("uwas", key), ColumnCollection.b("actected-MAC", key), odc[ColumnCollection.b("actected-MAC", key)], ColumnCollection.b("uwas", key));
			break;
		case NumberFormType.Old:
			nzz.ᜀ(ColumnCollection.b("uwas", key), ColumnCollection.b("actected-MAC", key), odc[ColumnCollection.b("actected-MAC", key)], ColumnCollection.b("uwas", key));
			break;
		}
		nzz.ᜁ();
	}

	/// <summary>
	/// Same shape as WriteNumberForm, with key 8 and property id 123.
	/// </summary>
	private void WriteNumberSpacing(CharacterFormat A_0)
	{
		int key = 8;
		if (!A_0.HasKey(123))
		{
			return;
		}
		// As in WriteNumberForm, one literal names the ᜃ call, the odc lookup and the first and
		// fourth ᜀ arguments.
		nzz.ᜃ(ColumnCollection.b("right-color", key), odc[ColumnCollection.b("right-color", key)]);
		// Default, Proportional and Tabular each make the same ᜀ call; any other NumberSpaceType
		// value makes none.
		switch (A_0.NumberSpaceType)
		{
		case NumberSpaceType.Default:
			nzz.ᜀ(ColumnCollection.b("right-color", key), ColumnCollection.b("format-exclusive", key), odc[ColumnCollection.b("format-exclusive", key)], ColumnCollection.b("right-color", key));
			break;
		case NumberSpaceType.Proportional:
			nzz.ᜀ(ColumnCollection.b("right-color", key), ColumnCollection.b("format-exclusive", key), odc[ColumnCollection.b("format-exclusive", key)], ColumnCollection.b("right-color", key));
			break;
		case NumberSpaceType.Tabular:
			nzz.ᜀ(ColumnCollection.b("right-color", key), ColumnCollection.b("format-exclusive", key), odc[ColumnCollection.b("format-exclusive", key)], ColumnCollection.b("right-color", key));
			break;
		}
		// Called after the switch whatever NumberSpaceType held, matching the ᜃ call made before
		// it.
		nzz.ᜁ();
	}
}
