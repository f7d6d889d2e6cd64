using System.Drawing;
using WelriTec.Documents;

namespace WelriTec.Formatting
{
	/// <summary>
	/// The character format of a run or of a style; values not set are inherited from the base format.
	/// </summary>
	public partial class CharacterFormat : WordAttrCollection
	{
		internal const int TextBackgroundColorKey = 9;
		internal const int HighlightColorKey = 20;
		internal const int BoldKey = 60;
		internal const int ItalicKey = 70;
		internal const int StrikeoutKey = 80;
		internal const int SmallCapsKey = 110;
		internal const int AllCapsKey = 120;
		internal const int HiddenKey = 130;
		internal const int FieldVanishKey = 109;
		internal const int UnderlineStyleKey = 140;
		internal const int CharacterSpacingKey = 150;
		internal const int TextColorKey = 160;
		internal const int EmbossKey = 170;
		internal const int EngraveKey = 180;
		internal const int FontSizeKey = 190;
		internal const int PositionKey = 200;
		internal const int SubSuperScriptKey = 210;
		internal const int FontNameAsciiKey = 230;
		internal const int FontNameFarEastKey = 235;
		internal const int FontNameNonFarEastKey = 240;
		internal const int FontNameBidiKey = 270;
		internal const int DoubleStrikeKey = 300;
		// The keys the docx character property writer (DocxPackageWriter.WriteCharacterProperties, in the w:rPr order) and the readers use.
		internal const int IsOutLineKey = 90;
		internal const int IsShadowKey = 100;
		internal const int SnapToGridKey = 132;
		internal const int KerningKey = 220;
		internal const int BoldBidiKey = 250;
		internal const int ItalicBidiKey = 260;
		internal const int BidiKey = 265;
		internal const int ComplexScriptKey = 268;
		internal const int TextScaleKey = 290;
		internal const int LocaleIdBiKey = 340;
		internal const int FontSizeBidiKey = 350;
		internal const int LocaleIdASCIIKey = 380;
		internal const int LocaleIdFarEastKey = 390;
		internal const int IsNoProofKey = 440;
		internal const int UnderlineColorKey = 450;
		// The OpenType features (w14:ligatures, numForm, numSpacing, stylisticSets): keys of DocxPackageWriter.GetStyleKey.
		internal const int LigaturesTypeKey = 121;
		internal const int NumberFormTypeKey = 122;
		internal const int NumberSpaceTypeKey = 123;
		internal const int StylisticSetTypeKey = 124;

		public CharacterFormat()
		{
		}

		public CharacterFormat(Document doc)
			: base(doc)
		{
		}

		private ThemeColorMapper m_textThemeColor;

		/// <summary>
		/// The theme colour of the text (w:color themeColor, themeTint, themeShade), resolved through the document's theme.
		/// </summary>
		internal ThemeColorMapper TextThemeColor
		{
			get
			{
				if (m_textThemeColor == null)
				{
					m_textThemeColor = new ThemeColorMapper(Document);
				}
				return m_textThemeColor;
			}
		}

		private string m_charStyleName;

		/// <summary>
		/// The name of the character style applied to the run, or null.
		/// </summary>
		internal string CharStyleName
		{
			get { return m_charStyleName; }
			set { m_charStyleName = value; }
		}

		/// <summary>
		/// The character style CharStyleName names among the document's styles, or null.
		/// </summary>
		internal Style CharStyle
		{
			get
			{
				if (m_charStyleName == null || Document == null)
				{
					return null;
				}
				return Document.Styles.FindByName(m_charStyleName, StyleType.CharacterStyle);
			}
		}

		/// <summary>
		/// True when nothing is set on the format and it names no character style.
		/// </summary>
		internal override bool IsDefault
		{
			get { return Count == 0 && m_charStyleName == null; }
		}

