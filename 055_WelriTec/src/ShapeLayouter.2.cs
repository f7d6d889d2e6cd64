/*
 * Stores layout states per drawing shape in a caller-supplied hashtable. RegisterLayout stores a
 * state under its shape, and LayoutBlock reads the entry for the cursor's key, hands its stored
 * values to the cursor and returns a node from it, or returns null when there is none.
 */
using System.Collections;
using System.Drawing;

/// <summary>
/// Keeps finished layout states of drawing shapes so they can be reused.
/// </summary>
internal abstract partial class ShapeLayouter
{
	internal const float MaxLayoutUnits = 21600f;

	private readonly Hashtable layouts;

	internal ShapeLayouter(IWarningReporter warningReporter, Hashtable layouts)
	{
		brh = warningReporter;
		this.layouts = layouts;
	}

	protected GeometryNode LayoutBlock(LayoutCursor cursor, bool applySize)
	{
		GeometryNode result = null;
		LayoutState2 state = (LayoutState2)layouts[cursor.ᜁ()];
		if (state != null)
		{
			cursor.ᜀ(state.ᜂ());
			if (applySize)
			{
				RectangleF bounds = state.ᜂ();
				cursor.ᜀ(bounds.Size);
			}
			cursor.ᜀ(state.ᜁ());
			result = state.ᜀ().ᜂ();
		}
		return result;
	}

	protected void RegisterLayout(DrawingShape shape, LayoutState2 state)
	{
		layouts[shape] = state;
	}

	protected void UnregisterLayout(DrawingShape shape)
	{
		// Sets the entry to null rather than removing the key; LayoutBlock treats a null entry
		// like a missing one and returns null.
		layouts[shape] = null;
	}
}
