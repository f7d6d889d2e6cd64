/*
 * Declares a change callback that takes the sender and a ChangeArgs2 argument.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

internal delegate void ChangeHandler(object sender, ChangeArgs2 args);
