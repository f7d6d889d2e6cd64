using System;
using System.Collections;
using System.Drawing.Design;
using Spire;

/// <summary>
/// A group of VALBEMEX components.
/// </summary>
internal class ComponentGroup : ValbemexComponent
{
	internal ArrayList Children;

	#region Public indexer

	/// <summary>
	/// Gets/sets an VALBEMEX component in the group by index (zero-based).
	/// </summary>
	/// <param name="index">The index (zero-based).</param>
	/// <returns>An VALBEMEX component.</returns>
	public ValbemexComponent this[int index] 
	{
		get
		{
			// An index out of range yields null rather than throwing, and the setter ignores it.
			if (index >= 0 && index < Children.Count)
			{
				return (ValbemexComponent)Children[index];
			}
			else
			{
				return null;
			}
		}
		set
		{
			if (index >= 0 && index < Children.Count)
			{
				Children[index] = value;
			}
		}
	}

	/// <summary>
	/// Gets the number of VALBEMEX components in the group.
	/// </summary>
	public int ChildCount
	{
		get
		{
			return Children.Count;
		}
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Appends an VALBEMEX component to the group.
	/// </summary>
	/// <param name="component">An VALBEMEX component.</param>
	/// <param name="depth">The depth in the stack of VALBEMEX components.</param>
	/// <returns>True if successful, false otherwise.</returns>
	public bool AddComponent(ValbemexComponent component, int depth)
	{
		// Only these component types can be placed in a group; any other type is rejected without
		// changing the group.
		if (!(component is ValbemexSprite ||
			component is ValbemexEllipse ||
			component is ValbemexImage ||
			component is ValbemexLine ||
			component is ValbemexPolygon ||
			component is ValbemexPolyline ||
			component is ValbemexRectangle ||
			component is ValbemexText ||
			component is ComponentGroup))
		{
			return false;
		}

		// The depth is cast to ushort, so values outside 0..65535 wrap.
		component.frameDepth = (ushort)(depth);
		Children.Add(component);

		return true;
	}

	/// <summary>
	/// Deletes an VALBEMEX component from the group.
	/// </summary>
	/// <param name="index">The index (zero-based).</param>
	public void RemoveChildAt(int index)
	{
		if (index < 0 || index >= Children.Count)
		{
			return;
		}

		Children.RemoveAt(index);

	}

	/// <summary>
	/// Removes all VALBEMEX components from the group.
	/// </summary>
	public void ClearChildren()
	{
		Children.Clear();
	}

	#endregion

	#region Protected methods

	/// <summary>
	/// Registers VALBEMEX resources for a set of VALBEMEX components.
	/// </summary>
	/// <param name="movie">An VALBEMEX movie.</param>
	internal override void Initialize(FlashFrame movie)
	{
		// Register VALBEMEX components.
		for (int index = 0; index < Children.Count; index++)
		{
			ValbemexComponent component;

			component = (ValbemexComponent)Children[index];

			// A nonzero characterId marks a child already registered with the movie; it is not initialized
			// again.
			if (component.characterId == 0)
			{
				component.Initialize(movie);
			}
		}

		// Children are initialized before this check, so an already registered group still
		// registers any child added since; only the sprite definition below is skipped once characterId is
		// set.
		if (this.characterId != 0)
		{
			return;
		}

		// Set reference ID.
		this.characterId = movie.movie.NextCharacterId();

		// Push a sprite.
		ContainerRecord sprite;

		sprite = new ContainerRecord(this.characterId);

		// Place VALBEMEX components.
		for (int index = 0; index < Children.Count; index++)
		{
			ValbemexComponent component;

			component = (ValbemexComponent)Children[index];

			// A child with an empty name gets one built from its reference ID, e.g. characterId 7 gives
			// "__spe7".
			if (component.instanceName == "")
			{
				component.instanceName = "__spe" + component.characterId;
			}

			// Determine transformation.
			ChannelState transformation;

			transformation = new ChannelState();
			transformation.TranslateX = component.positionX;
			transformation.TranslateY = component.positionY;
			// g and h are divided by 100, so a value of 50 becomes 0.5.
			transformation.ScaleX = component.scaleXPercent / 100.0;
			transformation.ScaleY = component.scaleYPercent / 100.0;

			// Place an VALBEMEX component.
			FrameRecord placement;

			placement = new FrameRecord(component.characterId, component.frameDepth);
			placement.Caption = component.instanceName;
			placement.Fill = transformation;
			placement.Border = new ColorTransform(); // Cxform

			sprite.IsSupportedChild(placement);
		}

		movie.placeObject(sprite);
	}

	#endregion

}
