/*
 * Exposes a ContextHost and a target ColumnBase.
 */
using System.Drawing.Drawing2D;

internal interface IRouter
{
    ContextHost Host();

    ColumnBase Target();
}