		internal override void CopyPropertiesTo(FormatBase destination)
		{
			base.CopyPropertiesTo(destination);
			CharacterFormat target = destination as CharacterFormat;
			if (target != null && m_charStyleName != null)
			{
				target.m_charStyleName = m_charStyleName;
			}
			if (target != null)
			{
				target.IsInsertRevision = IsInsertRevision;
				target.IsDeleteRevision = IsDeleteRevision;
				target.InsertRevision = InsertRevision;
				target.DeleteRevision = DeleteRevision;
				Border border = GetDirectValue(BorderKey) as Border;
				if (border != null)
				{
					// A border of its own for the destination (stored under the key by OnChange).
					target.m_propertiesHash.Remove(BorderKey);
					border.CopyPropertiesTo(new Border(target, BorderKey));
				}
			}
		}

		/// <summary>
		/// The run is marked as inserted (deleted) text of a tracked change.
		/// </summary>
		internal bool IsInsertRevision { get; set; }

		/// <summary>
		/// Key of the character border (the binary writer's CBrc/CBrc80 records).
		/// </summary>
		internal const int BorderKey = 360;

		private Border m_border;

		/// <summary>
		/// The border around the text; kept under <see cref="BorderKey" /> once it is changed.
		/// </summary>
		public Border Border
		{
			get
			{
				Border border = GetDirectValue(BorderKey) as Border;
				if (border != null)
				{
					return border;
				}
				if (m_border == null)
				{
					m_border = new Border(this, BorderKey);
				}
				return m_border;
			}
		}

		protected override void OnChange(FormatBase format, int key)
		{
			if (format != this && format is Border && format.ParentFormat == this && key == BorderKey)
			{
				m_propertiesHash[key] = format;
			}
			base.OnChange(format, key);
		}

		internal bool IsDeleteRevision { get; set; }

		// Who made the insertion (deletion) and when; null when the file gives no record.
		internal RevisionInfo InsertRevision { get; set; }

		internal RevisionInfo DeleteRevision { get; set; }

		public bool Bold
		{
			get { return GetBoolValue(BoldKey); }
			set { this[BoldKey] = value; }
		}

		public bool Italic
		{
			get { return GetBoolValue(ItalicKey); }
			set { this[ItalicKey] = value; }
		}

		public bool IsStrikeout
		{
			get { return GetBoolValue(StrikeoutKey); }
			set { this[StrikeoutKey] = value; }
		}

		public bool DoubleStrike
		{
			get { return GetBoolValue(DoubleStrikeKey); }
			set { this[DoubleStrikeKey] = value; }
		}

		public bool IsSmallCaps
		{
			get { return GetBoolValue(SmallCapsKey); }
			set { this[SmallCapsKey] = value; }
		}

		public bool AllCaps
		{
			get { return GetBoolValue(AllCapsKey); }
			set { this[AllCapsKey] = value; }
		}

		public bool Hidden
		{
			get { return GetBoolValue(HiddenKey); }
			set { this[HiddenKey] = value; }
		}

		/// <summary>
		/// The text is hidden as a field instruction (the readers test it under key 109).
		/// </summary>
		internal bool FieldVanish
		{
			get { return GetBoolValue(FieldVanishKey); }
			set { this[FieldVanishKey] = value; }
		}

		public bool Emboss
		{
			get { return GetBoolValue(EmbossKey); }
			set { this[EmbossKey] = value; }
		}

		public bool Engrave
		{
			get { return GetBoolValue(EngraveKey); }
			set { this[EngraveKey] = value; }
		}

		public WelriTec.Documents.UnderlineStyle UnderlineStyle
		{
			get { return (WelriTec.Documents.UnderlineStyle)this[UnderlineStyleKey]; }
			set { this[UnderlineStyleKey] = value; }
		}

		/// <summary>
		/// Font size in points.
		/// </summary>
		public float FontSize
		{
			get { return (float)this[FontSizeKey]; }
			set { this[FontSizeKey] = value; }
		}

		public float CharacterSpacing
		{
			get { return (float)this[CharacterSpacingKey]; }
			set { this[CharacterSpacingKey] = value; }
		}

		public float Position
		{
			get { return (float)this[PositionKey]; }
			set { this[PositionKey] = value; }
		}

		public SubSuperScript SubSuperScript
		{
			get { return (SubSuperScript)this[SubSuperScriptKey]; }
			set { this[SubSuperScriptKey] = value; }
		}

		public Color TextColor
		{
			get { return (Color)this[TextColorKey]; }
			set { this[TextColorKey] = value; }
		}

