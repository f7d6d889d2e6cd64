/*
 * Holds the settings a FillFormat owner builds a fill from: a color, a lazily created property
 * bag, a name, and integer fields behind depth and ratio. Angle lives in the bag under key 10,
 * scaled by 1000, and ratio is stored as an integer scaled by UnitScale.aryp.
 */
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class CellFormatBuilder
{
  private FillFormat owner;
  private CellsColor fillColor;
  private EntryCollection propertyBag;
  internal string name;
  internal int depth;
  internal int ratioRaw;

  internal CellFormatBuilder(FillFormat owner) => this.owner = owner;

  internal CellsColor GetFillColor() => this.fillColor;

  internal void SetFillColor(CellsColor value) => this.fillColor = value;

  internal EntryCollection PeekPropertyBag() => this.propertyBag;

  [SpecialName]
  internal EntryCollection PropertyBag()
  {
    if (this.propertyBag == null)
      this.propertyBag = new EntryCollection();
    return this.propertyBag;
  }

  [SpecialName]
  internal int Angle()
  {
    // Integer division truncates the stored value: SetAngle(45) stores 45000 and reads back 45, a
    // stored 45999 also reads 45, and with no entry the result is 100.
    object obj = this.PropertyBag().aktp((PropertyKey) 10);
    return obj != null ? (int) obj / 1000 : 100;
  }

  [SpecialName]
  internal void SetAngle(int value) => this.PropertyBag().SetEntry((PropertyKey) 10, (object) (value * 1000));

  [SpecialName]
  internal int Depth() => this.depth;

  [SpecialName]
  internal void SetDepth(int value) => this.depth = value;

  [SpecialName]
  internal double Ratio() => (double) this.ratioRaw / (double) UnitScale.aryp;

  /// <summary>
  /// The cast truncates toward zero, so any fraction of one scaled unit is lost.
  /// </summary>
  [SpecialName]
  internal void SetRatio(double value) => this.ratioRaw = (int) (value * (double) UnitScale.aryp);

  internal void CopyFrom(CellFormatBuilder other)
  {
    if (other.fillColor != null)
    {
      // The new color is built on the owner's ppj() context rather than sharing other's instance;
      // when other has no color, this one is kept as it was.
      this.fillColor = new CellsColor(this.owner.ppj());
      this.fillColor.bant.amze(other.fillColor.bant);
    }
    this.depth = other.depth;
    this.ratioRaw = other.ratioRaw;
    this.name = other.name;
    // Unlike the color, the bag is replaced in both branches: it becomes a fresh merged copy, or
    // null when other has none.
    if (other.propertyBag != null)
    {
      this.propertyBag = new EntryCollection();
      this.propertyBag.MergeFrom(other.propertyBag);
    }
    else
      this.propertyBag = (EntryCollection) null;
  }
}
