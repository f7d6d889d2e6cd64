/*
 * Keeps the shapes of a document in two tables keyed by shape id, one for ShapeKind.Main and one
 * for ShapeKind.Header, plus a map of shape groups keyed by Guid and one current shape. ReadShapes
 * reads a ShapeStore and its table, registers the groups that carry info, collects kind-prefixed
 * ShapeEntry containers up to the end of the given byte range, and then LoadContainer fills the
 * tables. WriteShapes works the other way: it builds a fresh store and container list from the
 * tables, writes the table, recomputes the block layout in UpdateBlocks and then writes the store
 * and the containers.
 */
using System;
using System.IO;
using System.Collections;
using WelriTec.Fields.Shape;

///<summary>
///Holds the shapes of a document and reads and writes them in the binary format.
///</summary>
partial class ShapeTable
{
	/// <summary>
	/// Block size used by UpdateBlocks: each container's ids start at a multiple of this value, and
	/// its id range is split into blocks of at most this many ids.
	/// </summary>
	const int DRAWINGS_PER_PARA_MAX = 0x400;

	/// <summary>
	/// shap holds the Main shapes and spas the Header shapes, as chosen by GetTable.
	/// </summary>
	readonly Hashtable shap;
	readonly Hashtable spas;
	/// <summary>
	/// Filled by RegisterShapeGroup; a later group with the same Guid replaces the earlier one.
	/// </summary>
	readonly Hashtable groups;
	private readonly WelriTec.Document _doc;

	/// <summary>
	/// Rebuilt by both ReadShapes and WriteShapes; UpdateBlocks and WriteContainers both walk it in
	/// insertion order.
	/// </summary>
	private ShapeList _containers = null;
	internal static bool isEnabled = false;
	/// <summary>
	/// Set by LoadContainer from a flagged ShapeContainer record; only the Main container writes
	/// it, and a non-null value alone makes HasShapes true.
	/// </summary>
	private ShapeObject _shapeCurrent = null;

	///<summary>
	///The constructor.
	///</summary>
	internal ShapeTable(WelriTec.Document doc)
	{
		_doc = doc;
		spas = new Hashtable();
		shap = new Hashtable();
		groups = new Hashtable();
	}

	/// <summary>
	/// Returns null when the id is absent; a kind other than Main or Header throws from GetTable.
	/// </summary>
	internal WelriTec.Fields.Shape.ShapeBase GetShape(int idSpa, ShapeKind spar)
	{
		Hashtable shapes = GetTable(spar);
		return (WelriTec.Fields.Shape.ShapeBase) shapes[idSpa];
	}

	internal void RemoveShape(int idSpa, ShapeKind spar)
	{
		Hashtable shapes = GetTable(spar);
		shapes.Remove(idSpa);
	}

	/// <summary>
	/// Hashtable.Add throws on a duplicate id, whereas LoadShapes overwrites silently.
	/// </summary>
	internal void AddShape(ShapeBase spa, ShapeKind spar)
	{
		Hashtable shapes = this.GetTable(spar);
		shapes.Add(spa.Id, spa);
	}

	internal void ReadShapes(BinaryReader spf, int ibinShapes, int cbBinShapes, BinaryReader spfPlc)
	{
		// A zero length leaves the tables, the store and the container list untouched.
		if (cbBinShapes == 0)
		{
			return;
		}

		spf.BaseStream.Position = ibinShapes;
		// For example, ibinShapes 100 and cbBinShapes 50 give ibEnd 150; the store record read
		// next lies inside this range, and containers are read until position 150.
		int ibEnd = ibinShapes + cbBinShapes;
		_shapeStore = (ShapeStore)ShapeStoreFactory.ReadRecord(spf);
		_shapeStore.ReadTable(spfPlc);

		if (_shapeStore.GetGroupStore() != null)
		{
			foreach (Entry parMapped in _shapeStore.GetGroupStore().GetChildren())
			{
				if (parMapped.GetInfo() != null)
				{
					RegisterShapeGroup(parMapped);
				}
			}
		}

		_containers = new ShapeList();

		// Look for shape containers
		while (spf.BaseStream.Position < ibEnd)
		{
			// Each container is preceded by one kind byte, the same layout WriteContainers emits.
			ShapeKind anchor = (ShapeKind)spf.ReadByte();
			ShapeEntry parPlcBte = (ShapeEntry)ShapeStoreFactory.ReadRecord(spf);
			parPlcBte.SetKind(anchor);

			_containers.Add(parPlcBte);
		}

		foreach (ShapeEntry parPlcBte in _containers)
		{
			LoadContainer(parPlcBte);
		}
	}

