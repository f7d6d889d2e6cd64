/// <summary>
/// Event delegate receiving the sender and an spr2863 argument.
/// </summary>
internal delegate void ItemEventHandler(object sender, spr2863 args);
