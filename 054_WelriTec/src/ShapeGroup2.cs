/*
 * Keeps an ordered ChunkList of child records and walks it depth-first, calling itself on any
 * nested ShapeGroup2. These walks find, remove, number and reset shapes. Id counters are passed by
 * ref through the recursion, so numbering carries on across the whole tree in list order. Stream
 * reading and writing, cloning and resource release also go through the same list.
 */
using System;
using System.IO;
internal partial class ShapeGroup2 : DrawingGroupRecord2
{
	[System.Runtime.CompilerServices.SpecialName]
	internal ChunkList Shapes()
	{
		return shapes;
	}

	internal ShapeGroup2(WelriTec.Document document)
		: base(document)
	{
		shapes = new ChunkList(document);
	}

	internal ShapeGroup2(WelriTec.Core.Escher.MSOFBT recordType, WelriTec.Document document)
		: base(document)
	{
		shapes = new ChunkList(document);
		// Only this constructor passes values to dwd().owo. The one-argument constructor leaves
		// that state unset.
		dwd().owo(true);
		dwd().owo(recordType);
	}

	/// <summary>
	/// Searches depth-first and removes the first ShapeContainer whose shape record's uln() equals
	/// shapeId, taking it from its own parent's list. A hit in a nested group sets result, which
	/// stops the loop on its next pass.
	/// </summary>
	internal static bool RemoveShapeById(ShapeGroup2 group, int shapeId)
	{
		bool result = false;
		DrawingGroupRecord2 child;
		for (int i = 0; i < group.Shapes().Count; i++)
		{
			child = (group.Shapes()[i] as DrawingGroupRecord2);
			if (result)
			{
				break;
			}
			if (child is ShapeContainer)
			{
				if ((child as ShapeContainer).GetShapeRecord().uln() == shapeId)
				{
					group.Shapes().Remove(child);
					return true;
				}
			}
			else if (child is ShapeGroup2)
			{
				result = RemoveShapeById(child as ShapeGroup2, shapeId);
			}
		}
		return result;
	}

	/// <summary>
	/// The type checks are separate ifs, not else-ifs, so a child matching several types gets every
	/// step that applies. For example, with pictureId 5, a picture frame gets id 5 and pictureId
	/// becomes 6, while shapeId stays unchanged.
	/// </summary>
	internal void AssignTextBoxIds(WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int propertyId, ref int textBoxIndex)
	{
		DrawingGroupRecord2 child;
		for (int i = 0; i < Shapes().Count; i++)
		{
			child = (Shapes()[i] as DrawingGroupRecord2);
			if (child is ShapeRecord)
			{
				ShapeRecord shape = child as ShapeRecord;
				this.AssignRecordId(shape, textBoxes, ref shapeId, ref pictureId, ref textBoxIndex);
			}
			if (child is PropertyShape)
			{
				this.UpdatePropertyIds(child as PropertyShape, ref propertyId);
			}
			if (child is PictureShape2)
			{
				(child as PictureShape2).pvs(propertyId);
			}
			if (child is ShapeGroup2)
			{
				(child as ShapeGroup2).AssignTextBoxIds(textBoxes, ref shapeId, ref pictureId, ref propertyId, ref textBoxIndex);
			}
		}
	}

	/// <summary>
	/// Returns uln() of the first ShapeRecord found depth-first, or 0 if none is found. A nested
	/// group that returns 0 lets the search go on to later siblings.
	/// </summary>
	internal int FindShapeId()
	{
		int result = 0;
		DrawingGroupRecord2 child;
		for (int i = 0; i < Shapes().Count; i++)
		{
			child = (Shapes()[i] as DrawingGroupRecord2);
			if (result != 0)
			{
				break;
			}
			if (child is ShapeRecord)
			{
				result = (child as ShapeRecord).uln();
				break;
			}
			if (child is ShapeGroup2)
			{
				result = (child as ShapeGroup2).FindShapeId();
			}
		}
		return result;
	}

	/// <summary>
	/// Sets the id on the first ShapeRecord found depth-first. Returns false if the tree holds no
	/// ShapeRecord.
	/// </summary>
	internal bool AssignShapeId(int shapeId)
	{
		bool result = false;
		DrawingGroupRecord2 child;
		for (int i = 0; i < Shapes().Count; i++)
		{
			child = (Shapes()[i] as DrawingGroupRecord2);
			if (result)
			{
				break;
			}
			if (child is ShapeRecord)
			{
				(child as ShapeRecord).ull(shapeId);
				result = true;
				break;
			}
			if (child is ShapeGroup2)
			{
				result = (child as ShapeGroup2).AssignShapeId(shapeId);
			}
		}
		return result;
	}

