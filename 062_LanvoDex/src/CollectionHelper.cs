using System.Collections;

/// <summary>
/// Helpers for the set containers.
/// </summary>
internal class CollectionHelper
{
    /// <summary>
    /// replacement for null
    /// </summary>
    private static readonly object NullReplacement = new object();
	
    /// <summary>
    /// Private/sealed constructor
    /// </summary>
    private CollectionHelper()
    {
    }
    
    /// <summary>
    /// Wraps a dictionary in a collection.
    /// </summary>
    /// <param name="aContainer">The container to wrap.</param>
    /// <returns>The wrapped container.</returns>
    public static IEnumerableWrapper Wrap(IDictionary aContainer)
    {
        return new mp(aContainer);
    }

    /// <summary>
    /// Returns a replacement for <paramref name="aObject"/> if its value is null.
    /// </summary>
    /// <param name="aObject">The object to protect.</param>
    /// <returns>Returns <see cref="NullReplacement"/> it the object is null, otherwise returns <paramref name="aObject"/>.</returns>
    internal static object ReplaceNull(object aObject)
    {
        return aObject == null ? NullReplacement : aObject;
    }
}
