using System;

namespace LanvoDex.General.Paper.Css.Model
{
    /// <summary>
    /// Target name choices, Current (0) through String (5).
    /// </summary>
    internal enum TargetName : int
    {
        Current,
        Root,
        Parent,
        New,
        Modal,
        String
    }
}
