/*
 * Represents one font face that turns glyph ids into rendered Glyph objects and measures text with
 * them. ResolveGlyph accepts either a numeric index or a name. Names become indices through the
 * CharacterMap shaper, and indices are painted from the outline data in FontTables using a
 * FontDictionary chosen per glyph. MeasureWidth follows the same path and sums the widths of the
 * glyphs it resolves. Style is recomputed from FaceName whenever that name is set, and the two
 * FontInstance objects are created lazily from Location on first request.
 */
using System;
using System.Collections;

internal partial class FontFace : FontObject, IFontProperties {
/// <summary>
/// Every helper object gets this face as its owner. glyphs stays null until
/// Glyphs(FontDictionary[]) is called, and style keeps its default value until FaceName is
/// assigned.
/// </summary>
internal FontFace(FontSource A_0) {
   this.primaryLock = new object();
   this.secondaryLock = new object();
   this.metrics = new MetricsProvider(this);
   this.tables = new FontTables();
   this.layout = new TextLayout(this);
   this.shaper = new CharacterMap(this);
   this.source = A_0;
   this.style = default(LanvoDex.General.Paper.Font.Common.FontStyle);
   this.glyphList = new System.Collections.ArrayList();
}
[System.Runtime.CompilerServices.SpecialName]
internal FontTables Tables() {
   return this.tables;
}
[System.Runtime.CompilerServices.SpecialName]
internal FontDictionary[] Glyphs() {
   return this.glyphs;
}
[System.Runtime.CompilerServices.SpecialName]
internal void Glyphs(FontDictionary[] A_0) {
   this.glyphs = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public FontDictionary FontDictionary() {
   return this.fontDictionary;
}
[System.Runtime.CompilerServices.SpecialName]
public void FontDictionary(FontDictionary A_0) {
   this.fontDictionary = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
internal System.Collections.ArrayList GlyphList() {
   return this.glyphList;
}
[System.Runtime.CompilerServices.SpecialName]
public FontFactory Factory() {
   return FontFactories.Current();
}
FontFactory IFontProperties.Factory() {
   return this.Factory();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual string Title() {
   return this.title;
}
string IFontProperties.Title() {
   return this.Title();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual void Title(string A_0) {
   this.title = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual string Location() {
   return this.location;
}
string IFontProperties.Location() {
   return this.Location();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual void Location(string A_0) {
   this.location = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual FontInstance PrimaryInstance() {
   // Double-checked locking: the unlocked test skips the lock once the instance exists, and the
   // second test inside the lock stops two threads that both saw null from each creating an
   // instance.
   if (this.primaryInstance == null) {
      lock (this.primaryLock) {
         if (this.primaryInstance == null) {
            // The instance captures Location at first request, and a null Location becomes an
            // empty string; later changes to Location do not replace it unless the setter is used.
            this.primaryInstance = new FontInstance((this.Location() != null) ? this.Location() : string.Empty);
         }
      }
   }
   return this.primaryInstance;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual void PrimaryInstance(FontInstance A_0) {
   this.primaryInstance = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual FontInstance SecondaryInstance() {
   if (this.secondaryInstance == null) {
      // This uses its own lock object, so creating the secondary instance never waits on the
      // primary one.
      lock (this.secondaryLock) {
         if (this.secondaryInstance == null) {
            this.secondaryInstance = new FontInstance((this.Location() != null) ? this.Location() : string.Empty);
         }
      }
   }
   return this.secondaryInstance;
}
FontInstance IFontProperties.SecondaryInstance() {
   return this.SecondaryInstance();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual void SecondaryInstance(FontInstance A_0) {
   this.secondaryInstance = A_0;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual string FaceName() {
   return this.faceName;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual void FaceName(string A_0) {
   this.faceName = A_0;
   // This keeps Style in step with the name; the shown code changes style only here.
   this.style = this.ParseStyle(this.faceName);
}
[System.Runtime.CompilerServices.SpecialName]
public virtual LanvoDex.General.Paper.Font.Common.FontStyle Style() {
   return this.style;
}
LanvoDex.General.Paper.Font.Common.FontStyle IFontProperties.Style() {
   return this.Style();
}
[System.Runtime.CompilerServices.SpecialName]
TextLayoutBase IFontProperties.Layout() {
   return this.layout;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual FontMetrics Metrics() {
   return this.metrics;
}
FontMetrics IFontProperties.Metrics() {
   return this.Metrics();
}
[System.Runtime.CompilerServices.SpecialName]
public virtual GlyphShaper Shaper() {
   return this.shaper;
}
GlyphShaper IFontProperties.Shaper() {
   return this.Shaper();
}
public virtual Glyph ResolveGlyph(GlyphId A_0) {
   GlyphIndex glyphIndex;
   // An index goes straight to GetGlyphByIndex; a name goes through GetGlyphByName, which returns
   // null when the name is unknown.
   if (!((glyphIndex = (A_0 as GlyphIndex)) != null)) {
      FontNameEntry entry;
      if ((entry = (A_0 as FontNameEntry)) != null) {
         return this.GetGlyphByName(entry.Name());
      }
      // Any other GlyphId subtype, and a null id, ends here with a FontException.
      throw new FontException(LanvoDex.Actions.PdfNamedAction.b("", 14));
   }
   return this.GetGlyphByIndex(glyphIndex.Value());
}
Glyph IFontProperties.ResolveGlyph(GlyphId A_0) {
   return this.ResolveGlyph(A_0);
}
/// <summary>
/// Maps an index through the CID table: if Values()[5] holds 42, the result is GlyphIndex(42). A
/// zero entry, an index past the end or a missing table keeps the id as given, and name ids always
/// come back unchanged.
/// </summary>
private GlyphId RemapGlyph(GlyphId A_0) {
   GlyphIndex glyphIndex;
   if ((glyphIndex = (A_0 as GlyphIndex)) == null) {
      return A_0;
   }
   if (this.Tables() != null && this.Tables().CidMap() != null && this.Tables().CidMap().Values() != null && this.Tables().CidMap().Values().Length > glyphIndex.Value()) {
      int num = this.Tables().CidMap().Values()[glyphIndex.Value()];
      if (num != 0) {
         return new GlyphIndex(num);
      }
   }
   return A_0;
}
public Glyph GetGlyphByName(string A_0) {
   // -1 from GetGlyphIndex marks an unknown name, so such names yield null instead of a glyph.
   int num = this.GetGlyphIndex(A_0);
   if (num != -1) {
      return this.GetGlyphByIndex(num);
   }
   return null;
}
internal int GetGlyphIndex(string A_0) {
   CharacterMap characterMap;
   // Only a CharacterMap shaper carries the name table; with any other shaper every name lookup
   // returns -1.
   if ((characterMap = (this.Shaper() as CharacterMap)) != null) {
      System.Collections.Hashtable hashtable = characterMap.CodesByName();
      if (hashtable.ContainsKey(A_0)) {
         // The table maps a name to a character code, and the shaper then maps that code to the
         // glyph index. The result is cast to GlyphIndex, so the shaper must return that type for
         // this code.
         GlyphIndex glyphIndex = (GlyphIndex)this.Shaper().MapChar((char)(int)hashtable[A_0]);
         return glyphIndex.Value();
      }
   }
   return -1;
}
public Glyph GetGlyphByIndex(int A_0) {
   FontDictionary dictionary = this.FontDictionary();
   // With no per-glyph dictionary array, the face-wide FontDictionary is used; otherwise CodeMap
   // gives the array slot for this glyph.
   if (this.glyphs != null && this.glyphs.Length != 0) {
      // An index missing from CodeMap yields null rather than falling back to the face-wide
      // dictionary.
      if (!this.Tables().CodeMap().Contains(A_0)) {
         return null;
      }
      byte b = this.Tables().CodeMap().Get(A_0);
      // A slot past the end of the array keeps the face-wide dictionary; for example, slot 3 with
      // two entries renders with FontDictionary().
      if (b < this.glyphs.Length) {
         dictionary = this.glyphs[b];
      }
   }
   // The scale comes from the selected dictionary, but the painter below always targets the
   // face-wide dictionary's resources.
   double num = dictionary.Matrix().Scale;
   int num2;
   int num3;
   // Locate gives the two bounds of this glyph's outline inside Data(), and RenderBounds passes
   // them to Paint.
   this.tables.Outlines().Locate(A_0, out num2, out num3);
   GlyphPainter painter = new GlyphPainter(this.FontDictionary().Resources().Target);
   Glyph result = new Glyph();
   GlyphRenderer renderer = new GlyphRenderer(painter, this, dictionary, result);
   // The renderer must be attached and its scale set before Paint, because painting writes its
   // output into result through the renderer.
   painter.Attach(renderer);
   renderer.State().SetScale(num);
   painter.Paint(new RenderBounds(this.tables.Outlines().Data(), num2, num3));
   return result;
}
/// <summary>
/// Produces one GlyphIndex per outline, from 0 through Count()-1; an empty outline table gives an
/// empty array.
/// </summary>
GlyphId[] IFontProperties.AllGlyphIds() {
   GlyphId[] array = new GlyphId[this.tables.Outlines().Count()];
   int num = 0;
   for (int i = 0; i < this.tables.Outlines().Count(); i++) {
      array[num] = new GlyphIndex(i);
      num++;
   }
   return array;
}
[System.Runtime.CompilerServices.SpecialName]
public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdKind() {
   return LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum.Int32Index;
}
LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFontProperties.GlyphIdKind() {
   return this.GlyphIdKind();
}
[System.Runtime.CompilerServices.SpecialName]
FontSource IFontProperties.Source() {
   return this.source;
}
/// <summary>
/// Adds up glyph widths in glyph space and converts the total by the size: widths 500 and 600 at
/// size 12 give 1100 * 12 / 1000 = 13.2. The cast requires the shaper to be a CharacterMap.
/// </summary>
public double MeasureWidth(string A_0, double A_1) {
   double num = 0.0;
   System.Collections.Hashtable hashtable = ((CharacterMap)this.Shaper()).GlyphsByName();
   for (int i = 0; i < A_0.Length; i++) {
      // A character can have several candidate names. The first one that exists in this font and
      // resolves to a glyph supplies the width, and a character with no such name adds nothing.
      string[] array = GlyphTable.Instance().GetNames((int)A_0[i]);
      for (int num2 = 0; num2 < array.Length; num2++) {
         string key = array[num2];
         if (!hashtable.ContainsKey(key)) {
            continue;
         }
         int num3 = (int)hashtable[key];
         Glyph glyph = this.ResolveGlyph(new GlyphIndex(num3));
         if (glyph != null) {
            num += glyph.Width();
            break;
         }
      }
   }
   return num * A_1 / 1000.0;
}
/// <summary>
/// Lowercases the name and adds Italic or Bold when the matching substring appears; a null name, or
/// one with neither substring, gives Regular.
/// </summary>
private LanvoDex.General.Paper.Font.Common.FontStyle ParseStyle(string A_0) {
   LanvoDex.General.Paper.Font.Common.FontStyle fontStyle = default(LanvoDex.General.Paper.Font.Common.FontStyle);
   if (A_0 != null) {
      string text = A_0.ToLower();
      if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 16)) != -1) {
         fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Italic;
      }
      if (text.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", 16)) != -1) {
         fontStyle |= LanvoDex.General.Paper.Font.Common.FontStyle.Bold;
      }
   }
   if (fontStyle == default(LanvoDex.General.Paper.Font.Common.FontStyle)) {
      fontStyle = LanvoDex.General.Paper.Font.Common.FontStyle.Regular;
   }
   return fontStyle;
}
}