		internal void SetTextColor(Color color)
		{
			TextColor = color;
		}

		// SetTextColor under the built-in table style loaders' name (navy for a last column, Color.Empty for none).
		internal void method_70(Color color)
		{
			TextColor = color;
		}

		public Color HighlightColor
		{
			get { return (Color)this[HighlightColorKey]; }
			set { this[HighlightColorKey] = value; }
		}

		public Color TextBackgroundColor
		{
			get { return (Color)this[TextBackgroundColorKey]; }
			set { this[TextBackgroundColorKey] = value; }
		}

		/// <summary>
		/// The font of the text; setting it sets the ASCII, East Asian and other font names together.
		/// </summary>
		public string FontName
		{
			get { return FontNameAscii; }
			set
			{
				FontNameAscii = value;
				FontNameFarEast = value;
				FontNameNonFarEast = value;
			}
		}

		/// <summary>
		/// The GDI font of the format (name, size in points, bold, italic, underline, strikeout); setting it takes
		/// those values from the font.
		/// </summary>
		public Font Font
		{
			get
			{
				return new Font(FontName, FontSize, FontStyle, GraphicsUnit.Point);
			}
			set
			{
				FontName = value.Name;
				FontSize = value.SizeInPoints;
				Bold = value.Bold;
				Italic = value.Italic;
				UnderlineStyle = value.Underline ? WelriTec.Documents.UnderlineStyle.Single : WelriTec.Documents.UnderlineStyle.None;
				IsStrikeout = value.Strikeout;
			}
		}

		public string FontNameAscii
		{
			get { return (string)this[FontNameAsciiKey]; }
			set { this[FontNameAsciiKey] = value; }
		}

		public string FontNameFarEast
		{
			get { return (string)this[FontNameFarEastKey]; }
			set { this[FontNameFarEastKey] = value; }
		}

		// The run's shading (w:shd; [MS-DOC] sprmCShd/sprmCShd80), kept as a ShadingInfo under the key the binary reader and
		// writer use, as the paragraph format keeps its own.
		internal const int ShadingKey = 370;

		internal global::ShadingInfo Shading
		{
			get
			{
				global::ShadingInfo shading = HasKey(ShadingKey) ? this[ShadingKey] as global::ShadingInfo : null;
				if (shading == null)
				{
					shading = new global::ShadingInfo(this, ShadingKey);
					m_propertiesHash[ShadingKey] = shading;
				}
				return shading;
			}
		}

		/// <summary>
		/// The foreground colour of the run's shading pattern.
		/// </summary>
		internal Color ForeColor
		{
			get
			{
				global::ShadingInfo shading = this[ShadingKey] as global::ShadingInfo;
				return shading != null ? shading.ForeColor() : Color.Empty;
			}
			set { Shading.SetForeColor(value); }
		}

		/// <summary>
		/// The run's shading pattern.
		/// </summary>
		internal TextureStyle TextureStyle
		{
			get
			{
				global::ShadingInfo shading = this[ShadingKey] as global::ShadingInfo;
				return shading != null ? shading.Texture() : TextureStyle.TextureNone;
			}
			set { Shading.SetTexture(value); }
		}

		// Keys of the readers and writers: w:webHidden (the docx readers' 125), the animated text effect (w:effect; [MS-DOC] sprmCSfxText,
		// 310) and the emphasis mark (w:em; sprmCKcd, 770).
		internal const int IsWebHiddenKey = 125;
		// OpenType contextual alternates (w14:cntxtAlts): the toggle key the docx reader sets and the writers test.
		internal const int AllowContextualAlternatesKey = 54;
		internal const int TextEffectKey = 310;
		internal const int EmphasisValKey = 770;

		/// <summary>
		/// The text is hidden in web layout view (w:webHidden).
		/// </summary>
		internal bool IsWebHidden
		{
			get { return (bool)this[IsWebHiddenKey]; }
			set { this[IsWebHiddenKey] = value; }
		}

		internal bool AllowContextualAlternates
		{
			get { return (bool)this[AllowContextualAlternatesKey]; }
			set { this[AllowContextualAlternatesKey] = value; }
		}

