// CSS keyword set CursorType, with the members its callers name (order as in CursorTypeConverter.cs).
namespace LanvoDex.General.Paper.Css.Model
{
    internal enum CursorType
    {
        Auto,
        Crosshair,
        Default,
        Pointer,
        Move,
        EResize,
        NEResize,
        NWResize,
        NResize,
        SEResize,
        SWResize,
        SResize,
        WResize,
        Text,
        Wait,
        Progress,
        Help,
        Url
    }
}
