/*
 * Gathers property values keyed by numeric id, stores each as formatted text, and writes them out
 * as one element through a PropertyWriter. Callers call SetProperty once per id and then Flush.
 * SetProperty also counts values that differ from their defaults, and Flush writes nothing while
 * that count is zero. Each field keeps only the latest text for its id, so setting an id twice
 * keeps the second value.
 */
using System;
using System.Drawing;

internal class PropertyCollector
{
    /// <summary>
    /// Destination for Flush, set once by the constructor.
    /// </summary>
    private PropertyWriter writer;
    /// <summary>
    /// Number of SetProperty calls whose value counted as non-default. Flush only checks whether it
    /// is above zero and never resets it.
    /// </summary>
    private int changeCount = 0;

    /// <summary>
    /// Each field holds the text for the id in its name, or for 646, 647 and 713 in the named
    /// fields, and stays null until that id is set.
    /// </summary>
    private String value640;
    private String value641;
    private String value642;
    private String value643;
    private String value644;
    private String value645;
    private String extrusionPlane;
    private String extrusionColor;
    private String value700;
    private String value701;
    private String value702;
    private String value703;
    private String value704;
    private String value705;
    private String value706;
    private String value707;
    private String value708;
    private String value709;
    private String value710;
    private String value711;
    private String value712;
    private String renderMode;
    private String value714;
    private String value715;
    private String value716;
    private String value717;
    private String value718;
    private String value719;
    private String value720;
    private String value721;
    private String value722;
    private String value723;
    private String value724;
    private String value725;
    private String value726;
    private String value727;
    private String value728;
    private String value729;
    private String value730;
    private String value763;
    private String value764;
    private String value765;
    private String value766;
    private String value767;

