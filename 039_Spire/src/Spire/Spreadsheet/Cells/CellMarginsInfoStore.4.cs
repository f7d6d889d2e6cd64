/*
 * Holds the static property metadata for a serializable style store with four double-valued
 * margins, and lets it clone itself. The static constructor builds one shared StaticData for
 * CellMarginsInfoStore and CellMarginsInfo, then registers Left, Top, Right and Bottom on it.
 * StaticDataStore hands that shared object to the base class.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Spire.Windows.Styles;

namespace Spire.Spreadsheet.Cells
{
	[Serializable]
	[StoreName("sd")]
	internal partial class CellMarginsInfoStore : StyleInfoStore, System.IDisposable
	{
		protected override Spire.Windows.Styles.StaticData StaticDataStore { get { return CellMarginsInfoStore.staticData; } }
		public CellMarginsInfoStore() {}
		/// <summary>
		/// Clone starts from an empty store and lets CopyTo fill it, so the result is a distinct
		/// instance of this type.
		/// </summary>
		public override object Clone()
		{
			StyleInfoStore obj = new CellMarginsInfoStore();
			CopyTo(obj);
			return obj;
		}
		void System.IDisposable.Dispose() { }
		static CellMarginsInfoStore()
		{
			// staticData has to be assigned first because each of the following CreateProperty
			// calls is made on it.
			staticData = new Spire.Windows.Styles.StaticData(typeof(CellMarginsInfoStore), typeof(CellMarginsInfo), true);
			CellMarginsInfoStore.LeftProperty = CellMarginsInfoStore.staticData.CreateProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.CreateInstance("", 5));
			CellMarginsInfoStore.TopProperty = CellMarginsInfoStore.staticData.CreateProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.CreateInstance("", 5));
			CellMarginsInfoStore.RightProperty = CellMarginsInfoStore.staticData.CreateProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.CreateInstance("", 5));
			CellMarginsInfoStore.BottomProperty = CellMarginsInfoStore.staticData.CreateProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.CreateInstance("", 5));
		}
	}
}
