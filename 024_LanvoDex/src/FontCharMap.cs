/*
 * Maps characters to names through a 256-code encoding, and maps names back to characters through
 * a lazily created font object; names are wrapped in CharCode values. The name-to-code table and
 * the default font are each built once on first use, under one shared lock.
 */
using System;
using System.Collections;

internal class FontCharMap : ICharMapper, spr176 {
	private Hashtable nameToCode = null;
	private FontBase3 baseFont = null;
	private spr3338 encoding;
	private spr3585 font = null;
	private object syncRoot = new object();

	public FontCharMap(FontBase3 fontBase) {
		this.encoding = new spr3338();
		this.baseFont = fontBase;
	}

	public spr3338 Encoding {
		get {
			return encoding;
		}
	}

	public spr3585 Font {
		get {
			if (this.font == null) {
				lock (this.syncRoot) {
					if (this.font == null) {
						// Created on first read, unless the setter has already assigned a font.
						this.font = GlyphNames.ukj();
					}
				}
			}
			return this.font;
		}
		set {
			this.font = value;
		}
	}

	public FontFace2 ToKeyCode(char ch) {
		string c = this.Encoding.akrv((int)ch);
		return new CharCode(c);
	}

	public FontFace2 __n5feceb66ffc86f38d952786c(spr3665 source, char ch) {
		throw new System.NotSupportedException();
	}

	public void SetCharMapping(ushort code, char ch) {
		throw new System.NotSupportedException();
	}

	public char __n5feceb66ffc86f38d952786c(FontFace2 face) {
		// Any face that is not a CharCode maps to '\0'.
		if (face is CharCode) {
			return (char)this.Font.ukg(((CharCode)face).uis());
		}

		return '\0';
	}

	public FontFace2 LookupGlyph(char ch) {
		foreach (string name in this.Font.ukg((int)ch)) {
			if (this.__n5feceb66ffc86f38d952786c().ContainsKey(name)) {
				// A name whose code is 0 is passed over, so code 0 is never chosen here.
				if ((int)this.__n5feceb66ffc86f38d952786c()[name] == 0) {
					continue;
				}

				CharCode glyph = new CharCode(name);
				return glyph;
			}
		}

		// Returned when none of the font's names for the character appear in the encoding table.
		return CharCode.uir;
	}

	public Hashtable __n5feceb66ffc86f38d952786c() {
		if (nameToCode == null) {
			lock (this.syncRoot) {
				if (nameToCode == null) {
					Hashtable table = new Hashtable();
					for (int i = 0; i < 256; i++) {
						if (Encoding.akrv(i) != null) {
							// When two codes share a name, the lowest code wins; for example,
							// codes 32 and 160 with the same name keep 32.
							if (table.ContainsKey(Encoding.akrv(i))) {
								continue;
							}

							table.Add(Encoding.akrv(i), i);
						}
					}
					nameToCode = table;
				}
			}
		}

		return nameToCode;
	}
}
