/*
 * Collects shape option values by numeric id, turns each into a string through helper formatters,
 * and later writes them through a PropertyWriter in one fixed sequence. SetOption stores each
 * value in the field for its id and counts how many calls differ from the defaults. Commit reads
 * the fields only when it runs, so it must come after all SetOption calls. If no call was counted,
 * Commit writes nothing, so an object that only received default booleans leaves the writer
 * untouched. Ids not listed in the switch still raise the count but store nothing.
 */
using WelriTec.Collections;
using WelriTec.Fields.Shape;

internal class ShapePropertyWriter
{
    /// <summary>
    /// Target of Commit; the constructor stores it once and nothing replaces it.
    /// </summary>
    private PropertyWriter writer;
    /// <summary>
    /// Number of SetOption calls whose value counts as a change; Commit writes only when this is
    /// above zero. Repeating an id counts it again, so this is a count of calls, not of distinct
    /// ids.
    /// </summary>
    private int changedCount;
    /// <summary>
    /// Each field holds the formatted string for the option id in its name and stays null until
    /// SetOption receives that id; Commit passes unset fields as null.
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

    internal ShapePropertyWriter(PropertyWriter writer)
    {
        this.writer = writer;
    }

    internal void SetOption(int id, object value)
    {
        if (value is bool)
        {
            // A boolean option counts as changed only when it differs from its default, which is
            // true for ids 703, 763, 765 and 766 and false for every other id. For example,
            // SetOption(703, true) leaves the count unchanged, while SetOption(700, true) raises
            // it by one.
            bool defaultTrue = id == 703 || id == 763 || id == 765 || id == 766;
            if ((bool)value != defaultTrue)
            {
                this.changedCount++;
            }
        }
        else
        {
            // Any non-boolean value counts as a change, whatever it is.
            this.changedCount++;
        }

        switch (id)
        {
            case 640:
                // Each case casts the value to the type its formatter takes, so a value of the
                // wrong type for its id, such as a boxed long for 642, throws InvalidCastException
                // before anything is stored; the count has already been raised by then.
                this.value640 = DeflateHelper.ᜁ(value);
                break;
            case 641:
                this.value641 = DeflateHelper.ᜁ(value);
                break;
            case 642:
                this.value642 = IntFormatter.ᜍ((int)value);
                break;
            case 643:
                this.value643 = DeflateHelper.ᜅ((int)value);
                break;
            case 644:
                this.value644 = DeflateHelper.ᜅ((int)value);
                break;
            case 645:
                this.value645 = DeflateHelper.ᜅ((int)value);
                break;
            case 646:
                this.value646 = sprᤧ.ᜀ((PlaneType)value);
                break;
            case 647:
                this.value647 = ColorConverter.ᜁ((System.Drawing.Color)value);
                break;
            case 700:
                // Boolean ids pass a second argument to DeflateHelper.ᜁ that matches the id's
                // default in the check above: true for 703, 763 and 766, and false for 700, 701,
                // 764 and 767.
                this.value700 = DeflateHelper.ᜁ(value, false);
                break;
            case 701:
                this.value701 = DeflateHelper.ᜁ(value, false);
                break;
            case 702:
                this.value702 = DeflateHelper.ᜀ(value);
                break;
            case 703:
                this.value703 = DeflateHelper.ᜁ(value, true);
                break;
            case 704:
                this.value704 = DeflateHelper.ᜁ(value);
                break;
            case 705:
                this.value705 = DeflateHelper.ᜁ(value);
                break;
            case 706:
                this.value706 = IntFormatter.ᜍ((int)value);
                break;
            case 707:
                this.value707 = IntFormatter.ᜍ((int)value);
                break;
            case 708:
                this.value708 = IntFormatter.ᜍ((int)value);
                break;
            case 709:
                this.value709 = DeflateHelper.ᜁ(value);
                break;
            case 710:
                this.value710 = DeflateHelper.ᜁ(value);
                break;
            case 711:
                this.value711 = DeflateHelper.ᜁ(value);
                break;
            case 712:
                this.value712 = DeflateHelper.ᜄ((int)value);
                break;
            case 713:
                this.value713 = sprᤧ.ᜀ((ThreeDRenderMode)value);
                break;
            case 714:
                this.value714 = DeflateHelper.ᜁ(value);
                break;
            case 715:
                this.value715 = DeflateHelper.ᜄ((int)value);
                break;
            case 716:
                this.value716 = DeflateHelper.ᜄ((int)value);
                break;
            case 717:
                this.value717 = DeflateHelper.ᜄ((int)value);
                break;
            case 718:
                this.value718 = DeflateHelper.ᜁ(value);
                break;
            case 719:
                this.value719 = DeflateHelper.ᜁ(value);
                break;
            case 720:
                this.value720 = DeflateHelper.ᜁ(value);
                break;
            case 721:
                this.value721 = DeflateHelper.ᜁ((int)value);
                break;
            case 722:
                this.value722 = DeflateHelper.ᜁ(value);
                break;
            case 723:
                this.value723 = IntFormatter.ᜍ((int)value);
                break;
            case 724:
                this.value724 = IntFormatter.ᜍ((int)value);
                break;
            case 725:
                this.value725 = IntFormatter.ᜍ((int)value);
                break;
            case 726:
                this.value726 = DeflateHelper.ᜁ(value);
                break;
            case 727:
                this.value727 = IntFormatter.ᜍ((int)value);
                break;
            case 728:
                this.value728 = IntFormatter.ᜍ((int)value);
                break;
            case 729:
                this.value729 = IntFormatter.ᜍ((int)value);
                break;
            case 730:
                this.value730 = DeflateHelper.ᜁ(value);
                break;
            case 763:
                this.value763 = DeflateHelper.ᜁ(value, true);
                break;
            case 764:
                this.value764 = DeflateHelper.ᜁ(value, false);
                break;
            case 765:
                // Id 765 stores a string only when the value is false, which is its non-default
                // case; true leaves the field as it was, null if it was never set.
                if (!(bool)value)
                {
                    this.value765 = ColumnCollection.b("", 2);
                }
                break;
            case 766:
                this.value766 = DeflateHelper.ᜁ(value, true);
                break;
            case 767:
                this.value767 = DeflateHelper.ᜁ(value, false);
                break;
        }
    }

