/// <summary>
/// Forwards Resolve and the Sample-returning call to a resolver picked from the query context
/// through xve().aduq. The parameterless overload returns a new DelegatingResolver, and the
/// ResultSink overload does nothing.
/// </summary>
internal class DelegatingResolver : ResolverBase, IResolver
{
    #region IResolver Members

    public override ResolveResult Resolve(QueryContext A_0)
    {
        // The target is looked up again on every call, so each query can reach a different
        // resolver.
        ResolverBase resolver = A_0.xve().aduq(A_0);
        return resolver.Resolve(A_0);
    }
    
    public override void __n5feceb66ffc86f38d952786c(ResultSink A_0)
    {
    }
    
    public override ResolverBase __n5feceb66ffc86f38d952786c()
    {
        return new DelegatingResolver();
    }
                                                                    
    public override Sample __n5feceb66ffc86f38d952786c(QueryContext A_0)
    {
        ResolverBase resolver = A_0.xve().aduq(A_0);
        return resolver.__n5feceb66ffc86f38d952786c(A_0);
    }
    #endregion
}
