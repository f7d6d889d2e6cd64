/*
 * Turns a table of row cells into a binary record stream. PrepareColumns (or the sized
 * constructor) must run first to build the rows and column masks. WriteRecords can then replace a
 * column's values with indices into a list of distinct values. EncodeRow writes each row as a
 * header of those indices followed by a body holding the remaining cells.
 */
using System;
using System.Collections;

internal class RowBuffer
{
	/// <summary>
	/// Each element is an object[] with one cell per column.
	/// </summary>
	internal ArrayList Rows;

	/// <summary>
	/// True marks a column whose cells hold indices into a distinct-value list; EncodeRow puts
	/// these in the header and leaves them out of the body.
	/// </summary>
	internal bool[] NullMask;

	internal bool[] SecondaryMask;

	internal FormatDescriptor Source;

	internal RowBuffer(FormatDescriptor A_0)
	{
		Source = A_0;
	}

	internal RowBuffer(FormatDescriptor A_0, int A_1, int A_2)
	{
		Source = A_0;
		this.Rows = new ArrayList(A_1);
		this.NullMask = new bool[A_2];
		int num = 0;
		while (true)
		{
			if (num >= A_1)
			{
				break;
			}
			this.Rows.Add(new object[A_2]);
			num++;
		}
	}

	/// <summary>
	/// The row count is the smaller of gil and gin. Masks are copied from giq entries, skipping
	/// entries where armr is true and entries past the column count.
	/// </summary>
	internal void PrepareColumns()
	{
		int num = Math.Min(Source.gil, Source.gin);
		Rows = new ArrayList(num);
		for (int i = 0; i < num; i++)
		{
			Rows.Add(new object[Source.gij]);
		}
		NullMask = new bool[Source.gij];
		SecondaryMask = new bool[Source.gij];
		for (int num2 = 0; num2 < Source.giq.Count; num2++)
		{
			CellEntryRef k = (CellEntryRef)Source.giq[num2];
			if (!k.armr() && num2 < NullMask.Length)
			{
				NullMask[num2] = k.armd();
				SecondaryMask[num2] = k.armf();
			}
		}
	}

	/// <summary>
	/// Collects the column's distinct values and maps each row to one. For example, "a", null, "A",
	/// "b" with case-insensitive keys gives indices 0, 1, 0, 2.
	/// </summary>
	internal void WriteRecords(CellEntryRef A_0)
	{
		int[] array = new int[Source.gil];
		int column = A_0.arna();
		if (NullMask[column])
		{
			return;
		}
		ArrayList arrayList = new ArrayList();
		Hashtable hashtable = new Hashtable();
		int num = -1;
		int num2 = 0;
		bool flag = false;
		for (int k = 0; k < Rows.Count; k++)
		{
			object obj = ((object[])Rows[k])[column];
			if (obj != null)
			{
				// gjl converts the value and sets flag; when flag is set, strings are keyed by
				// ToUpper so entries that differ only in case are merged.
				obj = FormatDescriptor.gjl(obj, A_0, out flag);
			}
			if (obj == null)
			{
				// Every null shares one empty holder, which is created at the first null.
				if (num == -1)
				{
					num = num2++;
					CellValueHolder empty = new CellValueHolder();
					empty.afbl = null;
					arrayList.Add(empty);
				}
				// The index array has gil slots, so rows beyond that count keep their original
				// cell.
				if (k < array.Length)
				{
					array[k] = num;
				}
				continue;
			}
			object existing = flag ? hashtable[((string)obj).ToUpper()] : hashtable[obj];
			if (existing != null)
			{
				if (k < array.Length)
				{
					array[k] = (int)existing;
				}
				continue;
			}
			if (k < array.Length)
			{
				array[k] = num2;
			}
			if (flag)
			{
				hashtable.Add(((string)obj).ToUpper(), num2++);
			}
			else
			{
				hashtable.Add(obj, num2++);
			}
			CellValueHolder holder = new CellValueHolder();
			holder.afbl = obj;
			arrayList.Add(holder);
		}
		// When there are 32767 or more distinct entries, the column's cells are left unchanged and
		// arlo is cleared.
		if (arrayList.Count >= 32767)
		{
			A_0.armx(true);
			A_0.arlo = null;
			return;
		}
		A_0.arlo = arrayList;
		A_0.arme(true);
		if (array.Length > 0)
		{
			// After this, a repeat call returns early and EncodeRow treats the cells as indices.
			NullMask[column] = true;
			for (int l = 0; l < Rows.Count; l++)
			{
				if (l < array.Length)
				{
					((object[])Rows[l])[column] = array[l];
				}
			}
		}
	}

