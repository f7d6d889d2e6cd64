/*
 * Writes character formatting to the package and maps colour kinds and text effects to names. Each
 * Write method first checks one numeric key on the CharacterFormat and writes nothing when that
 * key is absent. Otherwise it calls aezt on the shared writer, makes one switch-selected
 * four-argument aezq call, then makes a parameterless aezq call, looking names up in tagNames.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Maps each ColorKind through a switch; a value outside the four listed kinds takes the
	/// default branch instead of throwing.
	/// </summary>
	private string ResolveStyleName(ColorKind kind)
	{
		switch (kind)
		{
		case ColorKind.Rgb:
			return "";

		case ColorKind.Theme:
			return "";

		case ColorKind.Indexed:
			return "";

		case ColorKind.System:
			return "";

		default:
			return "";
		}
	}

	/// <summary>
	/// Follows the same pattern for TextEffect: six listed effects, and any other value takes the
	/// default return.
	/// </summary>
	private string ResolveTextEffectName(TextEffect effect)
	{
		switch (effect)
		{
		case TextEffect.BlinkingBackground:
			return "";

		case TextEffect.Shimmer:
			return "";

		case TextEffect.LasVegasLights:
			return "";

		case TextEffect.MarchingBlackAnts:
			return "";

		case TextEffect.MarchingRedAnts:
			return "";

		case TextEffect.SparkleText:
			return "";

		default:
			return "";
		}
	}

	private void WriteLigatures(CharacterFormat format)
	{
		// Key 121 gates ligatures, so a format without it produces no aezt or aezq calls at all.
		if (!format.HasKey(121))
		{
			return;
		}
		writer.aezt("", tagNames[""]);
		// A LigatureType that no case lists writes nothing here, so the aezt call and the closing
		// aezq call have nothing between them.
		switch (format.LigaturesType)
		{
		case LigatureType.All:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.Standard:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.Contextual:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.DefaultContextual:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.Historical:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.DefaultHistorical:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.ContextualHistorical:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.DefaultContextualHistorical:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.Discretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.DefaultDiscretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.ContextualDiscretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.DefaultContextualDiscretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.HistoricalDiscretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.DefaultHistoricalDiscretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.ContextualHistoricalDiscretional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case LigatureType.None:
			writer.aezq("", "", tagNames[""], "");
			break;
		}
		// Runs once on every path past the key check, after the aezt call and any case write.
		writer.aezq();
	}

	private void WriteNumberForm(CharacterFormat format)
	{
		// Key 122 gates number form; the calls happen in the same order as in WriteLigatures.
		if (!format.HasKey(122))
		{
			return;
		}
		writer.aezt("", tagNames[""]);
		switch (format.NumberFormType)
		{
		case NumberFormType.Default:
			writer.aezq("", "", tagNames[""], "");
			break;
		case NumberFormType.Lining:
			writer.aezq("", "", tagNames[""], "");
			break;
		case NumberFormType.Old:
			writer.aezq("", "", tagNames[""], "");
			break;
		}
		writer.aezq();
	}

	private void WriteNumberSpacing(CharacterFormat format)
	{
		// Key 123 gates number spacing, with the same call order and the same handling of unlisted
		// values.
		if (!format.HasKey(123))
		{
			return;
		}
		writer.aezt("", tagNames[""]);
		switch (format.NumberSpaceType)
		{
		case NumberSpaceType.Proportional:
			writer.aezq("", "", tagNames[""], "");
			break;
		case NumberSpaceType.Tabular:
			writer.aezq("", "", tagNames[""], "");
			break;
		case NumberSpaceType.Default:
			writer.aezq("", "", tagNames[""], "");
			break;
		}
		writer.aezq();
	}
}
