// Written from its callers (CodePageLookup.TryGetByCodePage / TryGetByName: EncodingRegistry.cdz.cfi / .cfk), declared in no copy
// (the twin CodePageInfo read CodePageCatalog.bmm.bnv / .bnx, declared nowhere either): the registry of the charsets the code can name,
// by code page and by name (names matched without regard to case). It is built on first use from the encodings the runtime provides
// (code page, IANA/web name, display name). The culture side of the database is CharsetTable2 (for Charset);
// FilterCodePages is in EncodingRegistry.DetectionOrder.cs.
using System;
using System.Collections.Generic;
using System.Text;

internal static partial class EncodingRegistry
{
	internal static readonly Tables cdz = new Tables();

	internal sealed class Tables
	{
		// Code page -> charset.
		internal readonly Dictionary<int, CodePageLookup> cfi = new Dictionary<int, CodePageLookup>();

		// Charset name -> charset.
		internal readonly Dictionary<string, CodePageLookup> cfk = new Dictionary<string, CodePageLookup>(StringComparer.OrdinalIgnoreCase);

		internal Tables()
		{
			foreach (System.Text.EncodingInfo info in Encoding.GetEncodings())
			{
				if (cfi.ContainsKey(info.CodePage))
				{
					continue;
				}
				CodePageLookup lookup = new CodePageLookup(info.CodePage, info.Name);
				lookup.SetDisplayName(info.DisplayName);
				lookup.MarkRegistered();
				cfi.Add(info.CodePage, lookup);
				if (!cfk.ContainsKey(info.Name))
				{
					cfk.Add(info.Name, lookup);
				}
			}
		}
	}
}
