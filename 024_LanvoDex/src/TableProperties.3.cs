/*
 * Holds table-level formatting read from a list of property operations and exposes it for naming
 * and writing. ApplySprms resets the grid, cell widths, cell margins and layout type, then walks
 * each PropertyReader, letting those three helper objects consume the operations they recognise
 * before matching the remaining codes itself. GetNamedValues lists every field as a named entry.
 * WriteProperties emits only the cell widths, shading, width indent and grid, skipping any that
 * are null. CellPropertyList wraps an array of cell properties and lists each one as a named
 * entry.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableProperties : PropertyBase2
{
	/// <summary>
	/// NullValue is the layout until ApplySprms runs. ApplySprms then sets Fixed, or Auto if an
	/// autofit operation asks for it.
	/// </summary>
	internal enum WtableLayoutTypeType
	{
		[Description("Auto")]
		Auto,
		[Description("Fixed")]
		Fixed,
		[Description("null value")]
		NullValue
	}

	private TableWidth tableWidth;

	private FrameFlags grid;

	private TableWidth indent;

	private TableWidth widthIndent;

	private ActionEmitter cellMargins;

	private ShadingProperties shading;

	private TableProperties.WtableLayoutTypeType layoutType = TableProperties.WtableLayoutTypeType.NullValue;

	private CellWidths cellWidths;

	private TableLook look;

    [SpecialName]
    public TableWidth get_TableWidth()
    {
        return this.tableWidth;
    }

	[SpecialName]
	public void set_TableWidth(TableWidth A_0)
	{
		this.tableWidth = A_0;
	}

	[SpecialName]
	public FrameFlags get_Grid()
	{
		return this.grid;
	}

	[SpecialName]
	public void set_Grid(FrameFlags A_0)
	{
		this.grid = A_0;
	}

	[SpecialName]
	public TableWidth get_Indent()
	{
		return this.indent;
	}

	[SpecialName]
	public void set_Indent(TableWidth A_0)
	{
		this.indent = A_0;
	}

	[SpecialName]
	public TableWidth get_WidthIndent()
	{
		return this.widthIndent;
	}

	[SpecialName]
	public void set_WidthIndent(TableWidth A_0)
	{
		this.widthIndent = A_0;
	}

	[SpecialName]
	public ActionEmitter get_CellMargins()
	{
		return this.cellMargins;
	}

	[SpecialName]
	public void set_CellMargins(ActionEmitter A_0)
	{
		this.cellMargins = A_0;
	}

	[SpecialName]
	public ShadingProperties get_Shading()
	{
		return this.shading;
	}

	[SpecialName]
	public void set_Shading(ShadingProperties A_0)
	{
		this.shading = A_0;
	}

	[SpecialName]
	public TableProperties.WtableLayoutTypeType get_LayoutType()
	{
		return this.layoutType;
	}

	[SpecialName]
	public void set_LayoutType(TableProperties.WtableLayoutTypeType A_0)
	{
		this.layoutType = A_0;
	}

	[SpecialName]
	public CellWidths get_CellWidths()
	{
		return this.cellWidths;
	}

	[SpecialName]
	public void set_CellWidths(CellWidths A_0)
	{
		this.cellWidths = A_0;
	}

	[SpecialName]
	public TableLook get_Look()
	{
		return this.look;
	}

	[SpecialName]
	public void set_Look(TableLook A_0)
	{
		this.look = A_0;
	}

	/// <summary>
	/// Later operations overwrite earlier ones of the same code. Fields that are not reset here
	/// (table width, width indent, indent, look, shading) keep values from any earlier call unless
	/// an operation replaces them.
	/// </summary>
	internal virtual void ApplySprms(CellContext A_0, ArrayList A_1)
	{
		short value = 0;
		short num = 0;
		// These are recreated so that the helper objects start empty before the loop offers them
		// operations.
		this.grid = new FrameFlags();
		this.layoutType = TableProperties.WtableLayoutTypeType.Fixed;
		this.cellWidths = new CellWidths();
		this.cellMargins = new ActionEmitter();
		IEnumerator enumerator = A_1.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				PropertyReader propertyReader = (PropertyReader)enumerator.Current;
				// Because || short-circuits, an operation goes to the grid first, then the cell
				// widths, then the cell margins. The first one that returns true consumes it, and
				// the code switch below never sees it.
				if (this.grid.ApplySprm(propertyReader) || this.cellWidths.ApplySprm(propertyReader) || this.cellMargins.ApplySprm(propertyReader))
				{
					continue;
				}
				SprmEnum sprmEnum = (SprmEnum)propertyReader.GetOperation().GetCode();
				if (sprmEnum == SprmEnum.sprmTDefTable)
				{
					value = BitConverter.ToInt16(propertyReader.GetOperand(), 3);
					value += (short)num;
				}
				else
				{
					if (sprmEnum == SprmEnum.sprmTTableWidth)
					{
						// The first operand byte is cast to the width type, and the little-endian
						// Int16 at offset 1 is the width value.
						this.tableWidth = new TableWidth((TableWidth.OmltableWidthPropertyType)propertyReader.GetOperand()[0], BitConverter.ToInt16(propertyReader.GetOperand(), 1));
					}
					else
					{
						if (sprmEnum == SprmEnum.sprmTWidthIndent)
						{
							this.widthIndent = new TableWidth((TableWidth.OmltableWidthPropertyType)propertyReader.GetOperand()[0], BitConverter.ToInt16(propertyReader.GetOperand(), 1));
						}
						else
						{
							if (sprmEnum == SprmEnum.sprmTTlp)
							{
								// Only the Int16 at operand offset 2 is read; the bytes before it
								// are ignored.
								this.look = new TableLook((int)BitConverter.ToInt16(propertyReader.GetOperand(), 2));
							}
							else
							{
								if (sprmEnum == SprmEnum.sprmTDxaGapHalf)
								{
									// The last gap operation read wins. For operand bytes 6C 00,
									// num becomes 108.
									num = BitConverter.ToInt16(propertyReader.GetOperand(), 0);
								}
								else
								{
									if (sprmEnum == SprmEnum.sprmTSetShdTable)
									{
										this.shading = new ShadingProperties(propertyReader);
									}
									else
									{
										if (sprmEnum == SprmEnum.sprmTFAutofit)
										{
											// Any first byte other than 1 leaves the layout at
											// Fixed, the value set before the loop.
											if (propertyReader.GetOperand()[0] == 1)
											{
												this.layoutType = TableProperties.WtableLayoutTypeType.Auto;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		// The gap is applied only when the cell widths received some data. With num = 108, both
		// the before and after widths become Nil-typed 108. With no gap operation, num is 0.
		if (!this.cellWidths.IsEmpty())
		{
			this.cellWidths.SetWidthBefore(new TableWidth(TableWidth.OmltableWidthPropertyType.Nil, (int)num));
			this.cellWidths.SetWidthAfter(new TableWidth(TableWidth.OmltableWidthPropertyType.Nil, (int)num));
		}
	}

	public ActionInfo[] GetAttributes()
	{
		return new ActionInfo[0];
	}

	/// <summary>
	/// Returns nine entries in a fixed order, each named by DecodeString with schema 8. Null fields
	/// are added as they stand.
	/// </summary>
	public ActionEntry[] GetNamedValues()
	{
		int schemaNo = 8;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.tableWidth));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.grid));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.indent));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.widthIndent));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.cellMargins));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.shading));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), (Enum)this.layoutType));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.cellWidths));
		arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), this.look));
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	/// <summary>
	/// The order is cell widths, shading borders, width indent, then grid. Table width, indent,
	/// cell margins, layout and look are not written here.
	/// </summary>
	internal void WriteProperties(PropertyWriter A_0)
	{
		int schemaNo = 3;
		if (this.cellWidths != null)
		{
			this.cellWidths.Write(A_0);
		}
		if (this.shading != null)
		{
			this.shading.WriteBorders(A_0);
		}
		if (this.widthIndent != null)
		{
			// The width indent's value and its width-type code are packed into one operand by
			// BorderStyle3.Pack.
			A_0.Add(new ActionEntry2(PdfNamedAction.DecodeString(string.Empty, schemaNo), BorderStyle3.Pack(this.get_WidthIndent().GetValue(), this.get_WidthIndent().GetWidthType().GetCode())));
		}
		if (this.grid != null)
		{
			this.grid.Write(A_0);
		}
	}
}
internal class CellPropertyList : PropertyBase2
{
	private CellProperty[] cellProperties;

	public CellPropertyList(CellProperty[] A_0)
	{
		this.cellProperties = A_0;
	}

	public ActionInfo[] GetAttributes()
	{
		return new ActionInfo[0];
	}

	/// <summary>
	/// Produces one entry per cell property, in array order, each named by DecodeString with schema
	/// 10. The array given to the constructor must be non-null, since its Length is read here.
	/// </summary>
	public ActionEntry[] GetNamedValues()
	{
		ArrayList arrayList = new ArrayList();
		int schemaNo = 10;
		CellProperty[] array = this.cellProperties;
		for (int i = 0; i < array.Length; i++)
		{
			CellProperty member = array[i];
			arrayList.Add(new ActionEntry(PdfNamedAction.DecodeString(string.Empty, schemaNo), member));
		}
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}
}
