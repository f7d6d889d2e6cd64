// Written from its callers (Charset.cs: CharsetTable2.Current.ByCodePage / ByWebName / Default / Fallback, CharsetContext.DefaultCodePages,
// BuildCodePages), declared in no copy (the twin Charset2.2.cs reads CodePageCatalog.Tables, declared nowhere either): the culture database
// behind Charset (= EncodingProvider, the culture record: locale id - CultureException names it so -, culture name, the culture's code pages).
// It is built on first use from the cultures and code pages the runtime provides, as EncodingRegistry is for the code pages.
using System;
using System.Collections.Generic;
using System.Globalization;

internal static class CharsetTable2
{
	internal static readonly CharsetContext Current = new CharsetContext();

	internal sealed class CharsetContext
	{
		// Locale id -> culture record (Charset.TryFromCodePage; the RTF reader passes \lang values).
		internal readonly Dictionary<int, Charset> ByCodePage = new Dictionary<int, Charset>();

		// Culture name (en-US) -> culture record, names matched without regard to case.
		internal readonly Dictionary<string, Charset> ByWebName = new Dictionary<string, Charset>(StringComparer.OrdinalIgnoreCase);

		// The record of the current culture (its Windows code page is CodePageLookup.SystemDefault).
		internal readonly Charset Default;

		// The record of the invariant culture.
		internal readonly Charset Fallback;

		// The code page detection order of a culture with no parent: the detector's own table order.
		internal readonly int[] DefaultCodePages;

		internal CharsetContext()
		{
			DefaultCodePages = EncodingDetector.GetCodePages();
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.AllCultures))
			{
				// 4096 is the locale id of cultures that have none of their own.
				if (culture.LCID == 4096 || ByCodePage.ContainsKey(culture.LCID))
				{
					continue;
				}
				Charset charset = new Charset(culture.LCID, culture.DisplayName);
				charset.SetCulture(culture);
				charset.SetWebName(culture.Name);
				// The culture's Windows (ANSI) code page; cultures written only in Unicode have none and take UTF-8.
				CodePageLookup ansi = Find(culture.TextInfo.ANSICodePage) ?? CodePageLookup.Utf8;
				charset.SetCodec(ansi);
				charset.SetHeaderCodec(ansi);
				charset.SetBodyCodec(Find(culture.TextInfo.OEMCodePage) ?? ansi);
				ByCodePage.Add(culture.LCID, charset);
				if (culture.Name.Length != 0 && !ByWebName.ContainsKey(culture.Name))
				{
					ByWebName.Add(culture.Name, charset);
				}
			}
			foreach (Charset charset in ByCodePage.Values)
			{
				Charset parent;
				if (ByCodePage.TryGetValue(charset.GetCulture().Parent.LCID, out parent))
				{
					charset.SetParent(parent);
				}
			}
			if (!ByCodePage.TryGetValue(CultureInfo.InvariantCulture.LCID, out Fallback))
			{
				Fallback = new Charset(CultureInfo.InvariantCulture.LCID, CultureInfo.InvariantCulture.DisplayName);
				Fallback.SetCulture(CultureInfo.InvariantCulture);
				Fallback.SetWebName(string.Empty);
				Fallback.SetCodec(CodePageLookup.Utf8);
				Fallback.SetHeaderCodec(CodePageLookup.Utf8);
				Fallback.SetBodyCodec(CodePageLookup.Utf8);
			}
			if (!ByCodePage.TryGetValue(CultureInfo.CurrentCulture.LCID, out Default))
			{
				Default = Fallback;
			}
		}

		private static CodePageLookup Find(int codePage)
		{
			CodePageLookup lookup;
			if (codePage > 0 && CodePageLookup.TryGetByCodePage(codePage, out lookup))
			{
				return lookup;
			}
			return null;
		}
	}

	/// <summary>
	/// The detection order of a culture: its own Windows code page first when the detector knows it, then the inherited order.
	/// </summary>
	internal static int[] BuildCodePages(Charset charset, int[] inherited)
	{
		int own = charset.Codec != null ? charset.Codec.CodePage : 0;
		if (own == 0 || !EncodingDetector.IsCandidate(own, false) || (inherited.Length != 0 && inherited[0] == own))
		{
			return inherited;
		}
		List<int> codePages = new List<int>(inherited.Length + 1);
		codePages.Add(own);
		foreach (int codePage in inherited)
		{
			if (codePage != own)
			{
				codePages.Add(codePage);
			}
		}
		return codePages.ToArray();
	}
}
