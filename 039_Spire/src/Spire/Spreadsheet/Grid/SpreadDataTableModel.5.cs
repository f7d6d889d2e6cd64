/*
 * Resolves the brushes for drag-drop indicators, row and column headers and expander buttons, and
 * builds the grid's visible columns and master-detail relations from the bound view's item
 * properties. Each brush getter returns a non-null brush from the StyleManager of a
 * SpreadDataControlBaseImpl host when there is one, and otherwise falls back to a visual style.
 * PopulateColumnsAndRelations drives the column work between TableProperties.Initialize and
 * CompleteInitialization: it builds property columns, may reorder them, swaps in columns found on
 * the first dynamic record, then fills relations. The isSorting field links these steps, because
 * ReadDisplayAttributes can set it while columns are built and it then decides whether display
 * attributes are applied and whether columns are sorted.
 */
using Spire.Windows.Data;
using System;
using System.Linq;
using System.Dynamic;
using System.Data;
using System.ComponentModel;
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Spire.Spreadsheet.Grid
{
	internal partial class SpreadDataTableModel : GridModel, ISupportInitialize
	{
		/// <summary>
		/// Each link of Grid, StyleManager, GroupAreaAppearence and brush is checked for null, so a
		/// missing style section falls back to GridVisualStyle instead of throwing. A host of
		/// another type always gets the fallback.
		/// </summary>
		internal Brush GetDragDropIndicatorBrush()
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.GroupAreaAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.GroupAreaAppearence.DragDropIndicatorBrush != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.GroupAreaAppearence.DragDropIndicatorBrush;
			return GridVisualStyle.DragDropIndicatorBrush;
		}

		/// <summary>
		/// Uses the same lookup as the parameterless overload, but falls back to the supplied
		/// visual style's brush. visualStyle is only read when the style manager supplies no brush.
		/// </summary>
		internal Brush GetDragDropIndicatorBrush(ISpreadDataVisualStyle visualStyle)
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.GroupAreaAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.GroupAreaAppearence.DragDropIndicatorBrush != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.GroupAreaAppearence.DragDropIndicatorBrush;
			return visualStyle.DragDropIndicatorBrush;
		}

		/// <summary>
		/// Returns RowAppearence.RowHeaderBackground from the style manager, or GridVisualStyle's
		/// brush when any link is null.
		/// </summary>
		internal Brush GetRowHeaderBackground()
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.RowAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.RowAppearence.RowHeaderBackground != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.RowAppearence.RowHeaderBackground;
			return GridVisualStyle.RowHeaderBackground;
		}

		/// <summary>
		/// Same pattern for the header background, read from the HeaderAppearence section.
		/// </summary>
		internal Brush GetHeaderBackgroundBrush()
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.HeaderAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.HeaderAppearence.HeaderBackgroundBrush != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.HeaderAppearence.HeaderBackgroundBrush;
			return GridVisualStyle.HeaderBackgroundBrush;
		}

		/// <summary>
		/// The three plus-minus getters read the same ExpanderAppearence section but check each
		/// brush separately, so one brush can come from the style manager while another falls back.
		/// </summary>
		internal Brush GetPlusMinusButtonBackground()
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence.PlusMinusButtonBackground != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence.PlusMinusButtonBackground;
			return GridVisualStyle.PlusMinusButtonBackground;
		}

		internal Brush GetPlusMinusButtonBorderBrush()
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence.PlusMinusButtonBorderBrush != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence.PlusMinusButtonBorderBrush;
			return GridVisualStyle.PlusMinusButtonBorderBrush;
		}

		internal Brush GetPlusMinusButtonForeground()
		{
			bool IsSpreadControl = this.Grid is SpreadDataControlBaseImpl;
			if (IsSpreadControl && (((SpreadDataControlBaseImpl)this.Grid).StyleManager != null && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence != null) && ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence.PlusMinusButtonForeground != null)
				return ((SpreadDataControlBaseImpl)this.Grid).StyleManager.ExpanderAppearence.PlusMinusButtonForeground;
			return GridVisualStyle.PlusMinusButtonForeground;
		}

		/// <summary>
		/// A null attribute leaves the column unchanged, and each member is applied only when it is
		/// set. ShortName overrides HeaderText, while Name replaces MappingName, which changes the
		/// property the column binds to.
		/// </summary>
		private void ApplyDisplayAttribute(DisplayAttribute displayAttribute, SpreadDataVisibleColumn column)
		{
			ToolTip toolTip1;
			SpreadDataColumnStyle columnStyle;

			if (displayAttribute != null)
			{
				if (displayAttribute.ShortName != null)
					column.HeaderText = displayAttribute.ShortName;
				if (displayAttribute.Name != null)
					column.MappingName = displayAttribute.Name;
				// GetAutoGenerateFilter is null when unset, so AllowFilter keeps the table-wide
				// ShowFilters value unless the attribute says true or false explicitly.
				bool? autoGenerateFilter = displayAttribute.GetAutoGenerateFilter();
				if (autoGenerateFilter.HasValue)
					column.AllowFilter = autoGenerateFilter.Value;
				if (displayAttribute.Description != null)
				{
					// The description becomes a ToolTip on the column style. A style is created on
					// demand for columns without one, and an existing style keeps its other
					// settings.
					columnStyle = column.ColumnStyle;
					if (columnStyle == null)
					{
						columnStyle = new SpreadDataColumnStyle();
						column.ColumnStyle = columnStyle;
					}
					toolTip1 = new ToolTip();
					toolTip1.Content = (object)displayAttribute.Description;
					((GridStyleInfo)columnStyle).ToolTip = (object)toolTip1;
				}
			}
		}

		/// <summary>
		/// A dynamic items source returns an empty collection here, because its columns come from
		/// CreateDynamicVisibleColumns instead.
		/// </summary>
		internal SpreadDataVisibleColumns CreatePropertyVisibleColumns()
		{
			SpreadDataVisibleColumns spreadDataVisibleColumns=new SpreadDataVisibleColumns();
			PropertyDescriptorCollection properties = View.GetItemProperties();
			bool isStaticSource = !TableProperties.IsDynamicItemsSource;
			if (!isStaticSource)
				return spreadDataVisibleColumns;
			foreach (PropertyDescriptor propertyDescriptor in properties)
			{
				bool autoGenerateField;
				if (ListBindingHelper.IsScalarProperty(propertyDescriptor))
					autoGenerateField = typeof(byte[]).IsAssignableFrom(propertyDescriptor.PropertyType);
				else
					autoGenerateField = true;
				DisplayAttribute displayAttribute = null;
				// ReadDisplayAttributes may clear autoGenerateField to drop the property, and may
				// set the shared isSorting field that later controls ordering in
				// PopulateColumnsAndRelations.
				this.ReadDisplayAttributes(propertyDescriptor, ref autoGenerateField, ref this.isSorting, out displayAttribute);
				if (autoGenerateField)
				{
					// Width uses a one-based position and the total property count. For example,
					// the third of five properties passes 3 and 5, and the position counts skipped
					// properties too. The other flags copy table-wide defaults.
					SpreadDataVisibleColumn spreadDataVisibleColumn = new SpreadDataVisibleColumn
					{
						MappingName = propertyDescriptor.Name,
						Width = this.CreateColumnLength(properties.IndexOf(propertyDescriptor) + 1, properties.Count),
						IsReadOnly = propertyDescriptor.IsReadOnly,
						AllowDrag = TableProperties.AllowDragColumns,
						AllowFilter = TableProperties.ShowFilters,
						AllowResize = TableProperties.AllowResizeColumns,
						AllowGroup = TableProperties.AllowGroup,
						AllowSort = TableProperties.AllowSort,
						ShowColumnOptions = TableProperties.ShowColumnOptions,
						HeaderCellTemplate = TableProperties.HeaderCellTemplate
					};
					// Display attributes are applied only when isSorting is true, as
					// ReadDisplayAttributes left it for this property.
					if (this.isSorting)
						this.ApplyDisplayAttribute(displayAttribute, spreadDataVisibleColumn);
					spreadDataVisibleColumns.Add(spreadDataVisibleColumn);
				}
			}
			return spreadDataVisibleColumns;
		}

		/// <summary>
		/// Columns come from the first record's members only. Records[0] is read unconditionally,
		/// so callers must make sure the view holds at least one record.
		/// </summary>
		internal SpreadDataVisibleColumns CreateDynamicVisibleColumns()
		{
			SpreadDataVisibleColumns spreadDataVisibleColumns=new SpreadDataVisibleColumns();	
			IDynamicMetaObjectProvider idynamicMetaObjectProvider = View.Records[0].Data as IDynamicMetaObjectProvider;
			if (idynamicMetaObjectProvider == null)
				return spreadDataVisibleColumns;
			// The table's current columns are cleared before the caller assigns the result. A
			// first record that is not dynamic returns earlier and leaves them intact.
			TableProperties.VisibleColumns.Clear();
			Type itemType = idynamicMetaObjectProvider.GetType();
			// GetMetaObject needs an expression to stand for the object. A parameter of the item's
			// own type is enough to list member names.
			DynamicMetaObject metaObject = idynamicMetaObjectProvider.GetMetaObject(System.Linq.Expressions.Expression.Parameter(itemType, itemType.Name));
			foreach (string text in metaObject.GetDynamicMemberNames())
			{
				string propertyName = text;
				if (!DynamicMemberAccessor.IsCompilerGeneratedName(propertyName))
				{
					if (!DynamicMemberAccessor.IsMemberValueOfKind(idynamicMetaObjectProvider, propertyName))
					{
						string mappingName=propertyName;
						// Dynamic members carry no metadata, so every column gets the default
						// width, is editable and takes its flags from TableProperties.
						SpreadDataControlLength width = new SpreadDataControlLength(TableProperties.DefaultColumnWidth);
						bool isReadOnly=false;
						int allowDrag = TableProperties.AllowDragColumns?1:0;
						int allowFilter = TableProperties.ShowFilters?1:0;
						int allowResize = TableProperties.AllowResizeColumns?1:0;
						int allowGroup = TableProperties.AllowGroup?1:0;
						int allowSort = TableProperties.AllowSort?1:0;
						int showColumnOptions = TableProperties.ShowColumnOptions?1:0;
						DataTemplate headerCellTemplate = TableProperties.HeaderCellTemplate;
						SpreadDataVisibleColumn spreadDataVisibleColumn = new SpreadDataVisibleColumn
						{
						MappingName = mappingName,
						Width = width,
						IsReadOnly = isReadOnly,
						AllowDrag = (allowDrag!=0),
						AllowFilter = (allowFilter!=0),
						AllowResize = (allowResize!=0),
						AllowGroup = (allowGroup!=0),
						AllowSort = (allowSort!=0),
						ShowColumnOptions = (showColumnOptions!=0),
						HeaderCellTemplate = headerCellTemplate
						};
						spreadDataVisibleColumns.Add(spreadDataVisibleColumn);
					}
				}
			}
			return spreadDataVisibleColumns;
		}

		/// <summary>
		/// When the view reports no item properties, columns and relations are left as they are,
		/// but CompleteInitialization still runs.
		/// </summary>
		private void PopulateColumnsAndRelations()
		{
			TableProperties.Initialize();
			PropertyDescriptorCollection properties = View.GetItemProperties();
			if (properties != null)
			{
				if (TableProperties.AutoPopulateColumns)
				{
					// The previous column collection is disposed before it is replaced.
					TableProperties.VisibleColumns.Dispose();
					TableProperties.VisibleColumns = this.CreatePropertyVisibleColumns();
					if (this.isSorting)
					{
						// Sorting happens on an array copy, and the collection is then cleared and
						// refilled in the new order, so the same collection instance is kept. The
						// comparer gets the property collection to rank columns.
						SpreadDataVisibleColumn[] array = Enumerable.ToArray(TableProperties.VisibleColumns);
						Array.Sort(array, new SpreadDataVisibleColumnDisplayAttributeComparer(properties));
						TableProperties.VisibleColumns.Clear();
						SpreadDataVisibleColumn[] array2 = array;
						for (int i = 0; i < array2.Length; i++)
						{
							SpreadDataVisibleColumn spreadDataVisibleColumn = array2[i];
							TableProperties.VisibleColumns.Add(spreadDataVisibleColumn);
						}
					}
				}
				// For dynamic sources the property pass produced no columns, so they are replaced
				// by columns from the first record. With no records, the empty collection stays.
				if (TableProperties.IsDynamicItemsSource && TableProperties.AutoPopulateColumns && View.Records.Count > 0)
				{
					TableProperties.VisibleColumns = this.CreateDynamicVisibleColumns();
				}
				// Auto-populated relations are rebuilt from scratch in both TableProperties and
				// the view, so relations added earlier are discarded.
				if (TableProperties.AutoPopulateRelations)
				{
					TableProperties.Relations.Clear();
					View.Relations.Clear();
					foreach (PropertyDescriptor propertyDescriptor in properties)
					{
						// For non-legacy sources, simple-typed properties other than byte[] go to
						// AddMasterDetailRelation, unless a display attribute sets
						// AutoGenerateField to false.
						if (!IsLegacyDataTable)
						{
							bool isSimpleType = ListBindingHelper.IsSimpleType(propertyDescriptor.PropertyType);
							if (isSimpleType)
							{
								isSimpleType = !typeof(byte[]).IsAssignableFrom(propertyDescriptor.PropertyType);
							}
							if (isSimpleType)
							{
								bool flag = true;
								bool? nullable;
								System.Attribute attribute = Enumerable.FirstOrDefault(propertyDescriptor.Attributes.Cast<Attribute>(), IsDisplayAttributeAlt);
								DisplayAttribute displayAttribute = null;
								if (attribute != null)
								{
									displayAttribute = (attribute as DisplayAttribute);
									// GetAutoGenerateField is null when unset, and in that case
									// flag stays true.
									nullable = displayAttribute.GetAutoGenerateField();
									if (nullable!=null)
									{
										flag = displayAttribute.AutoGenerateField;
									}
								}
								if (flag)
								{
									this.AddMasterDetailRelation(propertyDescriptor);
								}
							}
						}
						else
						{
							// For legacy DataTable sources, a relation is added only for
							// properties that map to a DataRelation. It is named by RelationName
							// and added to both lists so the table settings and the view match.
							DataRelation relation = ListBindingHelper.GetRelation(propertyDescriptor);
							if (relation != null)
							{
								SpreadDataRelation spreadDataRelation=new SpreadDataRelation();
								spreadDataRelation.RelationType=RelationType.MasterDetails;
								spreadDataRelation.RelationalColumn=relation.RelationName;
								SpreadDataRelation spreadDataRelation2=spreadDataRelation;
								TableProperties.Relations.Add(spreadDataRelation2);
								View.Relations.Add((CachedItem)spreadDataRelation2);
							}
						}
					}
				}
				else
				{
					// Without auto-population, the configured relations are copied into the view
					// unchanged.
					foreach (SpreadDataRelation spreadDataRelation in TableProperties.Relations)
					{
						View.Relations.Add((CachedItem)spreadDataRelation);
					}
				}
			}
			TableProperties.CompleteInitialization();
		}
	}
}
