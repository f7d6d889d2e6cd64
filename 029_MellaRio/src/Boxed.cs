// Holder of the hidden-string field 029 CriteriaEvaluator passes to its hidden-string helper (held nowhere in the build): "" like the
// project's other missing holder fields, so the calls stay exactly as written.
internal static class __Boxed<T>
{
    internal static readonly string snl = "";
}
