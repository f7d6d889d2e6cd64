/// <summary>
/// Maps an spr146 item to an integer result.
/// </summary>
internal delegate int ItemSelector(spr146 item);
