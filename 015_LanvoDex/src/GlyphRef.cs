/*
 * Ties a BoundsHelper, an integer index and OutlineData together as one value, without behavior.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Security.AccessControl;
using System.Windows;
using System.Windows.Forms;

struct GlyphRef
{
	public BoundsHelper Font;
	public int Index;
	public OutlineData Outline;
}
