/// <summary>
/// Collects property values keyed by integers from 640 to 767, turns each into a string field and
/// writes them as one block through DocumentWriter3. ApplyValue picks a formatter by key (plain,
/// integer, length, list, enum or CSS color). It raises count for every non-bool value, for true on
/// most keys, and for false on keys 703, 763, 765 and 766. Flush writes the block only when count
/// is positive. It emits single values, pairs and triples in a fixed order inside BeginBlock and
/// EndBlock. All ApplyValue calls must come before Flush for their values to be written.
/// </summary>
internal class PropertyMapper {
    private DocumentWriter3 writer;
    /// <summary>
    /// Counts the ApplyValue calls that make the block worth writing. Repeating a key counts it
    /// again, and nothing ever lowers or resets the count.
    /// </summary>
    private int count;
    /// <summary>
    /// Each field holds the formatted text for the key in its name and stays null until ApplyValue
    /// sets it.
    /// </summary>
    private string value640;
    private string value641;
    private string value642;
    private string value643;
    private string value644;
    private string value645;
    private string value646;
    private string value647;
    private string value700;
    private string value701;
    private string value702;
    private string value703;
    private string value704;
    private string value705;
    private string value706;
    private string value707;
    private string value708;
    private string value709;
    private string value710;
    private string value711;
    private string value712;
    private string value713;
    private string value714;
    private string value715;
    private string value716;
    private string value717;
    private string value718;
    private string value719;
    private string value720;
    private string value721;
    private string value722;
    private string value723;
    private string value724;
    private string value725;
    private string value726;
    private string value727;
    private string value728;
    private string value729;
    private string value730;
    private string value763;
    private string value764;
    private string value765;
    private string value766;
    private string value767;
    // Constructors
    internal PropertyMapper(DocumentWriter3 rootModel) {
        // The writer is stored here and used only by Flush.
        this.writer = rootModel;
    }
    // Methods
    internal void ApplyValue(int key, object value) {
        // For keys 703, 763, 765 and 766, a false value counts and a true one does not; every
        // other key counts only true. For example, ApplyValue(703, true) leaves count at 0, while
        // ApplyValue(703, false) raises it to 1.
        if (value is bool) {
            if (key == 703 || key == 763 || key == 765 || key == 766) {
                if (!(bool)value) {
                    this.count++;
                }
            }
            else {
                if ((bool)value) {
                    this.count++;
                }
            }
        }
        else {
            // A null value is not bool, so it counts here too. If the case below then unboxes it
            // to int or bool, it throws NullReferenceException after count has already risen.
            this.count++;
        }
        // Only the field for the given key is changed. A key with no case is ignored here,
        // although count was already raised above.
        switch (key) {
            case 640:
                this.value640 = StringEncoder.Format(value);
                break;
            case 641:
                this.value641 = StringEncoder.Format(value);
                break;
            case 642:
                // This case and the others that cast with (int) unbox the value directly, so a
                // boxed value of any other numeric type throws InvalidCastException.
                this.value642 = NumberParser.ToText((int)value);
                break;
            case 643:
                this.value643 = StringEncoder.FormatInteger((int)value);
                break;
            case 644:
                this.value644 = StringEncoder.FormatInteger((int)value);
                break;
            case 645:
                this.value645 = StringEncoder.FormatInteger((int)value);
                break;
            case 646:
                this.value646 = EnumFormatter.ToText((ReferenceKind)value);
                break;
            case 647:
                // A value that is not a boxed System.Drawing.Color throws InvalidCastException.
                this.value647 = CssColorCodec.ToCssString((System.Drawing.Color)value);
                break;
            case 700:
                this.value700 = StringEncoder.Format(value, false);
                break;
            case 701:
                this.value701 = StringEncoder.Format(value, false);
                break;
            case 702:
                this.value702 = StringEncoder.FormatList(value);
                break;
            case 703:
                this.value703 = StringEncoder.Format(value, true);
                break;
            case 704:
                this.value704 = StringEncoder.Format(value);
                break;
            case 705:
                this.value705 = StringEncoder.Format(value);
                break;
            case 706:
                this.value706 = NumberParser.ToText((int)value);
                break;
            case 707:
                this.value707 = NumberParser.ToText((int)value);
                break;
            case 708:
                this.value708 = NumberParser.ToText((int)value);
                break;
            case 709:
                this.value709 = StringEncoder.Format(value);
                break;
            case 710:
                this.value710 = StringEncoder.Format(value);
                break;
            case 711:
                this.value711 = StringEncoder.Format(value);
                break;
            case 712:
                this.value712 = StringEncoder.FormatLength((int)value);
                break;
            case 713:
                this.value713 = EnumFormatter.ToText((ItemKind4)value);
                break;
            case 714:
                this.value714 = StringEncoder.Format(value);
                break;
            case 715:
                this.value715 = StringEncoder.FormatLength((int)value);
                break;
            case 716:
                this.value716 = StringEncoder.FormatLength((int)value);
                break;
            case 717:
                this.value717 = StringEncoder.FormatLength((int)value);
                break;
            case 718:
                this.value718 = StringEncoder.Format(value);
                break;
            case 719:
                this.value719 = StringEncoder.Format(value);
                break;
            case 720:
                this.value720 = StringEncoder.Format(value);
                break;
            case 721:
                // This overload of StringEncoder.Format receives the unboxed int rather than the
                // object.
                this.value721 = StringEncoder.Format((int)value);
                break;
            case 722:
                this.value722 = StringEncoder.Format(value);
                break;
            case 723:
                this.value723 = NumberParser.ToText((int)value);
                break;
            case 724:
                this.value724 = NumberParser.ToText((int)value);
                break;
            case 725:
                this.value725 = NumberParser.ToText((int)value);
                break;
            case 726:
                this.value726 = StringEncoder.Format(value);
                break;
            case 727:
                this.value727 = NumberParser.ToText((int)value);
                break;
            case 728:
                this.value728 = NumberParser.ToText((int)value);
                break;
            case 729:
                this.value729 = NumberParser.ToText((int)value);
                break;
            case 730:
                this.value730 = StringEncoder.Format(value);
                break;
            case 763:
                this.value763 = StringEncoder.Format(value, true);
                break;
            case 764:
                this.value764 = StringEncoder.Format(value, false);
                break;
            case 765:
                // A false value stores a fixed string from BookmarkStart.GetString. A true value
                // leaves the field as it was, null unless set earlier. A value that is not bool
                // throws on the cast.
                if (!(bool)value) {
                    this.value765 = WelriTec.BookmarkStart.GetString("", 5);
                }
                break;
            case 766:
                this.value766 = StringEncoder.Format(value, true);
                break;
            case 767:
                this.value767 = StringEncoder.Format(value, false);
                break;
        }
    }
    internal void Flush() {
        int index = 11;
        // When count is zero, the writer receives no calls at all, not even BeginBlock.
        if (this.count > 0) {
            // Every entry name comes from BookmarkStart.GetString, and all writes sit between this
            // BeginBlock and the EndBlock below.
            this.writer.BeginBlock(WelriTec.BookmarkStart.GetString("", index));
            // This first entry writes a fetched string as its value rather than a field.
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), WelriTec.BookmarkStart.GetString("", index));
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value640);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value641);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value642);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value643);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value644);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value645);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value646);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value647);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value700);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value701);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value703);
            // WritePair receives key 705 before 704, the reverse of their numeric order.
            this.writer.WritePair(WelriTec.BookmarkStart.GetString("", index), this.value705, this.value704);
            // The triples group consecutive keys: 706-708, 710-712, 715-717, 723-725 and 727-729.
            this.writer.WriteTriple(WelriTec.BookmarkStart.GetString("", index), this.value706, this.value707, this.value708);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value709);
            this.writer.WriteTriple(WelriTec.BookmarkStart.GetString("", index), this.value710, this.value711, this.value712);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value713);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value714);
            this.writer.WriteTriple(WelriTec.BookmarkStart.GetString("", index), this.value715, this.value716, this.value717);
            // The pair 718 and 719 is passed in numeric order.
            this.writer.WritePair(WelriTec.BookmarkStart.GetString("", index), this.value718, this.value719);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value720);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value721);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value722);
            this.writer.WriteTriple(WelriTec.BookmarkStart.GetString("", index), this.value723, this.value724, this.value725);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value726);
            this.writer.WriteTriple(WelriTec.BookmarkStart.GetString("", index), this.value727, this.value728, this.value729);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value730);
            // Fields that ApplyValue never set are passed as null, and what WriteValue does with
            // null is left to the writer.
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value763);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value764);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value765);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value766);
            this.writer.WriteValue(WelriTec.BookmarkStart.GetString("", index), this.value767);
            // Neither count nor the fields are cleared, so calling Flush again writes the same
            // block a second time.
            this.writer.EndBlock();
        }
    }
}