		internal WelriTec.TextEffect TextEffect
		{
			get { return (WelriTec.TextEffect)this[TextEffectKey]; }
			set { this[TextEffectKey] = value; }
		}

		internal Emphasis EmphasisVal
		{
			get { return (Emphasis)this[EmphasisValKey]; }
			set { this[EmphasisValKey] = value; }
		}

		/// <summary>
		/// Whether the run is marked as inserted (deleted) text of a tracked change.
		/// </summary>
		internal bool HasInsertRevision
		{
			get { return IsInsertRevision; }
		}

		internal bool HasDeleteRevision
		{
			get { return IsDeleteRevision; }
		}

		/// <summary>
		/// The GDI font style of the format: bold, italic, underline, strikeout.
		/// </summary>
		internal FontStyle FontStyle
		{
			get
			{
				FontStyle style = FontStyle.Regular;
				if (Bold)
				{
					style |= FontStyle.Bold;
				}
				if (Italic)
				{
					style |= FontStyle.Italic;
				}
				if (UnderlineStyle != WelriTec.Documents.UnderlineStyle.None)
				{
					style |= FontStyle.Underline;
				}
				if (IsStrikeout)
				{
					style |= FontStyle.Strikeout;
				}
				return style;
			}
		}

		// The font hint of the run (w:rFonts/@w:hint; [MS-DOC] sprmCIdctHint): the .doc reader stores the byte, the docx reader the enum.
		internal const int FontTypeHintKey = 400;

		/// <summary>
		/// Which of the run's fonts its characters take where the script is ambiguous: default, East Asian or complex script.
		/// </summary>
		internal FontTypeHint FontTypeHint
		{
			get { return (FontTypeHint)System.Convert.ToInt32(this[FontTypeHintKey]); }
			set { this[FontTypeHintKey] = value; }
		}

		/// <summary>
		/// Whether the run's font hint names a font (East Asian or complex script): the layouters then keep the hinted font
		/// for characters of no script, else take the high-ANSI one. Default and 0xFF (none) name none, as the .doc writer's
		/// GetFontTypeHint writes both as 255.
		/// </summary>
		internal bool IdctHint
		{
			get { return FontTypeHint == FontTypeHint.EastAsia || FontTypeHint == FontTypeHint.ComplexScript; }
		}

		/// <summary>
		/// GetKeyAt / GetValueAt under the names the run-property writer (RunFormatWriter.4) calls.
		/// </summary>
		internal int uzb(int index)
		{
			return GetKeyAt(index);
		}

		internal object uzc(int index)
		{
			return GetValueAt(index);
		}

		/// <summary>
		/// An on/off property as the run-property writer writes it: its bool value, a toggle of the .doc reader taken against
		/// the style's (GetBoolValue).
		/// </summary>
		internal object agxw(short key)
		{
			return GetBoolValue(key);
		}

		public string FontNameNonFarEast
		{
			get { return (string)this[FontNameNonFarEastKey]; }
			set { this[FontNameNonFarEastKey] = value; }
		}

		public string FontNameBidi
		{
			get { return (string)this[FontNameBidiKey]; }
			set { this[FontNameBidiKey] = value; }
		}

		/// <summary>
		/// Right-to-left text (w:rtl).
		/// </summary>
		public bool Bidi
		{
			get { return GetBoolValue(BidiKey); }
			set { this[BidiKey] = value; }
		}

		/// <summary>
		/// Bold for complex script text (w:bCs).
		/// </summary>
		public bool BoldBidi
		{
			get { return GetBoolValue(BoldBidiKey); }
			set { this[BoldBidiKey] = value; }
		}

		/// <summary>
		/// Italic for complex script text (w:iCs).
		/// </summary>
		public bool ItalicBidi
		{
			get { return GetBoolValue(ItalicBidiKey); }
			set { this[ItalicBidiKey] = value; }
		}

		/// <summary>
		/// Font size in points for complex script text (w:szCs).
		/// </summary>
		public float FontSizeBidi
		{
			get { return (float)this[FontSizeBidiKey]; }
			set { this[FontSizeBidiKey] = value; }
		}

