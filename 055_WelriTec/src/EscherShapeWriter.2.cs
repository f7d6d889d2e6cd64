/*
 * Reads an Escher drawing stream and writes it back. Reading takes one DrawingContainer, then
 * pairs of a doc-type byte and a SubdocumentDrawing. Every shape is registered in an id-keyed
 * lookup, and blip data from a second stream is attached to shapes that point into the blip store.
 * Adding, cloning, finding and removing shapes keep Shapes, the blip store and the lookup in step.
 * Writing recomputes the drawing-group counts first, then emits the drawing and each subdocument
 * drawing in the same byte-prefixed layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Core.Escher;

internal class EscherShapeWriter
{
	private const int m_MainID = 1;
	private const int m_FooterID = 2;
	private const int maskBits = 1024;
	private const int mainShapeID = 2048;
	private const int spareBits = 2050;
	private const int mainPrologSpid = 3074;
	internal DrawingContainer Drawing;
	internal ShapeList Shapes;
	private Dictionary<int, EscherContainer> m_shapeLookup;
	private ShapeContainer m_shapeContainer;
	private Document m_document;

	internal Document GetDocument()
	{
		return this.m_document;
	}

	/// <summary>
	/// Creates the map lazily, so callers never get null. After Release sets it to null, the next
	/// call starts an empty map.
	/// </summary>
	internal Dictionary<int, EscherContainer> GetShapeLookup()
	{
		if (this.m_shapeLookup == null)
		{
			this.m_shapeLookup = new Dictionary<int, EscherContainer>();
		}
		return this.m_shapeLookup;
	}

	/// <summary>
	/// Caches the first ShapeContainer directly under the Main drawing. A null result is not
	/// cached, so a later call searches again.
	/// </summary>
	internal ShapeContainer GetShapeContainer()
	{
		if (this.m_shapeContainer == null)
		{
			this.m_shapeContainer = this.FindMainContainer();
		}
		return this.m_shapeContainer;
	}

	/// <summary>
	/// Starts with an empty Shapes list and a fresh drawing holding a drawing group and a data
	/// container. No subdocument drawings exist until reading or EnsureDefaultShapes adds them.
	/// </summary>
	internal EscherShapeWriter(Document document)
	{
		this.m_document = document;
		this.Shapes = new ShapeList(this.m_document);
		this.InitializeDrawing();
	}

	/// <summary>
	/// Seeks to the offset first. A zero length reads nothing and keeps the fresh drawing built by
	/// the other constructor.
	/// </summary>
	internal EscherShapeWriter(Stream stream, Stream delayStream, int offset, int length, Document document) : this(document)
	{
		stream.Position = (long)offset;
		if (length != 0)
		{
			this.WriteRecords(stream, length, delayStream);
		}
	}

	/// <summary>
	/// Throws if the first record is not a DrawingContainer or any following record is not a
	/// SubdocumentDrawing.
	/// </summary>
	internal void WriteRecords(Stream stream, int length, Stream delayStream)
	{
		// Clamped to the stream length. For example, position 100, length 500 and a 300-byte
		// stream give an end of 300.
		long end = stream.Position + length;
		end = Math.Min(end, stream.Length);
		this.Drawing = EscherRecordBase.ReadRecord(stream, this.m_document) as DrawingContainer;
		if (this.Drawing == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 12));
		}
		while (stream.Position < end)
		{
			// The position is below end, which is at most the stream length, so a byte is
			// available here.
			int docType = stream.ReadByte();
			SubdocumentDrawing container = EscherRecordBase.ReadRecord(stream, this.m_document) as SubdocumentDrawing;
			if (container == null)
			{
				throw new ArgumentException(BookmarkStart.b("", 12));
			}
			container.SetDocType((ShapeDocType)docType);
			this.Shapes.Add(container);
		}
		// Ids are registered from the tree as read, before blip data is attached.
		this.RegisterAllShapes();
		this.WriteShapes(delayStream);
	}

	/// <summary>
	/// Reads rather than writes: each subdocument drawing is walked and blip data is pulled from
	/// the given stream into shapes that reference the blip store.
	/// </summary>
	internal void WriteShapes(Stream stream)
	{
		foreach (object item in this.Shapes)
		{
			SubdocumentDrawing container = (SubdocumentDrawing)item;
			this.LoadBlips((EscherContainer)container, stream);
		}
	}

	/// <summary>
	/// Writes blip-store children in order. A BlipRecord writes its picture data through
	/// WriteBlipData; other records use their normal Write. Nothing is written without a drawing or
	/// blip store.
	/// </summary>
	internal void WriteDrawingChildren(Stream stream)
	{
		if (this.Drawing == null)
		{
			return;
		}
		if (this.Drawing.GetBlipStore() == null)
		{
			return;
		}
		int count = this.Drawing.GetBlipStore().Children.Count;
		for (int i = 0; i < count; i++)
		{
			EscherRecord record = this.Drawing.GetBlipStore().Children[i] as EscherRecord;
			if (record is BlipRecord)
			{
				(record as BlipRecord).WriteBlipData(stream);
			}
			else
			{
				record.Write(stream);
			}
		}
	}

	/// <summary>
	/// Returns the number of bytes written. The start position is taken before UpdateDrawingGroup,
	/// so only bytes emitted after it count. Returns 0 and writes nothing when there is no drawing.
	/// </summary>
	internal uint WriteAndMeasure(Stream stream)
	{
		if (this.Drawing == null)
		{
			return 0u;
		}
		long position = stream.Position;
		// Counts must be current before Drawing.Write serializes the drawing group.
		this.UpdateDrawingGroup();
		this.WriteDrawing(stream);
		this.WriteShapeContainers(stream);
		return (uint)(stream.Position - position);
	}

	/// <summary>
	/// Default drawings are ensured first, so FindShapeByType cannot return null for Main or
	/// HeaderFooter. The shape then joins that drawing's group container and has its blips and ids
	/// registered.
	/// </summary>
	internal void AddShape(WordSubdocument subdocument, EscherRecord shape)
	{
		if (this.Drawing == null)
		{
			this.InitializeDrawing();
		}
		this.EnsureDefaultShapes();
		// Throws for any subdocument other than Main or HeaderFooter.
		ShapeDocType docType = EscherShapeWriter.GetShapeDocType(subdocument);
		SubdocumentDrawing container = this.FindShapeByType(docType);
		container.GetGroupContainer().Children.Add(shape);
		this.RegisterBlips(shape as EscherContainer);
		this.CollectShapeTree(shape as EscherContainer);
	}

	internal SubdocumentDrawing FindShapeByType(ShapeDocType docType)
	{
		foreach (object item in this.Shapes)
		{
			SubdocumentDrawing container = (SubdocumentDrawing)item;
			if (container.GetDocType() == docType)
			{
				return container;
			}
		}
		return null;
	}

	internal void Flush()
	{
	}

	/// <summary>
	/// Expects the header/footer drawing at index 1, right after Main. Throws if that slot holds
	/// another type; does nothing with fewer than two drawings.
	/// </summary>
	internal void RemoveHeaderFooterShape()
	{
		if (this.Shapes.Count <= 1)
		{
			return;
		}
		SubdocumentDrawing container = this.Shapes[1] as SubdocumentDrawing;
		if (container.GetDocType() != ShapeDocType.HeaderFooter)
		{
			throw new ArgumentException(BookmarkStart.b("", 13));
		}
		this.Shapes.RemoveAt(1);
	}

	/// <summary>
	/// Returns the first non-null parent reported by a subdocument drawing, in Shapes order.
	/// </summary>
	internal EscherContainer FindNestedShape(EscherContainer shape)
	{
		foreach (object item in this.Shapes)
		{
			EscherContainer container = (EscherContainer)item;
			EscherContainer found = container.FindParent(shape);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	/// <summary>
	/// The id must exist; if FindShapeContainer returns null, the BlipId access throws.
	/// </summary>
	internal int GetShapeOffset(int shapeId)
	{
		return this.FindShapeContainer(shapeId).BlipId;
	}

	/// <summary>
	/// The text id is set on the shape and, when the shape has a client textbox child, on that
	/// record too, so both agree.
	/// </summary>
	internal void SetTextboxData(int shapeId, int textId)
	{
		ShapeContainer container = this.FindShapeContainer(shapeId);
		container.SetTextId(textId);
		ClientTextboxRecord textbox = ((EscherContainer)container).FindChild(MSOFBT.msofbtClientTextbox) as ClientTextboxRecord;
		if (textbox != null)
		{
			textbox.SetTextId(textId);
		}
	}

	/// <summary>
	/// Shapes whose type is not msosptMin come back directly, and so do non-group shapes. Only a
	/// msosptMin group is replaced by the parent FindNestedShape reports.
	/// </summary>
	internal EscherContainer FindShape(int shapeId)
	{
		ShapeContainer container = this.FindShapeContainer(shapeId);
		if (container == null)
		{
			return null;
		}
		if (container.ShapeRecord.GetShapeType() != EscherShapeType.msosptMin)
		{
			return container;
		}
		if (!container.ShapeRecord.IsGroup())
		{
			return container;
		}
		return this.FindNestedShape((EscherContainer)container);
	}

	/// <summary>
	/// Depth-first search through each subdocument drawing in order; the first hit wins.
	/// </summary>
	internal ShapeContainer FindShapeContainer(int shapeId)
	{
		foreach (object item in this.Shapes)
		{
			EscherContainer container = (EscherContainer)item;
			ShapeContainer found = EscherShapeWriter.FindShapeById(container, shapeId);
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	internal EscherShapeType GetShapeType(ShapeContainer container)
	{
		return container.ShapeRecord.GetShapeType();
	}

	/// <summary>
	/// Clones the shape with sourceId from this writer's lookup into the target document, moving
	/// targetId past ids already used there. Example: with 5 and 6 taken and targetId 5, the loop
	/// steps to 6, then 7, and stops because 7 is free, so the clone gets 7. Returns -1 when
	/// sourceId is not in this writer's lookup; the id search runs before that check.
	/// </summary>
	internal int InsertShapeChain(Document document, WordSubdocument subdocument, int sourceId, int targetId)
	{
		EscherContainer existing = null;
		if (document.Escher.GetShapeLookup().ContainsKey(targetId))
		{
			existing = document.Escher.GetShapeLookup()[targetId];
		}
		while (existing != null && document.Escher.GetShapeLookup().ContainsKey(targetId))
		{
			existing = document.Escher.GetShapeLookup()[targetId];
			targetId++;
		}
		if (!this.GetShapeLookup().ContainsKey(sourceId))
		{
			return -1;
		}
		EscherContainer clone = (EscherContainer)(object)this.GetShapeLookup()[sourceId].Clone();
		clone.SetShapeId(targetId);
		// AddShape places the clone in the target's matching drawing and registers its blips and
		// ids there before the clone's document is reassigned.
		document.Escher.AddShape(subdocument, (EscherRecord)clone);
		clone.SetDocument(document);
		return targetId;
	}

	internal void ClearShapeState()
	{
		foreach (object item in this.Shapes)
		{
			EscherContainer container = (EscherContainer)item;
			container.ClearState();
		}
	}

	/// <summary>
	/// The id leaves the lookup even if no shape is removed. A direct ShapeContainer child with the
	/// id is taken out. Other containers delegate to EscherContainer.RemoveShapeById. The loop
	/// returns at the start of the iteration after a removal, before indexing the shrunken list.
	/// </summary>
	internal void RemoveShape(int shapeId, bool isHeaderFooter)
	{
		SubdocumentDrawing container = this.FindShapeByType(isHeaderFooter ? ShapeDocType.HeaderFooter : ShapeDocType.Main);
		bool removed = false;
		EscherRecord child = null;
		this.GetShapeLookup().Remove(shapeId);
		int count = container.Children.Count;
		for (int i = 0; i < count; i++)
		{
			if (removed)
			{
				return;
			}
			child = container.Children[i] as EscherRecord;
			if (child is ShapeContainer)
			{
				if ((child as ShapeContainer).ShapeRecord.GetShapeId() == shapeId)
				{
					container.Children.Remove(child);
					removed = true;
				}
				continue;
			}
			if (child is EscherContainer)
			{
				removed = EscherContainer.RemoveShapeById(child as EscherContainer, shapeId);
			}
		}
	}

	/// <summary>
	/// The index is 1-based: child index-1 is removed from the first DataContainer under Drawing
	/// that has at least index children.
	/// </summary>
	internal void RemoveChildAt(int index)
	{
		foreach (object item in this.Drawing.Children)
		{
			EscherRecord record = (EscherRecord)item;
			if (!(record is DataContainer))
			{
				continue;
			}
			if (index > (record as DataContainer).Children.Count)
			{
				continue;
			}
			(record as DataContainer).Children.RemoveAt(index - 1);
			return;
		}
	}

	/// <summary>
	/// Same 1-based slot lookup. The existing record keeps its place and only receives the image
	/// from blip.
	/// </summary>
	internal void SetChildProperty(int index, BlipRecord blip)
	{
		foreach (object item in this.Drawing.Children)
		{
			EscherRecord record = (EscherRecord)item;
			if (!(record is DataContainer))
			{
				continue;
			}
			if (index > (record as DataContainer).Children.Count)
			{
				continue;
			}
			((record as DataContainer).Children[index - 1] as BlipRecord).GetBlip().SetImage(blip.GetBlip().GetImage());
			return;
		}
	}

	internal ShapeContainer FindMainContainer()
	{
		SubdocumentDrawing container = this.FindShapeByType(ShapeDocType.Main);
		if (container == null)
		{
			return null;
		}
		foreach (object item in container.Children)
		{
			EscherRecord record = (EscherRecord)item;
			if (record is ShapeContainer)
			{
				return record as ShapeContainer;
			}
		}
		return null;
	}

	/// <summary>
	/// Index is 1-based. Returns true only when the blip store exists, holds at least index
	/// children and that child has a blip. The cast throws if the slot holds another record type.
	/// </summary>
	internal bool HasChildAt(int index)
	{
		bool result = false;
		if (this.Drawing.GetBlipStore() == null)
		{
			return result;
		}
		DataContainer blipStore = this.Drawing.GetBlipStore();
		if (blipStore.Children.Count < index)
		{
			return result;
		}
		BlipRecord blip = (BlipRecord)blipStore.Children[index - 1];
		if (blip.GetBlip() == null)
		{
			return result;
		}
		result = true;
		return result;
	}

	/// <summary>
	/// GetBlipIndex yields a 0-based slot. Only an in-range BlipRecord reads its data and is
	/// attached to the shape. Every EscherContainer child, ShapeContainers included, is then
	/// searched recursively.
	/// </summary>
	private void LoadBlips(EscherContainer container, Stream stream)
	{
		for (int i = 0; i < container.Children.Count; i++)
		{
			EscherRecord child = container.Children[i] as EscherRecord;
			if (child is ShapeContainer)
			{
				ShapeContainer shape = child as ShapeContainer;
				if (shape.ShapeRecord != null)
				{
					int blipIndex = this.GetBlipIndex(shape);
					DataContainer blipStore = this.Drawing.GetBlipStore();
					if (blipIndex >= 0 && blipStore != null && blipIndex < blipStore.Children.Count)
					{
						BlipRecord blip = blipStore.Children[blipIndex] as BlipRecord;
						if (blip != null)
						{
							blip.ReadBlipData(stream);
							shape.SetBlip(blip);
						}
					}
				}
			}
			if (child is EscherContainer)
			{
				this.LoadBlips(child as EscherContainer, stream);
			}
		}
	}

	/// <summary>
	/// Rebuilds the drawing blocks from scratch. Each drawing is refreshed and gets a block of its
	/// cluster count and shape count plus one. Example: a group holding 3 shapes gives a block with
	/// 4 and adds 4 to savedShapes. A header/footer drawing with ShapeIdMax at most 1 is dropped
	/// after removing shape 2048, and i steps back so the next drawing is not skipped.
	/// </summary>
	private void UpdateDrawingGroup()
	{
		DrawingGroupContainer drawingGroup = this.Drawing.GetDrawingGroup();
		int savedShapes = 0;
		drawingGroup.DrawingBlocks.Clear();
		for (int i = 0; i < this.Shapes.Count; i++)
		{
			SubdocumentDrawing container = this.Shapes[i] as SubdocumentDrawing;
			container.Refresh();
			if (container.GetDocType() == ShapeDocType.HeaderFooter && container.GetDrawingRecord().ShapeIdMax <= 1)
			{
				this.RemoveShape(2048, true);
				this.Shapes.RemoveAt(i);
				i--;
				// Each dropped drawing lowers the saved shape total by one.
				savedShapes--;
				continue;
			}
			int shapeCount = this.CountShapes((EscherContainer)container.GetGroupContainer());
			this.Drawing.GetDrawingGroup().DrawingBlocks.Add(new DrawingBlock(container.GetDrawingRecord().ClusterCount, shapeCount + 1));
			savedShapes += shapeCount + 1;
		}
		drawingGroup.SavedDrawingCount = this.Shapes.Count;
		drawingGroup.SavedShapeCount = savedShapes;
		// Example: two drawings give (2 + 1) * 1024 + 2 = 3074.
		drawingGroup.MaxShapeId = (this.Shapes.Count + 1) * 1024 + 2;
	}

	private void WriteDrawing(Stream stream)
	{
		this.Drawing.Write(stream);
	}

	/// <summary>
	/// Each drawing is preceded by its doc-type byte, the layout WriteRecords reads back.
	/// </summary>
	private void WriteShapeContainers(Stream stream)
	{
		foreach (object item in this.Shapes)
		{
			SubdocumentDrawing container = (SubdocumentDrawing)item;
			stream.WriteByte((byte)container.GetDocType());
			container.Write(stream);
		}
	}

	/// <summary>
	/// Main gets drawing id 1 and patriarch id 1024; HeaderFooter gets 2 and 2048, the id
	/// UpdateDrawingGroup removes from an empty header/footer drawing.
	/// </summary>
	internal void EnsureDefaultShapes()
	{
		if (this.FindShapeByType(ShapeDocType.Main) == null)
		{
			this.CreateShapeContainer(ShapeDocType.Main, 1, 1024);
		}
		if (this.FindShapeByType(ShapeDocType.HeaderFooter) == null)
		{
			this.CreateShapeContainer(ShapeDocType.HeaderFooter, 2, 2048);
		}
	}

	private void InitializeDrawing()
	{
		this.Drawing = new DrawingContainer(this.m_document);
		DrawingGroupContainer drawingGroup = new DrawingGroupContainer(this.m_document);
		this.Drawing.Children.Add(drawingGroup);
		this.Drawing.Children.Add(new DataContainer(this.m_document));
	}

	/// <summary>
	/// Builds, in order, a drawing record, then a group container whose patriarch holds a group
	/// shape record and a msosptMin atom flagged group and patriarch. Main also gets a background
	/// shape, and a solver container comes last. ShapeIdMax starts at 1, which UpdateDrawingGroup
	/// treats as an empty header/footer drawing.
	/// </summary>
	private void CreateShapeContainer(ShapeDocType docType, int drawingId, int shapeId)
	{
		SubdocumentDrawing container = new SubdocumentDrawing(this.m_document);
		container.SetDocType(docType);
		this.Shapes.Add(container);
		DrawingGroupRecord drawingRecord = new DrawingGroupRecord(this.m_document);
		drawingRecord.ClusterCount = drawingId;
		drawingRecord.ShapeIdMax = 1;
		drawingRecord.ShapesSaved = shapeId;
		container.Children.Add(drawingRecord);
		GroupShapeContainer groupContainer = new GroupShapeContainer(this.m_document);
		container.Children.Add(groupContainer);
		ShapeContainer patriarch = new ShapeContainer(this.m_document);
		groupContainer.Children.Add(patriarch);
		GroupShapeRecord groupRecord = new GroupShapeRecord(this.m_document);
		patriarch.Children.Add(groupRecord);
		ShapeAtom shapeAtom = new ShapeAtom(this.m_document);
		shapeAtom.SetShapeId(shapeId);
		shapeAtom.SetGroup(true);
		shapeAtom.SetPatriarch(true);
		shapeAtom.SetShapeType(EscherShapeType.msosptMin);
		patriarch.Children.Add(shapeAtom);
		// Dictionary.Add throws on a duplicate id, so the same patriarch id cannot be created
		// twice in one lookup.
		this.GetShapeLookup().Add(patriarch.ShapeRecord.GetShapeId(), (EscherContainer)patriarch);
		if (docType == ShapeDocType.Main)
		{
			ShapeContainer background = new ShapeContainer(this.m_document);
			container.Children.Add(background.InitializeBackground());
			this.GetShapeLookup().Add(background.ShapeRecord.GetShapeId(), (EscherContainer)patriarch);
		}
		container.Children.Add(new SolverContainer(this.m_document));
	}

	/// <summary>
	/// Returns the container holding a ShapeAtom with the id. If that container is not a
	/// ShapeContainer, this level returns null and the caller keeps searching.
	/// </summary>
	private static ShapeContainer FindShapeById(EscherContainer container, int shapeId)
	{
		EscherRecord child = null;
		int count = container.Children.Count;
		for (int i = 0; i < count; i++)
		{
			child = container.Children[i] as EscherRecord;
			if (child is ShapeAtom)
			{
				if ((child as ShapeAtom).GetShapeId() == shapeId)
				{
					return container as ShapeContainer;
				}
				continue;
			}
			if (child is EscherContainer)
			{
				ShapeContainer found = EscherShapeWriter.FindShapeById(child as EscherContainer, shapeId);
				if (found != null)
				{
					return found;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Locked shapes that already have an id, and shapes without a picture blip, are skipped. The
	/// blip is appended, creating a store if none is found, and referenced 1-based by the new
	/// count. Example: a store with 2 blips gets a third, giving id 3, which GetBlipIndex maps back
	/// to slot 2. Picture frames store it as BlipId; other shapes store it in property 390 when
	/// present.
	/// </summary>
	private void RegisterBlip(ShapeContainer shape)
	{
		if (shape.IsShapeLocked() && shape.ShapeId != -1)
		{
			return;
		}
		if (shape.PictureBlip == null)
		{
			return;
		}
		if (this.Drawing.GetBlipStore() == null)
		{
			this.Drawing.Children.Add(new DataContainer(this.m_document));
		}
		this.Drawing.GetBlipStore().Children.Add(shape.PictureBlip);
		if (shape.ShapeRecord.GetShapeType() == EscherShapeType.msosptPictureFrame)
		{
			shape.SetBlipId(this.Drawing.GetBlipStore().Children.Count);
			return;
		}
		PropertyTable property = (object)shape.PropertyTable.GetProperties()[390] as PropertyTable;
		if (property != null)
		{
			property.SetValue((uint)this.Drawing.GetBlipStore().Children.Count);
		}
	}

	internal static ShapeDocType GetShapeDocType(WordSubdocument subdocument)
	{
		switch (subdocument)
		{
		case WordSubdocument.Main:
			return ShapeDocType.Main;
		case WordSubdocument.HeaderFooter:
			return ShapeDocType.HeaderFooter;
		}
		throw new Exception(BookmarkStart.b("", 2) + subdocument.ToString() + BookmarkStart.b("", 2));
	}

	/// <summary>
	/// Registers the container itself if it is a shape, then its direct ShapeContainer children. It
	/// recurses only into other container kinds, so containers nested inside a ShapeContainer are
	/// not visited.
	/// </summary>
	private void RegisterBlips(EscherContainer container)
	{
		if (container is ShapeContainer)
		{
			this.RegisterBlip(container as ShapeContainer);
		}
		for (int i = 0; i < container.Children.Count; i++)
		{
			EscherRecord child = container.Children[i] as EscherRecord;
			if (child is ShapeContainer)
			{
				this.RegisterBlip(child as ShapeContainer);
			}
			else if (child is EscherContainer)
			{
				this.RegisterBlips(child as EscherContainer);
			}
		}
	}

	/// <summary>
	/// Counts ShapeContainers without descending into them; other containers are recursed into.
	/// </summary>
	private int CountShapes(EscherContainer container)
	{
		int count = 0;
		foreach (object item in container.Children)
		{
			EscherRecord child = (EscherRecord)item;
			if (child is ShapeContainer)
			{
				count++;
			}
			else if (child is EscherContainer)
			{
				count += this.CountShapes(child as EscherContainer);
			}
		}
		return count;
	}

	/// <summary>
	/// Property 390 is tried before 260, and uint.MaxValue is treated as absent. Values are
	/// 1-based: 1 gives slot 0, and a stored 0 gives -1, which LoadBlips rejects.
	/// </summary>
	private int GetBlipIndex(ShapeContainer shape)
	{
		uint pictureBlip = shape.GetPropertyValue(390);
		if (pictureBlip != uint.MaxValue)
		{
			return (int)pictureBlip - 1;
		}
		uint fillBlip = shape.GetPropertyValue(260);
		if (fillBlip != uint.MaxValue)
		{
			return (int)fillBlip - 1;
		}
		return -1;
	}

	private void RegisterAllShapes()
	{
		foreach (object item in this.Shapes)
		{
			SubdocumentDrawing container = (SubdocumentDrawing)item;
			this.CollectShapeTree((EscherContainer)container);
		}
	}

	/// <summary>
	/// A ShapeContainer is registered and not descended into. Otherwise child containers are
	/// recursed, and each GroupShapeContainer child is also registered under its shape atom's id
	/// unless that id is present.
	/// </summary>
	internal void CollectShapeTree(EscherContainer container)
	{
		if (container is ShapeContainer)
		{
			this.RegisterShape(container as ShapeContainer);
			return;
		}
		foreach (object item in container.Children)
		{
			EscherRecord child = (EscherRecord)item;
			if (child is EscherContainer)
			{
				this.CollectShapeTree(child as EscherContainer);
			}
			if (child is GroupShapeContainer)
			{
				GroupShapeContainer group = child as GroupShapeContainer;
				if (!this.GetShapeLookup().ContainsKey(group.GetShapeAtom().GetShapeId()))
				{
					this.GetShapeLookup().Add(group.GetShapeAtom().GetShapeId(), (EscherContainer)group);
				}
			}
		}
	}

	/// <summary>
	/// The first registration for an id wins. A group shape is stored as the parent FindNestedShape
	/// reports, which may be null.
	/// </summary>
	private void RegisterShape(ShapeContainer shape)
	{
		if (this.GetShapeLookup().ContainsKey(shape.ShapeRecord.GetShapeId()))
		{
			return;
		}
		if (!shape.ShapeRecord.IsGroup())
		{
			this.GetShapeLookup().Add(shape.ShapeRecord.GetShapeId(), (EscherContainer)shape);
			return;
		}
		this.GetShapeLookup().Add(shape.ShapeRecord.GetShapeId(), this.FindNestedShape((EscherContainer)shape));
	}

	/// <summary>
	/// Drops the lookup and releases each drawing and the drawing container; the Shapes list itself
	/// keeps its entries.
	/// </summary>
	internal void Release()
	{
		if (this.m_shapeLookup != null)
		{
			this.m_shapeLookup.Clear();
			this.m_shapeLookup = null;
		}
		int count = this.Shapes.Count;
		for (int i = 0; i < count; i++)
		{
			SubdocumentDrawing container = this.Shapes[i] as SubdocumentDrawing;
			container.Release();
		}
		if (this.Drawing != null)
		{
			this.Drawing.Release();
		}
	}
}
