// Written from its callers (024 ElementStore2, ChainedDictionary, EnumNameMap, ObjectDoubleMap: bucket arrays sized ajqu(capacity)
// and ajqu(count * 2), indexed by hash code modulo the length): the smallest prime not below the requested size, as 024 AttributeMap
// and OrderedStringMap ask MathUtil.GetPrime for the same sizes.
internal static class MathUtil2
{
    internal static int ajqu(int min)
    {
        for (int candidate = min < 3 ? 3 : min | 1; candidate < int.MaxValue; candidate += 2)
        {
            if (IsPrime(candidate))
            {
                return candidate;
            }
        }
        return min;
    }

    private static bool IsPrime(int value)
    {
        int limit = (int)System.Math.Sqrt(value);
        for (int divisor = 3; divisor <= limit; divisor += 2)
        {
            if (value % divisor == 0)
            {
                return false;
            }
        }
        return true;
    }
}