	/// <summary>
	/// Searches direct children only and returns the first whose dwd().owq() matches.
	/// </summary>
	internal DrawingGroupRecord2 FindShape(WelriTec.Core.Escher.MSOFBT recordType)
	{
		for (int i = 0; i < shapes.Count; i++)
		{
			DrawingGroupRecord2 child = shapes[i] as DrawingGroupRecord2;
			if (child.dwd().owq() == recordType)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Exact type comparison, so subclasses of the given type do not match.
	/// </summary>
	internal DrawingGroupRecord2 FindShapeByType(Type type)
	{
		for (int i = 0; i < shapes.Count; i++)
		{
			DrawingGroupRecord2 child = shapes[i] as DrawingGroupRecord2;
			if (child.GetType() == type)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the group whose own direct children include the given group, searching depth-first.
	/// Returns null if the group is not in the tree.
	/// </summary>
	internal ShapeGroup2 FindGroupContaining(ShapeGroup2 group)
	{
		for (int i = 0; i < shapes.Count; i++)
		{
			ShapeGroup2 child = shapes[i] as ShapeGroup2;
			if (child != group)
			{
				if (child == null)
				{
					continue;
				}
				ShapeGroup2 found = child.FindGroupContaining(group);
				if (found == null)
				{
					continue;
				}
				return found;
			}
			return this;
		}
		return null;
	}

	protected override void WriteToStream(Stream stream)
	{
		shapes.ReadChunks(stream, dwd().owp());
	}

	protected override void SaveToStream(Stream stream)
	{
		shapes.CountWrittenBytes(stream);
	}

	/// <summary>
	/// Builds the copy from dwd().owr(), fills it with recursive clones of each child in order,
	/// then copies dwc.
	/// </summary>
	internal override DrawingGroupRecord2 Clone()
	{
		dwd().owq();
		DrawingGroupRecord2 containerClone = dwd().owr();
		foreach (DrawingGroupRecord2 child in Shapes())
		{
			DrawingGroupRecord2 childCopy = child.dwd().owr();
			childCopy.dwe(child.dwd().ows());
			(containerClone as ShapeGroup2).Shapes().Add(child.Clone());
		}
		containerClone.dwc = dwc;
		return containerClone;
	}

	internal virtual void Attach(WelriTec.Document document)
	{
	}

	/// <summary>
	/// Calls ResetShapeFlags on each ShapeContainer whose shape record's uls() is true, at any
	/// depth.
	/// </summary>
	internal void RefreshShapes()
	{
		DrawingGroupRecord2 child;
		for (int i = 0; i < Shapes().Count; i++)
		{
			child = (Shapes()[i] as DrawingGroupRecord2);
			if (child is ShapeContainer)
			{
				if ((child as ShapeContainer).GetShapeRecord().uls())
				{
					ShapeContainer container = child as ShapeContainer;
					container.ResetShapeFlags();
				}
			}
			else if (child is ShapeGroup2)
			{
				(child as ShapeGroup2).RefreshShapes();
			}
		}
	}

	/// <summary>
	/// Each key that is present takes the next multiple-of-65536 step. Key 267 on a host control
	/// reuses the id that key 128 already took. For example, with propertyId 1 and both keys
	/// present, both get 65537. With only key 267, it still gets 65537. Key 138 is removed.
	/// </summary>
	private void UpdatePropertyIds(PropertyShape shape, ref int propertyId)
	{
		int originalId = propertyId;
		ItemFlags flags;
		if (shape.tuj().ContainsKey(128))
		{
			flags = (shape.tuj()[128] as ItemFlags);
			propertyId += 65536;
			flags.gfj((uint)propertyId);
		}
		if (shape.tuj().ContainsKey(267) && (this as ShapeContainer).GetShapeRecord().uma() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptHostControl)
		{
			flags = (shape.tuj()[267] as ItemFlags);
			if (originalId == propertyId)
			{
				propertyId += 65536;
			}
			flags.gfj((uint)propertyId);
		}
		if (shape.tuj().ContainsKey(138))
		{
			flags = (shape.tuj()[138] as ItemFlags);
			shape.tuj().Remove(138);
		}
	}

	/// <summary>
	/// Picture frames draw from their own counter and return early. Every other shape takes
	/// shapeId. Text boxes receive Spid values in list order through textBoxIndex.
	/// </summary>
	private void AssignRecordId(ShapeRecord shape, WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textBoxIndex)
	{
		if (shape.uma() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptPictureFrame)
		{
			shape.ull(pictureId);
			pictureId++;
			return;
		}
		shape.ull(shapeId);
		shapeId++;
		if (textBoxes != null && this is ShapeContainer && (this as ShapeContainer).GetOptionsRecord() != null)
		{
			if ((this as ShapeContainer).GetOptionsRecord().tui() != null || (this as ShapeContainer).GetShapeRecord().uma() == WelriTec.Core.DataStreamParser.Escher.EscherShapeType.msosptHostControl)
			{
				if (textBoxes.Count > 0)
				{
					(textBoxes[textBoxIndex] as WelriTec.Fields.TextBox).Spid = shape.uln();
					textBoxIndex++;
				}
			}
		}
	}

	/// <summary>
	/// An empty list is dropped to null. Otherwise each item is released according to its type, and
	/// nested groups recurse through their own children.
	/// </summary>
	internal override void ReleaseResources()
	{
		if (shapes == null || shapes.Count == 0)
		{
			shapes = null;
			return;
		}
		int count = shapes.Count;
		for (int i = 0; i < count; i++)
		{
			object item = shapes[i];
			if (item is ShapeGroup2)
			{
				(item as ShapeGroup2).ReleaseResources();
			}
			else if (item is DrawingGroupRecord2)
			{
				(item as DrawingGroupRecord2).ReleaseResources();
			}
			else if (item is BinaryHelper)
			{
				(item as BinaryHelper).__n8527a891e224136950ff32ca();
			}
		}
	}
}
