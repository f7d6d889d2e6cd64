/// <summary>
/// Collects numbered shape options and writes them to the Utf8RtfWriter given at construction.
/// ApplyOption turns each incoming value into text with a formatter chosen by option number, stores
/// it in that option's field, and counts the call by a rule that depends on the option and the
/// value. Flush writes nothing while the count is zero; otherwise it writes a header, one constant
/// entry and every option field in a fixed order, some joined as pairs or triples, and then ends
/// the line. All ApplyOption calls must come before Flush, which reads the fields only as they
/// stand.
/// </summary>
internal class ShapeFill {
    private Utf8RtfWriter sink;
    /// <summary>
    /// Counts the ApplyOption calls that pass the counting rule. No member lowers it, so once it is
    /// positive every later Flush writes.
    /// </summary>
    private int changedCount;

    /// <summary>
    /// Formatted text for each option number. A field stays null until ApplyOption sets it, and
    /// Flush passes every field, set or not.
    /// </summary>
    private string option640;
    private string option641;
    private string option642;
    private string option643;
    private string option644;
    private string option645;
    private string option646;
    private string option647;
    private string option700;
    private string option701;
    private string option702;
    private string option703;
    private string option704;
    private string option705;
    private string option706;
    private string option707;
    private string option708;
    private string option709;
    private string option710;
    private string option711;
    private string option712;
    private string option713;
    private string option714;
    private string option715;
    private string option716;
    private string option717;
    private string option718;
    private string option719;
    private string option720;
    private string option721;
    private string option722;
    private string option723;
    private string option724;
    private string option725;
    private string option726;
    private string option727;
    private string option728;
    private string option729;
    private string option730;
    private string option763;
    private string option764;
    private string option765;
    private string option766;
    private string option767;

    /// <summary>
    /// The option fields start null and the count starts at zero.
    /// </summary>
    internal ShapeFill(Utf8RtfWriter sink) {
        this.sink = sink;
    }

