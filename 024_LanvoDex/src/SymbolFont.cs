internal partial class SymbolFont : FontBase
	{
		/// <summary>
		/// atac has 257 flags indexed by char codes 0 through 256. atad starts at 'Ā' (256), so the
		/// first marked char below 256 lowers it.
		/// </summary>
		internal SymbolFont(HostAdapterOwner A_0, string A_1, System.Drawing.FontStyle A_2)
			: base(A_0, A_1, A_2, false)
		{
			this.atac = new bool[257];
			this.atad = 'Ā';
			this.ataf = new LookupStream(A_0, this);
		}

		/// <summary>
		/// Flags each char and widens the range atad to atae. A char above 256 would index past
		/// atac, which is the case IsLatinText checks for. For example, "ZA" gives atad 'A' (65)
		/// and atae 'Z' (90).
		/// </summary>
		internal void MarkAllowedChars(string A_0)
		{
			for (int j = 0; j < A_0.Length; j++)
			{
				char c = A_0[j];
				this.atac[(int)c] = true;
				if ((int)c < (int)this.atad)
				{
					this.atad = c;
				}
				if ((int)c > (int)this.atae)
				{
					this.atae = c;
				}
			}
		}

		/// <summary>
		/// Order matters here. WriteFontDictionary creates atag, so atag.Emit must run after it.
		/// </summary>
		public override void Write(ContentWriter A_0)
		{
			this.WriteFontDictionary(A_0);
			this.atag.Emit(A_0);
			this.ataf.Emit(A_0);
		}

		private void WriteFontDictionary(ContentWriter A_0)
		{
			int num = 8;
			A_0.akty(this);
			A_0.adlq();
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), string.Format(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.ooa));
			A_0.adlm(LanvoDex.Actions.PdfNamedAction.b("\0", num), (int)this.atad);
			A_0.adlm(LanvoDex.Actions.PdfNamedAction.b("\0", num), (int)this.atae);
			// atag is created anew on each call from the width text of EncodeText.
			this.atag = new NamedReference(this.owner, this.EncodeText());
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.atag.IndexKey);
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), this.ataf.IndexKey);
			A_0.adlp(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			A_0.adlo();
			A_0.aktz();
		}

		/// <summary>
		/// Chooses one suffix for the combined Bold and Italic style, checked first, then Bold
		/// alone, then Italic alone. Without either style it adds nothing.
		/// </summary>
		protected override void BuildStyledName()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(this.GetBaseName());
			int num = 14;
			if ((this.ony & (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic)) == (System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			}
			else if ((this.ony & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			}
			else if ((this.ony & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
			{
				stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			}
			this.ooa = stringBuilder.ToString();
		}

		/// <summary>
		/// Writes one item for every code from atad through atae, with a separator between items
		/// but not after the last one. With atad 65, atae 67 and only 65 and 67 flagged, the order
		/// is width, separator, placeholder, separator, width.
		/// </summary>
		internal override string EncodeText()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			int num = 1;
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			for (char c = this.atad; (int)c <= (int)this.atae; c++)
			{
				if (!this.atac[(int)c])
				{
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
				}
				else
				{
					Margin2 metrics = this.onz.GlyphMap.wvq((int)c);
					stringBuilder.Append(this.__nb17ef6d19c7a5b1ee83b907c(metrics.Right));
				}
				if ((int)c < (int)this.atae)
				{
					stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
				}
			}
			stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("\0", num));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// When PostScriptName is null, the name falls back to FullName with a Replace applied.
		/// </summary>
		private string GetBaseName()
		{
			int num = 1;
			string text = this.onz.PostScriptName;
			if (text == null)
			{
				text = this.onz.FullName.Replace(LanvoDex.Actions.PdfNamedAction.b("\0", num), LanvoDex.Actions.PdfNamedAction.b("\0", num));
			}
			return text;
		}

		internal override bool IsSymbolic
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true when every char is at most 256, so each one can index atac. An empty string
		/// returns true.
		/// </summary>
		internal static bool IsLatinText(string A_0)
		{
			for (int j = 0; j < A_0.Length; j++)
			{
				if ((int)A_0[j] > 256)
				{
					return false;
				}
			}
			return true;
		}
	}
