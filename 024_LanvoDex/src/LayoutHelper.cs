/*
 * Splits element containers into groups of lines. ExtractMatches sends each eligible container
 * through SplitIntoLines, which uses BuildLineGroups. BuildLineGroups first partitions children
 * recursively by consistent vertical spacing in SplitRange, then refines the groups in SplitPairs
 * using width ratios, line spacing and font, and can merge groups whose lines sit close together.
 * The helpers pass ElementContainer groups along in ArrayLists and share the constants below, and
 * SplitPairs and SplitByWidth call each other.
 */
using System;
using System.Collections;

internal class LayoutHelper
{
    /// <summary>
    /// A second line wider than 1.4 times the first splits a pair, and SplitByWidth cuts at any
    /// line narrower than the mean width fraction divided by 1.4.
    /// </summary>
    private const float MaxWidthRatio = 1.4f;

    private const float SpacingTolerance = 0.15f;

    private const float LineSpacingTolerance = 1.5f;

    /// <summary>
    /// SplitByWidth compares the value returned by Statistics.afvz against this to choose how it
    /// splits.
    /// </summary>
    private const double UniformityThreshold = 0.65;

    private const float LineGapFactor = 1.3f;

    /// <summary>
    /// Returns true only when at least one container yields more than one line group. Items whose
    /// nfr() is not an ElementContainer, or that excluded matches through ajlh, are skipped.
    /// </summary>
    internal static bool ExtractMatches(ElementBase elements, ElementGroup excluded)
    {
        bool changed = false;
        ElementBase result = new ElementBase();
        foreach (Item item in elements)
        {
            if (!(item.nfr() is ElementContainer))
            {
                continue;
            }
            if (excluded.ajlh(item))
            {
                continue;
            }
            ElementContainer container = (ElementContainer)item.nfr();
            container.__n71ee45a3c0db9a9865f7313d();
            ArrayList lines = SplitIntoLines(container);
            foreach (Block2 line in lines)
            {
                result.Add(line);
            }
            item.nfn();
            if (lines.Count > 1)
            {
                changed = true;
            }
        }
        elements.kqq(result);
        return changed;
    }

    internal static ArrayList SplitIntoLines(ElementContainer container)
    {
        return BuildLineGroups(container, false);
    }

    /// <summary>
    /// Children first go through SplitRange over indices 0 to krh() - 1. When krd() is false, each
    /// item still enumerated in the container becomes its own one-element group.
    /// </summary>
    internal static ArrayList BuildLineGroups(ElementContainer container, bool mergeCloseLines)
    {
        ArrayList groups = new ArrayList();
        if (container.krj() != 0)
        {
            ArrayList parts = SplitRange(container, 0, container.krh() - 1);
            container.__n71ee45a3c0db9a9865f7313d();
            if (!container.krd())
            {
                foreach (Item item in container)
                {
                    ElementContainer single = new ElementContainer();
                    single.Add(item.nfr());
                    item.nfn();
                    parts.Add(single);
                }
            }
            groups.AddRange(parts);
        }
        SplitPairs(groups);
        if (mergeCloseLines)
        {
            return MergeCloseLines(groups, LineGapFactor);
        }
        return groups;
    }