	internal void RegisterShapeGroup(Entry parMapped)
	{
		groups[parMapped.GetInfo().GetGuid()] = parMapped;
	}

	internal Entry FindShapeGroup(Guid guid)
	{
		return (Entry) groups[guid];
	}

	/// <summary>
	/// Writes the shape table and the shape containers.
	/// </summary>
	/// <param name="bwOffDrawing80">The writer for the shape containers.</param>
	/// <param name="bwOffDrawing92">The writer for the shape table.</param>
	/// <param name="fRevMark">Whether the header shapes are written as well.</param>
	/// <returns>Returns the count of bytes written.</returns>
	internal int WriteShapes(BinaryWriter bwOffDrawing80, BinaryWriter bwOffDrawing92, bool fRevMark)
	{
		if (!HasShapes())
		{
			return 0;
		}

		// Any store read earlier is discarded, so a write never reuses the table that was read.
		_shapeStore = ShapeStore.Create();
		_containers = new ShapeList();
		BuildContainer(ShapeKind.Main);

		if (fRevMark)
		{
			BuildContainer(ShapeKind.Header);
		}

		_shapeStore.WriteTable(bwOffDrawing92);
		_shapeStore.Update();
		UpdateBlocks();
		return WriteContainers(bwOffDrawing80);
	}

	private void BuildContainer(ShapeKind bDrwPrp)
	{
		ShapeEntry str = ShapeEntry.Create(bDrwPrp);
		ShapeRange parid = new ShapeRange();
		ShapeContext docSprpCtx = new ShapeContext(_doc, _shapeStore.GetGroupStore(), parid);
		ShapeBinaryWriter parsr = new ShapeBinaryWriter(docSprpCtx);
		Hashtable shapes = GetTable(bDrwPrp);
		// Sorting with ShapeComparer gives a fixed child order that does not depend on how the
		// Hashtable enumerates.
		WelriTec.Fields.Shape.ShapeBase[] delineation = SortShapes(shapes);

		ShapeCollection pla = str.GetGroup();
		for (int i = 0; i < delineation.Length; i++)
		{
			pla.GetChildren().Add(parsr.ToRecord(delineation[i], ShapeAnchorMode.Child));
		}

		if (bDrwPrp == ShapeKind.Main && _shapeCurrent != null)
		{
			PictureShape3 sher = parsr.ToGroupRecord((WelriTec.Fields.Shape.ShapeBase)_shapeCurrent, ShapeAnchorMode.Group);
			str.GetChildren().Add(sher);
		}

		// parid is handed to the context that the conversions above use, and it is appended only
		// if it holds entries.
		if (parid.GetCount() > 0)
		{
			str.GetChildren().Add(parid);
		}

		_containers.Add(str);
	}

	private static WelriTec.Fields.Shape.ShapeBase[] SortShapes(Hashtable shapes)
	{
		int i = 0;
		WelriTec.Fields.Shape.ShapeBase[] delineation = new WelriTec.Fields.Shape.ShapeBase[shapes.Count];

		foreach (WelriTec.Fields.Shape.ShapeBase spa in shapes.Values)
		{
			delineation[i] = spa;
			i += 1;
		}

		Array.Sort(delineation, new ShapeComparer());
		return delineation;
	}

	private void UpdateBlocks()
	{
		ShapeTextBody drg = _shapeStore.GetTextBody();
		drg.GetBlocks().Clear();
		int shapeTotal = 0;

		foreach (ShapeEntry str in _containers)
		{
			// With no blocks yet, the first container starts at id 1024; if its last id is 2100,
			// cpText is 1077, which yields blocks of 1024 and 53 ids, and the next container then
			// starts at (2 + 1) * 1024 = 3072.
			str.GetGroup().GetGroupInfo().SetFirstId((drg.GetBlocks().Count + 1) * DRAWINGS_PER_PARA_MAX);
			str.Refresh();
			int cpText = str.GetDrawing().GetLastId() - str.GetGroup().GetGroupInfo().GetFirstId() + 1;

			while (0 < cpText)
			{
				int cpPart = Math.Min(cpText, DRAWINGS_PER_PARA_MAX);
				drg.GetBlocks().Add(new ShapeBlock(str.GetDrawing().GetId(), cpPart));
				cpText -= cpPart;
			}

			shapeTotal += str.GetDrawing().GetShapeCount();
			drg.SetCount(drg.GetCount() + 1);
		}

		drg.SetOffset(shapeTotal);
		// With two blocks this gives 3 * 1024 + 2 = 3074.
		drg.SetHeaderSize((drg.GetBlocks().Count + 1) * DRAWINGS_PER_PARA_MAX + 2);
	}

