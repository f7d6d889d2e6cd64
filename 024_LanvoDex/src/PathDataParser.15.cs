/*
 * Converts a node's text properties into an ArcOptions value and resolves font names.
 * ParseTextState reads the properties one at a time, using ParseLength, ParseColor and
 * ResolveFontName. A shorthand property matched by tokenPattern is handled last and can overwrite
 * values set earlier. ResolveFontName checks installed families, then a constructed Font, then
 * faces from fontSource (caching loaded bytes in fontCache), and otherwise falls back to
 * currentText. Both methods catch exceptions and return a fallback instead of throwing.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

internal partial class PathDataParser {
	/// <summary>
	/// Fills the passed options in place, or a new one when null, and returns it. If anything
	/// throws, it returns a new default ArcOptions, but fields already written to the passed object
	/// stay changed.
	/// </summary>
	internal ArcOptions ParseTextState(ContentNode node, ArcOptions options, SizeF viewport) {
		ArcOptions result;
		try {
			if (options == null) {
				options = new ArcOptions();
			}
			if (node.Properties.ContainsKey("")) {
				RemoveDelimiters(node.Properties[""].ToString());
			}
			if (node.Properties.ContainsKey("")) {
				if (node.Properties[""].ToString().Equals("")) {
					options.xix = true;
				}
				if (node.Properties[""].ToString().Equals("")) {
					options.xiy = true;
				}
			}
			if (node.Properties.ContainsKey("")) {
				options.xiw = ResolveFontName(node.Properties[""].ToString());
			} else {
				// Without this property the font name is reset to an empty string, replacing any
				// name the caller set, unless the shorthand below supplies one.
				options.xiw = "";
			}
			if (node.Properties.ContainsKey("")) {
				options.xiz = ParseLength(node.Properties[""].ToString(), "", node);
			}
			if (node.Properties.ContainsKey("") && node.Properties[""].ToString().Equals("")) {
				options.xja = true;
			}
			if (node.Properties.ContainsKey("")) {
				string weight = node.Properties[""].ToString();
				if (weight.Equals("") || weight.Equals("") || weight.Equals("") || weight.Equals("")
					|| weight.Equals("") || weight.Equals("") || weight.Equals("")) {
					options.xjb = true;
				}
			}
			if (node.Properties.ContainsKey("")) {
				options.xjd = ParseLength(node.Properties[""].ToString(), "", node);
			}
			// The mode depends only on which colors are present and non-empty. For example, fill
			// alone gives FillText. With neither color, xiv keeps whatever value options already
			// had.
			bool hasFill = false;
			bool hasStroke = false;
			if (node.Properties.ContainsKey("") && node.Properties[""].ToString() != "") {
				hasStroke = true;
				options.xje = ParseColor(node.Properties[""].ToString());
			}
			if (node.Properties.ContainsKey("") && node.Properties[""].ToString() != "") {
				hasFill = true;
				options.xjf = ParseColor(node.Properties[""].ToString());
			}
			if (hasFill && hasStroke) {
				options.xiv = ArcOptions.RenderingMode.FillStrokeText;
			} else if (hasFill) {
				options.xiv = ArcOptions.RenderingMode.FillText;
			} else if (hasStroke) {
				options.xiv = ArcOptions.RenderingMode.StrokeText;
			}
			if (node.Properties.ContainsKey("")) {
				if (node.Properties[""].ToString() == "") {
					options.xjg = true;
				}
				if (node.Properties[""].ToString() == "") {
					options.xjh = true;
				}
				if (node.Properties[""].ToString() == "") {
					options.xji = true;
				}
			}
			if (node.Properties.ContainsKey("")) {
				options.xjj = ParseLength(node.Properties[""].ToString(), "", node);
			}
			if (node.Properties.ContainsKey("")) {
				// Runs after the separate properties, so each group it captures overrides them.
				// Only the first capture of each group is read, and a non-string property value
				// throws on the cast and triggers the default result.
				Match match = tokenPattern.Match((string)node.Properties[""]);
				if (match.Success) {
					CaptureCollection captures = match.Groups[""].Captures;
					if (captures.Count > 0 && captures[0].Value == "") {
						options.xja = true;
					}
					captures = match.Groups[""].Captures;
					if (captures.Count > 0) {
						string weight = captures[0].Value;
						if (weight.Equals("") || weight.Equals("") || weight.Equals("")
							|| weight.Equals("") || weight.Equals("") || weight.Equals("")) {
							options.xjb = true;
						}
					}
					captures = match.Groups[""].Captures;
					if (captures.Count > 0) {
						options.xiz = ParseLength(captures[0].Value, "", node);
					}
					captures = match.Groups[""].Captures;
					if (captures.Count > 0) {
						// Trailing commas and semicolons are stripped, and this name is stored as
						// matched without going through ResolveFontName.
						options.xiw = captures[0].Value.TrimEnd(new char[] { ',', ';' });
					}
				}
			}
			result = options;
		} catch (Exception) {
			result = new ArcOptions();
		}
		return result;
	}

	/// <summary>
	/// Returns the first installed family that NumericHelper.ylg pairs with any comma-separated
	/// entry. Failing that, it returns a system font whose name contains the request, then an
	/// embedded face, and otherwise currentText.
	/// </summary>
	internal string ResolveFontName(string fontName) {
		try {
			// Entries are not trimmed, so a space after a comma stays part of the compared name.
			string[] names = fontName.Split(new char[] { ',' });
			for (int n = 0; n < names.Length; n++) {
				string name = names[n];
				FontFamily[] families = FontFamily.Families;
				for (int i = 0; i < families.Length; i++) {
					FontFamily family = families[i];
					if (NumericHelper.ylg(family.Name, name, true)) {
						return family.Name;
					}
				}
			}
			// Uses the whole unsplit string and accepts the created font only if its name contains
			// that string, ignoring case.
			Font font = new Font(fontName, defaultSpacing);
			if (font.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1) {
				return font.Name;
			}
			if (fontSource != null) {
				foreach (Annotation annotation in fontSource.akjb()) {
					if (annotation.__n4b227777d4dd1fc61c6f884f() != fontName) {
						continue;
					}
					foreach (FontFaceInfo face in annotation.__nef2d127de37b942baad06145()) {
						try {
							if (face.afry()) {
								Font embeddedFont = new Font(face.afrz(), defaultSpacing);
								if (embeddedFont.Name.IndexOf(fontName, StringComparison.CurrentCultureIgnoreCase) > -1) {
									return embeddedFont.Name;
								}
							} else {
								// Faces that fail the afry test are loaded as raw bytes. When the
								// face's lowercased type string matches, the bytes first pass
								// through StreamTransform.
								ByteSource source = documentContext.__n5feceb66ffc86f38d952786c(this, new FontNameKey(face.afrz()));
								byte[] data;
								if (face.afsa().ToLower() == "") {
									StreamTransform transform = new StreamTransform();
									MemoryStream output = new MemoryStream();
									transform.pwq(new MemoryStream(source.tsw()), output);
									data = output.GetBuffer();
								} else {
									data = source.tsw();
								}
								// The bytes are keyed by the requested name, not the face name,
								// which lets the fontCache check below recognise it on later
								// calls.
								fontCache.Add(fontName, data);
								return fontName;
							}
						} catch (Exception) {
						}
					}
				}
			}
			if (fontCache.ContainsKey(fontName)) {
				return fontName;
			}
			// An empty name from the created font falls back to currentText, the same value
			// returned when anything throws.
			if (font == null || string.IsNullOrEmpty(font.Name)) {
				return currentText;
			}
			return font.Name;
		} catch (Exception) {
			return currentText;
		}
	}
}
