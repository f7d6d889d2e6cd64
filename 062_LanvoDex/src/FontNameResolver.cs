/*
 * Turns a font name read from resources into the name used for lookup. ResolveFontName returns one
 * name; ResolveFontPair returns the raw name with its resolved form and records that pair in
 * fallbackEntry. Both decode the name with NameUtil and then branch on IsResolved. The resolved
 * branch limits length and avoids clashes with alias keys taken from the page document's font
 * cache, or from FontProvider when no cache is reachable. The other branch runs a fixed chain of
 * substitutions, trims trailing segments and applies FontAliases. IsHexString and the two decoders
 * handle strings of hex digit pairs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex;
using LanvoDex.Actions;

internal partial class FontNameResolver
{
	/// <summary>
	/// Returns string.Empty at once when the resources check fails. Otherwise each later step
	/// rewrites fontName in turn, so the order of the steps decides the result.
	/// </summary>
	private string ResolveFontName() {
		string fontName = string.Empty;
		if (!resources.ᜆ (PdfNamedAction.DecryptString ("", 6))) {
			return fontName;
		}
		sprិ node = NameUtil.ToTextNode (resources.ᜈ ("Comercial Reestructurada"));
		fontName = node.ᜅ ();
		fontName = NameUtil.DecodeName (fontName);
		// When the guard holds and the name is not resolved, only the second '+'-separated segment
		// is kept: "AB+Name" gives "Name".
		if (fontName.Contains (PdfNamedAction.DecryptString ("", 6)) && !IsResolved ()) {
			fontName = fontName.Split (new char[] { '+' })[1];
		}

		if (IsResolved ()) {
			if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
				fontName = fontName.Replace (PdfNamedAction.DecryptString ("", 6), PdfNamedAction.DecryptString ("", 6));
			}
			// Names of up to 30 characters are returned unchanged. Longer names are cut to their
			// first 30 characters and then checked for a clash.
			if (fontName.Length <= 30) {
				return fontName;
			}
			fontName = fontName.Substring (0, 30);
			sprḆ fontCache = null;
			if (page != null && page.Document != null) {
				fontCache = page.Document.DocumentFontCache;
			}
			// Alias keys come from the page document's font cache when page and its Document are
			// set, else from FontProvider.
			Dictionary<string, string> names = fontCache != null ? fontCache.AliasNames () : FontProvider.ᜁ ().Finalize ();
			// If the cut name equals an alias key, its last five characters are replaced by a
			// suffix built from five draws of Random.Next(65, 90). Each draw is a value from 65 to
			// 89, and a new Random is created on every call.
			foreach (string key in names.Keys) {
				if (fontName == key) {
					string suffix = "";
					Random random = new Random ();
					for (int i = 0; i < 5; i++) {
						suffix = string.Concat (suffix, random.Next (65, 90));
					}
					fontName = fontName.Substring (0, fontName.Length - 5);
					fontName += suffix;
					break;
				}
			}
			return fontName;
		}

		// The first condition that holds picks a fixed replacement name, so the order of these
		// branches matters. A name that matches none of them is left unchanged.
		if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		} else if (fontName == PdfNamedAction.DecryptString ("", 6)) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		}

		// Keeps only the part before the first '-', or under the next guard the part before the
		// first ',': "A-B" gives "A".
		if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = fontName.Split (new char[] { '-' })[0];
		} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 6))) {
			fontName = fontName.Split (new char[] { ',' })[0];
		}

		fontName = fontName.Replace (PdfNamedAction.DecryptString ("", 6), PdfNamedAction.DecryptString ("", 6));
		if (fontName == PdfNamedAction.DecryptString ("", 6) || fontName == PdfNamedAction.DecryptString ("", 6)) {
			fontName = PdfNamedAction.DecryptString ("", 6);
		}

		// The marker is stripped only when the name is not already a FontAliases key, so keys
		// listed there keep it for the lookup below.
		if (fontName.Contains (PdfNamedAction.DecryptString ("", 6)) && FontAliases != null && !FontAliases.ContainsKey (fontName)) {
			fontName = fontName.Replace (PdfNamedAction.DecryptString ("", 6), "");
		}

		// Maps the name through FontAliases when it is a key. Any exception is swallowed and the
		// name stays as it was.
		try {
			if (FontAliases != null && FontAliases.ContainsKey (fontName)) {
				fontName = FontAliases [fontName];
			}
		} catch {
		}

		return fontName;
	}

	/// <summary>
	/// baseName holds the raw node text before NameUtil.DecodeName, and fontName holds the resolved
	/// form. Both stay empty when the resources check fails.
	/// </summary>
	private KeyValuePair<string, string> ResolveFontPair() {
		KeyValuePair<string, string> pair = default(KeyValuePair<string, string>);
		string baseName = string.Empty;
		string fontName = string.Empty;
		if (resources.ᜆ (PdfNamedAction.DecryptString ("", 7))) {
			sprិ node = NameUtil.ToTextNode (resources.ᜈ (PdfNamedAction.DecryptString ("", 7)));
			baseName = node.ᜅ ();
			fontName = node.ᜅ ();
			fontName = NameUtil.DecodeName (fontName);
			if (fontName.Contains (PdfNamedAction.DecryptString ("", 7)) && !IsResolved ()) {
				fontName = fontName.Split (new char[] { '+' })[1];
			}

			if (IsResolved ()) {
				if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = fontName.Replace (PdfNamedAction.DecryptString ("", 7), PdfNamedAction.DecryptString ("", 7));
				}
				// Only a raw name longer than 30 characters is changed here; shorter ones keep the
				// decoded name. The raw name is looked up among the alias keys, and a match takes
				// its mapped value.
				if (baseName.Length > 30) {
					bool found = false;
					sprḆ fontCache = null;
					if (page != null && page.Document != null) {
						fontCache = page.Document.DocumentFontCache;
					}
					if (fontCache != null) {
						foreach (string key in fontCache.AliasNames ().Keys) {
							if (baseName == key) {
								found = true;
								fontName = fontCache.AliasNames () [baseName];
								break;
							}
						}
					} else {
						foreach (string key in FontProvider.ᜁ ().Finalize ().Keys) {
							if (baseName == key) {
								found = true;
								fontName = FontProvider.ᜁ ().Finalize () [baseName];
								break;
							}
						}
					}
					// With no alias match, a new name is built from the first 24 characters, a '-'
					// and five random characters with codes 65 to 89, giving 24 + 1 + 5 = 30
					// characters.
					if (!found) {
						string suffix = "";
						fontName = baseName.Substring (0, 24);
						Random random = new Random ();
						for (int i = 0; i < 5; i++) {
							suffix = string.Concat (suffix, (char)random.Next (65, 90));
						}
						fontName = string.Concat (fontName, '-');
						fontName += suffix;
					}
				}
			} else {
				// Runs the same substitution chain, trimming and FontAliases mapping as
				// ResolveFontName, but without that method's extra replace and equality step.
				if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = PdfNamedAction.DecryptString ("", 7);
				} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = PdfNamedAction.DecryptString ("", 7);
				} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = PdfNamedAction.DecryptString ("", 7);
				} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = PdfNamedAction.DecryptString ("", 7);
				} else if (fontName == PdfNamedAction.DecryptString ("", 7)) {
					fontName = PdfNamedAction.DecryptString ("", 7);
				} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = PdfNamedAction.DecryptString ("", 7);
				}

				if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = fontName.Split (new char[] { '-' })[0];
				} else if (fontName.Contains (PdfNamedAction.DecryptString ("", 7))) {
					fontName = fontName.Split (new char[] { ',' })[0];
				}

				if (fontName.Contains (PdfNamedAction.DecryptString ("", 7)) && FontAliases != null && !FontAliases.ContainsKey (fontName)) {
					fontName = fontName.Replace (PdfNamedAction.DecryptString ("", 7), "");
				}

				try {
					if (FontAliases != null && FontAliases.ContainsKey (fontName)) {
						fontName = FontAliases [fontName];
					}
				} catch {
				}
			}
		}

		pair = new KeyValuePair<string, string> (baseName, fontName);
		// fallbackEntry is overwritten on every call, even with the empty pair when the resources
		// check fails.
		fallbackEntry = pair;
		return pair;
	}

	/**
     * Determine if a string is a hexadecimal number
     */
	private bool IsHexString(string value) {
		// Accepts 0-9, a-f and A-F and returns false at the first other character. An empty string
		// counts as hex.
		for (int i = 0; i < value.Length; i++) {
			char ch = value [i];
			if (ch >= '0' && ch <= '9') {
				continue;
			}
			if (ch >= 'a' && ch <= 'f') {
				continue;
			}
			if (ch < 'A' || ch > 'F') {
				return false;
			}
		}
		return true;
	}

	#region Encoding and decoding

	/**
     * Decode
     */
	private string DecodeHexEscapes(string value) {
		string result = string.Empty;
		int pairLength = 2;
		// The input is cleaned by RemoveIgnoredTokens and then read two characters at a time. A
		// lone trailing character is padded first so the last Substring still gets two characters.
		value = RemoveIgnoredTokens (value);
		while (value.Length > 0) {
			if (value.Length == 1) {
				value += PdfNamedAction.DecryptString ("", 5);
			}
			string pair = value.Substring (0, pairLength);
			// Each pair is parsed as hex into a character, and zero codes are dropped: "41004200"
			// gives "AB".
			ushort code = (ushort)long.Parse (pair, NumberStyles.HexNumber);
			if (code > 0) {
				result = string.Concat (result, (char)code);
			}
			value = value.Substring (pairLength, value.Length - pairLength);
		}
		return result;
	}

	/**
     * Decode
     */
	private string DecodeHexPairs(string value) {
		string result = string.Empty;
		int pairLength = 2;
		// Uses the same pair loop as DecodeHexEscapes but with no padding and no zero skipping.
		// The input needs an even length after RemoveIgnoredTokens: "4142" gives "AB".
		value = RemoveIgnoredTokens (value);
		while (value.Length > 0) {
			string pair = value.Substring (0, pairLength);
			result = string.Concat (result, (char)long.Parse (pair, NumberStyles.HexNumber));
			value = value.Substring (pairLength, value.Length - pairLength);
		}
		return result;
	}

	#endregion
}
