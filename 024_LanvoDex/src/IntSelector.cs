/// <summary>
/// Delegate mapping an item source to an integer value.
/// </summary>
internal delegate int IntSelector(IItemSource source);
