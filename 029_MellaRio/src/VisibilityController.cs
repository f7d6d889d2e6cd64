/*
 * Holds a PriorityKind state for a shape-kind-11 drawing object and, when Data is set and
 * ResolveImage yields a cell, mirrors that state into the cell. TransitionTo, IsVisible and
 * ApplyState update both the field and the cell, while SetState and CopyFrom change only the
 * field. The queued flag is only stored and copied.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;

internal class VisibilityController : DrawingObject
{
	private PriorityKind state = 0;

	private bool queued;

	public bool IsVisible5()
	{
		return state == (PriorityKind)1;
	}

	public void IsVisible(bool value)
	{
		if (value)
		{
			TransitionTo((PriorityKind)1);
			return;
		}
		TransitionTo(0);
	}

	public PriorityKind State3()
	{
		return state;
	}

	public void ApplyState(PriorityKind value)
	{
		TransitionTo(value);
	}

	public PriorityKind ResolveState()
	{
		if (Data != null)
		{
			RefreshLayout();
		}
		return state;
	}

	public void TransitionTo(PriorityKind value)
	{
		state = value;
		// The state is kept even when no cell can be written, so later reads still return it.
		if (Data == null)
		{
			return;
		}
		Cell cell = ResolveImage();
		if (cell == null)
		{
			return;
		}
		if (value == (PriorityKind)1)
		{
			cell.SetBoolean(true);
			return;
		}
		// Every value other than 1 and 2, including 0, writes false.
		if (value != (PriorityKind)2)
		{
			cell.SetBoolean(false);
			return;
		}
		cell.ParseAndSetText(RecordTableEnumerator.b("", 9));
	}

	internal void SetState(PriorityKind value)
	{
		state = value;
	}

	internal PriorityKind GetState()
	{
		return state;
	}

	public bool IsQueued()
	{
		return queued;
	}

	public void IsQueued(bool value)
	{
		queued = value;
	}

	internal void CopyFrom(VisibilityController source, PropertyBag properties)
	{
		queued = source.queued;
		state = source.state;
		base.CopyFrom(source, properties);
	}

	internal VisibilityController(ShapeCollection shapes)
		: base(shapes, (ShapeKind)11, shapes)
	{
		Body = new RangeSegmenter(this);
	}
}