	internal int CountFlaggedColumns()
	{
		int num = 0;
		for (int i = 0; i < NullMask.Length; i++)
		{
			if (NullMask[i])
			{
				num++;
			}
		}
		return num;
	}

	internal void EncodeRow(BinaryStreamWriter A_0)
	{
		int num = CountFlaggedColumns();
		// Indices take two bytes once there are 256 flagged columns or any list with 256 entries
		// where arlv is null.
		bool wide = num >= 256;
		if (!wide)
		{
			for (int j = 0; j < Source.giq.Count; j++)
			{
				CellEntryRef entry = (CellEntryRef)Source.giq[j];
				if (entry.arlo != null && entry.arlo.Count >= 256 && entry.arlv == null)
				{
					wide = true;
					break;
				}
			}
		}
		byte[] array;
		// Three flagged columns give a 7-byte header with byte 2 set to 3, or a 10-byte header
		// holding 6 when wide.
		if (wide)
		{
			array = new byte[4 + num * 2];
			Array.Copy(BitConverter.GetBytes((ushort)(num * 2)), 0, array, 2, 2);
		}
		else
		{
			array = new byte[4 + num];
			array[2] = (byte)num;
		}
		array[0] = 200;
		byte[] buffer = null;
		for (int k = 0; k < Rows.Count; k++)
		{
			object[] array2 = (object[])Rows[k];
			int size = 0;
			int index = 0;
			// The first pass only sums the body size: 4 bytes for null, 6 for bool, 12 for numbers
			// and dates, and 6 plus adkd for strings.
			for (int r = 0; r < array2.Length; r++)
			{
				if (NullMask[r])
				{
					if (array2[r] == null)
					{
						continue;
					}
					if (wide)
					{
						Array.Copy(BitConverter.GetBytes((ushort)(int)array2[r]), 0, array, 4 + index * 2, 2);
					}
					else
					{
						array[4 + index] = (byte)(int)array2[r];
					}
					index++;
					continue;
				}
				if (array2[r] == null)
				{
					size += 4;
					continue;
				}
				switch (Type.GetTypeCode(array2[r].GetType()))
				{
				case TypeCode.Boolean:
					size += 6;
					break;
				case TypeCode.Int32:
				case TypeCode.Double:
				case TypeCode.DateTime:
					size += 12;
					break;
				case TypeCode.String:
					size += 6 + NameValidator.adkd((string)array2[r]);
					break;
				}
			}
			A_0.Write(array);
			// The buffer is reused across rows and grows only when needed, and just the first size
			// bytes are written.
			if (buffer == null || buffer.Length < size)
			{
				buffer = new byte[size];
			}
			index = 0;
			for (int t = 0; t < array2.Length; t++)
			{
				if (NullMask[t])
				{
					continue;
				}
				if (array2[t] == null)
				{
					index += CellEntryRef.armm(buffer, index);
					continue;
				}
				switch (Type.GetTypeCode(array2[t].GetType()))
				{
				case TypeCode.Boolean:
					index += CellEntryRef.armm(buffer, index, (bool)array2[t]);
					break;
				case TypeCode.Int32:
					// Int32 values are written as doubles, which fits their 12-byte size estimate.
					index += CellEntryRef.armm(buffer, index, (double)(int)array2[t]);
					break;
				case TypeCode.Double:
					index += CellEntryRef.armm(buffer, index, (double)array2[t]);
					break;
				case TypeCode.DateTime:
					index += CellEntryRef.armm(buffer, index, (DateTime)array2[t]);
					break;
				case TypeCode.String:
					index += CellEntryRef.armm(buffer, index, (string)array2[t]);
					break;
				}
			}
			A_0.Write(buffer, size);
		}
	}
}
