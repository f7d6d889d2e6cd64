/*
 * Wraps another FontFace. Name, style, location, primary instance and shaper all come from the
 * inner face given to SetInner, so SetInner must run before any of these is read. Glyph lookup is
 * limited to ids the FontMapper accepts, and change notifications go to a FontEngine by glyph
 * name.
 */
using System.Drawing;

internal partial class FontWrapper : FontFace, IFontHandle, IChangeListener, IFontCache, IFontDisposable {
[System.Runtime.CompilerServices.SpecialName]
public override string Title() {
   return this.inner.Title();
}
[System.Runtime.CompilerServices.SpecialName]
public override string FaceName() {
   return this.inner.FaceName();
}
[System.Runtime.CompilerServices.SpecialName]
public override LanvoDex.General.Paper.Font.Common.FontStyle Style() {
   return this.inner.Style();
}
[System.Runtime.CompilerServices.SpecialName]
public override string Location() {
   return this.inner.Location();
}
[System.Runtime.CompilerServices.SpecialName]
public override FontInstance PrimaryInstance() {
   return this.inner.PrimaryInstance();
}
[System.Runtime.CompilerServices.SpecialName]
public override GlyphShaper Shaper() {
   return this.inner.Shaper();
}
[System.Runtime.CompilerServices.SpecialName]
public FontMapper Tables() {
   return this.mapper;
}
[System.Runtime.CompilerServices.SpecialName]
internal FontEngine Engine() {
   return this.engine;
}
[System.Runtime.CompilerServices.SpecialName]
public virtual IFontProperties Metrics() {
   return this.EnsureInner();
}
public override Glyph ResolveGlyph(GlyphId A_0) {
   // An id the mapper rejects gives null and never reaches the base lookup.
   if (this.Tables().CanMap(A_0)) {
      return base.ResolveGlyph(A_0);
   }
   return null;
}
protected void SetInner(FontFace A_0) {
   this.inner = A_0;
   this.hasInner = true;
}
public void Flush(object A_0) {
   try {
      // The finally makes Exit run even when the engine work throws.
      this.engine.Enter();
      this.engine.Flush();
   }finally {
      this.engine.Exit();
   }
}
public void ApplyChange(object A_0, ChangeEventArgs A_1) {
   try {
      this.engine.Enter();
      this.engine.Apply(this.GetGlyphName(A_1.Id));
   }finally {
      this.engine.Exit();
   }
}
public void ApplyChangeAndFlush(object A_0, ChangeEventArgs A_1) {
   try {
      this.engine.Enter();
      this.engine.ApplyAndFlush(this.GetGlyphName(A_1.Id));
   }finally {
      this.engine.Exit();
   }
}
/// <summary>
/// Notifications always take the apply-and-flush path.
/// </summary>
void IChangeListener.OnChanged(object A_0, ChangeEventArgs A_1) {
   this.ApplyChangeAndFlush(A_0, A_1);
}
internal string GetGlyphName(GlyphId A_0) {
   GlyphIndex glyphIndex;
   if ((glyphIndex = (A_0 as GlyphIndex)) != null) {
      // The index value is used as a character code for the shaper; when the code does not map to
      // a name entry, the result is null.
      FontNameEntry mapped = this.Shaper().MapChar((char)glyphIndex.Value()) as FontNameEntry;
      if (mapped != null) {
         return mapped.Name();
      }
      return null;
   }
   FontNameEntry entry;
   if ((entry = (A_0 as FontNameEntry)) != null) {
      return entry.Name();
   }
   // A null id or any other subtype falls back to the default entry's name.
   return FontNameEntry.Default.Name();
}
}
