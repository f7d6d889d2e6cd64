internal partial class CidFont : FontBase
	{
		/// <summary>
		/// Passes true as the last base argument and creates two AttributeList maps, a
		/// FontDescriptor and a ContentStream that are used later by EncodeToBytes, WriteBody and
		/// Write.
		/// </summary>
		public CidFont(HostAdapterOwner A_0, string A_1, System.Drawing.FontStyle A_2)
			: base(A_0, A_1, A_2, true)
		{
			this.aszu = new AttributeList();
			this.aszv = new AttributeList();
			this.aszs = new FontDescriptor(A_0, this);
			this.aszt = new ContentStream(A_0, false);
			// Both maps get a 0 → 0 entry before any text is encoded, so code point 0 and glyph
			// index 0 already resolve to code 0.
			this.aszv.altu(0, 0);
			this.aszu.altu(0, 0);
		}

		/// <summary>
		/// Turns each UTF-16 code point into a two-byte code by checking three sources in order.
		/// First it looks up the code point in aszu. Next it looks up the glyph index from
		/// onz.GetGlyphIndex in aszv. Otherwise it picks a new code and records it in both maps, so
		/// any repeat of the character is found in aszu on the first lookup.
		/// </summary>
		public byte[] EncodeToBytes(string A_0)
		{
			char[] array = A_0.ToCharArray();
			// The buffer allows two bytes per char, but a surrogate pair yields one code from two
			// chars. For example, "a" plus one pair is 3 chars, which gives a 6-byte buffer but
			// only 4 bytes written.
			byte[] array2 = new byte[array.Length * 2];
			int num2 = 0;
			bool useGlyphIndex = false;
			if (this.onz != null && this.onz.IsSymbolic)
			{
				useGlyphIndex = true;
			}
			for (int num3 = 0; num3 < array.Length; num3++)
			{
				uint num = 0u;
				int charCount = FontInfo.ReadUtf16CodePoint(array, num3, out num);
				// A result of 2 means a surrogate pair was read, so the low surrogate is skipped
				// here.
				if (charCount == 2)
				{
					num3++;
				}
				int num4;
				object cached = this.aszu.alts((int)num);
				if (cached != null)
				{
					num4 = (int)cached;
				}
				else
				{
					int glyphIndex = this.onz.GetGlyphIndex((int)num);
					object mapped = this.aszv.alts(glyphIndex);
					if (mapped != null)
					{
						num4 = (int)mapped;
						this.aszu.altu((int)num, num4);
					}
					else
					{
						// A symbolic font keeps the glyph index itself as the code. Other fonts
						// take the value aszv.altq() returns at that moment.
						num4 = useGlyphIndex ? glyphIndex : this.aszv.altq();
						this.aszv.altu(glyphIndex, num4);
						this.aszu.altu((int)num, num4);
					}
				}
				// The code is written high byte first, so 0x0123 becomes 0x01, 0x23.
				array2[num2++] = (byte)(num4 >> 8 & 255);
				array2[num2++] = (byte)(num4 & 255);
			}
			// A trimmed copy is made only when surrogate pairs left the buffer short.
			if (num2 >= array.Length * 2)
			{
				return array2;
			}
			byte[] array3 = new byte[num2];
			System.Array.Copy(array2, array3, num2);
			return array3;
		}

		/// <summary>
		/// Writes nothing unless the aszr callback is set. If it is, the callback gets onz, the
		/// glyph-to-code map aszv and the stream.
		/// </summary>
		public override void WriteBody(System.IO.Stream A_0)
		{
			if (this.aszr != null)
			{
				this.aszr(this.onz, this.aszv, A_0);
			}
		}

		/// <summary>
		/// Builds one entry per aszu pair. Each entry holds the pair's value, a separator, and the
		/// width that __nb17ef6d19c7a5b1ee83b907c derives from the glyph metrics' Right. The key is
		/// cast to char for the GlyphMap lookup.
		/// </summary>
		internal override string BuildEntryString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = 7;
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			for (int num3 = 0; num3 < this.aszu.altq(); num3++)
			{
				char c = (char)this.aszu.alto(num3);
				int num2 = (int)this.aszu.altx(num3);
				Margin2 metrics = this.onz.GlyphMap.wvq((int)c);
				string text = num2.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
				string separator = LanvoDex.Actions.PdfNamedAction.b("\0", num);
				int width = this.__nb17ef6d19c7a5b1ee83b907c(metrics.Right);
				string str = text + separator + width.ToString(System.Globalization.NumberFormatInfo.InvariantInfo) + LanvoDex.Actions.PdfNamedAction.b("\0", num);
				stringBuilder.Append(str);
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The dictionary is written first and refers to aszs and aszt by IndexKey. Those two
		/// objects are emitted after it.
		/// </summary>
		public override void Write(ContentWriter A_0)
		{
			this.WriteFontDictionary(A_0);
			this.aszs.Emit(A_0);
			this.WriteCMap(A_0);
		}

		/// <summary>
		/// Formats Index and then adds 0x11 to each resulting char. For example, '0' (0x30) becomes
		/// 'A' (0x41).
		/// </summary>
		internal override string GetEncodedLabel()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = 7;
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			string text = string.Format(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.Index);
			for (int i = 0; i < text.Length; i++)
			{
				stringBuilder.Append((char)(text[i] + '\u0011'));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The akty/aktz pair wraps the adlq/adlo pair. The entries use ooa, which BuildPrefix must
		/// have set, plus the IndexKeys of aszs and aszt.
		/// </summary>
		private void WriteFontDictionary(ContentWriter A_0)
		{
			int num = 17;
			A_0.akty(this);
			A_0.adlq();
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), string.Format(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.ooa));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), string.Format(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.aszs.IndexKey));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.aszt.IndexKey);
			A_0.adlo();
			A_0.aktz();
		}

		/// <summary>
		/// Writes fixed lines into aszt, puts the code mappings between the header and trailer
		/// lines, and only then emits the stream to the writer.
		/// </summary>
		private void WriteCMap(ContentWriter A_0)
		{
			int num = 14;
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.WriteCharMappings();
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			this.aszt.Emit(A_0);
		}

		/// <summary>
		/// Writes the entry count first and then one line per reversed pair. The count must match
		/// the number of lines written after it.
		/// </summary>
		private void WriteCharMappings()
		{
			AttributeList spr = this.BuildReverseMap();
			this.aszt.oma(LanvoDex.Actions.PdfNamedAction.b("\0", 8), spr.altq());
			for (int num = 0; num < spr.altq(); num++)
			{
				int code = spr.alto(num);
				int num3 = (int)spr.altx(num);
				this.aszt.oma(LanvoDex.Actions.PdfNamedAction.b("\0", 8), code, num3);
			}
			this.aszt.olz(LanvoDex.Actions.PdfNamedAction.b("\0", 8));
		}

		/// <summary>
		/// Builds a copy of aszu with key and value swapped, so each assigned code becomes the key
		/// for its code point.
		/// </summary>
		private AttributeList BuildReverseMap()
		{
			AttributeList spr = new AttributeList();
			for (int num = 0; num < this.aszu.altq(); num++)
			{
				int code = this.aszu.alto(num);
				int num2 = (int)this.aszu.altx(num);
				spr.altt(num2, code);
			}
			return spr;
		}

		/// <summary>
		/// Joins resourceName, a separator and onz.PostScriptName. It then adds one of three
		/// suffixes: one when both ooc() and oob() hold, one for ooc() alone, one for oob() alone,
		/// and none otherwise. The result goes into ooa for WriteFontDictionary.
		/// </summary>
		protected override void BuildPrefix()
		{
			int i = 5;
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			text.Append(this.resourceName);
			text.Append(LanvoDex.Actions.PdfNamedAction.b("\0", i));
			text.Append(this.onz.PostScriptName);
			if (this.ooc() && this.oob())
			{
				text.Append(LanvoDex.Actions.PdfNamedAction.b("\0", i));
			}
			else if (this.ooc())
			{
				text.Append(LanvoDex.Actions.PdfNamedAction.b("\0", i));
			}
			else if (this.oob())
			{
				text.Append(LanvoDex.Actions.PdfNamedAction.b("\0", i));
			}
			this.ooa = text.ToString();
		}

		/// <summary>
		/// Always true for this class.
		/// </summary>
		internal override bool IsUnicode
		{
			get
			{
				return true;
			}
		}
	}
