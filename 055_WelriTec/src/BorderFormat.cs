/*
 * Stores one border's line style, width, color, distance from text, shadow and frame flag, either
 * in its own fields or by reading another BorderFormat looked up in a parent collection by key.
 * While a parent is set, the getters delegate to it. The style, width, color, distance, shadow and
 * frame setters first call Detach, which copies the parent's resolved values into this instance
 * and drops the parent, so a write never reaches the shared source. Static tables map styles to
 * dash patterns, per-line width ratios, mirrored pairs and ranking weights. Static helpers use
 * them to compute rendered widths, and SelectDominant uses them to choose between two competing
 * borders.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal class BorderFormat

{

	/// <summary>
	/// Upper bound checked in SetLineWidthCore; SetLineWidth throws above it, while
	/// SetLineWidthUnchecked carries on with whatever aco.ᜁ returns.
	/// </summary>
	private const int MaxLineWidth = 31;



	/// <summary>
	/// Distances outside 0 to 31 throw in SetDistanceFromText and are pinned to the nearer end in
	/// SetDistanceFromTextUnchecked.
	/// </summary>
	private const int MaxDistanceFromText = 31;



	/// <summary>
	/// When non-null the instance is inherited: getters resolve through parent.ᜁ(key) instead of
	/// the local fields.
	/// </summary>
	private km parent;



	/// <summary>
	/// Lookup key into parent; CopyFrom also overwrites it with the source's key.
	/// </summary>
	private int key;



	private BorderStyle lineStyle = WelriTec.Documents.BorderStyle.None;



	/// <summary>
	/// Kept as given for art styles (value 64 and up); for other styles it is converted through
	/// sprṜ on both write and read.
	/// </summary>
	private int rawLineWidth;



	/// <summary>
	/// Color.Empty marks an unset color, which is why Reset tests IsEmpty rather than comparing
	/// values.
	/// </summary>
	private Color color = Color.Empty;



	/// <summary>
	/// Whole units only, since SetDistanceFromTextCore truncates its double argument with an int
	/// cast.
	/// </summary>
	private int rawDistanceFromText;



	private bool shadow;



	private bool frame;



	/// <summary>
	/// The three attribute strings take part in equality and hashing, but their setters neither
	/// detach nor notify, and Detach overwrites them with the parent's values.
	/// </summary>
	private string firstAttribute;



	private string secondAttribute;



	private string thirdAttribute;



	/// <summary>
	/// Relative dash and gap lengths per dashed style; GetDashPattern scales a copy by the line
	/// width, so these arrays are never changed.
	/// </summary>
	private static readonly Hashtable dashPatterns;



	/// <summary>
	/// One float per dashed style; GetDashUnit returns it without using the width.
	/// </summary>
	private static readonly Hashtable dashUnits;



	/// <summary>
	/// One ratio per drawn line or gap for multi-line styles, so the array length is the line
	/// count; negative entries are turned positive before use.
	/// </summary>
	private static readonly Hashtable lineWidthRatios;



	/// <summary>
	/// Only the thin-thick to thick-thin direction is stored, so AreMirrored looks the pair up both
	/// ways.
	/// </summary>
	private static readonly Hashtable mirroredStyles;



	/// <summary>
	/// Ranking used by GetStyleWeight and SelectDominant; Hairline shares Single's rank of 1, and
	/// styles absent from the table count as 0.
	/// </summary>
	private static readonly Hashtable styleWeights;



	/// <summary>
	/// Shared instance built by the parameterless constructor, so it has no parent and no visible
	/// line.
	/// </summary>
	internal static readonly BorderFormat Default;

	/// <summary>
	/// Default is created before the tables are filled; this works because Reset, the only code the
	/// constructor runs, reads none of them.
	/// </summary>
	static BorderFormat()
	{
		Default = new BorderFormat();
		dashPatterns = new Hashtable();
		dashPatterns.Add(WelriTec.Documents.BorderStyle.Dot, new float[2] { 1f, 1f });
		dashPatterns.Add(WelriTec.Documents.BorderStyle.DashSmallGap, new float[2] { 4f, 1f });
		dashPatterns.Add(WelriTec.Documents.BorderStyle.DashLargeGap, new float[2] { 4f, 4f });
		dashPatterns.Add(WelriTec.Documents.BorderStyle.DotDash, new float[4] { 7f, 3f, 3f, 3f });
		dashPatterns.Add(WelriTec.Documents.BorderStyle.DotDotDash, new float[6] { 6f, 2f, 2f, 2f, 2f, 2f });
		dashUnits = new Hashtable();
		dashUnits.Add(WelriTec.Documents.BorderStyle.Dot, 2f);
		dashUnits.Add(WelriTec.Documents.BorderStyle.DashSmallGap, 5f);
		dashUnits.Add(WelriTec.Documents.BorderStyle.DashLargeGap, 8f);
		dashUnits.Add(WelriTec.Documents.BorderStyle.DotDash, 16f);
		dashUnits.Add(WelriTec.Documents.BorderStyle.DotDotDash, 16f);
		lineWidthRatios = new Hashtable();
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.Double, new float[3] { 1f, 1f, 1f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.Triple, new float[5] { 1f, 1f, 1f, 1f, 1f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThinThickSmallGap, new float[3] { 1f, -0.75f, -0.75f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThickThinSmallGap, new float[3] { -0.75f, -0.75f, 1f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThinThickMediumGap, new float[3] { 1f, 0.5f, 0.5f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThickThinMediumGap, new float[3] { 0.5f, 0.5f, 1f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThinThickLargeGap, new float[3] { -1.5f, 1f, -0.75f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThickThinLargeGap, new float[3] { -0.75f, 1f, -1.5f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThinThickThinSmallGap, new float[5] { -0.75f, -0.75f, 1f, -0.75f, -0.75f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThinThickThinMediumGap, new float[5] { 0.5f, 0.5f, 1f, 0.5f, 0.5f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.ThinThickThinLargeGap, new float[5] { -0.75f, 1f, -1.5f, 1f, -0.75f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.Emboss3D, new float[5] { 0.25f, 0f, 1f, 0f, 0.25f });
		lineWidthRatios.Add(WelriTec.Documents.BorderStyle.Engrave3D, new float[5] { 0.25f, 0f, 1f, 0f, 0.25f });
		mirroredStyles = new Hashtable();
		mirroredStyles.Add(WelriTec.Documents.BorderStyle.ThinThickSmallGap, WelriTec.Documents.BorderStyle.ThickThinSmallGap);
		mirroredStyles.Add(WelriTec.Documents.BorderStyle.ThinThickMediumGap, WelriTec.Documents.BorderStyle.ThickThinMediumGap);
		mirroredStyles.Add(WelriTec.Documents.BorderStyle.ThinThickLargeGap, WelriTec.Documents.BorderStyle.ThickThinLargeGap);
		styleWeights = new Hashtable(27);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Single, 1);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Thick, 2);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Double, 3);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Dot, 4);
		styleWeights.Add(WelriTec.Documents.BorderStyle.DashLargeGap, 5);
		styleWeights.Add(WelriTec.Documents.BorderStyle.DotDash, 8);
		styleWeights.Add(WelriTec.Documents.BorderStyle.DotDotDash, 9);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Triple, 10);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThinThickSmallGap, 11);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThickThinSmallGap, 12);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThinThickThinSmallGap, 13);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThinThickMediumGap, 14);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThickThinMediumGap, 15);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThinThickThinMediumGap, 16);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThinThickLargeGap, 17);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThickThinLargeGap, 18);
		styleWeights.Add(WelriTec.Documents.BorderStyle.ThinThickThinLargeGap, 19);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Wave, 20);
		styleWeights.Add(WelriTec.Documents.BorderStyle.DoubleWave, 21);
		styleWeights.Add(WelriTec.Documents.BorderStyle.DashSmallGap, 22);
		styleWeights.Add(WelriTec.Documents.BorderStyle.DashDotStroker, 23);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Emboss3D, 24);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Engrave3D, 25);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Outset, 26);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Inset, 27);
		styleWeights.Add(WelriTec.Documents.BorderStyle.None, 0);
		styleWeights.Add(WelriTec.Documents.BorderStyle.Hairline, 1);
	}



	internal BorderFormat()
	{
		Reset();
	}



	/// <summary>
	/// Sets the fields directly without Reset; distance, shadow, frame and attributes keep their
	/// initial values and there is no parent.
	/// </summary>
	internal BorderFormat(BorderStyle style, int width, Color borderColor)
	{
		lineStyle = style;
		rawLineWidth = width;
		color = borderColor;
	}



	/// <summary>
	/// Creates an inherited border whose values all come from the parent entry until a setter
	/// detaches it.
	/// </summary>
	internal BorderFormat(km parentCollection, int parentKey)
	{
		parent = parentCollection;
		key = parentKey;
	}



	/// <summary>
	/// Drops any parent first, so afterwards the instance is standalone even if it was inherited;
	/// the attributes are cleared after the change notification, without one of their own.
	/// </summary>
	public void Reset()
	{
		parent = null;
		NotifyChanging(lineStyle != BorderStyle.None, Shape.PrId.LineStyle, lineStyle);
		lineStyle = BorderStyle.None;
		NotifyChanging(rawLineWidth != 0, Shape.PrId.RawLineWidth, rawLineWidth);
		rawLineWidth = 0;
		NotifyChanging(!color.IsEmpty, Shape.PrId.Color, color);
		color = Color.Empty;
		NotifyChanging(rawDistanceFromText != 0, Shape.PrId.RawDistanceFromText, rawDistanceFromText);
		rawDistanceFromText = 0;
		NotifyChanging(shadow, Shape.PrId.Shadow, shadow);
		shadow = false;
		NotifyChanging(frame, Shape.PrId.Frame, frame);
		frame = false;
		NotifyChanged(this);
		firstAttribute = null;
		secondAttribute = null;
		thirdAttribute = null;
	}



	/// <summary>
	/// Resolves through the parent chain when inherited, otherwise returns the local field.
	/// </summary>
	public BorderStyle GetLineStyle()
	{
		return (!HasParent()) ? lineStyle : GetParentBorder().GetLineStyle();
	}



	/// <summary>
	/// Choosing None also zeros the width; that SetLineWidth(0) call does not loop back here,
	/// because SetLineWidthCore only sets a style when the width is above zero.
	/// </summary>
	public void SetLineStyle(BorderStyle value)
	{
		Detach();
		NotifyChanging(lineStyle != value, Shape.PrId.LineStyle, lineStyle);
		lineStyle = value;
		if (value == BorderStyle.None)
		{
			SetLineWidth(0d);
		}
		NotifyChanged(this);
	}



	/// <summary>
	/// For a non-art style the stored integer is converted back through sprṜ.dbw, so the value
	/// compared in EqualsBorder and CanMergeWith is in those converted units.
	/// </summary>
	public double GetLineWidth()
	{
		if (HasParent())
		{
			return GetParentBorder().GetLineWidth();
		}
		if (IsArtStyle())
		{
			return rawLineWidth;
		}
		return sprṜ.dbw(rawLineWidth);
	}



	public void SetLineWidth(double value)
	{
		SetLineWidthCore(value, true);
	}



	/// <summary>
	/// A visible border with zero width is treated as 0.25 wide for rendering; a None border with
	/// zero width stays 0.
	/// </summary>
	internal double GetEffectiveLineWidth()
	{
		double width = GetLineWidth();
		if (width == 0d && IsVisible())
		{
			return 0.25;
		}
		return width;
	}



	/// <summary>
	/// Style values from 64 upward count as art styles, which changes how the width is stored and
	/// read.
	/// </summary>
	internal bool IsArtStyle()
	{
		return (int)GetLineStyle() >= 64;
	}



	public bool IsVisible()
	{
		return GetLineStyle() != BorderStyle.None;
	}



	/// <summary>
	/// True if any one of a real style, a positive width or a positive spacing is present, for
	/// example None, 0 and 2 gives true.
	/// </summary>
	internal static bool HasBorder(BorderStyle style, float width, float spacing)
	{
		if (style != BorderStyle.None || width > 0f)
		{
			return true;
		}
		return spacing > 0f;
	}



	internal float GetRenderedLineWidth()
	{
		return GetTotalLineWidth(GetLineStyle(), (float)GetEffectiveLineWidth());
	}



	internal float GetTotalWidth()
	{
		if (!IsVisible())
		{
			return 0f;
		}
		float num = GetRenderedLineWidth();
		if (GetShadow())
		{
			num *= 2f;
		}
		return num + (float)GetDistanceFromText();
	}



	public Color GetColor()
	{
		return GetEffectiveColor();
	}



	public void SetColor(Color value)
	{
		this.ApplyColor(value);
	}



	/// <summary>
	/// GetColor returns this same resolved value, so both honour inheritance.
	/// </summary>
	internal Color GetEffectiveColor()
	{
		return (!HasParent()) ? color : GetParentBorder().GetEffectiveColor();
	}



	/// <summary>
	/// Detach runs before the write so the new color lands in a standalone copy and not in an
	/// instance that still reads its parent.
	/// </summary>
	internal void ApplyColor(Color value)
	{
		Detach();
		NotifyChanging(color != value, Shape.PrId.Color, color);
		color = value;
		NotifyChanged(this);
	}



	public double GetDistanceFromText()
	{
		return (!HasParent()) ? rawDistanceFromText : GetParentBorder().GetDistanceFromText();
	}



	/// <summary>
	/// Throws outside 0 to 31; use SetDistanceFromTextUnchecked to pin the value into range
	/// instead.
	/// </summary>
	public void SetDistanceFromText(double value)
	{
		this.SetDistanceFromTextCore(value, true);
	}



	public bool GetShadow()
	{
		return (!HasParent()) ? shadow : GetParentBorder().GetShadow();
	}



	public void SetShadow(bool value)
	{
		Detach();
		NotifyChanging(shadow != value, Shape.PrId.Shadow, shadow);
		shadow = value;
		NotifyChanged(this);
	}



	internal bool GetFrame()
	{
		return (!HasParent()) ? frame : GetParentBorder().GetFrame();
	}



	internal void SetFrame(bool value)
	{
		Detach();
		NotifyChanging(frame != value, Shape.PrId.Frame, frame);
		frame = value;
		NotifyChanged(this);
	}



	/// <summary>
	/// The attribute accessors read and write the local fields even while a parent is set.
	/// </summary>
	internal string GetFirstAttribute()
	{
		return firstAttribute;
	}



	internal void SetFirstAttribute(string value)
	{
		firstAttribute = value;
	}



	internal string GetSecondAttribute()
	{
		return secondAttribute;
	}



	internal void SetSecondAttribute(string value)
	{
		secondAttribute = value;
	}



	internal string GetThirdAttribute()
	{
		return thirdAttribute;
	}







	internal void SetThirdAttribute(string value)
	{
		thirdAttribute = value;
	}



	/// <summary>
	/// Returns the local stored width, not the parent's, and without the sprṜ conversion applied by
	/// GetLineWidth.
	/// </summary>
	internal int GetRawLineWidth()
	{
		return rawLineWidth;
	}


	
	/// <summary>
	/// Does not detach; callers that may be inherited must call Detach first, as SetLineWidthCore
	/// does.
	/// </summary>
	internal void SetRawLineWidth(int value)
	{
		NotifyChanging(rawLineWidth != value, Shape.PrId.RawLineWidth, rawLineWidth);
		rawLineWidth = value;
		NotifyChanged(this);
	}



	internal int GetRawDistanceFromText()
	{
		return rawDistanceFromText;
	}







	internal void SetRawDistanceFromText(int value)
	{
		NotifyChanging(rawDistanceFromText != value, Shape.PrId.RawDistanceFromText, rawDistanceFromText);
		rawDistanceFromText = value;
		NotifyChanged(this);
	}



	/// <summary>
	/// Multi-line styles report the length of their ratio array, for example 3 for Double and 5 for
	/// Triple; every other style reports 1.
	/// </summary>
	internal int GetLineCount()
	{
		float[] array = (float[])lineWidthRatios[GetLineStyle()];
		if (array != null)
		{
			return array.Length;
		}
		return 1;
	}



	internal void SetLineWidthUnchecked(double value)
	{
		this.SetLineWidthCore(value, false);
	}



	/// <summary>
	/// Shared by SetLineWidth (throws) and SetLineWidthUnchecked (tolerates), which differ only in
	/// the flag.
	/// </summary>
	private void SetLineWidthCore(double value, bool throwIfOutOfRange)
	{
		// If aco.ᜁ returns anything other than the input, the checked path throws
		// ArgumentOutOfRangeException; the unchecked path continues with the returned value.
		double clamped = aco.ᜁ(value, 0d, MaxLineWidth);
		if (clamped != value && throwIfOutOfRange)
		{
			throw new ArgumentOutOfRangeException(ColumnCollection.b("", 5));
		}
		// Must precede SetRawLineWidth, which does not detach; otherwise the width would be
		// written locally while GetLineWidth still reads the parent.
		Detach();
		int width = IsArtStyle() ? aco.ᜂ(clamped) : sprṜ.ᜌ(clamped);
		this.SetRawLineWidth(width);
		// Giving a None border a positive width switches it to Single so that it becomes visible.
		if (clamped > 0d && GetLineStyle() == BorderStyle.None)
		{
			this.SetLineStyle(BorderStyle.Single);
		}
	}



	internal void SetDistanceFromTextUnchecked(double value)
	{
		this.SetDistanceFromTextCore(value, false);
	}



	/// <summary>
	/// Negative values and values above 31 either throw or are replaced by 0 or 31, depending on
	/// the flag.
	/// </summary>
	private void SetDistanceFromTextCore(double value, bool throwIfOutOfRange)
	{
		if (value < 0d)
		{
			if (throwIfOutOfRange)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.b("", 15));
			}
			value = 0d;
		}
		else if (value > MaxDistanceFromText)
		{
			if (throwIfOutOfRange)
			{
				throw new ArgumentOutOfRangeException(ColumnCollection.b("", 15));
			}
			value = MaxDistanceFromText;
		}
		Detach();
		// The int cast truncates, so 2.7 is stored as 2.
		this.SetRawDistanceFromText((int)value);
	}



	/// <summary>
	/// Compares resolved values, so an inherited border equals a standalone one holding the same
	/// values; the attributes are compared by string value.
	/// </summary>
	internal bool EqualsBorder(BorderFormat other)
	{
		if (object.ReferenceEquals(null, other))
		{
			return false;
		}
		if (object.ReferenceEquals(this, other))
		{
			return true;
		}
		if (GetLineStyle() != other.GetLineStyle())
		{
			return false;
		}
		if (GetLineWidth() != other.GetLineWidth())
		{
			return false;
		}
		if (!GetEffectiveColor().Equals(other.GetEffectiveColor()))
		{
			return false;
		}
		if (GetDistanceFromText() != other.GetDistanceFromText())
		{
			return false;
		}
		if (GetFrame() != other.GetFrame())
		{
			return false;
		}
		if (GetShadow() != other.GetShadow())
		{
			return false;
		}
		if (GetFirstAttribute() != other.GetFirstAttribute())
		{
			return false;
		}
		if (GetSecondAttribute() != other.GetSecondAttribute())
		{
			return false;
		}
		return GetThirdAttribute() == other.GetThirdAttribute();
	}



	/// <summary>
	/// Exact type match is required, so an instance of a derived type never equals a BorderFormat.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (object.ReferenceEquals(null, obj))
		{
			return false;
		}
		if (object.ReferenceEquals(this, obj))
		{
			return true;
		}
		if (obj.GetType() != typeof(BorderFormat))
		{
			return false;
		}
		return this.EqualsBorder((BorderFormat)obj);
	}



	/// <summary>
	/// Mixes the local fields with a multiply by 397 and an XOR at each step, with a null attribute
	/// contributing 0.
	/// </summary>
	public override int GetHashCode()
	{
		int hash = (int)lineStyle;
		hash = hash * 397 ^ rawLineWidth;
		hash = hash * 397 ^ color.GetHashCode();
		hash = hash * 397 ^ rawDistanceFromText;
		hash = hash * 397 ^ shadow.GetHashCode();
		hash = hash * 397 ^ frame.GetHashCode();
		hash = hash * 397 ^ (firstAttribute != null ? firstAttribute.GetHashCode() : 0);
		hash = hash * 397 ^ (secondAttribute != null ? secondAttribute.GetHashCode() : 0);
		hash = hash * 397 ^ (thirdAttribute != null ? thirdAttribute.GetHashCode() : 0);
		return hash;
	}



	internal bool IsVisibleAndEquals(BorderFormat other)
	{
		if (IsVisible())
		{
			return this.EqualsBorder(other);
		}
		return false;
	}



	/// <summary>
	/// True when the two resolved styles form a thin-thick and thick-thin pair with the same gap
	/// size, in either order.
	/// </summary>
	internal bool IsMirrorOf(BorderFormat other)
	{
		return AreMirrored(GetLineStyle(), other.GetLineStyle());
	}



	/// <summary>
	/// Both lookups are needed because only one direction is stored, for example ThickThinSmallGap
	/// against ThinThickSmallGap matches through the second check.
	/// </summary>
	internal static bool AreMirrored(BorderStyle first, BorderStyle second)
	{
		if (mirroredStyles.ContainsKey(first) && (BorderStyle)mirroredStyles[first] == second)
		{
			return true;
		}
		if (mirroredStyles.ContainsKey(second))
		{
			return (BorderStyle)mirroredStyles[second] == first;
		}
		return false;
	}



	/// <summary>
	/// Merging needs a visible multi-line style on this border, the same or a mirrored style on the
	/// other, equal line widths and equal frame flags; color is not compared, and mirrored reports
	/// which kind of match was found.
	/// </summary>
	internal bool CanMergeWith(BorderFormat other, out bool mirrored)
	{
		// Single-line styles such as Single or Dot never merge, since GetLineCount returns 1 for
		// them.
		if (!IsVisible() || GetLineCount() == 1)
		{
			mirrored = false;
			return false;
		}
		mirrored = IsMirrorOf(other);
		if (GetLineStyle() != other.GetLineStyle() && !mirrored)
		{
			return false;
		}
		if (GetLineWidth() != other.GetLineWidth())
		{
			return false;
		}
		return GetFrame() == other.GetFrame();
	}



	/// <summary>
	/// Valid only while parent is set; every caller checks HasParent first.
	/// </summary>
	private BorderFormat GetParentBorder()
	{
		return (BorderFormat)parent.ᜁ(key);
	}



	public bool IsInherited()
	{
		return HasParent();
	}



	internal bool HasParent()
	{
		return parent != null;
	}



	/// <summary>
	/// Inherited borders cannot be cloned and throw InvalidOperationException; a standalone one is
	/// copied field by field with MemberwiseClone.
	/// </summary>
	internal BorderFormat Clone()
	{
		if (HasParent())
		{
			throw new InvalidOperationException(ColumnCollection.b("", 16));
		}
		return (BorderFormat)MemberwiseClone();
	}



	/// <summary>
	/// Does nothing for a standalone border; an inherited one takes the parent's resolved values,
	/// key and attributes, then clears parent.
	/// </summary>
	private void Detach()
	{
		if (HasParent())
		{
			// The copy must happen before parent is cleared, because GetParentBorder needs parent
			// to find the source.
			this.CopyFrom(GetParentBorder());
			NotifyChanging(parent != null, Shape.PrId.Parent, parent);
			parent = null;
			NotifyChanged(this);
		}
	}



	/// <summary>
	/// Throws ArgumentNullException for a null source; it reads the source's resolved values
	/// through its getters, except the two raw widths, which come from the source's local fields.
	/// </summary>
	private void CopyFrom(BorderFormat source)
	{
		if (source == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("\x496", 5));
		}
		NotifyChanging(key != source.key, Shape.PrId.Key, key);
		key = source.key;
		NotifyChanging(lineStyle != source.GetLineStyle(), Shape.PrId.LineStyle, lineStyle);
		lineStyle = source.GetLineStyle();
		NotifyChanging(rawLineWidth != source.GetRawLineWidth(), Shape.PrId.RawLineWidth, rawLineWidth);
		rawLineWidth = source.GetRawLineWidth();
		NotifyChanging(color != source.GetEffectiveColor(), Shape.PrId.Color, color);
		color = source.GetEffectiveColor();
		NotifyChanging(rawDistanceFromText != source.GetRawDistanceFromText(), Shape.PrId.RawDistanceFromText, rawDistanceFromText);
		rawDistanceFromText = source.GetRawDistanceFromText();
		NotifyChanging(shadow != source.GetShadow(), Shape.PrId.Shadow, shadow);
		shadow = source.GetShadow();
		NotifyChanging(frame != source.GetFrame(), Shape.PrId.Frame, frame);
		frame = source.GetFrame();
		NotifyChanged(this);
		// The attributes are copied after NotifyChanged, with no notification of their own.
		firstAttribute = source.GetFirstAttribute();
		secondAttribute = source.GetSecondAttribute();
		thirdAttribute = source.GetThirdAttribute();
	}



	/// <summary>
	/// Returns a scaled copy, or null for styles without dashes; DotDash at width 2 gives 14, 6, 6,
	/// 6.
	/// </summary>
	internal static float[] GetDashPattern(BorderStyle style, float width)
	{
		float[] array = (float[])dashPatterns[style];
		if (array != null)
		{
			float[] array2 = (float[])array.Clone();
			for (int i = 0; i < array2.Length; i++)
			{
				array2[i] *= width;
			}
			return array2;
		}
		return null;
	}



	internal static float GetDashUnit(BorderStyle style, float width)
	{
		return (float)dashUnits[style];
	}



	/// <summary>
	/// Negative ratios are made positive and every entry is then multiplied by width:
	/// ThinThickSmallGap at width 2 gives 2, 1.5, 1.5; styles without ratios give a single entry
	/// equal to width.
	/// </summary>
	internal static float[] GetLineWidths(BorderStyle style, float width)
	{
		float[] array = (float[])lineWidthRatios[style];
		if (array != null)
		{
			float[] array2 = (float[])array.Clone();
			for (int i = 0; i < array2.Length; i++)
			{
				if (!(array2[i] >= 0f))
				{
					array2[i] = Math.Abs(array2[i]);
				}
			}
			for (int j = 0; j < array2.Length; j++)
			{
				array2[j] *= width;
			}
			return array2;
		}
		return new float[1] { width };
	}



	internal static int GetLineCount(BorderStyle style)
	{
		float[] array = (float[])lineWidthRatios[style];
		if (array != null)
		{
			return array.Length;
		}
		return 1;
	}



	/// <summary>
	/// Width across all lines and gaps: Double at width 1 gives 3, Emboss3D gives 1.5 × width,
	/// ThinThickSmallGap at width 2 gives 5.
	/// </summary>
	internal static float GetTotalLineWidth(BorderStyle style, float width)
	{
		float num = 0f;
		switch (style)
		{
		case WelriTec.Documents.BorderStyle.None:
		{
			return 0f;
		}
		case WelriTec.Documents.BorderStyle.Double:
		case WelriTec.Documents.BorderStyle.Triple:
		case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
		case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
		case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
		case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
		case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
		case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
		case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
		case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
		case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
		case WelriTec.Documents.BorderStyle.Emboss3D:
		case WelriTec.Documents.BorderStyle.Engrave3D:
		{
			float[] array = GetLineWidths(style, width);
			float[] array2 = array;
			int num2 = 0;
			while (num2 < array2.Length)
			{
				float num3 = array2[num2];
				num += num3;
				num2++;
			}
			return num;
		}
		// These two styles return 0.75 whatever width is passed.
		case WelriTec.Documents.BorderStyle.Thick:
		case WelriTec.Documents.BorderStyle.Hairline:
		{
			return 0.75f;
		}
		case WelriTec.Documents.BorderStyle.Single:
		case WelriTec.Documents.BorderStyle.Dot:
		case WelriTec.Documents.BorderStyle.DashLargeGap:
		case WelriTec.Documents.BorderStyle.DotDash:
		case WelriTec.Documents.BorderStyle.DotDotDash:
		case WelriTec.Documents.BorderStyle.DashSmallGap:
		case WelriTec.Documents.BorderStyle.DashDotStroker:
		case WelriTec.Documents.BorderStyle.Outset:
		{
			return width;
		}
		// Wave styles are wider than their stroke: at width 2, DoubleWave gives 13.5 and Wave
		// gives 5.
		case WelriTec.Documents.BorderStyle.DoubleWave:
		{
			return 6.75f * width;
		}
		case WelriTec.Documents.BorderStyle.Wave:
		{
			return 2.5f * width;
		}
		default:
		{
			return width;
		}
		}
	}



	/// <summary>
	/// A style missing from styleWeights yields 0 instead of a failed cast.
	/// </summary>
	internal int GetStyleWeight()
	{
		object obj = styleWeights[GetLineStyle()];
		if (obj == null)
		{
			return 0;
		}
		return (int)obj;
	}



	/// <summary>
	/// Dot and DashLargeGap always weigh 1; other styles weigh rank times stored width, for example
	/// Double (3) with raw width 4 weighs 12.
	/// </summary>
	internal int GetWeight()
	{
		BorderStyle style = GetLineStyle();
		if (style == WelriTec.Documents.BorderStyle.Dot || style == WelriTec.Documents.BorderStyle.DashLargeGap)
		{
			return 1;
		}
		return GetStyleWeight() * GetRawLineWidth();
	}



	/// <summary>
	/// A null side loses to the other; otherwise the greater weight wins. Ties go to the higher
	/// style rank, then the lower R+B+2G, then the lower B+2G, then the lower green, with first
	/// kept on a full tie.
	/// </summary>
	internal static BorderFormat SelectDominant(BorderFormat first, BorderFormat second)
	{
		if (first == null)
		{
			return second;
		}
		if (second == null)
		{
			return first;
		}
		if (first.GetWeight() > second.GetWeight())
		{
			return first;
		}
		if (first.GetWeight() == second.GetWeight())
		{
			int num = first.GetStyleWeight();
			int num2 = second.GetStyleWeight();
			if (num != num2)
			{
				return (num > num2) ? first : second;
			}
			// The color tie-breaks prefer the smaller sum, for example pure red (255) beats green
			// 0,128,0 (256).
			int num3 = first.GetColorWeight();
			int num4 = second.GetColorWeight();
			if (num3 != num4)
			{
				return (num3 < num4) ? first : second;
			}
			int num5 = first.GetBlueGreenWeight();
			int num6 = second.GetBlueGreenWeight();
			if (num5 != num6)
			{
				return (num5 < num6) ? first : second;
			}
			if (first.GetGreenWeight() <= second.GetGreenWeight())
			{
				return first;
			}
			return second;
		}
		return second;
	}



	/// <summary>
	/// Weights green twice: R + B + 2 × G, computed from the resolved color.
	/// </summary>
	private int GetColorWeight()
	{
		return GetColor().R + GetColor().B + 2 * GetColor().G;
	}



	private int GetBlueGreenWeight()
	{
		return GetColor().B + 2 * GetColor().G;
	}



	private int GetGreenWeight()
	{
		return GetColor().G;
	}



	/// <summary>
	/// True only for style values 0 through 27.
	/// </summary>
	internal bool IsStandardStyle()
	{
		if ((int)GetLineStyle() >= 0)
		{
			return (int)GetLineStyle() <= 27;
		}
		return false;
	}



	/// <summary>
	/// Called before each field write with the changed flag, property id and old value, and
	/// NotifyChanged is called after; both have empty bodies.
	/// </summary>
	internal static void NotifyChanging(params object[] args)
	{
	}



	internal static void NotifyChanged(params object[] args)
	{
	}
}
