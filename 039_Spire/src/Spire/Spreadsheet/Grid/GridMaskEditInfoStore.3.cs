/*
 * Declares the style properties a masked-edit cell can carry: six strings, a char, two ints and a
 * StringValidation value. The static constructor creates one StaticData paired with
 * GridMaskEditInfo and registers each property in it. StaticDataStore returns that registry to
 * StyleInfoStoreBase, and Clone creates an empty store into which the base copies values.
 */
using System;
using Spire.Windows.Styles;
using Spire.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[Tag("sd")]
	internal class GridMaskEditInfoStore : StyleInfoStoreBase
	{
		/// <summary>
		/// Shared by all instances and assigned before the property fields, which are created from
		/// it.
		/// </summary>
		internal static StaticData staticData;
		public static StyleInfoProperty String1Property;
		public static StyleInfoProperty String2Property;
		public static StyleInfoProperty String3Property;
		public static StyleInfoProperty String4Property;
		public static StyleInfoProperty String5Property;
		/// <summary>
		/// The only char-typed property; the other fields hold strings, ints or a StringValidation.
		/// </summary>
		public static StyleInfoProperty CharProperty;
		public static StyleInfoProperty String6Property;
		public static StyleInfoProperty Int1Property;
		public static StyleInfoProperty Int2Property;
		public static StyleInfoProperty StringValidationProperty;

		/// <summary>
		/// Runs once for the type; the same key is passed to every name lookup.
		/// </summary>
		static GridMaskEditInfoStore()
		{
			int key = 0;
			// Pairs this store type with GridMaskEditInfo; the bool argument is passed straight to
			// StaticData.
			staticData = new StaticData(typeof(GridMaskEditInfoStore), typeof(GridMaskEditInfo), true);
			String1Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String2Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String3Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String4Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String5Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			CharProperty = staticData.CreateStyleInfoProperty(typeof(char), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String6Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Int1Property = staticData.CreateStyleInfoProperty(typeof(int), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Int2Property = staticData.CreateStyleInfoProperty(typeof(int), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			// Typed by StringValidation, so the value is an object of that type, not a bool flag.
			StringValidationProperty = staticData.CreateStyleInfoProperty(typeof(StringValidation), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
		}
		public GridMaskEditInfoStore()
		{
		}
		/// <summary>
		/// The base class uses this registry to know which properties this store holds.
		/// </summary>
		protected override StaticData StaticDataStore
		{
			get
			{
				return GridMaskEditInfoStore.staticData;
			}
		}
		/// <summary>
		/// The clone starts empty; CopyPropertiesInto fills it from this store.
		/// </summary>
		public override object Clone()
		{
			StyleInfoStoreBase styleInfoStore = new GridMaskEditInfoStore();
			base.CopyPropertiesInto(styleInfoStore);
			return styleInfoStore;
		}
	}
}
