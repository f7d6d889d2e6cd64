/*
 * Declares the style properties a date-time edit cell can carry: one double, five brushes, a
 * cursor, two DateTime values, a TimeSpan, a DateTimePattern, two strings, twelve booleans, a
 * ControlTemplate and a CloseCalendarAction. The static constructor builds one StaticData paired
 * with GridDateTimeEditStyleInfo and registers every property in it, one call per field.
 * StaticDataStore returns that registry to StyleInfoStoreBase, which holds the values. Clone
 * builds an empty store and lets the base copy the values across.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Spire.Windows.Styles;
using Spire.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
	[Serializable]
	[Tag("sd")]
	internal class GridDateTimeEditStyleInfoStore : StyleInfoStoreBase
	{
		/// <summary>
		/// Shared by all instances; every property field below is created from it, so it is
		/// assigned first in the static constructor.
		/// </summary>
		internal static StaticData staticData;
		/// <summary>
		/// Each field is the handle for one registered property, typed by the Type given at
		/// creation; the names show only the value type and say nothing about what each value
		/// controls.
		/// </summary>
		public static StyleInfoProperty DoubleProperty;
		public static StyleInfoProperty Brush1Property;
		public static StyleInfoProperty CursorProperty;
		public static StyleInfoProperty Brush2Property;
		public static StyleInfoProperty DateTime1Property;
		public static StyleInfoProperty DateTime2Property;
		public static StyleInfoProperty TimeSpanProperty;
		public static StyleInfoProperty Brush3Property;
		public static StyleInfoProperty PatternProperty;
		public static StyleInfoProperty String1Property;
		public static StyleInfoProperty Bool1Property;
		public static StyleInfoProperty Bool2Property;
		public static StyleInfoProperty TemplateProperty;
		/// <summary>
		/// Typed by the CloseCalendarAction type, not by a bool or enum from the framework.
		/// </summary>
		public static StyleInfoProperty CloseCalendarActionProperty;
		public static StyleInfoProperty Bool3Property;
		public static StyleInfoProperty Bool4Property;
		public static StyleInfoProperty Bool5Property;
		public static StyleInfoProperty Bool6Property;
		public static StyleInfoProperty Bool7Property;
		public static StyleInfoProperty Bool8Property;
		public static StyleInfoProperty Bool9Property;
		public static StyleInfoProperty Bool10Property;
		public static StyleInfoProperty Bool11Property;
		public static StyleInfoProperty Bool12Property;
		public static StyleInfoProperty String2Property;
		public static StyleInfoProperty Brush4Property;
		public static StyleInfoProperty Brush5Property;

		/// <summary>
		/// Runs once for the type, before first use, so the fields are set before any instance or
		/// caller reads them.
		/// </summary>
		static GridDateTimeEditStyleInfoStore()
		{
			// The same key goes to every name lookup below; it is passed as is.
			int key = 1;
			// Pairs this store with GridDateTimeEditStyleInfo; the registry must exist before the
			// CreateStyleInfoProperty calls that follow.
			staticData = new StaticData(typeof(GridDateTimeEditStyleInfoStore), typeof(GridDateTimeEditStyleInfo), true);
			// Each call registers one property with its value type; the order of these calls is
			// the order StaticData receives them.
			DoubleProperty = staticData.CreateStyleInfoProperty(typeof(double), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Brush1Property = staticData.CreateStyleInfoProperty(typeof(Brush), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			CursorProperty = staticData.CreateStyleInfoProperty(typeof(Cursor), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Brush2Property = staticData.CreateStyleInfoProperty(typeof(Brush), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			// Two separate DateTime properties are registered, then a TimeSpan.
			DateTime1Property = staticData.CreateStyleInfoProperty(typeof(DateTime), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			DateTime2Property = staticData.CreateStyleInfoProperty(typeof(DateTime), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			TimeSpanProperty = staticData.CreateStyleInfoProperty(typeof(TimeSpan), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Brush3Property = staticData.CreateStyleInfoProperty(typeof(Brush), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			PatternProperty = staticData.CreateStyleInfoProperty(typeof(DateTimePattern), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String1Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool1Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool2Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			// The value type is a WPF ControlTemplate, so this property holds a template object,
			// not a string.
			TemplateProperty = staticData.CreateStyleInfoProperty(typeof(ControlTemplate), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			CloseCalendarActionProperty = staticData.CreateStyleInfoProperty(typeof(CloseCalendarAction), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool3Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool4Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool5Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool6Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool7Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool8Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool9Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool10Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool11Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Bool12Property = staticData.CreateStyleInfoProperty(typeof(bool), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			String2Property = staticData.CreateStyleInfoProperty(typeof(string), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			// The last two properties are brushes, giving five Brush properties in all.
			Brush4Property = staticData.CreateStyleInfoProperty(typeof(Brush), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
			Brush5Property = staticData.CreateStyleInfoProperty(typeof(Brush), XamlGeneratedNamespace.GeneratedInternalTypeHelper.DecryptString("", key));
		}
		/// <summary>
		/// Does nothing; all property setup is static and done before this runs.
		/// </summary>
		public GridDateTimeEditStyleInfoStore()
		{
		}
		/// <summary>
		/// The base class reads this to find which properties this store holds.
		/// </summary>
		protected override StaticData StaticDataStore
		{
			get
			{
				return GridDateTimeEditStyleInfoStore.staticData;
			}
		}
		/// <summary>
		/// Returns object, so callers must cast; the new store starts empty and gets its values
		/// from CopyPropertiesInto.
		/// </summary>
		public override object Clone()
		{
			StyleInfoStoreBase styleInfoStore = new GridDateTimeEditStyleInfoStore();
			base.CopyPropertiesInto(styleInfoStore);
			return styleInfoStore;
		}
	}
}