    /// <summary>
    /// For a bool value, options 703, 763, 765 and 766 count when false and every other option
    /// counts when true; any non-bool value counts, null included. Example: ApplyOption(700, false)
    /// leaves the count alone, while ApplyOption(703, false) raises it by one.
    /// </summary>
    internal void ApplyOption(int option, object value) {
        int key = 10;
        if (value is bool)
        {
            if ((option == 703) || (option == 763) || (option == 765) || (option == 766))
            {
                if (!(bool)value)
                {
                    changedCount++;
                }
            }
            else if ((bool)value)
            {
                changedCount++;
            }
        }
        else
        {
            // The count is raised before the switch, so an option number with no case still makes
            // Flush write, and setting the same option twice counts twice.
            changedCount++;
        }

        switch (option) {
            case 640:
                // The FormatNullableInt cases pass value uncast, unlike the (int) cases.
                option640 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 641:
                option641 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 642:
                // The (int) cast unboxes, so a null value or a value that is not a boxed int
                // throws here and nothing is stored, though the count has already been raised.
                option642 = ValueConverter.ades((int)value);
                break;

            case 643:
                option643 = PropertyFormatter.FormatStyleReference((int)value);
                break;

            case 644:
                option644 = PropertyFormatter.FormatStyleReference((int)value);
                break;

            case 645:
                option645 = PropertyFormatter.FormatStyleReference((int)value);
                break;

            case 646:
                // Casting to the enum or to Color also unboxes, so a value of another type throws
                // here.
                option646 = ShapeEnumConverter.PlaneTypeToName((WelriTec.Fields.Shape.PlaneType)value);
                break;

            case 647:
                option647 = ColorConverter2.ryo((System.Drawing.Color)value);
                break;

            case 700:
                option700 = PropertyFormatter.FormatChangedBool(value, false);
                break;

            case 701:
                option701 = PropertyFormatter.FormatChangedBool(value, false);
                break;

            case 702:
                option702 = PropertyFormatter.FormatNullableBool(value);
                break;

            case 703:
                // The true flag is passed for the same options that are counted when false: 703,
                // 763 and 766.
                option703 = PropertyFormatter.FormatChangedBool(value, true);
                break;

            case 704:
                option704 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 705:
                option705 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 706:
                option706 = ValueConverter.ades((int)value);
                break;

            case 707:
                option707 = ValueConverter.ades((int)value);
                break;

            case 708:
                option708 = ValueConverter.ades((int)value);
                break;

            case 709:
                option709 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 710:
                option710 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 711:
                option711 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 712:
                option712 = PropertyFormatter.FormatBorderReference((int)value);
                break;

            case 713:
                option713 = ShapeEnumConverter.ThreeDRenderModeToName((WelriTec.Fields.Shape.ThreeDRenderMode)value);
                break;

            case 714:
                option714 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 715:
                option715 = PropertyFormatter.FormatBorderReference((int)value);
                break;

            case 716:
                option716 = PropertyFormatter.FormatBorderReference((int)value);
                break;

            case 717:
                option717 = PropertyFormatter.FormatBorderReference((int)value);
                break;

            case 718:
                option718 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 719:
                option719 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 720:
                option720 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 721:
                option721 = PropertyFormatter.FormatIntValue((int)value);
                break;

            case 722:
                option722 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 723:
                option723 = ValueConverter.ades((int)value);
                break;

            case 724:
                option724 = ValueConverter.ades((int)value);
                break;

            case 725:
                option725 = ValueConverter.ades((int)value);
                break;

            case 726:
                option726 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 727:
                option727 = ValueConverter.ades((int)value);
                break;

            case 728:
                option728 = ValueConverter.ades((int)value);
                break;

            case 729:
                option729 = ValueConverter.ades((int)value);
                break;

            case 730:
                option730 = PropertyFormatter.FormatNullableInt(value);
                break;

            case 763:
                option763 = PropertyFormatter.FormatChangedBool(value, true);
                break;

            case 764:
                option764 = PropertyFormatter.FormatChangedBool(value, false);
                break;

            case 765:
                // Only false stores a constant; true leaves any earlier value in place, and this
                // option uses no formatter.
                if (!(bool)value)
                {
                    option765 = WelriTec.BookmarkStart.b("", key);
                }
                break;

            case 766:
                option766 = PropertyFormatter.FormatChangedBool(value, true);
                break;

            case 767:
                option767 = PropertyFormatter.FormatChangedBool(value, false);
                break;

            default:
                break;
        }
    }

    internal void Flush()
    {
        int key = 15;
        // With nothing counted, neither the header nor any entry is written.
        if (changedCount <= 0)
        {
            return;
        }

        // Flush keeps the fields and the count, so calling it again writes the same line again.
        sink.WriteText(WelriTec.BookmarkStart.b("", key));
        
        // This entry's value is a constant, so it appears in every flush that passes the check
        // above, whatever options were applied.
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option640);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option641);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option642);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option643);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option644);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option645);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option646);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option647);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option700);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option701);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option703);
        // Each pair or triple passes its options as one entry. This pair passes 705 before 704,
        // against number order.
        sink.WriteCommaPair(WelriTec.BookmarkStart.b("", key), option705, option704);
        sink.WriteCommaTriple(WelriTec.BookmarkStart.b("", key), option706, option707, option708);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option709);
        // 712 is formatted by FormatBorderReference, unlike 710 and 711, yet all three go into one
        // entry.
        sink.WriteCommaTriple(WelriTec.BookmarkStart.b("", key), option710, option711, option712);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option713);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option714);
        sink.WriteCommaTriple(WelriTec.BookmarkStart.b("", key), option715, option716, option717);
        sink.WriteCommaPair(WelriTec.BookmarkStart.b("", key), option718, option719);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option720);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option721);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option722);
        sink.WriteCommaTriple(WelriTec.BookmarkStart.b("", key), option723, option724, option725);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option726);
        sink.WriteCommaTriple(WelriTec.BookmarkStart.b("", key), option727, option728, option729);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option730);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option763);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option764);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option765);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option766);
        sink.WriteNonEmptyText(WelriTec.BookmarkStart.b("", key), option767);
        // Ends the line after the last option, 767.
        sink.EndLine();
    }
}
