namespace RenvoNex.Outlook
{
    // The message every OutlookItem wraps; its constructors set it and the item classes read it.
    public partial class OutlookItem
    {
        internal OutlookMessage2 message;
    }
}
