// Written from its callers (the page images DocumentPaginator.RenderPages EmbedFonts/WriteText/WriteBytes and
// DocumentPaginator.cs CreateLayoutDefaults): the process-wide record of the private and embedded fonts a rendering uses.
// Its twins are DocumentLayouter.cs (FontRegistry.Enabled, GetResourceTracker().AddFontFile/AddFontData) and PageLayouter.2
// (DefaultSettings.UsePrivateFonts, CreateDefaultSettings().AddFontPath/AddFontData), which are not built; nothing built
// reads the record yet (the PostScript canvas that would is LanvoDex-internal).
using System.Collections.Generic;

internal class EmbeddingState
{
	private static EmbeddingState defaultState;

	private readonly List<string> fontFiles = new List<string>();

	private readonly List<byte[]> fontData = new List<byte[]>();

	/// <summary>
	/// Set once a rendering has registered its private fonts.
	/// </summary>
	internal static bool IsActive { get; set; }

	/// <summary>
	/// The one record every rendering adds to.
	/// </summary>
	internal static EmbeddingState GetDefault()
	{
		if (defaultState == null)
		{
			defaultState = new EmbeddingState();
		}
		return defaultState;
	}

	/// <summary>
	/// Records a private font file.
	/// </summary>
	internal void AddFontFile(string fontPath)
	{
		fontFiles.Add(fontPath);
	}

	/// <summary>
	/// Records the data of a font embedded in the document.
	/// </summary>
	internal void AddFontData(byte[] data)
	{
		fontData.Add(data);
	}
}
