/*
 * Event delegate that receives the sender and an ItemEventArgs.
 */
#nullable disable

internal delegate void ItemEventHandler(object sender, ItemEventArgs e);
