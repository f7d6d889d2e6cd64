/*
 * Models a border line for document elements: style, width, color, distance from text, shadow,
 * frame and three art strings. A border can be linked to an owner (spr᭯ plus key), and then every
 * main getter reads the owner's border instead of local fields. Any setter first unlinks, copying
 * the owner's values into local fields so the border becomes standalone without changing what it
 * reports. Static tables built once in the static constructor give dash patterns, compound line
 * layouts, equivalent style pairs and numeric style codes. These feed width calculation,
 * comparison and the PickPreferred ordering when two borders conflict.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Drawing;

internal class Border2
{
   /// <summary>
   /// Both limits are 31; ApplyWidth uses MaxWidth as its upper bound and ApplySpacing uses
   /// MaxSpacing.
   /// </summary>
   private const Int32 MaxWidth = 0x1F;
   private const Int32 MaxSpacing = 0x1F;
   /// <summary>
   /// Owner and key of the border this one defers to; a null parent means the local fields are
   /// authoritative.
   /// </summary>
   private spr᭯ parent;

   private Int32 key;
   private BorderStyle lineStyle;
   /// <summary>
   /// Stored integer width; how it maps to the Width property depends on IsWideStyle (see the Width
   /// getter).
   /// </summary>
   private Int32 rawWidth = 0;
   private Int32 rawSpacing = 0;
   private Boolean shadow = false;
   private Boolean frame = false;
   private String artKey, artValue, artDescription;

   private static readonly Hashtable dashPatterns;
   private static readonly Hashtable styleWidths;
   private static readonly Hashtable compoundPatterns;
   private static readonly Hashtable equivalentStyles;
   private static readonly Hashtable styleCodes;

   /// <summary>
   /// Shared instance built through the parameterless constructor, so it starts reset: no style,
   /// zero width and spacing, empty color.
   /// </summary>
   internal static readonly Border2 Default = new Border2();

   private Color color = Color.Empty;

   internal Border2()
   {
      Reset();
   }

   /// <summary>
   /// Stores width straight into the raw field with no range check or conversion, unlike the Width
   /// setter.
   /// </summary>
   internal Border2(BorderStyle style, Int32 width, Color borderColor)
   {
      lineStyle = style;
      rawWidth = width;
      color = borderColor;
   }

   /// <summary>
   /// Creates a linked border; its own fields keep their defaults and stay unused until a setter
   /// unlinks it.
   /// </summary>
   internal Border2(spr᭯ owner, Int32 ownerKey)
   {
      parent = owner;
      key = ownerKey;
   }

   public void Reset()
   {
      // Parent is cleared first so the border is standalone and the cleared local values below are
      // what it reports afterwards.
      parent = null;

      RecordChange(lineStyle != BorderStyle.None, Shape.PrId.LineStyle, lineStyle);
      lineStyle = BorderStyle.None;

      RecordChange(rawWidth != 0, Shape.PrId.RawLineWidth, rawWidth);
      rawWidth = 0;

      RecordChange(!color.IsEmpty, Shape.PrId.Color, color);
      color = Color.Empty;

      RecordChange(rawSpacing != 0, Shape.PrId.RawDistanceFromText, rawSpacing);
      rawSpacing = 0;

      RecordChange(shadow, Shape.PrId.Shadow, shadow);
      shadow = false;

      RecordChange(frame, Shape.PrId.Frame, frame);
      frame = false;

      NotifyChange(this);
      // The art strings are cleared after the change notification and without their own change
      // records.
      artKey = null;
      artValue = null;
      artDescription = null;
   }

   public BorderStyle LineStyle
   {
      get
      {
         if(!IsLinked)
            return lineStyle;
         return ParentBorder.LineStyle;
      }
      set
      {
         // Unlink runs before the comparison so the old value recorded is the inherited one, not a
         // stale local default.
         Unlink();
         RecordChange(lineStyle != value, Shape.PrId.LineStyle, lineStyle);
         lineStyle = value;
         // A style of None also zeroes the width, keeping an invisible border at width 0;
         // ApplyWidth does the reverse, turning None into Single for a positive width.
         if (value == BorderStyle.None)
            Width = 0d;
         NotifyChange(this);
      }
   }

   public Double Width
   {
      get
      {
         if (!IsLinked)
         {
            // Wide styles keep the width as is; other styles pass the raw integer through
            // sprỈ.dxu.
            if (IsWideStyle)
            {
               return rawWidth;
            }

            return sprỈ.dxu(rawWidth);
         }

         return ParentBorder.Width;
      }
      set
      {
         ApplyWidth(value, true);
      }
   }

   internal Double DrawWidth
   {
      get
      {
         Double a;
         a = Width;
         // A visible border with zero width still draws at 0.25 so it does not vanish; an
         // invisible one stays 0.
         if (a == 0.0 && IsVisible)
            return 0.25;
         return a;
      }
   }

   internal Boolean IsWideStyle
   {
      get
      {
         return (int)LineStyle >= 64;
      }
   }

   public Boolean IsVisible
   {
      get
      {
         return LineStyle != BorderStyle.None;
      }
   }

   /// <summary>
   /// True for a visible style with positive width, or for any positive spacing even when the style
   /// is None.
   /// </summary>
   internal static Boolean IsRenderable(BorderStyle style, float width, float spacing)
   {
      if(style != BorderStyle.None && width > 0)
         return true;
      return spacing > 0;
   }

   internal float RenderWidth
   {
      get
      {
         // Example: a Double border with DrawWidth 1 gives the compound pattern sum 1+1+1 = 3.
         return ComputeStyleWidth(LineStyle, (float)DrawWidth);
      }
   }

   internal float TotalWidth
   {
      get
      {
         // Example: Double at DrawWidth 1 renders 3, shadow doubles it to 6, spacing 4 makes 10;
         // an invisible border is 0 regardless of spacing or shadow.
         Single f = 0;
         if (IsVisible)
         {
            f = RenderWidth;
            if (Shadow)
               f *= 2.0f;
            f += (float)Spacing;
         }
         return f;
      }
   }

   public Color Color
   {
      get
      {
         // Forwards to ResolvedColor, which does the linked lookup and the unlink on write.
         return ResolvedColor;
      }
      set
      {
         ResolvedColor = value;
      }
   }

   internal Color ResolvedColor
   {
      get
      {
         if (!IsLinked)
            return color;
         return ParentBorder.ResolvedColor;
      }
      set
      {
         Unlink();
         RecordChange(color != value, Shape.PrId.Color, color);
         color = value;
         NotifyChange(this);
      }
   }

   public Double Spacing
   {
      get
      {
         if(!IsLinked)
            return rawSpacing;
         return ParentBorder.Spacing;
      }
      set
      {
         ApplySpacing(value, true);
      }
   }

   public Boolean Shadow
   {
      get
      {
         if(!IsLinked)
            return shadow;
         return ParentBorder.Shadow;
      }
      set
      {
         Unlink();
         RecordChange(shadow != value, Shape.PrId.Shadow, shadow);
         shadow = value;
         NotifyChange(this);
      }
   }

   internal Boolean Frame
   {
      get
      {
         if(!IsLinked)
            return frame;
         return ParentBorder.Frame;
      }
      set
      {
         Unlink();
         RecordChange(frame != value, Shape.PrId.Frame, frame);
         frame = value;
         NotifyChange(this);
      }
   }

   /// <summary>
   /// The three art strings are always local, never read from the parent, and setting them neither
   /// unlinks nor records a change.
   /// </summary>
   internal String ArtKey
   {
      get
      {
         return artKey;
      }
      set
      {
         artKey = value;
      }
   }

   internal String ArtValue
   {
      get
      {
         return artValue;
      }
      set
      {
         artValue = value;
      }
   }

   internal String ArtDescription
   {
      get
      {
         return artDescription;
      }
      set
      {
         artDescription = value;
      }
   }

   internal Int32 RawWidth
   {
      get
      {
         return rawWidth;
      }
      // Writes only the local field without unlinking, so while linked the Width getter still
      // reads the parent.
      set
      {
         RecordChange(rawWidth != value, Shape.PrId.RawLineWidth, rawWidth);
         rawWidth = value;
         NotifyChange(this);
      }
   }

   internal Int32 RawSpacing
   {
      get
      {
         return rawSpacing;
      }
      set
      {
         RecordChange(rawSpacing != value, Shape.PrId.RawDistanceFromText, rawSpacing);
         rawSpacing = value;
         NotifyChange(this);
      }
   }

   internal Int32 PatternLength
   {
      get
      {
         Single[] a;

         // Number of layers in the compound layout: 3 for Double, 5 for Triple, 1 for styles
         // without a compound entry.
         a = (Single[])compoundPatterns[LineStyle];
         if (a != null)
            return a.Length;
         return 1;
      }
   }

   /// <summary>
   /// Non-strict entry point: out-of-range widths are adjusted instead of throwing, unlike the
   /// public Width setter.
   /// </summary>
   internal void SetWidth(Double width)
   {
      ApplyWidth(width, false);
   }

   private void ApplyWidth(Double width, Boolean strict)
   {
      // The value from MathUtil.ᜁ over 0..MaxWidth is compared to the input; in strict mode any
      // difference throws instead of being used.
      Double a = MathUtil.ᜁ(width, 0, MaxWidth);

      if(a != width && strict)
         throw new ArgumentOutOfRangeException(BookmarkStart.b("", 16));

      Unlink();

      // The stored integer comes from MathUtil.ᜂ for wide styles and sprỈ.ᜌ otherwise, matching
      // the two branches of the Width getter.
      if(IsWideStyle)
         RawWidth = MathUtil.ᜂ(a);
      else
         RawWidth = sprỈ.ᜌ(a);

      // Giving a positive width to a border with no style makes it Single so the width is visible.
      if(a > 0 && LineStyle == BorderStyle.None)
         LineStyle = BorderStyle.Single;
   }

   internal void SetDistance(Double spacing)
   {
      ApplySpacing(spacing, false);
   }

   private void ApplySpacing(Double spacing, Boolean strict)
   {
      // Negative values become 0 and values above 31 become 31, unless strict, which throws for
      // either case.
      if(spacing < 0)
      {
         if (strict)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 10));
         spacing = 0;
      }
      else if(spacing > MaxSpacing)
      {
         if (strict)
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 10));
         spacing = MaxSpacing;
      }

      Unlink();

      // The cast truncates toward zero, so 2.9 is stored as 2.
      Int32 s = (int)spacing;

      RawSpacing = s;
   }

   /// <summary>
   /// Compares resolved values through the getters, so a linked border equals a standalone one with
   /// the same effective settings.
   /// </summary>
   internal Boolean IsSameAs(Border2 other)
   {
      if(object.ReferenceEquals(null, other))
         return false;

      if(object.ReferenceEquals(this, other))
         return true;

      if (LineStyle != other.LineStyle)
         return false;

      if (Width != other.Width)
         return false;

      if (!ResolvedColor.Equals(other.ResolvedColor))
         return false;

      if (Spacing != other.Spacing)
         return false;

      if (Frame != other.Frame)
         return false;

      if(Shadow != other.Shadow)
         return false;

      // String == compares text, so equal art strings in different instances still match, and two
      // nulls match.
      if (ArtKey != other.ArtKey)
         return false;

      if (ArtValue != other.ArtValue)
         return false;

      return ArtDescription == other.ArtDescription;
   }

   public override Boolean Equals(Object obj)
   {
      if (object.ReferenceEquals(null, obj))
         return false;
      if (object.ReferenceEquals(this, obj))
         return true;
      // Exact type check, so an instance of a derived type never equals a Border2.
      if (obj.GetType() != typeof(Border2))
         return false;
      return IsSameAs((Border2)obj);
   }

   public override Int32 GetHashCode()
   {
      // Mixes the local fields by multiplying by 397 and XORing; unchecked lets overflow wrap, and
      // a null art string contributes 0.
      unchecked
      {
         Int32 result = (Int32)lineStyle;
         result = (result * 397) ^ rawWidth;
         result = (result * 397) ^ color.GetHashCode();
         result = (result * 397) ^ rawSpacing;
         result = (result * 397) ^ shadow.GetHashCode();
         result = (result * 397) ^ frame.GetHashCode();
         result = (result * 397) ^ (artKey != null ? artKey.GetHashCode() : 0);
         result = (result * 397) ^ (artValue != null ? artValue.GetHashCode() : 0);
         result = (result * 397) ^ (artDescription != null ? artDescription.GetHashCode() : 0);
         return result;
      }
   }

   /// <summary>
   /// An invisible border matches nothing, not even another invisible border with the same
   /// settings.
   /// </summary>
   internal Boolean MatchesBorder(Border2 other)
   {
      if(IsVisible)
         return IsSameAs(other);
      return false;
   }

   internal Boolean IsEquivalentStyle(Border2 other)
   {
      return AreStylesEquivalent(LineStyle, other.LineStyle);
   }

   /// <summary>
   /// The table holds each pair in one direction only, so both lookups are tried; e.g.
   /// ThickThinMediumGap against ThinThickMediumGap matches through the second lookup.
   /// </summary>
   internal static Boolean AreStylesEquivalent(BorderStyle first, BorderStyle second)
   {
      if (equivalentStyles.ContainsKey(first))
      {
         if ((BorderStyle)equivalentStyles[first] == second)
            return true;
      }

      if (equivalentStyles.ContainsKey(second))
      {
         if ((BorderStyle)equivalentStyles[second] == first)
            return true;
      }

      return false;
   }

   /// <summary>
   /// Applies only to visible multi-layer styles; otherwise both the result and equivalent are
   /// false. A match needs the same or an equivalent style plus equal Width and Frame; color,
   /// spacing and shadow are ignored.
   /// </summary>
   internal Boolean CompareDetails(Border2 other, out Boolean equivalent)
   {
      if (!IsVisible || PatternLength == 1)
      {
         equivalent = false;
         return false;
      }

      equivalent = IsEquivalentStyle(other);

      if (LineStyle != other.LineStyle && !equivalent)
         return false;

      if(Width != other.Width)
         return false;

      return Frame == other.Frame;
   }

   /// <summary>
   /// Requires a link: the object the owner returns for the stored key is cast to Border2.
   /// </summary>
   private Border2 ParentBorder
   {
      get
      {
         return (Border2)(parent.ᜁ(key));
      }
   }

   public Boolean HasParent
   {
      get
      {
         return IsLinked;
      }
   }

   internal Boolean IsLinked
   {
      get
      {
         return !object.ReferenceEquals(null, parent);
      }
   }

   internal Border2 Clone()
   {
      // Copies the fields member by member; a linked border throws instead.
      if (IsLinked)
         throw new InvalidOperationException(BookmarkStart.b("", 1));
      return (Border2)MemberwiseClone();
   }

   /// <summary>
   /// CopyFrom runs while parent is still set because ParentBorder needs it; only then is the link
   /// cleared, so reported values stay the same across the unlink.
   /// </summary>
   private void Unlink()
   {
      if(IsLinked)
      {
         CopyFrom(ParentBorder);
         RecordChange(parent != null, Shape.PrId.Parent, parent);
         parent = null;
         NotifyChange(this);
      }
   }

   /// <summary>
   /// Style, color, shadow and frame come from the other border's resolved getters, while width and
   /// spacing come from its local raw fields; the key is copied too.
   /// </summary>
   private void CopyFrom(Border2 other)
   {
      if (other == null)
         throw new ArgumentNullException(BookmarkStart.b("", 3));

      RecordChange(key != other.key, Shape.PrId.Key, key);
      key = other.key;

      RecordChange(lineStyle != other.LineStyle, Shape.PrId.LineStyle, lineStyle);
      lineStyle = other.LineStyle;

      RecordChange(rawWidth != other.RawWidth, Shape.PrId.RawLineWidth, rawWidth);
      rawWidth = other.RawWidth;

      RecordChange(color != other.ResolvedColor, Shape.PrId.Color, color);
      color = other.ResolvedColor;

      RecordChange(rawSpacing != other.RawSpacing, Shape.PrId.RawDistanceFromText, rawSpacing);
      rawSpacing = other.RawSpacing;

      RecordChange(shadow != other.Shadow, Shape.PrId.Shadow, shadow);
      shadow = other.Shadow;

      RecordChange(frame != other.Frame, Shape.PrId.Frame, frame);
      frame = other.Frame;

      NotifyChange(this);
      artKey = other.ArtKey;
      artValue = other.ArtValue;
      artDescription = other.ArtDescription;
   }

   /// <summary>
   /// Returns a scaled copy so the shared table is never changed; DotDash at scale 2 gives
   /// {14,6,6,6}, and styles without a dash entry give null.
   /// </summary>
   internal static Single[] ScaleDashPattern(BorderStyle style, Single scale)
   {
      Single[] b;
      Single[] a = (Single[])dashPatterns[style];
      if (a == null)
         return null;

      b = (Single[])(a.Clone());
      for (Int32 i = 0; i < b.Length; i++)
         b[i] *= scale;
      return b;
   }

   /// <summary>
   /// Only the five dashed styles have entries; for any other style the lookup yields null and the
   /// unboxing cast throws.
   /// </summary>
   internal static Single GetStyleWidth(BorderStyle style, Single width)
   {
      return (Single)styleWidths[style];
   }

   /// <summary>
   /// Non-negative entries scale with width while negative ones become fixed sizes;
   /// ThinThickSmallGap at width 2 gives {2, 0.75, 0.75}. Styles with no entry return a single
   /// layer of the given width.
   /// </summary>
   internal static Single[] GetCompoundPattern(BorderStyle style, Single width)
   {
      Single[] b;
      Single[] a = (Single[])compoundPatterns[style];
      if (a != null)
      {
         b = (Single[])(a.Clone());
         for (Int32 i = 0; i < b.Length; i++)
         {
            if (b[i] >= 0)
               b[i] *= width;
            else
               b[i] = Math.Abs(b[i]);
         }
         return b;
      }
      return new Single[] { width };
   }

   internal static Int32 GetPatternCount(BorderStyle style)
   {
      {
         Single[] a = (Single[])compoundPatterns[style];
         if (a != null)
            return a.Length;
      }
      return 1;
   }

   /// <summary>
   /// Multi-layer styles sum their layers: Double at width 1 is 3, ThinThickSmallGap at width 2 is
   /// 3.5. Waves scale the width, and Thick and Hairline are fixed at 0.75.
   /// </summary>
   internal static Single ComputeStyleWidth(BorderStyle style, Single width)
   {
      Single f;
      Single[] a;

      switch(style)
      {
         case BorderStyle.None: return 0;
         case BorderStyle.Single: return width;
         case BorderStyle.Thick: return 0.75f;
         case BorderStyle.Hairline: return 0.75f;
         case BorderStyle.Dot: return width;
         case BorderStyle.DashLargeGap: return width;
         case BorderStyle.DotDash: return width;
         case BorderStyle.DotDotDash: return width;
         case BorderStyle.Wave: return 2.5f * width;
         case BorderStyle.DoubleWave: return 6.75f * width;
         case BorderStyle.DashSmallGap: return width;
         case BorderStyle.DashDotStroker: return width;
         case BorderStyle.Outset: return width;
         case BorderStyle.Double:
         case BorderStyle.Triple:
         case BorderStyle.ThinThickSmallGap:
         case BorderStyle.ThinThinSmallGap:
         case BorderStyle.ThinThickThinSmallGap:
         case BorderStyle.ThinThickMediumGap:
         case BorderStyle.ThickThinMediumGap:
         case BorderStyle.ThickThickThinMediumGap:
         case BorderStyle.ThinThickLargeGap:
         case BorderStyle.ThickThinLargeGap:
         case BorderStyle.ThinThickThinLargeGap:
         case BorderStyle.Emboss3D:
         case BorderStyle.Engrave3D:
            a = GetCompoundPattern(style, width);
            f = 0;
            for(Int32 i = 0; i < a.Length; i++)
               f += a[i];
            return f;
      }
      return width;
   }

   internal Int32 GetStyleCode()
   {
      // Styles without a code, such as any value outside the table, yield 0.
      Object a = styleCodes[LineStyle];
      if (a == null)
      {
         return (0);
      }

      return ((Int32)a);
   }

   /// <summary>
   /// Dot and DashLargeGap always weigh 1; other styles weigh code times raw width, e.g. Double
   /// (code 3) with raw width 4 gives 12, and None gives 0.
   /// </summary>
   internal Int32 ComputeSpacing()
   {
      if(LineStyle == BorderStyle.DashLargeGap)
         return 1;
      if(LineStyle == BorderStyle.Dot)
         return 1;
      return GetStyleCode() * RawWidth;
   }

   /// <summary>
   /// Picks between two conflicting borders: a null side loses; then higher ComputeSpacing wins,
   /// then higher style code, then lower BrightnessWeight, then lower BlueGreenWeight, then lower
   /// green, with a full tie going to first. Example: two Single borders of equal raw width tie on
   /// the first two tests, so black (weight 0) beats white (255+255+510 = 1020).
   /// </summary>
   internal static Border2 PickPreferred(Border2 first, Border2 second)
   {
      Int32 a, b;

      if (first == null)
         return second;
      if (second == null)
         return first;

      if (first.ComputeSpacing() != second.ComputeSpacing())
         return first.ComputeSpacing() > second.ComputeSpacing() ? first : second;

      a = first.GetStyleCode();
      b = second.GetStyleCode();
      if (a != b)
         return a > b ? first : second;

      a = first.BrightnessWeight;
      b = second.BrightnessWeight;
      if (a != b)
         return a < b ? first : second;

      a = first.BlueGreenWeight;
      b = second.BlueGreenWeight;
      if (a != b)
         return a < b ? first : second;

      return first.GreenLevel <= second.GreenLevel ? first : second;
   }

   /// <summary>
   /// Red plus blue plus twice green, from the resolved color; range 0 to 1020.
   /// </summary>
   private Int32 BrightnessWeight
   {
      get
      {
         Color a = Color;
         return a.R + Color.B + 2 * Color.G;
      }
   }

   private Int32 BlueGreenWeight
   {
      get
      {
         Color a = Color;
         return a.B + 2 * Color.G;
      }
   }

   private Int32 GreenLevel
   {
      get
      {
         return Color.G;
      }
   }

   static Border2()
   {
      // Tables are keyed by boxed BorderStyle values and are only read after this runs.
      dashPatterns = new Hashtable();
      dashPatterns.Add(BorderStyle.Dot, new Single[] { 1, 1 });
      dashPatterns.Add(BorderStyle.DashSmallGap, new Single[] { 4, 1 });
      dashPatterns.Add(BorderStyle.DashLargeGap, new Single[] { 4, 4 });
      dashPatterns.Add(BorderStyle.DotDash, new Single[] { 7, 3, 3, 3 });
      dashPatterns.Add(BorderStyle.DotDotDash, new Single[] {6,2,2,2,2,2});
      styleWidths = new Hashtable();
      styleWidths.Add(BorderStyle.Dot, 2.0f);
      styleWidths.Add(BorderStyle.DashSmallGap, 5.0f);
      styleWidths.Add(BorderStyle.DashLargeGap, 8.0f);
      styleWidths.Add(BorderStyle.DotDash, 16.0f);
      styleWidths.Add(BorderStyle.DotDotDash, 16.0f);
      compoundPatterns = new Hashtable();
      compoundPatterns.Add(BorderStyle.Double, new Single[] {1,1,1});
      compoundPatterns.Add(BorderStyle.Triple, new Single[] {1,1,1,1,1});
      compoundPatterns.Add(BorderStyle.ThinThickSmallGap, new Single[] {1, -0.75f, -0.75f});
      compoundPatterns.Add(BorderStyle.ThinThinSmallGap, new Single[] {-0.75f, -0.75f, 1});
      compoundPatterns.Add(BorderStyle.ThinThickMediumGap, new Single[]{1, 0.5f, 0.5f});
      compoundPatterns.Add(BorderStyle.ThickThinMediumGap, new Single[] {0.5f, 0.5f, 1});
      compoundPatterns.Add(BorderStyle.ThinThickLargeGap, new Single[] {-1.5f, 1.0f, -0.75f});
      compoundPatterns.Add(BorderStyle.ThickThinLargeGap, new Single[] {-0.75f, 1.0f, -1.5f});
      compoundPatterns.Add(BorderStyle.ThinThickThinSmallGap, new Single[] {-0.75f, -0.75f, 1, -0.75f, -0.75f});
      compoundPatterns.Add(BorderStyle.ThickThickThinMediumGap, new Single[] {0.5f, 0.5f, 1, 0.5f, 0.5f});
      compoundPatterns.Add(BorderStyle.ThinThickThinLargeGap, new Single[] {-0.75f, 1, -1.5f, 1, -0.75f});
      compoundPatterns.Add(BorderStyle.Emboss3D, new Single[] {0.25f, 0, 1, 0, 0.25f});
      compoundPatterns.Add(BorderStyle.Engrave3D, new Single[] {0.25f, 0, 1, 0, 0.25f});
      equivalentStyles = new Hashtable();
      // Each pair is stored once; AreStylesEquivalent checks both directions.
      equivalentStyles.Add(BorderStyle.ThinThickSmallGap, BorderStyle.ThinThinSmallGap);
      equivalentStyles.Add(BorderStyle.ThinThickMediumGap, BorderStyle.ThickThinMediumGap);
      equivalentStyles.Add(BorderStyle.ThinThickLargeGap, BorderStyle.ThickThinLargeGap);

      styleCodes = new Hashtable(27);
      styleCodes.Add(BorderStyle.Single, 1);
      styleCodes.Add(BorderStyle.Thick, 2);
      styleCodes.Add(BorderStyle.Double, 3);
      styleCodes.Add(BorderStyle.Dot, 4);
      styleCodes.Add(BorderStyle.DashLargeGap, 5);
      styleCodes.Add(BorderStyle.DotDash, 8);
      styleCodes.Add(BorderStyle.DotDotDash, 9);
      styleCodes.Add(BorderStyle.Triple, 10);
      styleCodes.Add(BorderStyle.ThinThickSmallGap, 11);
      styleCodes.Add(BorderStyle.ThinThinSmallGap, 12);
      styleCodes.Add(BorderStyle.ThinThickThinSmallGap, 13);
      styleCodes.Add(BorderStyle.ThinThickMediumGap, 14);
      styleCodes.Add(BorderStyle.ThickThinMediumGap, 15);
      styleCodes.Add(BorderStyle.ThickThickThinMediumGap, 16);
      styleCodes.Add(BorderStyle.ThinThickLargeGap, 17);
      styleCodes.Add(BorderStyle.ThickThinLargeGap, 18);
      styleCodes.Add(BorderStyle.ThinThickThinLargeGap, 19);
      styleCodes.Add(BorderStyle.Wave, 20);
      styleCodes.Add(BorderStyle.DoubleWave, 21);
      styleCodes.Add(BorderStyle.DashSmallGap, 22);
      styleCodes.Add(BorderStyle.DashDotStroker, 23);
      styleCodes.Add(BorderStyle.Emboss3D, 24);
      styleCodes.Add(BorderStyle.Engrave3D, 25);
      styleCodes.Add(BorderStyle.Outset, 26);
      styleCodes.Add(BorderStyle.Inset, 27);
      styleCodes.Add(BorderStyle.None, 0);
      // Hairline shares code 1 with Single, so the two tie in PickPreferred's style-code step.
      styleCodes.Add(BorderStyle.Hairline, 1);
   }

   internal Boolean IsValidStyle()
   {
      // Checks only the numeric range 0..27; wide styles (64 and above) fail this test.
      return (int)LineStyle >= 0 && (int)LineStyle <= 27;
   }

   internal static void RecordChange(params object[] args)
   {
   }

   internal static void NotifyChange(params object[] args)
   {
   }
}
