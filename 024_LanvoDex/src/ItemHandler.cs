/*
 * Void callback that receives a single EventDetails argument on each call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Colors;

internal delegate void ItemHandler(EventDetails details);
