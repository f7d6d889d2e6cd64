/*
 * Declares a labeled object type that adds no members of its own.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal class DefaultTextStyle : LabeledObject
{
}
