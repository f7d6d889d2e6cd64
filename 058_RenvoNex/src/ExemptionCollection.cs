using System.Diagnostics.CodeAnalysis;
using System.Collections.ObjectModel;

/// <summary>
/// Represents a list of message property sets.
/// </summary>
[SuppressMessage("Microsoft.Design", "CA1010:CollectionsShouldImplementGenericInterface")]
internal sealed class ExemptionCollection : Collection<MessageProperties>
{
}
