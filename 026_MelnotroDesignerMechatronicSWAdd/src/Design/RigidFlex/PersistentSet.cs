/*
 * Stores SolidWorks persistent references to objects of one document as byte arrays, so that the
 * objects can be found again later. Objects go in one by one or from the current selection. Get
 * and ToArray resolve the stored references back through the same ModelDoc2.
 */
using System.Collections.Generic;
using System.Linq;
using Melnotro.Designer.Mechatronic.SWAddIn.Extensions;
using SolidWorks.Interop.sldworks;
using SolidWorks.Interop.swconst;

namespace Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex
{
	public class PersistentSet<T> where T : class
	{
		internal ModelDoc2 ModelDoc { get; }

		internal List<byte[]> References { get; } = new List<byte[]>();

		public PersistentSet(ModelDoc2 modelDoc)
		{
			ModelDoc = modelDoc;
		}

		public void Add(T obj)
		{
			References.Add(ModelDoc.Extension.GetPersistReference3(obj));
		}

		public void AddCurrentSelection()
		{
			SelectionMgr selectionManager = ModelDoc.ISelectionManager;
			int count = selectionManager.GetSelectedObjectCount2(-1);
			// Selection indices are 1-based, so the loop runs from 1 to count inclusive; a mark of
			// -1 takes objects with any selection mark.
			for (int i = 1; i <= count; i++)
			{
				dynamic obj = selectionManager.GetSelectedObject6(i, -1);
				this.Add(obj);
			}
		}

		public int Count()
		{
			return References.Count;
		}

		public void Clear()
		{
			References.Clear();
		}

		public T Get(int index, out swPersistReferencedObjectStates_e error)
		{
			error = swPersistReferencedObjectStates_e.swPersistReferencedObject_Ok;
			// An out-of-range index returns null while error stays Ok.
			if (index < 0 || index >= Count()) {
				return null;
			}
			else {
				T obj = ModelDoc.Extension.GetObjectByPersistReference3(References[index], out int error_) as T;
				error = (swPersistReferencedObjectStates_e)error_;
				return obj;
			}
		}

		public T[] ToArray()
		{
			return References.Select(itm => {
				int nothing;
				// The resolution state is discarded here, so an unresolved reference or an object
				// that is not a T becomes a null entry.
				return ModelDoc.Extension.GetObjectByPersistReference3(itm, out nothing) as T;
			}).ToArray();
		}
	}
}
