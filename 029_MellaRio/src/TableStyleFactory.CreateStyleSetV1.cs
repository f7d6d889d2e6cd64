/*
 * Builds four table styles for a Workbook2, one per static method. Each method creates eleven
 * CellFormat7 objects, configures them through apam and apbm().ntl calls, and attaches them to a
 * new TableStyle through ldl. No fields are read or written; each call works only on the workbook
 * passed in and on objects it creates itself. The four bodies differ only in the number given to
 * CellsColor.b (2, 7, 4, 4) and the number after ColorKind.Theme in the calls that pass a
 * CellsColor (6, 7, 8, 9). Everything else is identical, including the order formats are built and
 * the element each is bound to.
 */
using System.Runtime.CompilerServices;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class TableStyleFactory
{
    /// <summary>
    /// Builds the eleven formats into a local array in creation order, then binds them in reverse.
    /// The first format built ends up on TotalRow and the last on WholeTable. A_0 goes unchanged to
    /// every CellFormat7 constructor, and its fhi() result goes to the TableStyle constructor.
    /// </summary>
    internal static TableStyle CreateStyleSetV1(Workbook2 A_0)
    {
        
        // Because this variable starts as null, CellFormat7 is a reference type. Each block stores
        // the new object in the array before configuring it, and the apam calls that follow still
        // change the stored element.
        CellFormat7 format = null;
        
        // The array size and the eleven count++ stores must match. A twelfth store would throw
        // IndexOutOfRangeException, and the fixed indexes 0 to 10 in the ldl calls below assume
        // every slot is filled.
        CellFormat7[] formats = new CellFormat7[11];
        // count is only the next free slot; after the last block it equals 11 and is not read
        // again.
        int count = 0;
        
        // Slots 0 and 1 receive identical calls but are separate objects, so TotalRow and
        // HeaderRow can be given different settings here without affecting each other.
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(5, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        format.apam(0, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(5, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        format.apam(0, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slots 2 to 5 each start with apbm().ntl(true) and then make one apam call without a
        // CellsColor. They alternate between theme numbers 6 and 1, so slot 2 matches slot 4 and
        // slot 3 matches slot 5.
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 6, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 6, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);
        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slot 6, bound to FirstColumn, is the most heavily configured. FillPattern4.Solid is set
        // first. Two four-argument apam calls with first arguments 1 and 2 share the larger final
        // value. Six five-argument calls with first arguments 3, 4, 5, 0, 8 and 7 share the
        // smaller one.
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 6, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 6, 0.7999816888943144);
        format.apam(3, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        format.apam(4, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        format.apam(5, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        format.apam(8, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        format.apam(7, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        
        // Slot 7, bound to FirstRowStripe, repeats slot 6's fill and its calls for 1 and 2, but
        // keeps only the calls for 5 and 0 from the five-argument group.
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 6, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 6, 0.7999816888943144);
        format.apam(5, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 2), ColorKind.Theme, 6, 0.5999938962981048);
        
        // Slot 8, bound to PageFieldLabels, mixes both kinds of call. It makes apbm().ntl(true),
        // then a four-argument call for 0 with theme number 1, then the solid fill with calls for
        // 1 and 2 using theme number 0, and finally five-argument calls for 5 and 0 with 0.0.
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);
        
        // First argument 0 appears here in a four-argument call and again below in a five-argument
        // call; these are different apam overloads on the same format.
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 0, 0.0);
        format.apam(2, ColorKind.Theme, 0, 0.0);
        format.apam(5, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        format.apam(0, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        
        // Slot 9, bound to FirstHeaderCell, is slot 8 without the fill and without the two calls
        // for 1 and 2.
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(5, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        format.apam(0, CellsColor.b("", 2), ColorKind.Theme, 6, 0.0);
        
        // Slot 10 is created last and goes to WholeTable. It has no apbm call and holds the only
        // five-argument call in the method that uses the larger final value.
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(7, CellsColor.b("", 2), ColorKind.Theme, 6, 0.7999816888943144);
        
        // The style is created only after all eleven formats exist. The number passed to b here is
        // the same one used in every five-argument call of this method.
        TableStyle style = new TableStyle(A_0.fhi(), CellsColor.b("", 2));
        
        // Every ldl call passes 1 as its second argument. Slot indexes run from 10 down to 0, so
        // inserting a new format at the front of the build order would shift every binding below.
        style.ldl(TableStyleElementType.WholeTable, 1, formats[10]);
        style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[9]);
        style.ldl(TableStyleElementType.PageFieldLabels, 1, formats[8]);
        style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[7]);
        style.ldl(TableStyleElementType.FirstColumn, 1, formats[6]);
        style.ldl(TableStyleElementType.FirstSubtotalRow, 1, formats[5]);
        style.ldl(TableStyleElementType.SecondSubtotalRow, 1, formats[4]);
        style.ldl(TableStyleElementType.FirstRowSubheading, 1, formats[3]);
        style.ldl(TableStyleElementType.SecondRowSubheading, 1, formats[2]);
        style.ldl(TableStyleElementType.HeaderRow, 1, formats[1]);
        // TotalRow takes slot 0, whose calls match those of slot 1 on HeaderRow.
        style.ldl(TableStyleElementType.TotalRow, 1, formats[0]);
        
        // Neither the style nor its formats are stored anywhere by this method; the caller holds
        // the only returned reference.
        return style;
    }
    
    /// <summary>
    /// Same construction as CreateStyleSetV1, but every b call uses 7 and every coloured call uses
    /// theme number 7. The two numbers coincide here but are separate arguments: CreateStyleSetV3
    /// and CreateStyleSetV4 both use 4 for b with different theme numbers.
    /// </summary>
    internal static TableStyle CreateStyleSetV2(Workbook2 A_0)
    {
        
        CellFormat7 format = null;
        
        // The eleven slots are filled in the same order as in CreateStyleSetV1, so formats[n]
        // plays the same role in both methods.
        CellFormat7[] formats = new CellFormat7[11];
        int count = 0;
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(5, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        format.apam(0, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(5, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        format.apam(0, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slots 2 to 5 alternate between theme numbers 7 and 1. The 1 does not follow the method's
        // number and is the same in all four methods.
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 7, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 7, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // The two final values used here and in slot 7 are the same two constants used in every
        // method; only the theme number changes from 6 to 7.
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 7, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 7, 0.7999816888943144);
        format.apam(3, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        format.apam(4, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        format.apam(5, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        format.apam(8, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        format.apam(7, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 7, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 7, 0.7999816888943144);
        format.apam(5, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 7), ColorKind.Theme, 7, 0.5999938962981048);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // As in slot 8 of every method, the calls for 1 and 2 use theme number 0 rather than the
        // method's own number.
        format.apbm().ntl(true);
        
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 0, 0.0);
        format.apam(2, ColorKind.Theme, 0, 0.0);
        format.apam(5, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        format.apam(0, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(5, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        format.apam(0, CellsColor.b("", 7), ColorKind.Theme, 7, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slot 10 again carries the single five-argument call with first argument 7 and the larger
        // final value.
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(7, CellsColor.b("", 7), ColorKind.Theme, 7, 0.7999816888943144);
        
        // b("", 7) here matches every five-argument call in this method.
        TableStyle style = new TableStyle(A_0.fhi(), CellsColor.b("", 7));
        
        // These bindings repeat the list from CreateStyleSetV1, in the same order and with the
        // same slot indexes.
        style.ldl(TableStyleElementType.WholeTable, 1, formats[10]);
        style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[9]);
        style.ldl(TableStyleElementType.PageFieldLabels, 1, formats[8]);
        style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[7]);
        style.ldl(TableStyleElementType.FirstColumn, 1, formats[6]);
        style.ldl(TableStyleElementType.FirstSubtotalRow, 1, formats[5]);
        style.ldl(TableStyleElementType.SecondSubtotalRow, 1, formats[4]);
        style.ldl(TableStyleElementType.FirstRowSubheading, 1, formats[3]);
        style.ldl(TableStyleElementType.SecondRowSubheading, 1, formats[2]);
        style.ldl(TableStyleElementType.HeaderRow, 1, formats[1]);
        style.ldl(TableStyleElementType.TotalRow, 1, formats[0]);
        
        return style;
    }
    
    /// <summary>
    /// Uses 4 for b and 8 as the theme number; apart from those two numbers it builds the same
    /// eleven formats as the other methods.
    /// </summary>
    internal static TableStyle CreateStyleSetV3(Workbook2 A_0)
    {
        
        CellFormat7 format = null;
        
        CellFormat7[] formats = new CellFormat7[11];
        int count = 0;
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slots 0 and 1 make calls for 5 then 0. The same pair appears again in slots 6 to 9, with
        // the final value varying by slot.
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slot 2 is configured exactly like slot 4 and slot 3 exactly like slot 5, with theme
        // numbers 8 and 1.
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 8, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 8, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // After the fill come eight calls, with first arguments in the order 1, 2, 3, 4, 5, 0, 8,
        // 7. That order is the same in every method.
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 8, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 8, 0.7999816888943144);
        format.apam(3, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        format.apam(4, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        format.apam(8, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        format.apam(7, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 8, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 8, 0.7999816888943144);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 8, 0.5999938962981048);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // In slot 8, apbm().ntl(true) and the four-argument call for 0 come before the fill, and
        // the five-argument calls come after it.
        format.apbm().ntl(true);
        
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 0, 0.0);
        format.apam(2, ColorKind.Theme, 0, 0.0);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 8, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(7, CellsColor.b("", 4), ColorKind.Theme, 8, 0.7999816888943144);
        
        // fhi() is called once per style, on the same workbook passed to every CellFormat7 in this
        // method.
        TableStyle style = new TableStyle(A_0.fhi(), CellsColor.b("", 4));
        
        // Slot 10, the last format built, is bound first; TotalRow, bound last, receives slot 0.
        style.ldl(TableStyleElementType.WholeTable, 1, formats[10]);
        style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[9]);
        style.ldl(TableStyleElementType.PageFieldLabels, 1, formats[8]);
        style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[7]);
        style.ldl(TableStyleElementType.FirstColumn, 1, formats[6]);
        style.ldl(TableStyleElementType.FirstSubtotalRow, 1, formats[5]);
        style.ldl(TableStyleElementType.SecondSubtotalRow, 1, formats[4]);
        style.ldl(TableStyleElementType.FirstRowSubheading, 1, formats[3]);
        style.ldl(TableStyleElementType.SecondRowSubheading, 1, formats[2]);
        style.ldl(TableStyleElementType.HeaderRow, 1, formats[1]);
        style.ldl(TableStyleElementType.TotalRow, 1, formats[0]);
        
        return style;
    }
    
    /// <summary>
    /// Shares b's number 4 with CreateStyleSetV3 and differs from it only in using theme number 9,
    /// so the two styles' calls differ in that single argument.
    /// </summary>
    internal static TableStyle CreateStyleSetV4(Workbook2 A_0)
    {
        
        CellFormat7 format = null;
        
        CellFormat7[] formats = new CellFormat7[11];
        int count = 0;
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slots 0 and 1 use only five-argument calls, each with 0.0 as the final value.
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 9, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 9, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;

        // Slot 5, bound to FirstSubtotalRow, uses theme number 1; slot 4, bound to
        // SecondSubtotalRow, uses the method's number 9.
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 9, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 9, 0.7999816888943144);
        format.apam(3, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        format.apam(4, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        format.apam(8, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        format.apam(7, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slot 7 keeps the fill and the calls for 1, 2, 5 and 0 from slot 6, and drops those for
        // 3, 4, 8 and 7.
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 9, 0.7999816888943144);
        format.apam(2, ColorKind.Theme, 9, 0.7999816888943144);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 9, 0.5999938962981048);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        format.apbm().ntl(true);
        
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(FillPattern4.Solid);
        format.apam(1, ColorKind.Theme, 0, 0.0);
        format.apam(2, ColorKind.Theme, 0, 0.0);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Slot 9 keeps apbm().ntl(true) and the four-argument call with theme number 1. Its
        // five-argument calls use theme number 9 with 0.0.
        format.apbm().ntl(true);

        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(5, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        format.apam(0, CellsColor.b("", 4), ColorKind.Theme, 9, 0.0);
        
        format = new CellFormat7(A_0);
        formats[count++] = format;
        
        // Here the four-argument call for 0 uses theme number 1, the same as in slots 8 and 9.
        format.apam(0, ColorKind.Theme, 1, 0.0);
        format.apam(7, CellsColor.b("", 4), ColorKind.Theme, 9, 0.7999816888943144);
        
        // b("", 4) here matches CreateStyleSetV3, yet the formats this style holds differ from
        // that method's in their theme number.
        TableStyle style = new TableStyle(A_0.fhi(), CellsColor.b("", 4));
        
        // The ldl order and slot indexes again match the other three methods.
        style.ldl(TableStyleElementType.WholeTable, 1, formats[10]);
        style.ldl(TableStyleElementType.FirstHeaderCell, 1, formats[9]);
        style.ldl(TableStyleElementType.PageFieldLabels, 1, formats[8]);
        style.ldl(TableStyleElementType.FirstRowStripe, 1, formats[7]);
        style.ldl(TableStyleElementType.FirstColumn, 1, formats[6]);
        style.ldl(TableStyleElementType.FirstSubtotalRow, 1, formats[5]);
        style.ldl(TableStyleElementType.SecondSubtotalRow, 1, formats[4]);
        style.ldl(TableStyleElementType.FirstRowSubheading, 1, formats[3]);
        style.ldl(TableStyleElementType.SecondRowSubheading, 1, formats[2]);
        style.ldl(TableStyleElementType.HeaderRow, 1, formats[1]);
        style.ldl(TableStyleElementType.TotalRow, 1, formats[0]);
        
        // Each call returns a newly built style; repeated calls on the same workbook create
        // separate objects.
        return style;
    }
}
