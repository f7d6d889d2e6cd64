// Written from its callers (BinarySectionFormat, SectionCodec: the text columns of a .doc section). The columns
// stand in the section's property list as [MS-DOC] sprmSCcolumns (20491, the number of columns less one),
// sprmSDxaColWidth (61955) and sprmSDxaColSpacing (61956) (operand: the column index, then twips as a ushort) and
// sprmSFEvenlySpaced (12293).
using System;
using System.Collections.Generic;

[CLSCompliant(false)]
internal class PropertyAccessor
{
	private readonly PropertyCollection properties;
	private readonly List<ColumnSprm> columns = new List<ColumnSprm>();

	internal PropertyAccessor(PropertyCollection properties)
	{
		this.properties = properties;
	}

	/// <summary>
	/// Reads the columns the property list holds: as many as sprmSCcolumns gives, and each one the width and spacing
	/// properties name by index.
	/// </summary>
	internal void qaa()
	{
		columns.Clear();
		if (properties.HasEntry(20491))
		{
			EnsureColumn(properties.GetShortOrDefault(20491, 0));
		}
		List<WordSprm> sprms = properties.ToList();
		for (int i = 0; i < sprms.Count; i++)
		{
			WordSprm sprm = sprms[i];
			int id = sprm.GetRawValue();
			if (id != 61955 && id != 61956)
			{
				continue;
			}
			byte[] operand = sprm.GetOperandBytes();
			if (operand == null || operand.Length < 3)
			{
				continue;
			}
			ColumnSprm column = EnsureColumn(operand[0]);
			ushort value = BitConverter.ToUInt16(operand, 1);
			if (id == 61955)
			{
				column.ReadWidth(value);
			}
			else
			{
				column.ReadSpacing(value);
			}
		}
	}

	internal int Count
	{
		get { return columns.Count; }
	}

	internal ColumnSprm GetColumn(int index)
	{
		return columns[index];
	}

	/// <summary>
	/// Adds a column after the last one and counts it in sprmSCcolumns.
	/// </summary>
	internal ColumnSprm AddColumn()
	{
		ColumnSprm column = new ColumnSprm(properties, columns.Count);
		columns.Add(column);
		properties.SetShort(20491, (short)(columns.Count - 1));
		return column;
	}

	/// <summary>
	/// Removes every column and the column properties from the list.
	/// </summary>
	internal void Clear()
	{
		columns.Clear();
		properties.RemoveById(20491);
		properties.RemoveById(61955);
		properties.RemoveById(61956);
	}

	/// <summary>
	/// The columns are evenly spaced (sprmSFEvenlySpaced; true when the list does not say).
	/// </summary>
	internal bool EqualColumnWidth()
	{
		return properties.GetBoolOrDefault(12293, true);
	}

	internal void SetEqualColumnWidth(bool value)
	{
		properties.SetBool(12293, value);
	}

	private ColumnSprm EnsureColumn(int index)
	{
		while (columns.Count <= index)
		{
			columns.Add(new ColumnSprm(properties, columns.Count));
		}
		return columns[index];
	}
}

/// <summary>
/// One text column of a .doc section: its width and the space after it, in twips; setting a value writes its
/// sprmSDxaColWidth or sprmSDxaColSpacing into the section's property list.
/// </summary>
[CLSCompliant(false)]
internal class ColumnSprm
{
	private readonly PropertyCollection properties;
	private readonly int index;
	private ushort width;
	private ushort spacing;

	internal ColumnSprm(PropertyCollection properties, int index)
	{
		this.properties = properties;
		this.index = index;
	}

	internal ushort GetWidth()
	{
		return width;
	}

	internal void SetWidth(ushort value)
	{
		width = value;
		Write(61955, value);
	}

	internal ushort GetSpacing()
	{
		return spacing;
	}

	internal void SetSpacing(ushort value)
	{
		spacing = value;
		Write(61956, value);
	}

	internal void ReadWidth(ushort value)
	{
		width = value;
	}

	internal void ReadSpacing(ushort value)
	{
		spacing = value;
	}

	private void Write(int id, ushort value)
	{
		byte[] operand = new byte[3];
		operand[0] = (byte)index;
		BitConverter.GetBytes(value).CopyTo(operand, 1);
		List<WordSprm> sprms = properties.ToList();
		for (int i = 0; i < sprms.Count; i++)
		{
			byte[] current = sprms[i].GetOperandBytes();
			if (sprms[i].GetRawValue() == id && current != null && current.Length > 0 && current[0] == index)
			{
				sprms[i].SetOperandBytes(operand);
				return;
			}
		}
		WordSprm sprm = new WordSprm(id);
		sprm.SetOperandBytes(operand);
		properties.Add(sprm);
	}
}
