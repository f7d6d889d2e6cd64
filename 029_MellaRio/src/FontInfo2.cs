using System;
using System.Drawing;
using System.Text;

///<summary>
///Represent font
///</summary>
[Serializable]
internal partial class FontInfo2
{
	///<summary>
	///Miscellaneous global information (character set)
	///</summary>
	private byte charSet;

	///<summary>
	///Font color
	///</summary>
	internal ColorValue2 formatData;

	///<summary>
	///Represents the owner of the font
	///</summary>
	internal WorkbookContext sheet;

	///<summary>
	///Object that is notified when the font changes
	///</summary>
	private object tag;

	///<summary>
	///Font height in twips
	///</summary>
	private ushort heightTwips;

	///<summary>
	///Vertical offset from the baseline
	///</summary>
	private int scriptOffset;

	///<summary>
	///Font family
	///</summary>
	private byte fontFamily;

	///<summary>
	///Font name
	///</summary>
	private string fontName;

	///<summary>
	///Localized font name
	///</summary>
	private string localizedName;

	///<summary>
	///Font style flags
	///</summary>
	private int styleFlags;

	///<summary>
	///Flags of the fields that were changed
	///</summary>
	private short changedFields;

	///<summary>
	///Font weight
	///</summary>
	private short weight = 400;

	///<summary>
	///RecordTable index
	///</summary>
	private int index = -1;

