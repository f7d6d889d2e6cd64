/// <summary>
/// Callback signature that receives an spr145 sender and spr517 arguments and returns nothing.
/// </summary>
internal delegate void ItemChangedHandler(spr145 sender, spr517 args);
