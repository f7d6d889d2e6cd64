/*
 * Declares property stores for grid cell styles: GridStyleInfoStore for the main cell style and
 * two smaller stores for up-down and TimeSpan editor styles. Each class's static constructor
 * builds one StaticData table for that class, pairing the store type with its style type. It then
 * registers every property through CreateProperty and keeps each returned handle in a static
 * field. The main store's static constructor also attaches object factories to reference-typed
 * properties and sets how some properties are persisted. Instances reach the shared table through
 * the StaticDataStore override, and Clone builds a fresh store of the same type before handing it
 * to CloneCustomProperties.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Spire.Windows;
using System.Windows.Controls;
using Spire.Windows.Styles;
using Spire.Spreadsheet.Cells;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using System.ComponentModel;
using Spire.Windows.Controls;

namespace Spire.Spreadsheet.Grid
{
#pragma warning disable 1591

	/// <summary>
	/// 表示表格样式基类 <see cref="GridStyleInfo"/> 的属性章储类。
	/// </summary>
	[System.Serializable()]
	internal partial class GridStyleInfoStore : StyleInfoStoreBase, System.IDisposable
	{
		/// <summary>
		/// Hides the base member with new and returns the same table as StaticDataStore, so the
		/// property table can be reached without an instance.
		/// </summary>
		internal new static StaticData StaticData { get { return _staticData; } }

		/// <summary>
		/// Through virtual dispatch, base-class code that reads StaticDataStore on an instance of
		/// this type gets this type's table, not another store's.
		/// </summary>
		protected override StaticData StaticDataStore { get { return _staticData; } }

		#region 构造函数

		/// <summary>
		/// The static constructor has always run before this body executes, so _staticData is never
		/// null here. The GridStyleInfo created when the table is empty is not kept anywhere, so
		/// only what its construction does matters. Once IsEmpty turns false, later stores skip
		/// that step.
		/// </summary>
		public GridStyleInfoStore()
		{
			// 创建缺省的风格名称.
			if(_staticData.IsEmpty) new GridStyleInfo();
		}

		/// <summary>
		/// Runs once, before the first instance is created or a static member is used. The table
		/// has to be created first, because every later line calls into it. Each CreateProperty
		/// call returns a handle that is stored in the static field named on the left.
		/// </summary>
		static GridStyleInfoStore()
		{
			// Pairs this store type with GridStyleInfo. The last argument is false here and true
			// for both editor stores further down in this file.
			_staticData = new StaticData(typeof(GridStyleInfoStore), typeof(GridStyleInfo), false);

			GridCommentStyleInfo_Prop = _staticData.CreateProperty(typeof(GridCommentStyleInfo));


			        GridCommentDataTemplateKey_Prop = _staticData.CreateProperty(typeof(string));


			        GridCommentDataTemplateTag_Prop = _staticData.CreateProperty(typeof(object));


			        GridItemTemplate_Prop = _staticData.CreateProperty(typeof(DataTemplate));


			        GridItemTemplateKey_Prop = _staticData.CreateProperty(typeof(string));


			        GridItemTemplateSelector_Prop = _staticData.CreateProperty(typeof(DataTemplate));


			        GridItemTemplateSelectorKey_Prop = _staticData.CreateProperty(typeof(string));


			        _FormulaValueDataType_Prop = _staticData.CreateProperty(typeof(Type));


			        TemplateViewTag_Prop = _staticData.CreateProperty(typeof(string));


			        _certificate_Prop = _staticData.CreateProperty(typeof(string[]));


			        TablePropertyName_Prop = _staticData.CreateProperty(typeof(string));


			        // TableDescriptor is the only property here given
			        // StyleInfoPropertyOptions.None explicitly. The other calls that pass an
			        // option pass Serializable.
			        TableDescriptor_Prop = _staticData.CreateProperty(typeof(PropertyDescriptor), StyleInfoPropertyOptions.None);


			        TablePropertyPath_Prop = _staticData.CreateProperty(typeof(string));


			GridErrorStyleInfo_Prop = _staticData.CreateProperty(typeof(GridErrorStyleInfo));


			        Error_Obj_Prop = _staticData.CreateProperty(typeof(Exception));


			        InvariantCulture_Prop = _staticData.CreateProperty(typeof(System.Globalization.CultureInfo), StyleInfoPropertyOptions.Serializable);


			        // First of the calls that also pass a number and true. Across this constructor
			        // that number is 1, 2 or 3, and it is forwarded to CreateProperty unchanged.
			        _LocationSerializable_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			_MarkerDirtyAsNewRecord_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			        _MarkerInternalRecordValue_Prop = _staticData.CreateProperty(typeof(Brush));


			        _MarkerOldValue_Prop = _staticData.CreateProperty(typeof(Brush));


			_marginsInfo_Prop = _staticData.CreateProperty(typeof(CellMarginsInfo));


			_marginsInfoFinal_Prop = _staticData.CreateProperty(typeof(CellMarginsInfo));


			_marginsInfoSnapshot_Prop = _staticData.CreateProperty(typeof(CellMarginsInfo));


			_bordersInfo_Prop = _staticData.CreateProperty(typeof(CellBordersInfo));


			_fontInfo_Prop = _staticData.CreateProperty(typeof(GridFontInfo));


			        _Text_Prop = _staticData.CreateProperty(typeof(string));


			        LastSarchText_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			        LastSearchInLock_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			_GridFormulaTag_Prop = _staticData.CreateProperty(typeof(GridFormulaTag));


			        _Formula_Prop = _staticData.CreateProperty(typeof(string));


			        _CustomCookies_Prop = _staticData.CreateProperty(typeof(string));


			        _CellValueOnDropdownCloseupFound_Prop = _staticData.CreateProperty(typeof(object), StyleInfoPropertyOptions.Serializable);


			        _CustomStyles_Prop = _staticData.CreateProperty(typeof(string));


			        _CellValueOnDropdownCloseupApply_Prop = _staticData.CreateProperty(typeof(object));


			        _AcceptsTab_Prop = _staticData.CreateProperty(typeof(StringCollection));


			_AcceptsReturn_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			_ReadOnly_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			    Content_Prop = _staticData.CreateProperty(typeof(object));


			MarkerDirtyState_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			MarkerExecutingAppearnce_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			// This enum-typed marker takes 2 rather than the 1 passed with the neighbouring bool
			// markers.
			MarkerQueryFloatCellsArgsSelectionRange_Prop = _staticData.CreateProperty(typeof(GridFloatCellsMode), 2, true);


			MarkerQueryFloatCellsArgsSelectedItem_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			MarkerQueryFloatCellsArgsModes_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			        _CharacterCasing_Prop = _staticData.CreateProperty(typeof(CharacterCasing), 2, true);


			        // This alignment enum, the horizontal one on the next call and _Alignment_Prop
			        // further down are the only properties passed 3.
			        _TextAlignment_Prop = _staticData.CreateProperty(typeof(TextAlignment), 3, true);


			        _HorizontalAlignment_Prop = _staticData.CreateProperty(typeof(HorizontalAlignment), 3, true);


			        _TextWrapping_Prop = _staticData.CreateProperty(typeof(TextWrapping), 2, true);


			        _FlowDirection_Prop = _staticData.CreateProperty(typeof(FlowDirection), 1, true);


			        _TextTrimming_Prop = _staticData.CreateProperty(typeof(TextTrimming), 2, true);


			MarkerForeground_Prop = _staticData.CreateProperty(typeof(Brush));


			MarkerBackground_Prop = _staticData.CreateProperty(typeof(Brush));


			        _ColumnWidth_Prop = _staticData.CreateProperty(typeof(double));


			GridMaskEditInfo_Prop = _staticData.CreateProperty(typeof(GridMaskEditInfo), 1, true);


			GridUpDownEditInfo_Prop = _staticData.CreateProperty(typeof(GridUpDownEditStyleInfo));


			MarkerHasNextValue_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			MarkerHasPreviousValue_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			MarkerIntDomainUpDown_Prop = _staticData.CreateProperty(typeof(bool), 1, true);


			MarkerExchangingSign_Prop = _staticData.CreateProperty(typeof(bool));


			MarkerErrorBackground_Prop = _staticData.CreateProperty(typeof(System.Globalization.NumberFormatInfo));


			        MarkerErrorForeground_Prop = _staticData.CreateProperty(typeof(Brush));


			        MarkerNumberFormat_Prop = _staticData.CreateProperty(typeof(PercentEditMode));


			        _GridDateTimeEditInfo_Prop = _staticData.CreateProperty(typeof(GridDateTimeEditStyleInfo));


			        _GridTimeSpanEditInfo_Prop = _staticData.CreateProperty(typeof(GridTimeSpanEditStyleInfo));


			GridCurrencyEditInfo_Prop = _staticData.CreateProperty(typeof(GridCurrencyEditStyleInfo));


			GridDropdownListEditInfo_Prop = _staticData.CreateProperty(typeof(GridDropdownEditStyleInfo));


			GridDoubleEditInfo_Prop = _staticData.CreateProperty(typeof(GridDoubleEditStyleInfo));


			GridIntegerEditInfo_Prop = _staticData.CreateProperty(typeof(GridIntegerEditStyleInfo));


			GridPercentEditInfo_Prop = _staticData.CreateProperty(typeof(GridPercentEditStyleInfo));


			MarkerExecutingAppearance_Prop = _staticData.CreateProperty(typeof(object), 1, true);


			        _LinkURL_Prop = _staticData.CreateProperty(typeof(string));


			        _CellDecorationTemplate_Prop = _staticData.CreateProperty(typeof(DataTemplate));


			        _CellDecorationKey_Prop = _staticData.CreateProperty(typeof(string));


			        _CellStyleKey_Prop = _staticData.CreateProperty(typeof(string));


			        _Decoration_Prop = _staticData.CreateProperty(typeof(Brush));


			        _Comment_Prop = _staticData.CreateProperty(typeof(CommentAlignment));


			        _Visible_Prop = _staticData.CreateProperty(typeof(bool));


			        _Index_Prop = _staticData.CreateProperty(typeof(int));


			        _Alignment_Prop = _staticData.CreateProperty(typeof(VerticalAlignment), 3, true);


			        _Tags_Prop = _staticData.CreateProperty(typeof(ObservableCollection<Image>));


			        _Rotation_Prop = _staticData.CreateProperty(typeof(int));


			        _ContentStretch_Prop = _staticData.CreateProperty(typeof(ImageContentStretch));


			        _ContentAlignment_Prop = _staticData.CreateProperty(typeof(ImageContentAlignment));


			        _RowHeight_Prop = _staticData.CreateProperty(typeof(GridLength));


			        _Width_Prop = _staticData.CreateProperty(typeof(GridLength));


			        _Padding_Prop = _staticData.CreateProperty(typeof(CellMarginsInfo));


			        _ConditionalFormat_Prop = _staticData.CreateProperty(typeof(GridConditionalFormat));


			        _ApplyConditionalBasdon_Prop = _staticData.CreateProperty(typeof(ApplyConditionalBasdOn));


			        GridItemDisplayCondition_Prop = _staticData.CreateProperty(typeof(bool));


			        _GridItemDisplayCondition_Prop = _staticData.CreateProperty(typeof(string));


			        _GridCollapseCondition_Prop = _staticData.CreateProperty(typeof(string));


			        _GridDragCondition_Prop = _staticData.CreateProperty(typeof(string));


			        _GridDropCondition_Prop = _staticData.CreateProperty(typeof(string));


			        _MarkerDragStartPoint_Prop = _staticData.CreateProperty(typeof(Point));


			        _GridDragDropItemsSource_Prop = _staticData.CreateProperty(typeof(System.Collections.IEnumerable));


			        _DataSource_Prop = _staticData.CreateProperty(typeof(System.Collections.IEnumerable));


			        _Tag_Prop = _staticData.CreateProperty(typeof(DataTemplate));


			// 为引用型属性设置对象创建方法

			_marginsInfo_Prop.CreateObject = new StyleObjectFactory(CellMarginsInfo.CreateInherited);
			// Like the line above, each of the twelve factory lines here wraps the matching type's
			// CreateInherited method in a StyleObjectFactory. They must come after the
			// CreateProperty calls, because each one sets CreateObject on a handle those calls
			// returned.
			_marginsInfoFinal_Prop.CreateObject = new StyleObjectFactory(CellMarginsInfo.CreateInherited);
			_marginsInfoSnapshot_Prop.CreateObject = new StyleObjectFactory(CellMarginsInfo.CreateInherited);
			_bordersInfo_Prop.CreateObject = new StyleObjectFactory(CellBordersInfo.CreateInherited);
			_fontInfo_Prop.CreateObject = new StyleObjectFactory(GridFontInfo.CreateInherited);
			GridMaskEditInfo_Prop.CreateObject = new StyleObjectFactory(GridMaskEditInfo.CreateInherited);
			GridUpDownEditInfo_Prop.CreateObject = new StyleObjectFactory(GridUpDownEditStyleInfo.CreateInherited);
			_GridDateTimeEditInfo_Prop.CreateObject = new StyleObjectFactory(GridDateTimeEditStyleInfo.CreateInherited);
			_GridTimeSpanEditInfo_Prop.CreateObject = new StyleObjectFactory(GridTimeSpanEditStyleInfo.CreateInherited);
			GridCurrencyEditInfo_Prop.CreateObject = new StyleObjectFactory(GridCurrencyEditStyleInfo.CreateInherited);
			GridDropdownListEditInfo_Prop.CreateObject = new StyleObjectFactory(GridDropdownEditStyleInfo.CreateInherited);
			GridErrorStyleInfo_Prop.CreateObject = new StyleObjectFactory(GridErrorStyleInfo.CreateInherited);

			// 为引用型属性设置转换器

			GridCommentDataTemplateTag_Prop.ConvertFrom = true;

			// SerializeAsString is applied to four properties in this block: this culture, the two
			// Brush markers and _Tags_Prop.
			InvariantCulture_Prop.XamlPersistenceMode = SerializeXmlBehavior.SerializeAsString;

			_MarkerInternalRecordValue_Prop.XamlPersistenceMode = SerializeXmlBehavior.SerializeAsString;

			_MarkerOldValue_Prop.XamlPersistenceMode = SerializeXmlBehavior.SerializeAsString;

			// Both template properties get Skip instead of SerializeAsString.
			GridItemTemplate_Prop.XamlPersistenceMode = SerializeXmlBehavior.Skip;

			GridItemTemplateSelector_Prop.XamlPersistenceMode = SerializeXmlBehavior.Skip;

			_Tags_Prop.XamlPersistenceMode = SerializeXmlBehavior.SerializeAsString;



		}

		#endregion // 构造函数


		// 属性支持类方法


		#region Clone

		/// <summary>
		/// 克隆当前属性章储区。
		/// </summary>
		public override object Clone()
		{
			// Uses the public constructor, so the default-style check in it also runs for each
			// clone.
			GridStyleInfoStore clone = new GridStyleInfoStore();

			// Receives the new store as its target. What is carried over is decided inside
			// CloneCustomProperties.
			CloneCustomProperties(clone);

			// Returned typed as object, as the override signature requires.
			return clone;
		}

		#endregion


		#region System.IDisposable.Dispose

		/// <summary>
		/// Implemented explicitly, so this method is reached only through an IDisposable reference,
		/// for example by a using statement.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			ReleaseResources();
		}

		#endregion
	}

	/// <summary>
	/// 表示数字输入控件样式的属性章储类。
	/// </summary>
	[System.Serializable()]
	internal partial class GridUpDownEditStyleInfoStore : StyleInfoStoreBase
	{
		#region 内建属性静态拷贝

		/// <summary>
		/// Builds this store's own table, paired with GridUpDownEditStyleInfo, and registers the up
		/// and down button brushes, corner radii and opacities. Unlike the main store, no factories
		/// or persistence settings are set here.
		/// </summary>
		static GridUpDownEditStyleInfoStore()
		{
			_staticData = new StaticData(typeof(GridUpDownEditStyleInfoStore), typeof(GridUpDownEditStyleInfo), true);


			_UpButtonForeground_Prop = _staticData.CreateProperty(typeof(Brush));


			_UpButtonMouseOverForeground_Prop = _staticData.CreateProperty(typeof(Brush));


			_DownButtonForeground_Prop = _staticData.CreateProperty(typeof(Brush));


			_DownButtonMouseOverForeground_Prop = _staticData.CreateProperty(typeof(Brush));


			_UpButtonBackgroundBorderCornerRadius_Prop = _staticData.CreateProperty(typeof(double));


			_UpButtonBackgroundBorderOpacity_Prop = _staticData.CreateProperty(typeof(double));


			_DownButtonBackgroundBorderCornerRadius_Prop = _staticData.CreateProperty(typeof(double));


			_DownButtonBackgroundBorderOpacity_Prop = _staticData.CreateProperty(typeof(double));


		}

		/// <summary>
		/// Left empty: unlike GridStyleInfoStore, no default style instance is created when the
		/// table is empty.
		/// </summary>
		public GridUpDownEditStyleInfoStore()
		{
		}

		/// <summary>
		/// Returns this class's own table, so base code working on an up-down store gets the eight
		/// properties registered in the static constructor.
		/// </summary>
		protected override StaticData StaticDataStore { get { return _staticData; } }

		#endregion // 内建属性静态拷贝

		#region Clone

		/// <summary>
		/// 克隆当前属性章储区。
		/// </summary>
		public override object Clone()
		{
			// A plain new instance, since the parameterless constructor does no work of its own.
			GridUpDownEditStyleInfoStore clone = new GridUpDownEditStyleInfoStore();

			CloneCustomProperties(clone);

			return clone;
		}

		#endregion
	}

	/// <summary>
	/// 表示指示 <see cref="System.TimeSpan"/> 数据类型编辑控件样式的属性章储类。
	/// </summary>
	[System.Serializable()]
	internal partial class GridTimeSpanEditStyleInfoStore : StyleInfoStoreBase
	{
		#region 内建属性静态拷贝

		/// <summary>
		/// Same pattern as the up-down store, for the TimeSpan editor style. It registers seven
		/// properties: the two range limits are typed as TimeSpan and the rest as bool or string.
		/// </summary>
		static GridTimeSpanEditStyleInfoStore()
		{
			_staticData = new StaticData(typeof(GridTimeSpanEditStyleInfoStore), typeof(GridTimeSpanEditStyleInfo), true);


			_ShowDays_Prop = _staticData.CreateProperty(typeof(bool));


			_ValueFormat_Prop = _staticData.CreateProperty(typeof(string));


			_ContinueDecreasing_Prop = _staticData.CreateProperty(typeof(bool));


			_Maximum_Prop = _staticData.CreateProperty(typeof(TimeSpan));


			_Minimum_Prop = _staticData.CreateProperty(typeof(TimeSpan));


			_EditMask_Prop = _staticData.CreateProperty(typeof(string));


			_AllowNullValue_Prop = _staticData.CreateProperty(typeof(bool));


		}

		/// <summary>
		/// Empty, as in the up-down store, so no default style instance is created here.
		/// </summary>
		public GridTimeSpanEditStyleInfoStore()
		{
		}

		/// <summary>
		/// Gives base code this class's table of seven properties rather than the main store's.
		/// </summary>
		protected override StaticData StaticDataStore { get { return _staticData; } }

		#endregion // 内建属性静态拷贝

		#region Clone

		/// <summary>
		/// 克隆当前属性章储区。
		/// </summary>
		public override object Clone()
		{
			// As in the other stores, the copy comes from the parameterless constructor before it
			// is handed to CloneCustomProperties.
			GridTimeSpanEditStyleInfoStore clone = new GridTimeSpanEditStyleInfoStore();

			CloneCustomProperties(clone);

			return clone;
		}

		#endregion
	}

#pragma warning restore 1591
}