	///<summary>
	///Name of the baseline style
	///</summary>
	internal string StyleName
	{
		get
		{
			int key = 5;
			switch (LineMode)
			{
				case ConnectorKind2.Superscript:
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				case ConnectorKind2.Subscript:
					return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
				default:
					return null;
			}
		}
		set
		{
			int key = 8;
			if (string.IsNullOrEmpty(value))
			{
				LineMode = ConnectorKind2.None;
				return;
			}
			string lower = value.ToLower();
			if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				LineMode = ConnectorKind2.Superscript;
			}
			else if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				LineMode = ConnectorKind2.Subscript;
			}
			else if (lower == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
			{
				LineMode = ConnectorKind2.None;
			}
		}
	}

	///<summary>
	///Character set of the font
	///</summary>
	internal byte CharSet
	{
		get
		{
			return charSet;
		}
		set
		{
			charSet = value;
			RaiseChange(RecordKind4.CharSet);
		}
	}

	internal int MeasuredWidth()
	{
		if (formatData.IsSystem())
		{
			return 32767;
		}
		bool resolved;
		return formatData.ResolveComponent(sheet, 32767, out resolved);
	}

	///<summary>
	///Initializes a new instance of the font
	///</summary>
	///<param name="context">Owner of the font</param>
	///<param name="ownerTag">Object notified of changes</param>
	internal FontInfo2(WorkbookContext context, object ownerTag)
	{
		int key = 2;
		fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
		heightTwips = 200;
		sheet = context;
		tag = ownerTag;
		formatData = new ColorValue2(false);
		formatData.IsSystem(true);
		fontFamily = 2;
	}

	///<summary>
	///Initializes a new instance of the font
	///</summary>
	///<param name="context">Owner of the font</param>
	///<param name="ownerTag">Object notified of changes</param>
	///<param name="themed"/>
	internal FontInfo2(WorkbookContext context, object ownerTag, bool themed)
	{
		int key = 9;
		if (context == null)
		{
			fontName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
			heightTwips = 200;
		}
		else
		{
			if (context.rht().Count != 0)
			{
				FontInfo2 first = (FontInfo2)context.rht()[0];
				fontName = first.FontName();
				heightTwips = first.heightTwips;
			}
			else
			{
				fontName = context.rgl().Document().Title();
				heightTwips = context.rgl().Document().xjh();
			}
			sheet = context;
		}
		tag = ownerTag;
		formatData = new ColorValue2(themed);
		formatData.IsSystem(true);
		fontFamily = 2;
	}

	///<summary>
	///Gets or sets the object notified when the font changes
	///</summary>
	internal object Tag()
	{
		return tag;
	}

	internal void Tag(object value)
	{
		tag = value;
	}

	///<summary>
	///Indicates whether this font belongs to rich text
	///</summary>
	internal bool HasRichData
	{
		get
		{
			return tag is LayoutCursor;
		}
	}

	///<summary>
	///Indicates whether the font is italic
	///</summary>
	public bool IsItalic()
	{
			return (styleFlags & 4) != 0;
	}
	public void SetIsItalic(bool value)
	{
			if (value)
			{
				styleFlags |= 4;
			}
			else
			{
				styleFlags &= -5;
			}
			RaiseChange(RecordKind4.Italic);
	}

	///<summary>
	///Indicates whether the font is bold
	///</summary>
	public bool IsBold()
	{
			return weight >= 700;
	}
	public void SetIsBold(bool value)
	{
			weight = value ? (short)700 : (short)400;
			RaiseChange(RecordKind4.FontWeight);
	}

	///<summary>
	///Sets the boldness without notifying the owner
	///</summary>
	internal void ApplyBold(bool value)
	{
		if (value)
		{
			weight = 700;
			return;
		}
		weight = 400;
	}

	///<summary>
	///Text alignment type of this font
	///</summary>
	public HorizontalAlignment3 Alignment
	{
		get
		{
			switch ((styleFlags & 96) >> 5)
			{
				case 0:
					return HorizontalAlignment3.Left;
				case 1:
					return HorizontalAlignment3.Right;
				case 2:
					return HorizontalAlignment3.Center;
				default:
					return HorizontalAlignment3.Left;
			}
		}
		set
		{
			styleFlags &= -97;
			switch (value)
			{
				case HorizontalAlignment3.Center:
					styleFlags |= 64;
					break;
				case HorizontalAlignment3.Right:
					styleFlags |= 32;
					break;
			}
		}
	}

	///<summary>
	///Strikeout style of the font
	///</summary>
	public StrikeMode StrikeoutStyle
	{
		get
		{
			switch ((styleFlags & 24) >> 3)
			{
				case 0:
					return StrikeMode.None;
				case 1:
					return StrikeMode.Single;
				case 2:
					return StrikeMode.Double;
				default:
					return StrikeMode.None;
			}
		}
		set
		{
			styleFlags &= -25;
			switch (value)
			{
				case StrikeMode.Single:
					styleFlags |= 8;
					break;
				case StrikeMode.Double:
					styleFlags |= 16;
					break;
			}
			RaiseChange(RecordKind4.Strikeout);
		}
	}

	///<summary>
	///Indicates whether the font is struck out
	///</summary>
	public bool IsStrikeout()
	{
			return StrikeoutStyle == StrikeMode.Single;
	}
	public void SetIsStrikeout(bool value)
	{
			if (value)
			{
				StrikeoutStyle = StrikeMode.Single;
				return;
			}
			if (StrikeoutStyle == StrikeMode.Single)
			{
				StrikeoutStyle = StrikeMode.None;
				return;
			}
			RaiseChange(RecordKind4.Strikeout);
	}

	///<summary>
	///Direction of the offset from baseline: 0 none, 1 up, 2 down
	///</summary>
	internal byte ScriptDirection
	{
		get
		{
			if (scriptOffset < 0)
			{
				return 2;
			}
			if (scriptOffset <= 0)
			{
				return 0;
			}
			return 1;
		}
	}

	///<summary>
	///Offset from baseline
	///</summary>
	internal int RawScriptOffset
	{
		get
		{
			return scriptOffset;
		}
		set
		{
			scriptOffset = value;
			RaiseChange(RecordKind4.ScriptOffset);
		}
	}

	///<summary>
	///Offset from baseline in percent
	///</summary>
	public double ScriptPercent
	{
		get
		{
			return (double)scriptOffset / ExcelConstants.CentiUnitsPerUnit * 100d;
		}
		set
		{
			scriptOffset = (int)(value / 100d * ExcelConstants.CentiUnitsPerUnit);
			RaiseChange(RecordKind4.ScriptOffset);
		}
	}

	///<summary>
	///Indicates whether the font is superscript
	///</summary>
	public bool IsSuperscript()
	{
		return scriptOffset > 0;
	}

	public void IsSuperscript(bool value)
	{
		if (value)
		{
			if (scriptOffset <= 0)
			{
				scriptOffset = 30 * ExcelConstants.CentiUnitsPerUnit / 100;
			}
		}
		else if (scriptOffset > 0)
		{
			scriptOffset = 0;
		}
		RaiseChange(RecordKind4.ScriptOffset);
	}

	///<summary>
	///Indicates whether the font is subscript
	///</summary>
	public bool IsSubscript()
	{
		return scriptOffset < 0;
	}

	public void IsSubscript(bool value)
	{
		if (value)
		{
			if (scriptOffset >= 0)
			{
				scriptOffset = -25 * ExcelConstants.CentiUnitsPerUnit / 100;
			}
		}
		else if (scriptOffset < 0)
		{
			scriptOffset = 0;
		}
		RaiseChange(RecordKind4.ScriptOffset);
	}

	///<summary>
	///Font weight
	///</summary>
	internal int Weight
	{
		get
		{
			return weight;
		}
		set
		{
			if (value < 0 || value > 900)
			{
				return;
			}
			if (value == 0)
			{
				weight = 400;
			}
			else
			{
				weight = (short)(value / 100 * 100);
			}
			RaiseChange(RecordKind4.FontWeight);
		}
	}

	///<summary>
	///Underline style
	///</summary>
	public MellaRio.FontUnderlineType UnderlineKind()
	{
			return (MellaRio.FontUnderlineType)((styleFlags & 126976) >> 12);
	}
	public void SetUnderlineKind(MellaRio.FontUnderlineType value)
	{
			byte style = (byte)value;
			styleFlags &= -126977;
			styleFlags |= style << 12;
			RaiseChange(RecordKind4.Underline);
	}

	///<summary>
	///Font family
	///</summary>
	internal byte FontFamily
	{
		get
		{
			return fontFamily;
		}
		set
		{
			fontFamily = value;
			RaiseChange(RecordKind4.FontFamily);
		}
	}

	///<summary>
	///Font name
	///</summary>
	public string FontName()
	{
			return fontName;
	}
	public void SetFontName(string value)
	{
			int key = 3;
			fontName = value;
			RaiseChange(RecordKind4.FontName);
			string name = fontName;
			if (name != null
				&& (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
					|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
					|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
			{
				charSet = 134;
			}
			else
			{
				charSet = 0;
			}
			LineMode = ConnectorKind2.None;
	}

	///<summary>
	///Sets the font name and the matching character set
	///</summary>
	internal void SetName(string name)
	{
		int key = 8;
		fontName = name;
		RaiseChange(RecordKind4.FontName);
		string current = fontName;
		if (current != null
			&& (current == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
				|| current == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
				|| current == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			charSet = 134;
			return;
		}
		charSet = 0;
	}

	///<summary>
	///Sets the font name, the matching character set and the baseline mode
	///</summary>
	internal void SetNameMode(string name, ConnectorKind2 mode)
	{
		int key = 10;
		fontName = name;
		RaiseChange(RecordKind4.FontName);
		string current = fontName;
		if (current != null
			&& (current == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
				|| current == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
				|| current == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)))
		{
			charSet = 134;
		}
		else
		{
			charSet = 0;
		}
		LineMode = mode;
	}

	///<summary>
	///Localized font name, or the font name when none is set
	///</summary>
	internal string DisplayName
	{
		get
		{
			if (string.IsNullOrEmpty(localizedName))
			{
				return fontName;
			}
			return localizedName;
		}
	}

	///<summary>
	///Used to succeed font name
	///</summary>
	internal string LocalizedName
	{
		set
		{
			localizedName = value;
		}
	}

	///<summary>
	///Font size in points
	///</summary>
	public double Size()
	{
		return heightTwips / 20d;
	}

	public void Size(double value)
	{
		int key = 13;
		if (!(value >= 1d) || !(value <= 409d))
		{
			throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		heightTwips = (ushort)(value * 20d);
		RaiseChange(RecordKind4.FontSize);
	}

	///<summary>
	///Font size in whole points
	///</summary>
	public int IntegerSize()
	{
			return heightTwips / 20;
	}
	public void SetIntegerSize(int value)
	{
			int key = 12;
			if (value < 1 || value > 409)
			{
				throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
			}
			heightTwips = (ushort)(value * 20);
			RaiseChange(RecordKind4.FontSize);
	}

	///<summary>
	///Sets the font size without notifying the owner
	///</summary>
	internal void SetSize(double size)
	{
		heightTwips = (ushort)(size * 20d);
	}

	///<summary>
	///Font height in twips
	///</summary>
	internal int HeightTwips
	{
		get
		{
			return heightTwips;
		}
		set
		{
			heightTwips = (ushort)value;
			RaiseChange(RecordKind4.FontSize);
		}
	}

	///<summary>
	///Theme color of the font
	///</summary>
	public WeightedBinding ColorSource
	{
		get
		{
			if (formatData.Kind() == FormulaErrorKind.Theme)
			{
				ResultKind binding = CodeConverter.IntToHandle(formatData.Rgb());
				return new WeightedBinding(binding, formatData.Tint());
			}
			return null;
		}
		set
		{
			formatData.SetColor(FormulaErrorKind.Theme, CodeConverter.HandleToInt(value.Binding));
			formatData.Tint(value.Weight);
			RaiseChange(RecordKind4.FontColor);
		}
	}

	///<summary>
	///Font color
	///</summary>
	public System.Drawing.Color Color()
	{
			if (formatData.IsSystem())
			{
				return System.Drawing.Color.Black;
			}
			return formatData.ResolveColor(sheet.rgl());
	}
	public void SetColor(System.Drawing.Color value)
	{
			if (value.IsEmpty)
			{
				formatData.IsSystem(true);
			}
			else
			{
				formatData.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
			}
			formatData.ClearEffects();
			RaiseChange(RecordKind4.FontColor);
	}

	///<summary>
	///Indicates whether fonts are equal in value
	///</summary>
	public bool IsEquivalentTo(FontInfo2 other)
	{
		return formatData.IsSameAs(other.formatData)
			&& heightTwips == other.heightTwips
			&& fontName == other.fontName
			&& styleFlags == other.styleFlags
			&& weight == other.weight;
	}

	internal bool IsFormatEqual(FontInfo2 other)
	{
		return formatData.IsSameAs(other.formatData)
			&& heightTwips == other.heightTwips
			&& fontName == other.fontName
			&& styleFlags == other.styleFlags
			&& weight == other.weight
			&& scriptOffset == other.scriptOffset;
	}

	internal bool IsLayoutEqual(FontInfo2 other)
	{
		return formatData.IsSameAs(other.formatData)
			&& heightTwips == other.heightTwips
			&& fontName == other.fontName
			&& styleFlags == other.styleFlags
			&& changedFields == other.changedFields
			&& weight == other.weight
			&& scriptOffset == other.scriptOffset;
	}

	internal bool IsEqualWith(FontInfo2 other, Workbook2 book, Workbook2 otherBook)
	{
		return formatData.IsEqualTo(other.formatData, book, otherBook)
			&& heightTwips == other.heightTwips
			&& fontName == other.fontName
			&& styleFlags == other.styleFlags
			&& weight == other.weight
			&& scriptOffset == other.scriptOffset;
	}

	///<summary>
	///Copy object
	///</summary>
	///<param name="other">Source object to copy from.</param>
	internal void CopyFrom(FontInfo2 other)
	{
		charSet = other.charSet;
		if (object.ReferenceEquals(sheet, other.sheet) || other.formatData.Kind() != FormulaErrorKind.Indexed)
		{
			formatData.CopyFrom(other.formatData);
		}
		else
		{
			formatData.SetColor(FormulaErrorKind.Rgb, other.formatData.ResolveArgb(other.sheet.rgl()));
		}
		fontFamily = other.fontFamily;
		heightTwips = other.heightTwips;
		fontName = other.fontName;
		changedFields = other.changedFields;
		styleFlags = other.styleFlags;
		weight = other.weight;
		index = other.index;
		scriptOffset = other.scriptOffset;
	}

	///<summary>
	///RecordTable index
	///</summary>
	internal int Index()
	{
		return index;
	}

	internal void Index(int value)
	{
		index = value;
	}

	public bool HasCustomFlag
	{
		get
		{
			return (styleFlags & 131072) != 0;
		}
		set
		{
			if (value)
			{
				styleFlags |= 131072;
				return;
			}
			styleFlags &= -131073;
		}
	}

	///<summary>
	///Offset from baseline
	///</summary>
	internal ConnectorKind2 LineMode
	{
		get
		{
			switch ((styleFlags >> 7) & 3)
			{
				case 0:
					return ConnectorKind2.None;
				case 1:
					return ConnectorKind2.Superscript;
				case 2:
					return ConnectorKind2.Subscript;
				default:
					return ConnectorKind2.None;
			}
		}
		set
		{
			short mode = 0;
			switch (value)
			{
				case ConnectorKind2.Superscript:
					mode = 1;
					break;
				case ConnectorKind2.Subscript:
					mode = 2;
					break;
			}
			styleFlags &= -385;
			if (mode != 0)
			{
				styleFlags |= mode << 7;
				RaiseChange(RecordKind4.Baseline);
			}
		}
	}

	///<summary>
	///Indicates whether the font is outlined
	///</summary>
	internal bool IsOutlined
	{
		get
		{
			return (styleFlags & 512) != 0;
		}
		set
		{
			if (value)
			{
				styleFlags |= 512;
			}
			else
			{
				styleFlags &= -513;
			}
			RaiseChange(RecordKind4.Outline);
		}
	}

	///<summary>
	///Indicates whether the font is embossed
	///</summary>
	internal bool IsEmbossed
	{
		get
		{
			return (styleFlags & 1024) != 0;
		}
		set
		{
			if (value)
			{
				styleFlags |= 1024;
			}
			else
			{
				styleFlags &= -1025;
			}
			RaiseChange(RecordKind4.Emboss);
		}
	}

	///<summary>
	///Indicates whether the font is engraved
	///</summary>
	internal bool IsEngraved
	{
		get
		{
			return (styleFlags & 2048) != 0;
		}
		set
		{
			if (value)
			{
				styleFlags |= 2048;
			}
			else
			{
				styleFlags &= -2049;
			}
			RaiseChange(RecordKind4.Engrave);
		}
	}

	///<summary>
	///Sets default value
	///</summary>
	internal void ResetExtraFlags()
	{
		changedFields = 0;
	}

	///<summary>
	///Indicates whether fonts have the same changed fields
	///</summary>
	///<param name="other"/>
	///<returns>True equal fonts.</returns>
	internal bool HasSameExtraFlags(FontInfo2 other)
	{
		return changedFields == other.changedFields;
	}

	///<summary>
	///Copies the fields that were changed in the source font
	///</summary>
	///<param name="other">Source object to copy from.</param>
	internal void CopyPropertiesFrom(FontInfo2 other)
	{
		if (other.ShouldNotify(RecordKind4.FontName))
		{
			SetName(other.fontName);
		}
		if (other.ShouldNotify(RecordKind4.FontSize))
		{
			SetIntegerSize(other.IntegerSize());
		}
		if (other.ShouldNotify(RecordKind4.FontColor))
		{
			formatData.CopyFrom(other.formatData);
			RaiseChange(RecordKind4.FontColor);
		}
		if (other.ShouldNotify(RecordKind4.Italic))
		{
			SetIsItalic(other.IsItalic());
		}
		if (other.ShouldNotify(RecordKind4.Strikeout))
		{
			SetIsStrikeout(other.IsStrikeout());
		}
		if (other.ShouldNotify(RecordKind4.ScriptOffset))
		{
			RawScriptOffset = other.RawScriptOffset;
		}
		if (other.ShouldNotify(RecordKind4.Underline))
		{
			SetUnderlineKind(other.UnderlineKind());
		}
		if (other.ShouldNotify(RecordKind4.FontWeight))
		{
			Weight = other.Weight;
		}
	}

	///<summary>
	///Append data to data array
	///</summary>
	///<param name="builder">Default convert data</param>
	internal void AppendTo(StringBuilder builder)
	{
		builder.Append(charSet.ToString());
		builder.Append(Color().ToString());
		builder.Append(fontFamily.ToString());
		builder.Append(heightTwips.ToString());
		builder.Append(styleFlags.ToString());
		builder.Append(fontName);
		builder.Append(weight.ToString());
	}

	///<summary>
	///Reads the font from the record's array of bytes
	///</summary>
	///<param name="data">Array of bytes of the record</param>
	internal void LoadFromBytes(byte[] data)
	{
		int key = 2;
		heightTwips = BitConverter.ToUInt16(data, 0);
		RaiseChange(RecordKind4.FontSize);
		int flag = data[2] & 1;
		if (flag != 1)
		{
			weight = 400;
		}
		else
		{
			weight = 700;
		}
		flag = data[2] & 2;
		SetIsItalic(flag != 0);
		flag = data[2] & 8;
		SetIsStrikeout(flag != 0);
		int colorIndex = BitConverter.ToUInt16(data, 4);
		if (colorIndex >= 64)
		{
			formatData.IsSystem(true);
		}
		else
		{
			formatData.SetColor(FormulaErrorKind.Indexed, colorIndex);
		}
		Weight = BitConverter.ToUInt16(data, 6);
		byte script = data[8];
		switch (script)
		{
			case 1:
				IsSuperscript(true);
				break;
			case 2:
				IsSubscript(true);
				break;
		}
		byte underline = data[10];
		switch (underline)
		{
			case 1:
				SetUnderlineKind(MellaRio.FontUnderlineType.Single);
				break;
			case 2:
				SetUnderlineKind(MellaRio.FontUnderlineType.Double);
				break;
			case 33:
				SetUnderlineKind(MellaRio.FontUnderlineType.SingleAccounting);
				break;
			case 34:
				SetUnderlineKind(MellaRio.FontUnderlineType.DoubleAccounting);
				break;
			default:
				SetUnderlineKind(MellaRio.FontUnderlineType.None);
				break;
		}
		fontFamily = data[11];
		charSet = data[12];
		byte encoding = data[15];
		switch (encoding)
		{
			case 0:
				fontName = Encoding.ASCII.GetString(data, 16, data[14]);
				break;
			case 1:
				fontName = Encoding.Unicode.GetString(data, 16, data[14] * 2);
				break;
			default:
				throw new CriteriaException(StatusCode.InvalidArgument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		string name = fontName;
		if (name == null)
		{
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
			|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			weight = 700;
			return;
		}
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
			|| name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key))
		{
			SetIsItalic(true);
		}
	}

	///<summary>
	///Indicates whether the specified font field was changed
	///</summary>
	///<param name="kind">Field that should be checked.</param>
	///<returns>True if the field was changed otherwise return false.</returns>
	internal bool ShouldNotify(RecordKind4 kind)
	{
		switch (kind)
		{
			case RecordKind4.Any:
				return changedFields != 0;
			case RecordKind4.FontSize:
				return (changedFields & 256) != 0;
			case RecordKind4.FontName:
				return (changedFields & 128) != 0;
			case RecordKind4.FontFamily:
				return (changedFields & 2) != 0;
			case RecordKind4.CharSet:
				return (changedFields & 4) != 0;
			case RecordKind4.FontColor:
				return (changedFields & 512) != 0;
			case RecordKind4.FontWeight:
				return (changedFields & 1024) != 0;
			case RecordKind4.Italic:
				return (changedFields & 2048) != 0;
			case RecordKind4.Underline:
				return (changedFields & 8192) != 0;
			case RecordKind4.Strikeout:
				return (changedFields & 4096) != 0;
			case RecordKind4.Subscript:
				return (changedFields & 1) != 0 && IsSubscript();
			case RecordKind4.Superscript:
				return (changedFields & 1) != 0 && IsSuperscript();
			case RecordKind4.ScriptOffset:
				return (changedFields & 1) != 0;
			case RecordKind4.Baseline:
				return (changedFields & 8) != 0;
			case RecordKind4.Outline:
				return (changedFields & 16) != 0;
			case RecordKind4.Emboss:
				return (changedFields & 32) != 0;
			case RecordKind4.Engrave:
				return (changedFields & 64) != 0;
			default:
				return false;
		}
	}

	///<summary>
	///Marks the field as changed and notifies the owner
	///</summary>
	///<param name="kind">Field that was changed.</param>
	internal void RaiseChange(RecordKind4 kind)
	{
		switch (kind)
		{
			case RecordKind4.FontSize:
				changedFields |= 256;
				break;
			case RecordKind4.FontName:
				changedFields |= 128;
				break;
			case RecordKind4.FontFamily:
				changedFields |= 2;
				break;
			case RecordKind4.CharSet:
				changedFields |= 4;
				break;
			case RecordKind4.FontColor:
				changedFields |= 512;
				break;
			case RecordKind4.FontWeight:
				changedFields |= 1024;
				break;
			case RecordKind4.Italic:
				changedFields |= 2048;
				break;
			case RecordKind4.Underline:
				changedFields |= 8192;
				break;
			case RecordKind4.Strikeout:
				changedFields |= 4096;
				break;
			case RecordKind4.Subscript:
			case RecordKind4.Superscript:
				break;
			case RecordKind4.ScriptOffset:
				changedFields |= 1;
				break;
			case RecordKind4.Baseline:
				changedFields |= 8;
				break;
			case RecordKind4.Outline:
				changedFields |= 16;
				break;
			case RecordKind4.Emboss:
				changedFields |= 32;
				break;
			case RecordKind4.Engrave:
				changedFields |= 64;
				break;
		}
		if (tag == null)
		{
			return;
		}
		CellFormat7 format = tag as CellFormat7;
		if (format != null)
		{
			if (!format.HasBottomBorder())
			{
				format.HasBottomBorder(true);
			}
			return;
		}
		LayoutCursor cursor = tag as LayoutCursor;
		if (cursor == null)
		{
			return;
		}
		switch (kind)
		{
			case RecordKind4.FontSize:
			case RecordKind4.FontFamily:
			case RecordKind4.FontWeight:
			case RecordKind4.Italic:
				cursor.Measure(IntegerSize());
				break;
		}
	}

	///<summary>
	///Style of the font (bold, italic,...)
	///</summary>
	internal System.Drawing.FontStyle ToFontStyle()
	{
		int bold = IsBold() ? 1 : 0;
		return (System.Drawing.FontStyle)(bold
			| (IsItalic() ? 2 : 0)
			| (IsStrikeout() ? 8 : 0)
			| (UnderlineKind() != MellaRio.FontUnderlineType.None ? 4 : 0));
	}

	public string ToString4()
	{
		int key = 13;
		StringBuilder builder = new StringBuilder();
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		builder.Append(fontName);
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + Size());
		if (!IsBold() && !IsItalic())
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (IsBold())
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		if (IsItalic())
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		}
		switch (UnderlineKind())
		{
			case MellaRio.FontUnderlineType.Single:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			case MellaRio.FontUnderlineType.Double:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			case MellaRio.FontUnderlineType.SingleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
			case MellaRio.FontUnderlineType.DoubleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
				break;
		}
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + Color);
		builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
		return builder.ToString();
	}
}
