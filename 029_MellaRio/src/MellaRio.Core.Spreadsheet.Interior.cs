/*
 * Holds the fill, line and effect sub-formats of an owner (a sheet cell, series point or chart
 * format), plus a pattern kind and a scale level between 2 and 72. Each sub-format is created
 * lazily on first access and bound back to this object as its owner. Most setters report the
 * change to the sheet through NotifyChanged and then call UpdateKind, which replaces an Automatic
 * kind with a concrete one. The Apply* methods write state without notifying and without
 * recomputing the kind.
 */
using System;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Charts;
using System.Drawing;
internal class ShapeFormat {
        private StyleSource2 fillFormat = null;
        private Animator lineFormat = null;
        private AlignmentKind5 kind = AlignmentKind5.Automatic;
        /// <summary>
        /// Starts at 5; the constructor raises it to 7 when the workbook settings report the
        /// extended format.
        /// </summary>
        private int scaleLevel = 5;
        /// <summary>
        /// Cleared by every successful SetScaleLevel, including the one made inside CopyFrom.
        /// </summary>
        internal bool isDefaultScale = true;
        private object owner;
        private CellFormat12 sheet;
        private StyleFormat effectFormat;
        /// <summary>
        /// The sheet must be non-null because ParentSheet is called on it at once; a null parent
        /// sheet keeps the scale level at 5.
        /// </summary>
        internal ShapeFormat(object owner, CellFormat12 sheet)
        {
            this.owner = owner;
            this.sheet = sheet;
            Worksheet2 workBook = sheet.ParentSheet();
            if (workBook != null)
            {
                scaleLevel = (workBook.Workbook().Settings().IsExtendedFormat()) ? 7 : 5;
            }
        }
        /// <summary>
        /// Passes null to MarkChanged, so the sheet is told that something changed but not what.
        /// </summary>
        internal void NotifyChanged()
        {
            sheet.MarkChanged(null);
        }
        /// <summary>
        /// Creates the fill format on the first call, owned by this object, and returns the same
        /// instance afterwards; GetFillFormat reads the field without creating it.
        /// </summary>
        public StyleSource2 FillFormat()
        {
            if (fillFormat == null)
                fillFormat = new StyleSource2(sheet.ParentSheet(), this);
            return fillFormat;
        }
        public Animator LineFormat()
        {
            if (lineFormat == null)
                lineFormat = new Animator(sheet.ParentSheet(), this);
            return lineFormat;
        }
        public AlignmentKind5 Kind()
        {
            return kind;
        }
        /// <summary>
        /// The change is reported before the side effects run. Automatic makes the fill transparent
        /// and the line state None, while Solid sets both the fill and the line to LinearGradient.
        /// Any other kind is only stored. Either case creates missing sub-formats.
        /// </summary>
        public void SetKind(AlignmentKind5 value)
        {
            kind = value;
            NotifyChanged();
            switch (kind)
            {
                case AlignmentKind5.Automatic:
                    FillFormat().LineColorType = ColorType.Transparent;
                    LineFormat().muq(LockState.None);
                    break;
                case AlignmentKind5.Solid:
                    FillFormat().LineColorType = ColorType.LinearGradient;
                    LineFormat().muq(LockState.LinearGradient);
                    break;
            }
        }
        /// <summary>
        /// Stores the kind with no notification and no changes to the fill or line.
        /// </summary>
        internal void ApplyKind(AlignmentKind5 val)
        {
            kind = val;
        }
        public int ScaleLevel()
        {
            return scaleLevel;
        }
        public void SetScaleLevel(int value)
        {
            // Accepts 2 through 72 inclusive; 1 or 73 throws, and the field stays unchanged.
            if ((value > 72) || (value < 2))
                throw new System.ArgumentException("The color index parameter can not be set to the outdated color or Color Automatic.");
            scaleLevel = value;
            NotifyChanged();

            // Runs after the notification, so a kind still Automatic is turned into a concrete
            // pattern here.
            UpdateKind();
            isDefaultScale = false;
        }
        /// <summary>
        /// Returns null if LineFormat has never been called, unlike LineFormat itself.
        /// </summary>
        internal Animator GetLineFormat()
        {
            return lineFormat;
        }
        internal StyleSource2 GetFillFormat()
        {
            return fillFormat;
        }
        /// <summary>
        /// Each listed preset forces the Solid kind, and NotifyChanged then runs a second time
        /// after the one inside SetKind; every other preset leaves the state untouched.
        /// </summary>
        internal void ApplyPreset(TokenKind3 preset)
        {
            switch (preset)
            {
                case TokenKind3.gestaltUnknown:
                case TokenKind3.XlGlass:
                case TokenKind3.XlGlass2:
                case TokenKind3.XlVertical20Cells:
                case TokenKind3.XlVertical100Cells:
                case TokenKind3.XlVertical1000Cells:
                    SetKind(AlignmentKind5.Solid);
                    NotifyChanged();
                    break;
            }
        }
        /// <summary>
        /// The kind is copied straight from the source, and then SetScaleLevel validates, notifies,
        /// may recompute an Automatic kind and clears isDefaultScale. Each sub-format is rebuilt as
        /// a new instance owned by this object only when the source has one; otherwise the current
        /// one is kept.
        /// </summary>
        internal void CopyFrom(ShapeFormat format)
        {
            kind = format.kind;
            SetScaleLevel(format.ScaleLevel());
            if (format.fillFormat != null)
            {
                fillFormat = new StyleSource2(sheet.ParentSheet(), this);
                fillFormat.CopyFrom(format.fillFormat);
            }
            if (format.lineFormat != null)
            {
                lineFormat = new Animator(sheet.ParentSheet(), this);
                lineFormat.muq(format.lineFormat);
            }
            if (format.effectFormat != null)
            {
                effectFormat = new StyleFormat(sheet.ParentSheet(), this, ConnectorKind.Shape);
                effectFormat.CopyAll(format.effectFormat);
            }
        }
        internal Color FillColor()
        {
            return FillFormat().LineColor;
        }
        /// <summary>
        /// The color is set before the type becomes Solid, so both happen before the single
        /// notification.
        /// </summary>
        internal void SetFillColor(Color value)
        {
            FillFormat().SetColorValue(value);
            FillFormat().LineColorType = ColorType.Solid;
            NotifyChanged();
            UpdateKind();
        }
        /// <summary>
        /// Reports None without creating a fill when none exists yet. A Solid fill with an empty
        /// color set also reports None, and Transparent or any other type maps to None.
        /// </summary>
        internal LockState FillType()
        {
            if (this.fillFormat == null)
                return LockState.None;
            switch (FillFormat().LineColorType)
            {
                case ColorType.Solid:
                    if (fillFormat.Colors.IsEmpty())
                        return LockState.None;
                    return LockState.Solid;
                case ColorType.LinearGradient:
                    return LockState.LinearGradient;
            }
            return LockState.None;
        }
        /// <summary>
        /// None also calls Colors.IsEmpty(true) on the fill; any state other than None or
        /// LinearGradient, including Solid, becomes a Solid fill.
        /// </summary>
        internal void SetFillType(LockState value)
        {
            switch (value)
            {
                case LockState.None:
                    FillFormat().LineColorType = ColorType.Transparent;
                    FillFormat().Colors.IsEmpty(true);
                    break;
                case LockState.LinearGradient:
                    FillFormat().LineColorType = ColorType.LinearGradient;
                    break;
                default:
                    FillFormat().LineColorType = ColorType.Solid;
                    break;
            }
            NotifyChanged();
            UpdateKind();
        }
        internal Color LineColor()
        {
            return LineFormat().GetColor();
        }
        internal void SetLineColor(Color value)
        {
            LineFormat().SetValue(value);
            LineFormat().muq(LockState.Solid);
            NotifyChanged();
            UpdateKind();
        }
        internal LockState LineType()
        {
            return LineFormat().GetLockState();
        }
        internal void SetLineType(LockState val)
        {
            LineFormat().muq(val);
            NotifyChanged();
            UpdateKind();
        }
        /// <summary>
        /// Writes the given state into the fill format, with no notification and no recomputing of
        /// the kind.
        /// </summary>
        internal void ApplyLineType(LockState value)
        {
            switch (value)
            {
                case LockState.None:
                    FillFormat().Colors.IsEmpty(true);
                    break;
                case LockState.LinearGradient:
                    FillFormat().LineColorType = ColorType.LinearGradient;
                    break;
                default:
                    FillFormat().LineColorType = ColorType.Solid;
                    break;
            }
        }
        /// <summary>
        /// Passes the state straight to the line format, with no notification.
        /// </summary>
        internal void ApplyFillType(LockState value)
        {
            LineFormat().muq(value);
        }
        /// <summary>
        /// Walks up from the owner to its worksheet, using a separate path for each of the three
        /// owner types; a null or other owner gives null.
        /// </summary>
        internal Worksheet2 OwnerSettings()
        {
            if (owner == null)
                return null;
            else if (owner is SheetCell)
                return ((SheetCell)owner).SheetRows().Owner();
            else if (owner is SeriesPoint)
                return ((SeriesPoint)owner).ysx().SheetRows().Owner();
            else if (owner is ChartFormat)
                return ((ChartFormat)owner).GetOwner().GetOwner();
            else
                return null;
        }
        /// <summary>
        /// Acts only while the kind is Automatic, so after one call later calls change nothing. A
        /// cell owner supplies FindIndex, and any other owner uses 0. For example, index 0 gives 0
        /// % 9 + 2 = 2, which is Solid12, and index 11 gives 2 + 2 = 4, which is Solid50. A
        /// negative index such as -1 gives 1, which falls through to Solid.
        /// </summary>
        private void UpdateKind()
        {
            if (kind == AlignmentKind5.Automatic)
            {
                int index = 0;
                if (owner is SheetCell)
                    index = ((SheetCell)owner).FindIndex();
                int colorIndexN = index % 9 + 2;
                switch (colorIndexN)
                {
                    case 2:
                        kind = AlignmentKind5.Solid12; break;
                    case 3:
                        kind = AlignmentKind5.Solid25; break;
                    case 4:
                        kind = AlignmentKind5.Solid50; break;
                    case 5:
                        kind = AlignmentKind5.Solid75; break;
                    case 6:
                        kind = AlignmentKind5.Gray25; break;
                    case 7:
                        kind = AlignmentKind5.Gray50; break;
                    case 8:
                        kind = AlignmentKind5.Gray75; break;
                    case 9:
                        kind = AlignmentKind5.Gray8; break;
                    case 10:
                        kind = AlignmentKind5.VerticalStripe; break;
                    default:
                        kind = AlignmentKind5.Solid; break;
                }
            }
        }
        /// <summary>
        /// Created lazily with ConnectorKind.Shape, the same kind CopyFrom uses when it rebuilds
        /// the effect format.
        /// </summary>
        internal StyleFormat EffectFormat()
        {
            if (effectFormat == null)
                effectFormat = new StyleFormat(sheet.ParentSheet(), this, ConnectorKind.Shape);
            return effectFormat;
        }
        internal object Owner()
        {
            return owner;
        }
    }