		/// <summary>
		/// The run is complex script text (w:cs).
		/// </summary>
		public bool ComplexScript
		{
			get { return GetBoolValue(ComplexScriptKey); }
			set { this[ComplexScriptKey] = value; }
		}

		/// <summary>
		/// Outline text (w:outline).
		/// </summary>
		public bool IsOutLine
		{
			get { return GetBoolValue(IsOutLineKey); }
			set { this[IsOutLineKey] = value; }
		}

		/// <summary>
		/// Shadowed text (w:shadow).
		/// </summary>
		public bool IsShadow
		{
			get { return GetBoolValue(IsShadowKey); }
			set { this[IsShadowKey] = value; }
		}

		/// <summary>
		/// Not checked for spelling or grammar (w:noProof).
		/// </summary>
		public bool IsNoProof
		{
			get { return GetBoolValue(IsNoProofKey); }
			set { this[IsNoProofKey] = value; }
		}

		/// <summary>
		/// Uses the document grid for its character pitch (w:snapToGrid).
		/// </summary>
		public bool SnapToGrid
		{
			get { return GetBoolValue(SnapToGridKey); }
			set { this[SnapToGridKey] = value; }
		}

		/// <summary>
		/// Horizontal scaling of the characters in percent (w:w).
		/// </summary>
		public short TextScale
		{
			get { return (short)this[TextScaleKey]; }
			set { this[TextScaleKey] = value; }
		}

		/// <summary>
		/// Smallest font size in points that is kerned (w:kern); 0 for none.
		/// </summary>
		public float Kerning
		{
			get { return (float)this[KerningKey]; }
			set { this[KerningKey] = value; }
		}

		/// <summary>
		/// Colour of the underline (w:u color); empty for the text colour.
		/// </summary>
		public Color UnderlineColor
		{
			get { return (Color)this[UnderlineColorKey]; }
			set { this[UnderlineColorKey] = value; }
		}

		/// <summary>
		/// Language of Latin text (w:lang val).
		/// </summary>
		public short LocaleIdASCII
		{
			get { return (short)this[LocaleIdASCIIKey]; }
			set { this[LocaleIdASCIIKey] = value; }
		}

		/// <summary>
		/// Language of East Asian text (w:lang eastAsia).
		/// </summary>
		public short LocaleIdFarEast
		{
			get { return (short)this[LocaleIdFarEastKey]; }
			set { this[LocaleIdFarEastKey] = value; }
		}

		/// <summary>
		/// Language of complex script text (w:lang bidi).
		/// </summary>
		public short LocaleIdBi
		{
			get { return (short)this[LocaleIdBiKey]; }
			set { this[LocaleIdBiKey] = value; }
		}

		/// <summary>
		/// The ligatures the font applies (w14:ligatures).
		/// </summary>
		public WelriTec.Documents.LigatureType LigaturesType
		{
			get { return (WelriTec.Documents.LigatureType)this[LigaturesTypeKey]; }
			set { this[LigaturesTypeKey] = value; }
		}

		/// <summary>
		/// Lining or old-style figures (w14:numForm).
		/// </summary>
		public WelriTec.Documents.NumberFormType NumberFormType
		{
			get { return (WelriTec.Documents.NumberFormType)this[NumberFormTypeKey]; }
			set { this[NumberFormTypeKey] = value; }
		}

		/// <summary>
		/// Proportional or tabular figures (w14:numSpacing).
		/// </summary>
		public WelriTec.Documents.NumberSpaceType NumberSpaceType
		{
			get { return (WelriTec.Documents.NumberSpaceType)this[NumberSpaceTypeKey]; }
			set { this[NumberSpaceTypeKey] = value; }
		}

		/// <summary>
		/// The OpenType stylistic set in use (w14:stylisticSets).
		/// </summary>
		public WelriTec.Documents.StylisticSetType StylisticSetType
		{
			get { return (WelriTec.Documents.StylisticSetType)this[StylisticSetTypeKey]; }
			set { this[StylisticSetTypeKey] = value; }
		}