    internal void Commit()
    {
        // The same second argument is passed to every ColumnCollection.b lookup in this method.
        int key = 11;
        if (this.changedCount > 0)
        {
            // Commit brackets its writes between ᜊ here and ᜉ at the end. The calls in between
            // always run in this fixed order, whatever order SetOption received the ids in.
            this.writer.ᜊ(ColumnCollection.b("C:\\", key));
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), ColumnCollection.b("Waters", key));
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value640);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value641);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value642);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value643);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value644);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value645);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value646);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value647);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value700);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value701);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value703);
            // Related ids are passed together in one call: ᜂ takes two values and ᜀ takes three.
            // Here 705 is passed before 704, unlike the ascending order used elsewhere.
            this.writer.ᜂ(ColumnCollection.b("Ὁ", key), value705, value704);
            this.writer.ᜀ(ColumnCollection.b("Ὁ", key), value706, value707, value708);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value709);
            this.writer.ᜀ(ColumnCollection.b("Waters", key), value710, value711, value712);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value713);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value714);
            this.writer.ᜀ(ColumnCollection.b("k:\\", key), value715, value716, value717);
            this.writer.ᜂ(ColumnCollection.b("Waters", key), value718, value719);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value720);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value721);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value722);
            this.writer.ᜀ(ColumnCollection.b("Waters", key), value723, value724, value725);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value726);
            this.writer.ᜀ(ColumnCollection.b("Ὁ", key), value727, value728, value729);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value730);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value763);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value764);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value765);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value766);
            this.writer.ᜁ(ColumnCollection.b("k:\\", key), value767);
            this.writer.ᜉ();
        }
    }
}
