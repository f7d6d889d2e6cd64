/*
 * Holds display settings for one cell, tied to the CellProperties given to the constructor. The
 * FontFormat is built lazily. With no record index (-1) it comes from the sheet's prw content.
 * Otherwise it comes from the document's font record at currentIndex. A ColumnBounds tag on that
 * format follows the enabled flag. Alongside it sit a range-checked latitude value, a label that
 * competes with a seconds value, a 0 to 1000 scale, an anchor and a border style. CopyFrom clones
 * all of this from another instance.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

#nullable disable
internal class Coordinate2
{
  private CellProperties properties;
  private FontFormat format;
  private CellStyle3 anchor;
  private int latitude;
  private string label;
  private int seconds;
  private BorderStyle6 style;
  private int currentIndex = -1;
  private bool enabled = true;
  private bool latitudeUnset = true;
  private bool labelPending = true;
  private int scale = 100;

  /// <summary>
  /// The enabled flag keeps its default of true unless the sheet's prw object exists, in which case
  /// it takes that object's IsEnabled result.
  /// </summary>
  internal Coordinate2(CellProperties A_0)
  {
    this.properties = A_0;
    if (A_0.Sheet().prw() != null)
      this.enabled = A_0.Sheet().prw().IsEnabled();
  }

  /// <summary>
  /// Builds the format on the first call only and caches it, so later calls return the same object
  /// even if currentIndex changes afterwards.
  /// </summary>
  public FontFormat PrepareEntries()
  {
    if (this.format == null)
    {
      this.format = new FontFormat(this.properties.Sheet().Document().Sheets(), (object) null, true);
      this.format.SetIntegerSize(10);
      FontFormat source;
      if (this.currentIndex == -1)
      {
        source = this.properties.Sheet().prw().BuildContent();
        this.format.CopyFrom(source);
        if (this.Enabled())
          this.format.Tag((object) new ColumnBounds(this.properties.Sheet(), this.format.IntegerSize(), true));
      }
      else
      {
        // On the record-index path the format is marked theme-based, and the sheet's bounds for
        // that index are cloned into a new ColumnBounds rather than attached directly.
        source = this.properties.Sheet().Document().FontAtRecordIndex(this.currentIndex);
        this.format.CopyFrom(source);
        this.format.formatData.IsThemeBased = true;
        ColumnBounds bounds = this.properties.Sheet().FindBounds(this.currentIndex);
        if (bounds != null)
        {
          ColumnBounds t = new ColumnBounds(bounds.host, 0, false);
          t.CopyFrom(bounds);
          this.format.Tag((object) t);
        }
      }
    }
    return this.format;
  }

  /// <summary>
  /// Never builds anything: with no cached format but an index set, it returns the document's font
  /// record as FontAtRecordIndex gives it, not a prepared copy.
  /// </summary>
  internal FontFormat GetEntries()
  {
    if (this.format == null && this.currentIndex != -1)
      return this.properties.Sheet().Document().FontAtRecordIndex(this.currentIndex);
    return this.format;
  }

  internal int CurrentIndex() => this.currentIndex;

  internal void CurrentIndex(int A_0) => this.currentIndex = A_0;

  public bool Enabled() => this.enabled;

  /// <summary>
  /// Setting the same value returns early. Enabling adds a fresh tag only if a format already
  /// exists, while disabling forces the format to be built and then clears its tag.
  /// </summary>
  public void Enabled(bool A_0)
  {
    if (this.enabled == A_0)
      return;
    if (A_0)
    {
      if (this.format != null)
        this.format.Tag((object) new ColumnBounds(this.properties.Sheet(), this.format.IntegerSize(), true));
    }
    else
      this.PrepareEntries().Tag((object) null);
    this.enabled = A_0;
  }

  /// <summary>
  /// Changes the flag without touching the format's tag.
  /// </summary>
  internal void SetEnabledQuiet(bool A_0) => this.enabled = A_0;

  public CellStyle3 Anchor() => this.anchor;

  public void Anchor(CellStyle3 A_0) => this.anchor = A_0;

  /// <summary>
  /// Owner and Anchor read and write the same field.
  /// </summary>
  public CellStyle3 Owner() => this.anchor;

  public void Owner(CellStyle3 A_0) => this.anchor = A_0;

  public int Latitude() => this.latitude;

  /// <summary>
  /// Accepts -90 through 90 plus 255, so 91 throws while 255 is stored. A successful set also
  /// clears latitudeUnset.
  /// </summary>
  public void Latitude(int A_0)
  {
    if (A_0 < -90)
      throw new ArgumentException(RecordTableEnumerator.b("", 19));
    if (A_0 > 90 && A_0 != (int) byte.MaxValue)
      throw new ArgumentException(RecordTableEnumerator.b("", 19));
    this.latitude = A_0;
    this.latitudeUnset = false;
  }

  public int LatitudeValue() => this.latitude;

  /// <summary>
  /// Same range rule as Latitude, but it fails with a RecordException instead of ArgumentException.
  /// </summary>
  public void SetLatitudeChecked(int A_0)
  {
    if (A_0 < -90)
      throw new RecordException(default(ErrorCode), RecordTableEnumerator.b("", 5));
    if (A_0 > 90 && A_0 != (int) byte.MaxValue)
      throw new RecordException(default(ErrorCode), RecordTableEnumerator.b("", 5));
    this.latitude = A_0;
    this.latitudeUnset = false;
  }

  internal void SetLatitudeUnchecked(int A_0)
  {
    this.latitude = A_0;
    this.latitudeUnset = false;
  }

  internal bool LatitudeUnset() => this.latitudeUnset;

  internal void LatitudeUnset(bool A_0) => this.latitudeUnset = A_0;

  public string Label() => this.label;

  /// <summary>
  /// Setting a label resets seconds to 0 and clears the pending flag.
  /// </summary>
  public void Label(string A_0)
  {
    this.seconds = 0;
    this.label = A_0;
    this.labelPending = false;
  }

  /// <summary>
  /// Only stored values 0 through 58 are reported; 59 or -1 read back as 0, while SecondsValue
  /// returns the raw number.
  /// </summary>
  public int Seconds()
  {
    if (this.seconds >= 0 && this.seconds < 59)
      return (int) (byte) this.seconds;
    return 0;
  }

  /// <summary>
  /// An in-range value discards the label. An out-of-range value, such as 60, is stored but leaves
  /// the label in place.
  /// </summary>
  public void Seconds(int A_0)
  {
    if (A_0 < 0 || A_0 >= 59)
    {
      this.seconds = A_0;
    }
    else
    {
      this.label = (string) null;
      this.seconds = A_0;
    }
    this.LabelPending(false);
  }

  internal int SecondsValue() => this.seconds;

  internal void SetSecondsRaw(int A_0) => this.seconds = A_0;

  public bool LabelPending() => this.labelPending;

  public void LabelPending(bool A_0) => this.labelPending = A_0;

  public int Scale() => this.scale;

  /// <summary>
  /// Values outside 0 to 1000 throw and leave the scale unchanged.
  /// </summary>
  public void Scale(int A_0)
  {
    if (A_0 >= 0 && A_0 <= 1000)
    {
      this.scale = A_0;
    }
    else
    {
      throw new ArgumentException(RecordTableEnumerator.b("", 5));
    }
  }

  public BorderStyle6 Style() => this.style;

  public void Style(BorderStyle6 A_0) => this.style = A_0;

  /// <summary>
  /// The copy never keeps the source's record index. If the source has an index but no format yet,
  /// calling PrepareEntries on it builds and caches the source's format as a side effect. The tag
  /// is cloned only when the source is enabled.
  /// </summary>
  internal void CopyFrom(Coordinate2 A_0)
  {
    this.enabled = A_0.enabled;
    this.currentIndex = -1;
    if (A_0.format == null && A_0.currentIndex == -1)
    {
      this.format = (FontFormat) null;
    }
    else
    {
      this.format = new FontFormat(this.properties.Sheet().Document().Sheets(), (object) null, true);
      this.format.CopyFrom(A_0.PrepareEntries());
      if (A_0.PrepareEntries().Tag() != null && A_0.enabled)
      {
        ColumnBounds source = (ColumnBounds) A_0.PrepareEntries().Tag();
        ColumnBounds t = new ColumnBounds(this.properties.Sheet(), 0, false);
        t.CopyFrom(source);
        this.format.Tag((object) t);
      }
    }
    this.label = A_0.label;
    this.seconds = A_0.seconds;
    this.labelPending = A_0.labelPending;
    this.latitude = A_0.latitude;
    this.latitudeUnset = A_0.latitudeUnset;
    this.scale = A_0.scale;
    this.anchor = A_0.anchor;
  }
}
