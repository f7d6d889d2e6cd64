// The process-wide switch of the page-tree renderer that 024 PdfPageRenderer's constructor turns on (ElementStore.Initialize(true)), written from that caller.
internal static class ElementStore
{
    private static bool enabled;

    public static void Initialize(bool value)
    {
        enabled = value;
    }
}