    /// <summary>
    /// Single-child groups are kept as they are. In larger groups, consecutive children join while
    /// the Y step from the previous child is below gapFactor times the group's line spacing. With
    /// spacing 12 and factor 1.3 the limit is 15.6, so a step of 14 joins and a step of 18 starts a
    /// new group.
    /// </summary>
    private static ArrayList MergeCloseLines(ArrayList groups, float gapFactor)
    {
        ArrayList result = new ArrayList(groups.Count);
        foreach (ElementContainer group in groups)
        {
            if (group.krh() == 1)
            {
                result.Add(group);
                continue;
            }
            for (int index = 1; index < group.krh(); index++)
            {
                ElementContainer merged = new ElementContainer();
                merged.Add(group.kqq(index - 1).__n5feceb66ffc86f38d952786c(0));
                bool close;
                do
                {
                    close = group.kqq(index).GetLocation().Y - group.kqq(index - 1).GetLocation().Y < gapFactor * group.GetLineSpacing();
                    if (!close)
                    {
                        break;
                    }
                    merged.Add(group.kqq(index).__n5feceb66ffc86f38d952786c(0));
                    index++;
                }
                while (index != group.krh());
                result.Add(merged);
                // After a break the for loop's increment makes the failing child index - 1 of the
                // next group, but when it is the last child the loop ends first, so it is added
                // alone here.
                if (!close && index == group.krh() - 1)
                {
                    ElementContainer last = new ElementContainer();
                    last.Add(group.kqq(index).__n5feceb66ffc86f38d952786c(0));
                    result.Add(last);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Single-child groups stay in place, two-child groups are tested with IsSplitPair and larger
    /// groups go to SplitByWidth. Every processed group is replaced, even an unsplit pair, so its
    /// results end up after the untouched groups.
    /// </summary>
    private static void SplitPairs(ArrayList groups)
    {
        ArrayList additions = new ArrayList();
        ArrayList removals = new ArrayList();
        for (int index = 0; index < groups.Count; index++)
        {
            ElementContainer group = (ElementContainer)groups[index];
            if (group.krh() == 1)
            {
                continue;
            }
            ArrayList parts;
            if (group.krh() != 2)
            {
                parts = SplitByWidth(group);
            }
            else
            {
                parts = new ArrayList();
                if (!IsSplitPair(group))
                {
                    parts.Add(group);
                }
                else
                {
                    ElementContainer first = new ElementContainer();
                    LayoutPasses.xno(group, 0, first);
                    parts.Add(first);
                    ElementContainer second = new ElementContainer();
                    LayoutPasses.xno(group, 1, second);
                    parts.Add(second);
                }
            }
            removals.Add(index);
            additions.AddRange(parts);
        }
        // Removal runs from the highest recorded index down, so lower indices stay valid.
        for (int position = removals.Count - 1; position >= 0; position--)
        {
            groups.RemoveAt((int)removals[position]);
        }
        groups.AddRange(additions);
    }

    private static bool IsSplitPair(ElementContainer pair)
    {
        // Widths 100 and 150 give 1.5, which is over 1.4, so the pair splits; widths 150 and 100
        // give about 0.67 and fall through to the spacing and font tests.
        bool split = pair.kqq(1).GetBounds().Width / pair.kqq(0).GetBounds().Width > MaxWidthRatio;
        if (!split)
        {
            split |= Math.Abs(pair.kqq(0).GetLineSpacing() - pair.kqq(1).GetLineSpacing()) >= LineSpacingTolerance || pair.kqq(0).GetFontName() != pair.kqq(1).GetFontName();
        }
        return split;
    }

    /// <summary>
    /// Each child's width is taken as a fraction of the container width, and the first child's left
    /// indent is added to its fraction.
    /// </summary>
    private static ArrayList SplitByWidth(ElementContainer container)
    {
        ArrayList result = new ArrayList();
        ArrayList widths = new ArrayList();
        for (int index = 0; index < container.krh(); index++)
        {
            widths.Add((double)container.kqq(index).GetBounds().Width / container.GetBounds().Width);
        }
        float indent = container.kqq(0).GetBounds().Left - container.GetBounds().Left;
        widths[0] = (double)widths[0] + indent / container.GetBounds().Width;
        double mean;
        double deviation;
        double uniformity = Statistics.afvz(widths, out mean, out deviation);
        // Above the threshold only the first child goes into head, and the container goes back
        // through SplitPairs.
        if (uniformity > UniformityThreshold)
        {
            ElementContainer head = new ElementContainer();
            LayoutPasses.xno(container, 0, head);
            result.Add(head);
            container.__n71ee45a3c0db9a9865f7313d();
            ArrayList rest = new ArrayList(1);
            rest.Add(container);
            SplitPairs(rest);
            result.AddRange(rest);
            return result;
        }
        // A mean of 0.8 gives a limit of about 0.571. Fractions 0.9, 0.95, 0.4 and 0.9 give one
        // part from children 0 to 2, and the container itself is added afterwards if krj() is
        // nonzero.
        double limit = mean / MaxWidthRatio;
        int start = 0;
        for (int index = 0; index < container.krh(); index++)
        {
            if (!((double)widths[index] < limit))
            {
                continue;
            }
            ElementContainer part = new ElementContainer();
            for (int line = start; line < index + 1; line++)
            {
                LayoutPasses.xno(container, line, part);
            }
            start = index + 1;
            result.Add(part);
        }
        container.__n71ee45a3c0db9a9865f7313d();
        if (container.krj() != 0)
        {
            result.Add(container);
        }
        return result;
    }

    /// <summary>
    /// Partitions children from..to inclusive. Spacing.hss picks a seed offset and a reference
    /// spacing. The core starts with the two children at that offset and grows up and down while
    /// each spacing stays within SpacingTolerance times the core's line spacing, or while a
    /// LayoutElement test holds. The ranges left above and below are partitioned by recursion.
    /// </summary>
    private static ArrayList SplitRange(ElementContainer container, int from, int to)
    {
        ArrayList result = new ArrayList();
        if (to - from <= 1)
        {
            ElementContainer block = new ElementContainer();
            LayoutPasses.xno(container, from, block);
            if (to - from == 1)
            {
                LayoutPasses.xno(container, to, block);
            }
            result.Add(block);
            return result;
        }
        ArrayList spacings = container.__n5feceb66ffc86f38d952786c(from, to + 1);
        int seed;
        double spacing = Spacing.hss(spacings, out seed);
        ElementContainer core = new ElementContainer();
        LayoutPasses.xno(container, from + seed, core);
        LayoutPasses.xno(container, from + seed + 1, core);
        result.Add(core);
        double lineSpacing = core.GetLineSpacing();
        int above = 0;
        int below = 0;
        for (int direction = 0; direction < 2; direction++)
        {
            int step = 0;
            while (true)
            {
                step++;
                int index = direction == 0 ? from + seed - step : from + seed + step;
                if (!(index >= from && index < to))
                {
                    break;
                }
                // The step is recorded before the test, so above and below also count the first
                // rejected position, and the recursion bounds below rely on that.
                if (direction == 0)
                {
                    above = step;
                }
                else
                {
                    below = step;
                }
                if (!(SpatialRelations.ApproximatelyEqual((double)spacings[index - from], spacing, SpacingTolerance * lineSpacing)
                    || container.kqq(index).__n5feceb66ffc86f38d952786c(0) is LayoutElement
                    || container.kqq(from).__n5feceb66ffc86f38d952786c(0) is LayoutElement))
                {
                    break;
                }
                LayoutPasses.xno(container, index + direction, core);
            }
        }
        // With from 0 and seed 2, an upward stop at index 1 leaves above at 1 and upperEnd at 1,
        // so children 0 and 1 become one base-case block.
        int upperEnd = from + seed - above;
        if (upperEnd > from)
        {
            result.AddRange(SplitRange(container, from, upperEnd));
        }
        int lowerStart = from + seed + below + 1;
        if (lowerStart >= to)
        {
            return result;
        }
        result.AddRange(SplitRange(container, lowerStart, to));
        return result;
    }

    public LayoutHelper()
    {
    }
}
