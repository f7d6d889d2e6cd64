#nullable disable
using System.Collections;

internal interface IFilterableCollection : IEnumerable
{
    /// <summary>
    /// <para>Checks whether this portion party list contains the specified tuple.</para>
    /// </summary>
    /// <param name="item"><para>
    /// The tuple.
    /// </para></param>
    /// <returns><para>
    /// Boolean value specifying whether this collection contains the tuple.
    /// </para></returns>
    bool Contains(object item);

    bool Includes(object item);

    bool Excludes(object item);
}
