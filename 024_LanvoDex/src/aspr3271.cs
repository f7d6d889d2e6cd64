/// <summary>
/// Delegate comparing an spr2050 item with any object, returning an int.
/// </summary>
internal delegate int ObjectComparison(spr2050 item, object other);
