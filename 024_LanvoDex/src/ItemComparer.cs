/// <summary>
/// Delegate taking three items and caller state and returning an integer result.
/// </summary>
internal delegate int ItemComparer(IItem first, IItem second, IItem third, object state);
