/// <summary>
/// Holds a cell format's alignment-related settings as plain fields so they can be captured,
/// compared and applied again. Read builds an instance from a CellFormat7, or returns null when
/// neither the format nor its parent format passes the HasLeftBorder check. WriteTo pushes the
/// fields back onto a format, and HasSameValues tests two captured states for equality.
/// </summary>
internal class ChannelState {

    internal string Label;
    internal string Tag;
    internal int Level;
    internal bool Shrink;
    internal int IndentLevel;
    internal bool Underline;
    internal LockMode Anchor;
    internal ItemKind VerticalAlign;
    internal ItemKind Target;

    internal ChannelState() {
      Label = null;
      Tag = null;
      Level = 0;
      Shrink = false;
      IndentLevel = 0;
      Underline = false;
    }

    /// <summary>
    /// IndentLevel, VerticalAlign and Target are not compared, so states that differ only in those
    /// still count as equal.
    /// </summary>
    internal bool HasSameValues(ChannelState other) {
      if (Label != other.Label) {
          return false;
      }
      if (Tag != other.Tag) {
          return false;
      }
      if (Shrink != other.Shrink) {
          return false;
      }
      if (Underline != other.Underline) {
          return false;
      }
      if (Level != other.Level) {
          return false;
      }

      return Anchor == other.Anchor;
    }

    internal void WriteTo(CellFormat7 format, bool rawIndent) {
      // A null Label or Tag leaves that alignment on the target format untouched.
      if (Label != null) {
        format.VerticalAlignment(EnumTextConverter2.ParseDirection(Label));
      }
      if (Tag != null) {
        format.Alignment(EnumTextConverter2.ParseSymbol(Tag));
      }
      // An indent of zero or less is never written; rawIndent chooses SetIndentRaw over Indent.
      if (IndentLevel > 0) {
        if (rawIndent) {
          format.SetIndentRaw(IndentLevel);
        } else {
          format.Indent(IndentLevel);
        }
      }
      format.IsShrunk(Shrink);
      format.IsUnderlined(Underline);
      // Reverses the mapping in Read: a stored 135 is written as 90 - 135 = -45, while 255 and
      // values up to 90 pass through unchanged.
      if (Level != 255 && Level > 90) {
        format.Rotation(90 - Level);
      } else {
        format.Rotation(Level);
      }
      format.LockState(Anchor);
    }

    internal static ChannelState Read(CellFormat7 format) {
      bool hasValues = format.HasLeftBorder();
      // The parent is consulted only when SheetIndex is a valid index into the workbook's format
      // list.
      if (!hasValues && format.SheetIndex() > 0 && format.SheetIndex() < format.Workbook().CellFormats().Count) {
        CellFormat7 parent = format.Workbook().CellFormats().GetFormat(format.SheetIndex());
        hasValues = parent.HasLeftBorder();
      }
      if (!hasValues) {
        return null;
      }

      ChannelState result = new ChannelState();
      if (format.HasOption(RecordKind4.VerticalAlignment)) {
        result.Label = EnumTextConverter2.FormatDirection(format.VerticalAlignment());
      }
      if (format.HasOption(RecordKind4.HorizontalAlignment)) {
        result.Tag = EnumTextConverter2.FormatSymbol(format.Alignment());
      }
      int rotation = format.Rotation();
      // Negative rotations are stored above 90, so -45 becomes 90 - (-45) = 135.
      if (rotation < 0) {
        result.Level = 90 - rotation;
      } else {
        result.Level = rotation;
      }
      result.Shrink = format.IsShrunk();
      result.IndentLevel = format.Indent();
      result.Underline = format.IsUnderlined();
      result.Anchor = format.LockState();
      result.VerticalAlign = format.VerticalAlignment();
      result.Target = format.Alignment();
      return result;
    }
}
