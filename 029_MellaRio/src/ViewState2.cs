/*
 * Holds view settings for an owner, which may be a CellEntry, ChartOptions or TabState. The mode
 * comes from the owner, and the target kind is derived from that mode unless one was assigned
 * explicitly. Canvas, presenter, layout and zoom sub-objects are created lazily. For a CellEntry
 * owner they are seeded from the current record's details. Bit 1 of Flags marks active and bit 2
 * marks pinned. SetVisible, SetLocked, SetSuspended and zoom level changes all clear enabled.
 * Apply prepares the sub-objects that the current mode needs.
 */
using System;

internal class ViewState2
{
	internal byte[] Data;
	private ShapeColorFormat canvas;
	private bool visible;
	private bool locked;
	internal ushort Flags;
	private bool suspended;
	private ElementRecord presenter;
	private ShapeStyle7 layout;
	private ZoomState zoom;
	internal bool Dirty;
	private object owner;
	private TypeKind target;
	internal bool HasTarget;
	/// <summary>
	/// Starts true and is cleared by most setters through ApplyEnabled(false).
	/// </summary>
	private bool enabled = true;

	internal ViewState2(object owner)
	{
		this.owner = owner;
	}

	/// <summary>
	/// The sender argument is ignored.
	/// </summary>
	internal void Disable(object sender)
	{
		enabled = false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetEnabled()
	{
		if (enabled)
		{
			return true;
		}
		return false;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEnabled(bool value)
	{
		enabled = value;
	}

	internal void ApplyEnabled(bool value)
	{
		enabled = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal FunctionId GetMode()
	{
		// Any other owner, including null, yields Function14.
		if (owner is CellEntry)
		{
			return ((CellEntry)owner).ValueKind();
		}
		else if (owner is ChartOptions)
		{
			return ((ChartOptions)owner).Kind();
		}
		else
		{
			return FunctionId.Function14;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public TypeKind GetTarget()
	{
		// An explicitly set target always wins. Otherwise the mode groups map to fixed kinds, and
		// unlisted modes return the stored field, which holds the enum default if it was never
		// set.
		if (HasTarget)
		{
			return target;
		}
		switch (GetMode())
		{
		case FunctionId.Function9:
		case FunctionId.Function10:
		case FunctionId.Function11:
		case FunctionId.Function17:
		case FunctionId.Function18:
		case FunctionId.Function19:
		case FunctionId.Function20:
			return TypeKind.Kind0;
		case FunctionId.Function21:
		case FunctionId.Function22:
		case FunctionId.Function23:
		case FunctionId.Function24:
		case FunctionId.Function25:
		case FunctionId.Function26:
		case FunctionId.Function27:
			return TypeKind.Kind4;
		case FunctionId.Function28:
		case FunctionId.Function29:
		case FunctionId.Function30:
		case FunctionId.Function31:
		case FunctionId.Function32:
		case FunctionId.Function33:
		case FunctionId.Function34:
			return TypeKind.Kind3;
		case FunctionId.Function50:
		case FunctionId.Function51:
		case FunctionId.Function52:
		case FunctionId.Function53:
		case FunctionId.Function54:
		case FunctionId.Function55:
		case FunctionId.Function56:
			return TypeKind.Kind1;
		default:
			return target;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTarget(TypeKind value)
	{
		// Modes that are not picture-like silently ignore the value. AssignTarget stores it
		// unconditionally.
		if (ShapeCollection2.IsPictureLike(GetMode()))
		{
			HasTarget = true;
			target = value;
		}
	}

	internal void AssignTarget(TypeKind value)
	{
		HasTarget = true;
		target = value;
	}

	/// <summary>
	/// Returns the raw field, bypassing both HasTarget and the mode mapping.
	/// </summary>
	internal TypeKind GetCurrentTarget()
	{
		return target;
	}

	/// <summary>
	/// Sub-objects are copied only when the other state has them, so this state's existing ones
	/// otherwise survive. The Ensure calls may first seed from the owner's record, and that seed is
	/// then overwritten.
	/// </summary>
	internal void CopyFrom(ViewState2 other)
	{
		Flags = other.Flags;
		visible = other.visible;
		locked = other.locked;
		suspended = other.suspended;
		target = other.target;
		HasTarget = other.HasTarget;
		enabled = other.enabled;
		if (other.canvas != null)
		{
			EnsureCanvas();
			canvas.CopyFrom(other.canvas);
		}
		if (other.presenter != null)
		{
			EnsurePresenter();
			presenter.CopyFrom(other.presenter);
		}
		if (other.layout != null)
		{
			EnsureLayout();
			layout.CopyFrom(other.layout);
		}
		if (other.zoom != null)
		{
			// A new ZoomState is created rather than reused, so it always points back at this
			// state.
			zoom = new ZoomState(this);
			zoom.CopyFrom(other.zoom);
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeColorFormat GetCanvas()
	{
		EnsureCanvas();
		return canvas;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ElementRecord GetPresenter()
	{
		EnsurePresenter();
		return presenter;
	}

	/// <summary>
	/// The Direct accessors return null if the object was never created. Seeding uses them so it
	/// does not force creation on the source.
	/// </summary>
	internal ElementRecord GetPresenterDirect()
	{
		return presenter;
	}

	internal ShapeColorFormat GetCanvasDirect()
	{
		return canvas;
	}

	internal ZoomState GetZoomDirect()
	{
		return zoom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeStyle7 GetLayout()
	{
		EnsureLayout();
		return layout;
	}

	internal ShapeStyle7 GetLayoutDirect()
	{
		return layout;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ZoomState GetZoom()
	{
		if (zoom == null)
		{
			zoom = new ZoomState(this);
		}
		return zoom;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetLocked()
	{
		return locked;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetLocked(bool value)
	{
		locked = value;
		// Sets the pinned bit whatever the value is, so GetPinned reports true after any SetLocked
		// call.
		Flags = (ushort)(Flags | 2);
		ApplyEnabled(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetPinned()
	{
		return (Flags & 2) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetPinned(bool value)
	{
		if (value)
		{
			Flags = (ushort)(Flags | 2);
			return;
		}
		// 65533 is every bit except value 2, so only the pinned bit is cleared.
		Flags = (ushort)(Flags & 65533);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetVisible()
	{
		return visible;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetVisible(bool value)
	{
		visible = value;
		// Sets the active bit whatever the value is, just as SetLocked does for pinned.
		Flags = (ushort)(Flags | 1);
		ApplyEnabled(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetActive()
	{
		return (Flags & 1) != 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetActive(bool value)
	{
		if (value)
		{
			Flags = (ushort)(Flags | 1);
			return;
		}
		// 65534 clears only bit value 1.
		Flags = (ushort)(Flags & 65534);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetSuspended()
	{
		return suspended;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetSuspended(bool value)
	{
		suspended = value;
		ApplyEnabled(false);
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal SheetContext GetHost()
	{
		// Returns null for a null owner or any owner type not listed. The lazily built sub-objects
		// then receive a null host.
		if (owner != null)
		{
			if (owner is TabState)
			{
				return ((TabState)owner).Context().SheetRows().Host;
			}
			else if (owner is CellEntry)
			{
				return ((CellEntry)owner).SheetRows().Host;
			}
			else if (owner is ChartOptions)
			{
				return ((ChartOptions)owner).Owner().GetSheetContext();
			}
		}
		return null;
	}

	private void EnsureCanvas()
	{
		if (canvas != null)
		{
			return;
		}
		// Built with the host and this state. Only a CellEntry owner whose current record has
		// details with a canvas provides initial values.
		canvas = new ShapeColorFormat(GetHost(), this);
		if (owner != null)
		{
			if (owner is CellEntry)
			{
				CellEntry entry;
				entry = (CellEntry)owner;
				ChartOptions options;
				options = entry.CurrentRecord();
				if (options != null)
				{
					if (options.Details() != null)
					{
						ShapeColorFormat source;
						source = options.Details().GetCanvasDirect();
						if (source != null)
						{
							canvas.CopyFrom(source);
						}
					}
				}
			}
		}
	}

	private void EnsurePresenter()
	{
		if (presenter != null)
		{
			return;
		}
		presenter = new ElementRecord(GetHost(), this);
		if (owner != null)
		{
			if (owner is CellEntry)
			{
				CellEntry entry;
				entry = (CellEntry)owner;
				ChartOptions options;
				options = entry.CurrentRecord();
				if (options != null)
				{
					if (options.Details() != null)
					{
						ElementRecord source;
						source = options.Details().GetPresenterDirect();
						if (source != null)
						{
							presenter.CopyFrom(source);
						}
					}
				}
			}
		}
	}

	private void EnsureLayout()
	{
		if (layout != null)
		{
			return;
		}
		layout = new ShapeStyle7(owner, this);
		if (owner != null)
		{
			if (owner is CellEntry)
			{
				CellEntry entry;
				entry = (CellEntry)owner;
				ChartOptions options;
				options = entry.CurrentRecord();
				if (options != null)
				{
					if (options.Details() != null)
					{
						ShapeStyle7 source;
						source = options.Details().GetLayoutDirect();
						if (source != null)
						{
							layout.CopyFrom(source);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Each case creates only what its mode needs. Modes not listed change nothing.
	/// </summary>
	internal void Apply()
	{
		FunctionId mode;
		mode = GetMode();
		switch (mode)
		{
		case FunctionId.Function12:
		case FunctionId.Function64:
			EnsurePresenter();
			GetLayout().ApplyShapeType(GetMode());
			return;
		case FunctionId.Function13:
			// Writes the field directly rather than calling SetVisible, so enabled stays as it
			// was.
			visible = true;
			SetActive(true);
			EnsurePresenter();
			EnsureCanvas();
			GetLayout().ApplyShapeType(GetMode());
			return;
		case FunctionId.Function35:
		case FunctionId.Function36:
		case FunctionId.Function47:
		case FunctionId.Function48:
			// Replaces any existing zoom with a fresh one at the default level of 25.
			zoom = new ZoomState(this);
			return;
		case FunctionId.Function37:
		case FunctionId.Function38:
		case FunctionId.Function39:
		case FunctionId.Function57:
			GetLayout().ApplyShapeType(GetMode());
			return;
		case FunctionId.Function44:
			zoom = new ZoomState(this);
			// Going through SetLevel also clears enabled.
			zoom.SetLevel(0);
			return;
		case FunctionId.Function60:
			// GetPresenter creates the presenter if needed, so SetVisible always has a target.
			GetPresenter().SetVisible(false);
			GetLayout().ApplyShapeType(GetMode());
			return;
		case FunctionId.Function61:
		case FunctionId.Function62:
			// Writes locked directly and sets the pinned bit, leaving enabled unchanged.
			locked = true;
			SetPinned(true);
			EnsurePresenter();
			GetLayout().ApplyShapeType(GetMode());
			return;
		default:
			return;
		}
	}
}