		/// <summary>
		/// An on/off property as a bool. The binary .doc reader keeps a <see cref="FlagValue" /> for the toggle
		/// properties, which may take the style's value (AsStyle) or its opposite (OppositeOfStyle); the style's value
		/// is that of the base format.
		/// </summary>
		internal bool GetBoolValue(int key)
		{
			CharacterFormat baseFormat = BaseFormat as CharacterFormat;
			if (!HasKey(key) && baseFormat != null)
			{
				return baseFormat.GetBoolValue(key);
			}
			object value = this[key];
			if (value is FlagValue)
			{
				switch ((FlagValue)value)
				{
					case FlagValue.On:
						return true;
					case FlagValue.AsStyle:
						return GetInheritedBoolValue(key);
					case FlagValue.OppositeOfStyle:
						return !GetInheritedBoolValue(key);
				}
				return false;
			}
			return value is bool && (bool)value;
		}

		/// <summary>
		/// GetBoolValue under the name the binary character writer calls.
		/// </summary>
		internal bool GetBoolean(int key)
		{
			return GetBoolValue(key);
		}

		/// <summary>
		/// Takes over the values set on the source (ImportContainer under the name the builders and layouters call).
		/// </summary>
		internal void ImportFormat(CharacterFormat source)
		{
			ImportContainer(source);
		}

		/// <summary>
		/// True when the other format has the same values set as this one.
		/// </summary>
		internal bool IsSameAs(CharacterFormat other)
		{
			if (other == null || other.m_propertiesHash.Count != m_propertiesHash.Count)
			{
				return false;
			}
			foreach (System.Collections.Generic.KeyValuePair<int, object> entry in m_propertiesHash)
			{
				object value;
				if (!other.m_propertiesHash.TryGetValue(entry.Key, out value) || !object.Equals(entry.Value, value))
				{
					return false;
				}
			}
			return true;
		}

		private bool GetInheritedBoolValue(int key)
		{
			CharacterFormat baseFormat = BaseFormat as CharacterFormat;
			if (baseFormat != null)
			{
				return baseFormat.GetBoolValue(key);
			}
			object value = GetDefValue(key);
			return value is bool && (bool)value;
		}

		protected override object GetDefValue(int key)
		{
			switch (key)
			{
				case FontTypeHintKey:
					return FontTypeHint.Default;
				case IsWebHiddenKey:
				case AllowContextualAlternatesKey:
					return false;
				case TextEffectKey:
					return WelriTec.TextEffect.None;
				case EmphasisValKey:
					return Emphasis.None;
				case BoldKey:
				case ItalicKey:
				case StrikeoutKey:
				case DoubleStrikeKey:
				case SmallCapsKey:
				case AllCapsKey:
				case HiddenKey:
				case EmbossKey:
				case EngraveKey:
				case BidiKey:
				case BoldBidiKey:
				case ItalicBidiKey:
				case ComplexScriptKey:
				case IsOutLineKey:
				case IsShadowKey:
				case IsNoProofKey:
					return false;
				case SnapToGridKey:
					return true;
				case FontSizeBidiKey:
					return 10f;
				case KerningKey:
					return 0f;
				case TextScaleKey:
					return (short)100;
				case UnderlineColorKey:
					return Color.Empty;
				case LocaleIdASCIIKey:
				case LocaleIdFarEastKey:
					return (short)1033;
				case LocaleIdBiKey:
					return (short)1025;
				case LigaturesTypeKey:
					return WelriTec.Documents.LigatureType.None;
				case NumberFormTypeKey:
					return WelriTec.Documents.NumberFormType.Default;
				case NumberSpaceTypeKey:
					return WelriTec.Documents.NumberSpaceType.Default;
				case StylisticSetTypeKey:
					return WelriTec.Documents.StylisticSetType.Default;
				case FontSizeKey:
					return 10f;
				case CharacterSpacingKey:
				case PositionKey:
					return 0f;
				case SubSuperScriptKey:
					return SubSuperScript.None;
				case UnderlineStyleKey:
					return WelriTec.Documents.UnderlineStyle.None;
				case TextColorKey:
				case HighlightColorKey:
				case TextBackgroundColorKey:
					return Color.Empty;
				case FontNameAsciiKey:
				case FontNameFarEastKey:
				case FontNameNonFarEastKey:
				case FontNameBidiKey:
					return "Times New Roman";
			}
			return base.GetDefValue(key);
		}
	}
}
