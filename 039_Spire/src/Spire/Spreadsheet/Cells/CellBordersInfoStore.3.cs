/*
 * Holds four Pen values for a cell's borders as style properties on top of StyleInfoStoreBase. The
 * static constructor builds one StaticData shared by all instances and paired with
 * CellBordersInfo, then registers the four pen properties in it. Each instance constructor marks
 * all four properties to serialize to XML as strings. StaticDataStore gives the shared registry to
 * the base class, and Clone builds an empty store and has the base copy the values into it.
 */
using System;
using System.Windows.Media;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Cells
{
	[Serializable]
	[Tag("sd")]
	internal class CellBordersInfoStore : StyleInfoStoreBase
	{
		/// <summary>
		/// One registry for every instance; the four property fields are created from it, so it
		/// must exist before they are.
		/// </summary>
		internal static StaticData staticData;
		public static StyleInfoProperty Pen1Property;
		public static StyleInfoProperty Pen2Property;
		public static StyleInfoProperty Pen3Property;
		public static StyleInfoProperty Pen4Property;

		protected override StaticData StaticDataStore
		{
			get
			{
				return CellBordersInfoStore.staticData;
			}
		}

		public CellBordersInfoStore()
		{
			// These are static fields, so the setting applies to every store, not just this one,
			// and is set again on each construction.
			CellBordersInfoStore.Pen1Property.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
			CellBordersInfoStore.Pen2Property.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
			CellBordersInfoStore.Pen3Property.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
			CellBordersInfoStore.Pen4Property.SerializeXmlBehavior = SerializeXmlBehavior.SerializeAsString;
		}

		public override object Clone()
		{
			// Starts empty; CopyPropertiesInto is what moves this store's values into the clone.
			StyleInfoStoreBase cellBordersInfoStore = new CellBordersInfoStore();
			base.CopyPropertiesInto(cellBordersInfoStore);
			return cellBordersInfoStore;
		}

		static CellBordersInfoStore()
		{
			int key = 8;
			// Pairs this store type with CellBordersInfo; the bool argument is passed straight to
			// StaticData.
			staticData = new StaticData(typeof(CellBordersInfoStore), typeof(CellBordersInfo), true);
			Pen1Property = staticData.CreateStyleInfoProperty(typeof(Pen), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Pen2Property = staticData.CreateStyleInfoProperty(typeof(Pen), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Pen3Property = staticData.CreateStyleInfoProperty(typeof(Pen), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Pen4Property = staticData.CreateStyleInfoProperty(typeof(Pen), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
		}
	}
}
