/*
 * Holds a box's top and bottom positions and its hidden and locked flags as plain settable
 * properties.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Formatting.Revision;


internal class PageLayoutBox
{
    //内部变量定义

    private double _top, _bottom;
    private bool _isHidden, _isLocked;

    /// <summary>
    /// Values are stored exactly as given. Nothing checks that Top and Bottom are in order.
    /// </summary>
    internal double Top { get { return _top; } set { _top = value; } }
    internal double Bottom { get { return _bottom; } set { _bottom = value; } }
    internal bool IsHidden { get { return _isHidden; } set { _isHidden = value; } }
    internal bool IsLocked { get { return _isLocked; } set { _isLocked = value; } }
}
