using System.Collections.ObjectModel;

/// <summary>
/// Represents a collection of <see cref="VCardEmail">VCard email addresses</see>.
/// </summary>
internal sealed class VCardEmailList : Collection<VCardEmail>
{

}
