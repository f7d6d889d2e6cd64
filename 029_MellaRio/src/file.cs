using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class CellStyle9 {
#if MELLARIO_CELLSTYLE9_RENDERER // the SaveImage overloads and Bounds2 are called by no file; their renderer ShapeRenderer4.2.cs (over DiagramShape) is out (project file).
  public void SaveImage(Stream stream, ImageFormat format) {
    // The render settings choose between the two renderers; every SaveImage overload and Bounds2
    // must check the same setting so that exports and bounds stay consistent.
    if (this.GetFormat().GetRenderSettings().UseAlternateRenderer()) {
      GeometryHelper.SaveImage(stream, format, this);
      return;
    }

    ShapeRenderer4.WriteToStreamWithFormat(stream, format, this);
  }

  public void SaveImage(Stream stream, ConverterSetting setting) {
    if (this.GetFormat().GetRenderSettings().UseAlternateRenderer()) {
      GeometryHelper.SaveImage(stream, setting, this);
      return;
    }

    ShapeRenderer4.WriteToStreamWithSetting(stream, setting, this);
  }

  internal void SaveImage(string fileName, ConverterSetting setting) {
    if (this.GetFormat().GetRenderSettings().UseAlternateRenderer()) {
      GeometryHelper.SaveImage(fileName, setting, this);
      return;
    }

    ShapeRenderer4.SaveToFile(fileName, setting, this);
  }

  internal RectangleF Bounds2 {
    get {
      // The bounds are computed once and never recomputed here, even if the renderer choice or the
      // shape changes later.
      if (!this.boundsCached) {
        if (!this.GetFormat().GetRenderSettings().UseAlternateRenderer()) {
          this.bounds = ShapeRenderer4.GetBounds(this);
        }
        else {
          this.bounds = GeometryHelper.GetBounds(this);
        }

        this.boundsCached = true;
      }

      return this.bounds;
    }
  }
#endif

  public bool IsLocked2 {
    get {
      return this.GetView().GetProperties().GetFlag((ushort) 831, 4, true);
    }
  }

  public void IsLocked(bool value) {
    this.GetView().GetProperties().SetFlag((ushort) 831, 4, value);
  }

  internal byte[] Data {
    get {
      return this.Payload;
    }
    set {
      this.Payload = value;
    }
  }

  public virtual string Formula {
    get {
      if (this.Payload == null) {
        return null;
      }

      string text = this.GetFormat().GetFormulaParser().ToFormulaText(0, this.Payload.Length, this.Payload, 0, 0, false);
      // Strips one leading '=' so the getter returns the bare expression; null and empty text come
      // back unchanged.
      if (text != null && text != "" && text[0] == '=') {
        return text.Substring(1);
      }

      return text;
    }
    set {
      this.ParseFormula(value);
    }
  }

  internal void ParseFormula(string formula) {
    // Change tracking is marked before the early return, so clearing the formula also counts as a
    // change.
    this.MarkChanged(CellFlags.TextLink);
    if (formula == null || formula == "") {
      this.Payload = null;
      return;
    }

    bool parsed = false;
    byte[] data = StreamFormatRouter.Route(this.GetFormat(), this.GetMetrics().GetSheetIndex(), formula, false, true, false, out parsed);
    if (parsed) {
      this.Payload = data;
    }
    else {
      int[] result = this.GetFormat().GetNameTable().FindName(this.GetMetrics().GetSheetIndex(), formula, false, false);
      int nameIndex = result[1];
      // A string that neither parses nor matches a defined name clears the formula instead of
      // keeping the old bytes.
      if (nameIndex == -1) {
        this.Payload = null;
      }
      else {
        // A name reference is stored as five bytes: a token byte, the one-based name index in the
        // next two bytes (little-endian on the usual platforms), and two zero bytes.
        data = new byte[5];
        data[0] = (byte) 35;
        Array.Copy(BitConverter.GetBytes(nameIndex + 1), 0, data, 1, 2);
        this.Payload = data;
      }
    }

    // Element records cache a computed value that would be stale once the formula changes.
    if (this.Source() == RecordKind.Element) {
      Element3 element = (Element3) this;
      element.CachedValue = null;
    }
  }

  internal void MarkChanged(CellFlags flags) {
    if (this.Bounds != null && this.Bounds.Options != null) {
      this.Bounds.Options.SetFlag(flags);
    }
  }

  internal SheetRow EnsureStore()
  {
      if (this.Shadow == null) {
        this.Shadow = new SheetRow(this);
      }

      return this.Shadow;
  }

  internal SheetRow CurrentStore() {
    return this.Shadow;
  }

  public FontFormat Info {
    get {
      return this.EnsureStore().BuildTable();
    }
    set {
      this.EnsureStore().Table = value;
    }
  }

  /// <summary>
  /// Reports zero until a store exists and holds a font table; the setter needs an existing store.
  /// </summary>
  internal int Rank {
    get {
      if (this.Shadow == null) {
        return 0;
      }

      if (this.Shadow.ReadTable() == null) {
        return 0;
      }

      return this.Shadow.Extent;
    }
    set {
      this.Shadow.Extent = value;
    }
  }

  /// <summary>
  /// Returns null without creating a store, unlike Info, which creates one on first read.
  /// </summary>
  internal FontFormat GetHeader() {
    if (this.Shadow == null) {
      return null;
    }

    return this.EnsureStore().ReadTable();
  }

  public string Title {
    get {
      // Reading the title never creates the store; writing it does.
      if (this.Shadow != null) {
        return this.EnsureStore().Name;
      }

      return null;
    }
    set {
      this.EnsureStore().Name = value;
    }
  }

  public string Caption {
    get {
      if (this.Shadow == null) {
        return null;
      }

      return this.EnsureStore().Placeholder;
    }
  }

  public void Rename(string value) {
    this.EnsureStore().Placeholder = value;
  }

  public void ApplyFont(int start, int length, FontFormat font) {
    // A range covering the whole title replaces the base font and drops the per-run fonts, which
    // it would otherwise override. A null title throws here.
    if (start == 0 && length == this.Title.Length) {
      this.Info = font;
      if (this.EnsureStore().Runs != null) {
        this.Shadow.Runs.Clear();
      }

      return;
    }

    Segment segment = this.EnsureStore().GetOrAddSegment(start, length);
    segment.SetFont(font);
  }

  public Segment GetSegment(int start, int length) {
    return this.EnsureStore().GetOrAddSegment(start, length);
  }

  public ArrayList ListCells() {
    return this.EnsureStore().Runs;
  }

  public Brush2 Anchor {
    get {
      return this.EnsureStore().Fill;
    }
    set {
      this.EnsureStore().Fill = value;
    }
  }

  public Brush2 Padding {
    get {
      return this.EnsureStore().Stroke;
    }
    set {
      this.EnsureStore().Stroke = value;
    }
  }

  public bool IsVisible2 {
    get {
      return this.EnsureStore().Visible;
    }
  }

  public void IsVisible(bool value) {
    this.EnsureStore().Visible = value;
  }

  public BorderStyle9 Fill {
    get {
      return this.EnsureStore().Style;
    }
    set {
      this.EnsureStore().Style = value;
    }
  }

  public Alignment7 Border {
    get {
      return this.EnsureStore().StartKind;
    }
    set {
      this.EnsureStore().StartKind = value;
    }
  }

  public Alignment7 Shadow2 {
    get {
      return this.EnsureStore().EndKind;
    }
    set {
      this.EnsureStore().EndKind = value;
    }
  }

  internal string Label {
    get {
      return this.caption2;
    }
    set {
      this.caption2 = value;
    }
  }

  public LayoutEngine2 Layout {
    get {
      if (this.colorSpec == null) {
        this.colorSpec = new LayoutEngine2(this);
      }

      return this.colorSpec;
    }
  }

  internal int[] ComputeRightAnchors(double angle) {
    int[] anchors = new int[4];
    // Folds a negative angle into range once, so -90 becomes 270; an angle below -360 stays
    // negative and then counts as not turned.
    if (angle < 0) {
      angle += 360;
    }

    int difference = Math.Abs(this.GetWidthTwips() - this.GetHeightTwips());
    // Quarter turns near 90 or 270 degrees swap the box's width and height, so the anchors shift
    // by half the size difference to keep the centre in place.
    bool turned = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
    if (!turned) {
      anchors[0] = this.GetEndOffset();
      anchors[1] = this.GetLayoutWidth();
      anchors[2] = this.GetWidthTwips();
      anchors[3] = this.GetHeightTwips();
    }
    else if (this.GetWidthTwips() > this.GetHeightTwips()) {
      // Example: width 1000, height 600 gives a difference of 400, so the start moves right by 200
      // and the layout width shrinks by 200.
      anchors[0] = this.GetEndOffset() + difference / 2;
      anchors[1] = this.GetLayoutWidth() - difference / 2;
      anchors[2] = this.GetHeightTwips();
      anchors[3] = this.GetWidthTwips();
    }
    else {
      anchors[0] = this.GetEndOffset() - difference / 2;
      anchors[1] = this.GetLayoutWidth() + difference / 2;
      anchors[2] = this.GetHeightTwips();
      anchors[3] = this.GetWidthTwips();
    }

    return anchors;
  }

  internal int[] ComputeLeftAnchors(double angle) {
    int[] anchors = new int[4];
    if (angle < 0) {
      angle += 360;
    }

    int difference = Math.Abs(this.GetWidthTwips() - this.GetHeightTwips());
    bool turned = (angle >= 45 && angle < 135) || (angle >= 225 && angle < 315);
    if (!turned) {
      anchors[0] = this.GetEndOffset();
      anchors[1] = this.GetLayoutWidth();
      anchors[2] = this.GetWidthTwips();
      anchors[3] = this.GetHeightTwips();
    }
    else if (this.GetWidthTwips() >= this.GetHeightTwips()) {
      anchors[0] = this.GetEndOffset() + difference / 2;
      anchors[1] = this.GetLayoutWidth() - difference / 2;
      anchors[2] = this.GetHeightTwips();
      anchors[3] = this.GetWidthTwips();
    }
    else {
      anchors[0] = this.GetEndOffset() - difference / 2;
      anchors[1] = this.GetLayoutWidth() + difference / 2;
      anchors[2] = this.GetHeightTwips();
      anchors[3] = this.GetWidthTwips();
    }

    return anchors;
  }
}

internal class ExportableGroup : CellStyle9 {
  internal ExportableGroup(SheetContext2 context) : base(context, RecordKind.Group, context) {
    // Groups always start with a store, so EnsureStore never needs to create one for them.
    this.Shadow = new SheetRow(this);
  }

  internal void CopyFrom(ExportableGroup source, CopyOptions options) {
    this.CopyFrom((CellStyle9) source, options);
    // A source without a store leaves this group's existing store as it is.
    if (source.Shadow == null) {
      return;
    }

    this.EnsureStore().CopyFrom(source.Shadow);
  }
}
