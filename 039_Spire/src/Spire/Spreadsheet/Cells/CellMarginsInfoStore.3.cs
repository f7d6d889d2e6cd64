/*
 * Holds four double values for a cell's margins as style properties on StyleInfoStoreBase. The
 * static constructor creates one StaticData paired with CellMarginsInfo and registers the margins
 * in it. StaticDataStore gives that registry to the base class, and Clone copies values into a
 * fresh store. Dispose is implemented explicitly and releases nothing.
 */
using System;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Cells
{
	[Serializable]
	[Tag("sd")]
	internal class CellMarginsInfoStore : StyleInfoStoreBase, IDisposable
	{
		internal static StaticData staticData;
		public static StyleInfoProperty Margin1Property;
		public static StyleInfoProperty Margin2Property;
		public static StyleInfoProperty Margin3Property;
		public static StyleInfoProperty Margin4Property;

		protected override StaticData StaticDataStore
		{
			get
			{
				return CellMarginsInfoStore.staticData;
			}
		}

		public CellMarginsInfoStore()
		{
		}

		/// <summary>
		/// Returns object, so callers must cast; the new store gets its values from the base copy
		/// step.
		/// </summary>
		public override object Clone()
		{
			StyleInfoStoreBase styleInfoStore = new CellMarginsInfoStore();
			base.CopyPropertiesInto(styleInfoStore);
			return styleInfoStore;
		}

		/// <summary>
		/// Explicit implementation, so it can be called only through an IDisposable reference; it
		/// does nothing.
		/// </summary>
		void IDisposable.Dispose()
		{
		}

		static CellMarginsInfoStore()
		{
			int key = 12;
			// Must run before the margin fields, which are created from this registry.
			staticData = new StaticData(typeof(CellMarginsInfoStore), typeof(CellMarginsInfo), true);
			Margin1Property = staticData.CreateStyleInfoProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Margin2Property = staticData.CreateStyleInfoProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Margin3Property = staticData.CreateStyleInfoProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Margin4Property = staticData.CreateStyleInfoProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
		}
	}
}