    internal PropertyCollector(PropertyWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// Records one property: it first updates the non-default count, then formats the value by the
    /// rule for its id and stores it, replacing earlier text. The value must be boxed as the type
    /// its case casts to, such as int for 642 or Color for 647. Otherwise the cast throws after the
    /// count has already been raised.
    /// </summary>
    internal void SetProperty (int id, Object value)
    {
        if (value is bool)
        {
            bool enabled = (bool) value;
            // Booleans for 703, 763, 765 and 766 count as default when true, and all other
            // booleans when false. For example, SetProperty(700, false) adds nothing, while
            // SetProperty(703, false) adds one.
            bool defaultOn = id == 703 || id == 763 || id == 765 || id == 766;
            if (enabled != defaultOn)
                changeCount ++;
        }
        else
        {
            // Any non-boolean value counts, even for an id the switch ignores, so such a value
            // alone can make Flush write the element.
            changeCount ++;
        }

        switch (id) {
        case 640:
             value640 = ValueFormatter.FormatNullableInt (value);
            return;

        case 641:
             value641 = ValueFormatter.FormatNullableInt (value);
            return;

        case 642:
             value642 = NumberParser.ToText ((int) value);
            return;

        case 643:
             value643 = ValueFormatter.FormatIndex ((int) value);
            return;

        case 644:
             value644 = ValueFormatter.FormatIndex ((int) value);
            return;

        case 645:
             value645 = ValueFormatter.FormatIndex ((int) value);
            return;

        case 646:
             extrusionPlane = EnumConverter.ToText ((WelriTec.Fields.Shape.PlaneType) value);
            return;

        case 647:
             extrusionColor = ColorStringConverter.FormatColor ((Color) value);
            return;

        case 700:
             // The second argument to FormatBoolIfChanged matches the default used in the count
             // above: false for 700, 701, 764 and 767, and true for 703, 763 and 766.
             value700 = ValueFormatter.FormatBoolIfChanged (value, false);
            return;

        case 701:
             value701 = ValueFormatter.FormatBoolIfChanged (value, false);
            return;

        case 702:
             value702 = ValueFormatter.FormatBoxedBool (value);
            return;

        case 703:
             value703 = ValueFormatter.FormatBoolIfChanged (value, true);
            return;

        case 704:
             value704 = ValueFormatter.FormatNullableInt (value);
            return;

        case 705:
             value705 = ValueFormatter.FormatNullableInt (value);
            return;

        case 706:
             value706 = NumberParser.ToText ((int) value);
            return;

        case 707:
             value707 = NumberParser.ToText ((int) value);
            return;

        case 708:
             value708 = NumberParser.ToText ((int) value);
            return;

        case 709:
             value709 = ValueFormatter.FormatNullableInt (value);
            return;

        case 710:
             value710 = ValueFormatter.FormatNullableInt (value);
            return;

        case 711:
             value711 = ValueFormatter.FormatNullableInt (value);
            return;

        case 712:
             value712 = ValueFormatter.FormatKey ((int) value);
            return;

        case 713:
             renderMode = EnumConverter.ToText ((WelriTec.Fields.Shape.ThreeDRenderMode) value);
            return;

        case 714:
             value714 = ValueFormatter.FormatNullableInt (value);
            return;

        case 715:
             value715 = ValueFormatter.FormatKey ((int) value);
            return;

        case 716:
             value716 = ValueFormatter.FormatKey ((int) value);
            return;

        case 717:
             value717 = ValueFormatter.FormatKey ((int) value);
            return;

        case 718:
             value718 = ValueFormatter.FormatNullableInt (value);
            return;

        case 719:
             value719 = ValueFormatter.FormatNullableInt (value);
            return;

        case 720:
             value720 = ValueFormatter.FormatNullableInt (value);
            return;

        case 721:
             value721 = ValueFormatter.FormatIntWithUnit ((int) value);
            return;

        case 722:
             value722 = ValueFormatter.FormatNullableInt (value);
            return;

        case 723:
             value723 = NumberParser.ToText ((int) value);
            return;

        case 724:
             value724 = NumberParser.ToText ((int) value);
            return;

        case 725:
             value725 = NumberParser.ToText ((int) value);
            return;

        case 726:
             value726 = ValueFormatter.FormatNullableInt (value);
            return;

        case 727:
             value727 = NumberParser.ToText ((int) value);
            return;

        case 728:
             value728 = NumberParser.ToText ((int) value);
            return;

        case 729:
             value729 = NumberParser.ToText ((int) value);
            return;

        case 730:
             value730 = ValueFormatter.FormatNullableInt (value);
            return;

        case 763:
             value763 = ValueFormatter.FormatBoolIfChanged (value, true);
            return;

        case 764:
             value764 = ValueFormatter.FormatBoolIfChanged (value, false);
            return;

        case 765:
             // Only false, the non-default value for this id, stores text. True leaves the field
             // unchanged, so a later true does not clear an earlier false.
             if (!(bool) value)
                 value765 = Spire.CompoundFile.Doc.ClipboardData.b ("", 13);
            return;

        case 766:
             value766 = ValueFormatter.FormatBoolIfChanged (value, true);
            return;

        case 767:
             value767 = ValueFormatter.FormatBoolIfChanged (value, false);
            return;

        default:
            // Ids without a case are dropped, though they were already counted above.
            return;
        }
    }

    /// <summary>
    /// Writes the stored values as attributes of a single element, in the fixed order below.
    /// Related ids are grouped into one pair or triple write, and nothing is cleared afterwards, so
    /// calling Flush again writes the same element again.
    /// </summary>
    internal void Flush ()
    {
        // Passed as the second argument to every name lookup in this method.
        int codePage = 15;
        // If SetProperty never saw a non-default value, the whole element is skipped.
        if (changeCount <= 0)
            return ;

        this.writer.BeginElement (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage)); 
        // The first attribute has a fixed name and value rather than a stored field.
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), Spire.CompoundFile.Doc.ClipboardData.b ("", codePage));
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value640);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value641);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value642);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value643);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value644);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value645);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), extrusionPlane);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), extrusionColor);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value700);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value701);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value703);
        // Passes 705 before 704, the reverse of their id order. Keep this order when editing.
        writer.WritePair (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value705, value704);
        // The other grouped writes pass their ids in ascending order: 706-708, 710-712, 715-717,
        // 723-725, 727-729, and the pair 718-719.
        writer.WriteTriple (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value706, value707, value708);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value709);
        writer.WriteTriple (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value710, value711, value712);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), renderMode);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value714);
        writer.WriteTriple (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value715, value716, value717);
        writer.WritePair (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value718, value719);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value720);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value721);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value722);
        writer.WriteTriple (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value723, value724, value725);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value726);
        writer.WriteTriple (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value727, value728, value729);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value730);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value763);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value764);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value765);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value766);
        writer.WriteAttribute (Spire.CompoundFile.Doc.ClipboardData.b ("", codePage), value767);
        // Closes the element begun above, so every attribute write must stay between BeginElement
        // and EndElement.
        writer.EndElement ();
    }
}
