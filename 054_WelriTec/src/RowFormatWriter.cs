/*
 * Reads table row properties from a document field reader into a RowFormat. The end tag is taken
 * from the current element, and the loop dispatches on each child name until that tag. Height is
 * handled by a helper that sets AtLeast as the height type when only a height is given. Preferred
 * widths are turned into a unit and a float value on the target width.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

static class RowFormatWriter {

    internal static void ApplyRowFormat(RowFormat rowFormat, DocumentContext3 context) {

      DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();

      // The current element name is captured before the loop and used as its end marker.
      string endTag = reader.jgd();

      while (reader.jgl(endTag)) {

        switch (reader.jgd()) {

          case "heightEx":
            reader.CloseReader();
            continue;

          case "cantSplit":
            // The flag is inverted: a set cantSplit means the row may not break across pages.
            rowFormat.IsBreakAcrossPages = !reader.ReadFlag();
            continue;

          case "trHeight":
            ReadRowHeight(rowFormat, reader);
            continue;


          case "gridAfter":
            rowFormat.GridAfter = reader.ReadInt();

            continue;


          case "wAfter":
            ApplyWidth(rowFormat.GridAfterWidth, reader.ReadPreferredWidth());
            continue;


          case "cnfStyle":
            BookmarkConverter.ApplyRowRevisions(context, rowFormat);
            continue;


          case "gridBefore":
            rowFormat.GridBefore = reader.ReadInt();
            continue;


          case "tblHeader":
            rowFormat.IsHeader = reader.ReadFlag();
            continue;


          case "wBefore":
            ApplyWidth(rowFormat.GridBeforeWidth, reader.ReadPreferredWidth());
            continue;


          case "jc":
            rowFormat.HorizontalAlignment = EnumStringConverter.ParseRowAlignment(reader.ReadValueText());
            continue;


          case "tblCellSpacing":
            rowFormat.CellSpacingEx = reader.ReadLengthValue();
            continue;

          // The break only leaves the switch, so the loop goes on to the next element.
          default:
            reader.jgl();
            break;
        }
      }
    }


    private static void ReadRowHeight(RowFormat rowFormat, DocFieldReader reader) {

      bool is_height = false;
      bool is_height_type = false;

      while (reader.jgo()) {

        switch (reader.jgd()) {

          // table row height type
          case "trHeight":
          // Both names set the height type, and each marks that a type was seen.
          case "heightEx":

            rowFormat.HeightType = EnumStringConverter.ParseRowHeightType(reader.jgf());
            is_height_type = true;

            continue;

          // table height attribute
          case "height":

            rowFormat.Height = reader.ReadNextPointValue();
            is_height = true;

            continue;
        }
      }

      // If neither a height nor a type was read, HeightType keeps its previous value.
      if (is_height && !is_height_type) {

        // The default value of this is AtLeast,

        rowFormat.HeightType = TableRowHeightType.AtLeast;

      }
    }




    private static void ApplyWidth(PreferredWidth2 target, PreferredWidth source) {

      PreferredWidth2 shape = target;

      // Auto stays for any width type other than Percentage or Twip.
      WidthUnit2 unit = WidthUnit2.Auto;

      switch (source.Type) {
        case WidthType.Percentage:
          unit = WidthUnit2.Percent;
          break;


        case WidthType.Twip:
          unit = WidthUnit2.Twip;
          break;

      }


      shape.voi(unit);
      // The source value is cast to float before it is stored.
      shape.vog((float) source.Value);
    }
  }
