internal partial class PostalBarcodeEncoder : BarcodeEncoderBase
{
    /// <summary>
    /// The eight segment fields are overwritten by each FormatSamples call and read later by
    /// IsValid, so they hold the latest decode on the shared instance.
    /// </summary>
    private sprᤸ leadingWidths;

    private sprᤸ firstCharacter;

    private sprᤸ leftFinder;

    private sprᤸ secondCharacter;

    private sprᤸ fourthCharacter;

    private sprᤸ rightFinder;

    private sprᤸ thirdCharacter;

    private sprᤸ trailingWidths;

    private static PostalBarcodeEncoder instance;

    internal static PostalBarcodeEncoder GetInstance()
    {
        if (instance == null)
        {
            instance = new PostalBarcodeEncoder();
        }
        return instance;
    }

    internal override EncodingMode GetRegion()
    {
        return EncodingMode.ᜩ;
    }

    internal override int Size()
    {
        return 23;
    }

    internal override int Offset()
    {
        return 6;
    }

    internal override string Canonicalize(string text)
    {
        return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 16) + text;
    }

    /// <summary>
    /// Slices the widths at fixed indices: 0–1 leading, 2–9 first, 10–14 left finder, 15–22 second,
    /// 23–30 fourth, 31–35 right finder, 36–43 third, and the last two trailing. Input therefore
    /// needs at least 44 widths.
    /// </summary>
    internal override string FormatSamples(IntegerList widths)
    {
        leadingWidths = new sprᤸ();
        leadingWidths.Add(widths[0]);
        leadingWidths.Add(widths[1]);
        firstCharacter = new sprᤸ();
        for (int i = 2; i < 10; i++)
        {
            firstCharacter.Add(widths[i]);
        }
        secondCharacter = new sprᤸ();
        for (int j = 15; j < 23; j++)
        {
            secondCharacter.Add(widths[j]);
        }
        thirdCharacter = new sprᤸ();
        for (int k = 36; k < 44; k++)
        {
            thirdCharacter.Add(widths[k]);
        }
        leftFinder = new sprᤸ();
        for (int l = 10; l < 15; l++)
        {
            leftFinder.Add(widths[l]);
        }
        rightFinder = new sprᤸ();
        for (int m = 31; m < 36; m++)
        {
            rightFinder.Add(widths[m]);
        }
        fourthCharacter = new sprᤸ();
        for (int n = 23; n < 31; n++)
        {
            fourthCharacter.Add(widths[n]);
        }
        trailingWidths = new sprᤸ();
        trailingWidths.Add(widths[widths.Count - 2]);
        trailingWidths.Add(widths[widths.Count - 1]);
        // Returns null when the second width or the second-to-last width differs from widths.ᜃ().
        // This check runs before any decoding starts.
        int num = widths.ᜃ();
        if (leadingWidths[1] != num || trailingWidths[0] != num)
        {
            return null;
        }
        // Reversal has to come before ComputeQuotients so the quotients and the decoding that
        // follows see these three segments back to front.
        secondCharacter.Reverse();
        thirdCharacter.Reverse();
        rightFinder.Reverse();
        leftFinder = ComputeQuotients(leftFinder);
        rightFinder = ComputeQuotients(rightFinder);
        firstCharacter = ComputeQuotients(firstCharacter);
        secondCharacter = ComputeQuotients(secondCharacter);
        thirdCharacter = ComputeQuotients(thirdCharacter);
        fourthCharacter = ComputeQuotients(fourthCharacter);
        int firstValue = -1;
        int secondValue = -1;
        int thirdValue = -1;
        int fourthValue = -1;
        // An exception or a -1 from any of the four decodes both give null.
        try
        {
            firstValue = DecodeGroupValue(firstCharacter, true);
            secondValue = DecodeGroupValue(secondCharacter, false);
            thirdValue = DecodeGroupValue(thirdCharacter, true);
            fourthValue = DecodeGroupValue(fourthCharacter, false);
        }
        catch
        {
            return null;
        }
        if (firstValue == -1 || secondValue == -1 || thirdValue == -1 || fourthValue == -1)
        {
            return null;
        }
        // 4537077 is 2841 × 1597. The tables allow IsOdd values up to 2840 and others up to 1596,
        // so the right part stays below that multiplier. Example: values 0, 1, 0, 2 give 1 ×
        // 4537077 + 2 = 4537079, padded to "0000004537079".
        int leftPairValue = 1597 * firstValue + secondValue;
        long decodedNumber = 4537077L * leftPairValue + (1597 * thirdValue + fourthValue);
        return decodedNumber.ToString().PadLeft(13, '0');
    }

    /// <summary>
    /// Depends on the segments stored by a FormatSamples call that got past its width check.
    /// </summary>
    internal override bool IsValid()
    {
        int firstSum = CodeTables.ComputeChecksum(NormalizeWidths(firstCharacter, true), 1);
        int secondSum = CodeTables.ComputeChecksum(NormalizeWidths(secondCharacter, false), 2);
        int thirdSum = CodeTables.ComputeChecksum(NormalizeWidths(thirdCharacter, true), 3);
        int fourthSum = CodeTables.ComputeChecksum(NormalizeWidths(fourthCharacter, false), 4);
        // The two increments skip 8 and 72 in the result, so the 0–78 remainder becomes 0–80.
        // Example: remainder 71 becomes 73, giving key 8 on the left and key 1 on the right. Every
        // key stays within 0–8, so both patterns are found.
        int checkValue = (firstSum + secondSum + thirdSum + fourthSum) % 79;
        if (checkValue >= 8)
        {
            checkValue++;
        }
        if (checkValue >= 72)
        {
            checkValue++;
        }
        int leftCheckValue = checkValue / 9;
        int rightCheckValue = checkValue % 9;
        sprᤸ leftPattern = CodeTables.GetInstance().GetDigitPattern(leftCheckValue);
        sprᤸ rightPattern = CodeTables.GetInstance().GetDigitPattern(rightCheckValue);
        if (!leftPattern.ᜀ(leftFinder))
        {
            return false;
        }
        return rightPattern.ᜀ(rightFinder);
    }

    /// <summary>
    /// Even positions of the normalized result go to oddModules and odd positions go to
    /// evenModules. An unknown pair of keys gives -1. The 0/1 flag passed to CountPaths is swapped
    /// between the two halves.
    /// </summary>
    private int DecodeGroupValue(sprᤸ widths, bool outside)
    {
        sprᤸ modules = NormalizeWidths(widths, outside);
        sprᤸ oddModules = new sprᤸ();
        for (int i = 0; i < modules.ᜄ(); i += 2)
        {
            oddModules.Add(modules[i]);
        }
        sprᤸ evenModules = new sprᤸ();
        for (int j = 1; j < modules.ᜄ(); j += 2)
        {
            evenModules.Add(modules[j]);
        }
        GroupTables.GroupEntry entry = GroupTables.GetInstance().FindGroupEntry(outside, oddModules.ᜅ(), evenModules.ᜅ());
        if (entry == null)
        {
            return -1;
        }
        int num = CountPaths(oddModules.ᜂ(), 4, entry.Shift, (outside ? 1 : 0));
        int num2 = CountPaths(evenModules.ᜂ(), 4, entry.Radix, (outside ? 0 : 1));
        return entry.ComputeIndex(num, num2);
    }

    /// <summary>
    /// Six sums of adjacent widths are each matched to k from 2 to 9 when they lie within half a
    /// unit of k × total / moduleCount. The half-open bands do not overlap, so at most one k fits.
    /// With total 30 and 15 modules, a sum of 7 fits k = 4, because 7 ≤ 7 &lt; 9. A sum that fits
    /// no band is left as it is.
    /// </summary>
    private sprᤸ NormalizeWidths(sprᤸ widths, bool outside)
    {
        sprᤸ sums = new sprᤸ();
        for (int i = 0; i < 6; i++)
        {
            sums.Add(widths[i] + widths[i + 1]);
        }
        int moduleCount = outside ? 16 : 15;
        int total = widths.ᜅ();
        for (int j = 0; j < sums.Count; j++)
        {
            int width = sums[j];
            for (int k = 2; k <= 9; k++)
            {
                if ((k - 0.5) * total / moduleCount <= width && width < (k + 0.5) * total / moduleCount)
                {
                    sums.ᜂ(j, k);
                }
            }
        }
        return ReconstructBackward(sums, moduleCount, 4);
    }
}