	/// <summary>
	/// Writes the shape store and the shape containers.
	/// </summary>
	/// <param name="bw">Represents the writer to save drawing objects.</param>
	/// <returns>The count of bytes written.</returns>
	private int WriteContainers(BinaryWriter bw)
	{
		// The returned count spans the store and every container.
		int ibStart = (int)bw.BaseStream.Position;
		_shapeStore.Write(bw);

		// write out our shape containers
		foreach (ShapeEntry parPlcBte in _containers)
		{
			bw.Write((byte)parPlcBte.GetKind());
			parPlcBte.Write(bw);
		}

		return (int)bw.BaseStream.Position - ibStart;
	}

	private void LoadContainer(ShapeEntry pbDgg)
	{
		ShapeContext docSprmCtx = new ShapeContext(_doc, _shapeStore.GetGroupStore(), pbDgg.GetRange());
		ShapeBinaryWriter parsr = new ShapeBinaryWriter(docSprmCtx);
		Hashtable shapes = GetTable(pbDgg.GetKind());

		for (int i = 0; i < pbDgg.GetCount(); i++)
		{
			SerializableRecord parMapped = pbDgg.GetChild(i);

			switch (parMapped.GetHeader().GetKind())
			{
				case ElementKind2.GroupContainer:
					ShapeCollection shpr = (ShapeCollection) parMapped;
					// Only records flagged as a group and not flagged as deleted contribute
					// shapes.
					if (shpr.GetGroupInfo().IsGroup() && !shpr.GetGroupInfo().IsDeleted())
					{
						LoadShapes(shpr, parsr, shapes);
					}
					break;

				case ElementKind2.ShapeContainer:
					PictureShape3 sher = (PictureShape3) parMapped;
					if (sher.ShapeAtom.Flag2() && !sher.ShapeAtom.Flag3())
					{
						_shapeCurrent = parsr.ToShape(sher);
					}
					break;

				// These record kinds are skipped; any kind not listed aborts loading.
				case ElementKind2.SolverContainer:
				case ElementKind2.Drawing:
				case ElementKind2.SplitMenuColors:
					break;

				default:
					throw new InvalidOperationException("Unexpected record in shape container.");
			}
		}
	}

	private static void LoadShapes(ShapeCollection shpr, ShapeBinaryWriter parsr,
		Hashtable shapes)
	{
		// Child 0 is skipped, so the first shape loaded gets ZOrder 0; a later shape with the same
		// id replaces an earlier one.
		for (int i = 1; i < shpr.GetCount(); i++)
		{
			ShapeRecord parMapped = (ShapeRecord) shpr.GetChild(i);
			WelriTec.Fields.Shape.ShapeBase spa = parsr.ToShape((SerializableRecord) parMapped);
			spa.ZOrder = i - 1;
			shapes[spa.Id] = spa;
		}
	}

	private Hashtable GetTable(ShapeKind spar)
	{
		switch (spar)
		{
			case ShapeKind.Main:
				return shap;
			case ShapeKind.Header:
				return spas;
		}
		// Any kind other than Main or Header throws here.
		throw new InvalidOperationException("critical! shape table not found");
	}

	//
	//	Properties
	//

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeObject GetCurrentShape()
	{
		return _shapeCurrent;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetCurrentShape(ShapeObject value)
	{
		_shapeCurrent = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal WelriTec.Document GetDocument()
	{
		return _doc;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal ShapeStore GetShapeStore()
	{
		return _shapeStore;
	}

	[System.Runtime.CompilerServices.SpecialName]
	private bool HasShapes()
	{
		// When this returns false, WriteShapes writes nothing and returns 0.
		if (_shapeCurrent != null)
		{
			return true;
		}

		return shap.Count > 0 || spas.Count > 0;
	}

	static ShapeTable()
	{
	}
}
