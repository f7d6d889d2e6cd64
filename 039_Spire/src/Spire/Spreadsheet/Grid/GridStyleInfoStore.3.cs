/*
 * Builds the shared registry of style properties that GridStyleInfoStore instances hold values
 * for, and gives the store cloning and disposal. The static constructor runs first. It creates one
 * StaticData for this store type and GridStyleInfo and registers each property with its value type
 * and a resource path. It then adjusts some registrations: object factories for composite values,
 * a system-tag flag and XML serialization modes. Every instance hands that same StaticData to the
 * base class through StaticDataStore, so all stores share one set of property handles kept in
 * static fields. Clone builds a fresh store and fills it through the base class's CopyTo.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Spire.Windows.Styles;
using System.Xml.Serialization;
using System.Collections.Specialized;
using System.Collections.Generic;
using Spire.Windows;
using System.Globalization;
using System.Collections;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Spire.Spreadsheet.Cells;
using Spire.Spreadsheet.Grid;
using Spire.Spreadsheet;
using Spire.Windows.Controls;


namespace Spire.Spreadsheet.Grid
{
    [Serializable()]
    [Tag("sd")]
    internal partial class GridStyleInfoStore : StyleInfoStoreBase, IDisposable
    {
        /// <summary>
        /// Like the other tag fields, this holds the handle that RegisterProperty returned in the
        /// static constructor and is assigned only there.
        /// </summary>
        private static StyleInfoProperty acceptsReturnTag;
        private static StyleInfoProperty rowTag;

        /// <summary>
        /// Lets other types in the assembly reach the registry without an instance. The static
        /// constructor assigns staticData before any static member can be read, so this does not
        /// see it unset.
        /// </summary>
        internal static StaticData StaticData { get { return staticData; } }

        /// <summary>
        /// Returns the one static registry rather than a per-instance one, so every
        /// GridStyleInfoStore resolves properties against the same handles.
        /// </summary>
        protected override StaticData StaticDataStore
		{
            get { return staticData; }
		}

        public GridStyleInfoStore()
        {
            // The GridStyleInfo built here is thrown away at once. The call exists only for its
            // side effects, and it is made only while staticData reports IsEmpty, so later stores
            // skip it.
            if (staticData.IsEmpty)	new GridStyleInfo();
        }

        /// <summary>
        /// Runs once, before the first use of the type. Order matters: the registry must exist
        /// before any RegisterProperty call, and the post-registration tweaks further down need the
        /// handles these calls return.
        /// </summary>
        static GridStyleInfoStore() {
            
            // The registry is keyed by the store type and the GridStyleInfo type. It passes false
            // as the third argument, where the up-down edit store passes true.
            staticData = new StaticData(typeof(GridStyleInfoStore), typeof(GridStyleInfo), false);

            // Each RegisterProperty call returns a StyleInfoProperty that is stored in the
            // matching static field. The second argument is a resource path string, and several
            // properties share one, for example contentString, contentObject and
            // contentStringFormat.
            commentTag = staticData.RegisterProperty(typeof(GridCommentStyleInfo), "css://ResourcesEx.Images.Comment.png");
            contentString = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Content.png");
            contentObject = staticData.RegisterProperty(typeof(System.Object), "css://ResourcesEx.Images.Content.png");
            cellTemplateTag = staticData.RegisterProperty(typeof(System.Windows.DataTemplate), "css://ResourcesEx.Images.CellTemplate.png");
            contentStringFormat = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Content.png");
            clipboardCellTemplateTag = staticData.RegisterProperty(typeof(System.Windows.DataTemplate), "css://ResourcesEx.Images.ClipboardCellTemplate.png");
            displayStringFormatTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.DisplayNumberFormat.png");
            mappingNameTag = staticData.RegisterProperty(typeof(System.Type), "css://ResourcesEx.Images.MappingName.png");
            overrideStyleFromTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.OverrideStyleFrom.png");
            borderDiagonalTag = staticData.RegisterProperty(typeof(System.String[]), "css://ResourcesEx.Images.BorderDiagonal.png");
            descriptionTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Description.png");
            // This registration states its options explicitly as StyleInfoPropertyOptions.None.
            // cultureInfoTag and autoResolveTag use the same three-argument form with Serializable
            // instead.
            propertyDescriptorTag = staticData.RegisterProperty(typeof(System.ComponentModel.PropertyDescriptor), "css://ResourcesEx.Images.PropertyDescriptor.png", StyleInfoPropertyOptions.None);
            notesTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Notes.png");
            errorInfoTag = staticData.RegisterProperty(typeof(GridErrorStyleInfo), "css://ResourcesEx.Images.ErrorInfo.png");
            exceptionTag = staticData.RegisterProperty(typeof(System.Exception), "css://ResourcesEx.Images.Exception.png");
            cultureInfoTag = staticData.RegisterProperty(typeof(System.Globalization.CultureInfo), "css://ResourcesEx.Images.CultureStyle.png", StyleInfoPropertyOptions.Serializable);
            // This four-argument overload adds a short and a bool. In this file the bool is always
            // true and the short is 1, 2 or 3 depending on the property. The other entries use the
            // two- or three-argument forms.
            allowNullTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.AllowNull.png", (short)1, true);
            formatEmptyStringAsNullTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.FormatEmptyStringAsNull.png", (short)1, true);
            backgroundTag = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.CellBackground.png");
            interiorTag = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.Interior.png");
            cellPaddingLeftTag = staticData.RegisterProperty(typeof(Spire.Spreadsheet.Cells.CellMarginsInfo), "css://ResourcesEx.Images.CellPaddingLeft.png");
            cellPaddingTopTag = staticData.RegisterProperty(typeof(Spire.Spreadsheet.Cells.CellMarginsInfo), "css://ResourcesEx.Images.CellPaddingUp.png");
            cellPaddingRightTag = staticData.RegisterProperty(typeof(Spire.Spreadsheet.Cells.CellMarginsInfo), "css://ResourcesEx.Images.CellPaddingRight.png");
            borderTag = staticData.RegisterProperty(typeof(Spire.Spreadsheet.Cells.CellBordersInfo), "css://ResourcesEx.Images.Border.png");
            fontTag = staticData.RegisterProperty(typeof(GridFontInfo), "css://ResourcesEx.Images.Font.png");
            cellTypeNameTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.CellType.png");
            enabledTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.Enable.png", (short)1, true);
            visibilityTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.Display.png", (short)1, true);
            numberFormatInfoTag = staticData.RegisterProperty(typeof(GridFormulaTag), "css://ResourcesEx.Images.NumberFormatInfo.png");
            numberFormatTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.NumberFormat.png");
            elementTypeNameTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.FormulaTag.png");
            autoResolveTag = staticData.RegisterProperty(typeof(System.Object), "css://ResourcesEx.Images.MappingUsage.png", StyleInfoPropertyOptions.Serializable);
            resolvercolumnNamesTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.MappingUsage.png");
            tableRowHeadersStyleTag = staticData.RegisterProperty(typeof(System.Object), "css://ResourcesEx.Images.MappingUsage.png");
            lookupStyleTableKeysTag = staticData.RegisterProperty(typeof(System.Collections.Specialized.StringCollection), "css://ResourcesEx.Images.LookupStyleTableKeys.png");
            editingTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.Editing.png", (short)1, true);
            dataTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.Data.png", (short)1, true);
            lookupStyleTableTag = staticData.RegisterProperty(typeof(System.Object), "css://ResourcesEx.Images.LookupStyleTable.png");
            isMultiLineTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.MultiLine.png", (short)1, true);
            acceptsReturnTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.AcceptsReturn.png", (short)1, true);
            floatingModeTag = staticData.RegisterProperty(typeof(GridFloatCellsMode), "css://ResourcesEx.Images.FloatingMode.png", (short)2, true);
            readOnlyTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.ReadOnly.png", (short)1, true);
            clipboardTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.Copyable.png", (short)1, true);
            characterCasingTag = staticData.RegisterProperty(typeof(System.Windows.Controls.CharacterCasing), "css://ResourcesEx.Images.CharacterCasing.png", (short)2, true);
            textAlignmentTag = staticData.RegisterProperty(typeof(System.Windows.TextAlignment), "css://ResourcesEx.Images.TextAlignment.png", (short)3, true);
            horizontalAlignmentTag = staticData.RegisterProperty(typeof(System.Windows.HorizontalAlignment), "css://ResourcesEx.Images.HorizontalAlignment.png", (short)3, true);
            textWrappingTag = staticData.RegisterProperty(typeof(System.Windows.TextWrapping), "css://ResourcesEx.Images.WordWrap.png", (short)2, true);
            flowDirectionTag = staticData.RegisterProperty(typeof(System.Windows.FlowDirection), "css://ResourcesEx.Images.FlowDirection.png", (short)1, true);
            textTrimmingTag = staticData.RegisterProperty(typeof(System.Windows.TextTrimming), "css://ResourcesEx.Images.ElisionTrimming.png", (short)2, true);
            cellDecoratorBackgroundTag = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.BackgroundOfCellDecorator.png");
            cellDecoratorBorderTag = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.CellbackgroundBorder.png");
            cellDecoratorBorderThicknessTag = staticData.RegisterProperty(typeof(System.Double), "css://ResourcesEx.Images.BorderThickness.png");
            maskEditInfoTag = staticData.RegisterProperty(typeof(GridMaskEditInfo), "css://ResourcesEx.Images.MaskEditInfo.png", (short)1, true);
            upDownEditInfoTag = staticData.RegisterProperty(typeof(GridUpDownEditStyleInfo), "css://ResourcesEx.Images.UpDownEditInfo.png");
            showFormulaTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.ShowFormula.png", (short)1, true);
            tabFocusableTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.TabFocusable.png", (short)1, true);
            mouseFocusableTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.MouseFocusable.png", (short)1, true);
            isDatesBasedOn1904Tag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.DatesBasedOn1904.png");
            userNumberFormatInfoTag = staticData.RegisterProperty(typeof(System.Globalization.NumberFormatInfo), "css://ResourcesEx.Images.UserNumberFormatInfo.png");
            caretBrushTag = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.CaretBrush.png");
            percentageDisplayModeTag = staticData.RegisterProperty(typeof(Spire.Windows.Controls.PercentEditMode), "css://ResourcesEx.Images.PercentageDisplayMode.png");
            dateTimeEditInfoTag = staticData.RegisterProperty(typeof(GridDateTimeEditStyleInfo), "css://ResourcesEx.Images.DateTimeEditInfo.png");
            timeSpanEditInfoTag = staticData.RegisterProperty(typeof(GridTimeSpanEditStyleInfo), "css://ResourcesEx.Images.TimeSpanEditInfo.png");
            currencyEditInfoTag = staticData.RegisterProperty(typeof(GridCurrencyEditStyleInfo), "css://ResourcesEx.Images.CurrencyEditInfo.png");
            dropdownEditInfoTag = staticData.RegisterProperty(typeof(GridDropdownEditStyleInfo), "css://ResourcesEx.Images.DropdownEditInfo.png");
            doubleEditInfoTag = staticData.RegisterProperty(typeof(GridDoubleEditStyleInfo), "css://ResourcesEx.Images.DoubleEditInfo.png");
            integerEditInfoTag = staticData.RegisterProperty(typeof(GridIntegerEditStyleInfo), "css://ResourcesEx.Images.IntegerEditInfo.png");
            percentageEditInfoTag = staticData.RegisterProperty(typeof(GridPercentEditStyleInfo), "css://ResourcesEx.Images.PercentageEditInfo.png");
            parameterTag = staticData.RegisterProperty(typeof(System.Object), "css://ResourcesEx.Images.RendererValueAdapter.png", (short)1, true);
            trueTextTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.True.png");
            checkBoxTrueValueTemplateTag = staticData.RegisterProperty(typeof(System.Windows.DataTemplate), "css://ResourcesEx.Images.CheckBoxTrueValueTemplate.png");
            falseTextTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.False.png");
            nullTextTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Null.png");
            attachedObjectFColorTag = staticData.RegisterProperty(typeof(System.Windows.Media.Brush), "css://ResourcesEx.Images.AttachedObjectFColor.png");
            attachedObjectPositionTag = staticData.RegisterProperty(typeof(CommentAlignment), "css://ResourcesEx.Images.AttachedObjectPosition.png");
            useAttachedObjectTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.UseAttachedObject.png");
            attachedObjectIndexTag = staticData.RegisterProperty(typeof(System.Int32), "css://ResourcesEx.Images.AttachedObjectIndex.png");
            attachedObjectVerticalAlignmentTag = staticData.RegisterProperty(typeof(System.Windows.VerticalAlignment), "css://ResourcesEx.Images.AttachedObjectVerticalAlignment.png", (short)3, true);
            attachedImagesTag = staticData.RegisterProperty(typeof(ObservableCollection<System.Windows.Controls.Image>), "css://ResourcesEx.Images.ImageList.png");
            resolvedImageIndexTag = staticData.RegisterProperty(typeof(System.Int32), "css://ResourcesEx.Images.ResolvedImage.png");
            imageContentStrethTag = staticData.RegisterProperty(typeof(ImageContentStretch), "css://ResourcesEx.Images.ImageContentStreth.png");
            imageContentAlignmentTag = staticData.RegisterProperty(typeof(ImageContentAlignment), "css://ResourcesEx.Images.ImageContentAlignment.png");
            rowHeightTag = staticData.RegisterProperty(typeof(System.Windows.GridLength), "css://ResourcesEx.Images.RowHeight.png");
            columnWidthTag = staticData.RegisterProperty(typeof(System.Windows.GridLength), "css://ResourcesEx.Images.ColumnWidth.png");
            standardBorderTag = staticData.RegisterProperty(typeof(Spire.Spreadsheet.Cells.CellMarginsInfo), "css://ResourcesEx.Images.Border.png");
            conditionalFormatTag = staticData.RegisterProperty(typeof(GridConditionalFormat), "css://ResourcesEx.Images.ConditionalFormat.png");
            applyConditionalTag = staticData.RegisterProperty(typeof(ApplyConditionalBasdOn), "css://ResourcesEx.Images.ApplyConditionalBasedOn.png");
            headerTag = staticData.RegisterProperty(typeof(System.Boolean), "css://ResourcesEx.Images.Header.png");
            expressionTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Expression.png");
            summaryFormulaTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.SummaryFormula.png");
            columnTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Column.png");
            rowTag = staticData.RegisterProperty(typeof(System.String), "css://ResourcesEx.Images.Row.png");
            relativeAlignPointTag = staticData.RegisterProperty(typeof(System.Windows.Point), "css://ResourcesEx.Images.RelativeAlignPoint.png");
            spannedCellsTag = staticData.RegisterProperty(typeof(System.Collections.IEnumerable), "css://ResourcesEx.Images.SpannedCells.png");
            spansBelowTag = staticData.RegisterProperty(typeof(System.Collections.IEnumerable), "css://ResourcesEx.Images.SpansBelow.png");
            dependentsCellTemplateTag = staticData.RegisterProperty(typeof(System.Windows.DataTemplate), "css://ResourcesEx.Images.DependentsCellTemplate.png");

            // These twelve properties get a factory through CreateObject. Each handler is the
            // static CreateObject of the exact type the property was registered with, so
            // CellMarginsInfo padding, CellBordersInfo borders, GridFontInfo and the edit-info
            // types each get their own factory.
            cellPaddingLeftTag.CreateObject = new ItemFilterHandler(Spire.Spreadsheet.Cells.CellMarginsInfo.CreateObject);
            cellPaddingTopTag.CreateObject = new ItemFilterHandler(Spire.Spreadsheet.Cells.CellMarginsInfo.CreateObject);
            cellPaddingRightTag.CreateObject = new ItemFilterHandler(Spire.Spreadsheet.Cells.CellMarginsInfo.CreateObject);
            borderTag.CreateObject = new ItemFilterHandler(Spire.Spreadsheet.Cells.CellBordersInfo.CreateObject);
            fontTag.CreateObject = new ItemFilterHandler(GridFontInfo.CreateObject);
            maskEditInfoTag.CreateObject = new ItemFilterHandler(GridMaskEditInfo.CreateObject);
            upDownEditInfoTag.CreateObject = new ItemFilterHandler(GridUpDownEditStyleInfo.CreateObject);
            dateTimeEditInfoTag.CreateObject = new ItemFilterHandler(GridDateTimeEditStyleInfo.CreateObject);
            timeSpanEditInfoTag.CreateObject = new ItemFilterHandler(GridTimeSpanEditStyleInfo.CreateObject);
            currencyEditInfoTag.CreateObject = new ItemFilterHandler(GridCurrencyEditStyleInfo.CreateObject);
            dropdownEditInfoTag.CreateObject = new ItemFilterHandler(GridDropdownEditStyleInfo.CreateObject);
            errorInfoTag.CreateObject = new ItemFilterHandler(GridErrorStyleInfo.CreateObject);

            // Only contentObject is flagged as a system tag. contentString, registered with the
            // same resource path, keeps its default.
            contentObject.IsSystemTag = true;

            // Overrides the XML serialization mode for six properties. The culture, the two
            // brushes and the image collection are set to SerializeAsString, and the two
            // cell-template properties are set to Skip. Every other property keeps the mode it got
            // at registration.
            cultureInfoTag.SerializeMode = SerializeXmlBehavior.SerializeAsString;
            backgroundTag.SerializeMode = SerializeXmlBehavior.SerializeAsString;
            interiorTag.SerializeMode = SerializeXmlBehavior.SerializeAsString;
            cellTemplateTag.SerializeMode = SerializeXmlBehavior.Skip;
            clipboardCellTemplateTag.SerializeMode = SerializeXmlBehavior.Skip;
            attachedImagesTag.SerializeMode = SerializeXmlBehavior.SerializeAsString;
        }

		public override object Clone()
		{
			// The copy is built through the public constructor, so the IsEmpty check runs again
			// before CopyTo fills the new store with this store's values. The caller receives it
			// typed as object.
			StyleInfoStoreBase gsis = new GridStyleInfoStore();
			this.CopyTo(gsis);
			return gsis;
		}
	
		/// <summary>
		/// This explicit implementation lets callers that hold only an IDisposable reference reach
		/// the class's parameterless Dispose.
		/// </summary>
		void IDisposable.Dispose()
		{
            Dispose();
		}
    }
}
