/// <summary>
/// Reports whether a data provider carries content. HasContent tries, in order, a non-empty primary
/// value, a non-zero child count and, for a ChartPath only, a reference from izw() or izy(). It
/// stops at the first check that passes.
/// </summary>
internal class ValueTests
{
    public static bool HasContent(IDataProvider provider)
    {
        if (HasNonEmptyValue(provider))
        {
            return true;
        }
        if (HasChildren(provider))
        {
            return true;
        }
        if (!(provider is ChartPath))
        {
            return false;
        }
        return HasReference(provider as ChartPath);
    }

    public static bool HasNonEmptyValue(IDataProvider provider)
    {
        // If alhv against null returns false, the value counts as empty; otherwise alhm() decides.
        if (!TransformMatrix.alhv(provider.Primary(), null))
        {
            return false;
        }
        return !provider.Primary().alhm();
    }

    public static bool HasChildren(IDataProvider provider)
    {
        if (provider.__n4e07408562bedb8b60ce05c1() != null)
        {
            // A child collection that exists but has a count of 0 still counts as having no
            // children.
            return !(provider.__n4e07408562bedb8b60ce05c1().izn() == 0);
        }
        return false;
    }

    public static bool HasReference(ChartPath path)
    {
        if (path.izw() != null)
        {
            return true;
        }
        return path.izy() != null;
    }
}
