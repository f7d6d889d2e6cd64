/*
 * Holds a grid of cell objects plus a title, storing them 0-based in Cells while the public cell
 * methods take 1-based row and column numbers. Reads return the stored value, except when
 * useCalculatedValues is set and an Engine is attached; then a non-empty string from
 * Engine.dez.jtg replaces it. Writes go through SetCellValue to SetCaculateValue, which stores the
 * value and raises valueChanged; when the matrix is disabled, the value also passes through
 * Engine.dez.jub and then raises the calculate event. The same separator-delimited text layout
 * (rows, columns, title, then one line per row) is both written by WriteTo and read by Load.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Text;
using MellaRio.Calculation;

[Serializable]
[DefaultMember("Item")]
internal class FormulaMatrix : IFormulaEngine, ISerializable
{
	/// <summary>
	/// Zero-based storage; every 1-based accessor subtracts one before indexing.
	/// </summary>
	internal object[,] Cells;
	private bool enabled = true;
	/// <summary>
	/// Each thread has its own copy, and the static constructor sets it only on the thread that
	/// first touches the type, so other threads hold '\0' until SetSeparator is called there.
	/// </summary>
	[ThreadStatic]
	private static char separator;
	internal FormulaEngine Engine;
	/// <summary>
	/// True only while GetObjectData runs, so that GetCaculateValue returns engine results for
	/// serialization.
	/// </summary>
	private bool useCalculatedValues = false;
	private string title = "";
	private bool ignoreChanges;
	/// <summary>
	/// Written as the first line by SaveToFile; LoadFromFile reads and skips that line.
	/// </summary>
	private int version;
	private ValueChangedEventHandler valueChanged;
	private ValueChangedEventHandler calculateValueChanged;

	public FormulaMatrix()
	{
		Cells = null;
	}

	public FormulaMatrix(int rows, int columns)
	{
		Cells = new object[rows, columns];
	}

	/// <summary>
	/// Rebuilds the grid from the title, the two dimensions and one flat string in which every
	/// cell, including the last, must be followed by the separator.
	/// </summary>
	protected FormulaMatrix(SerializationInfo info, StreamingContext context)
	{
		title = (string)info.GetValue("", typeof(string));
		int rows = (int)info.GetValue("", typeof(int));
		int columns = (int)info.GetValue("", typeof(int));
		Cells = new object[rows, columns];
		string text = (string)info.GetValue("", typeof(string));
		int offset = 0;
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				// The index is taken on the remainder, so it is already a length: for "a\tb\t"
				// with two columns, offset 0 gives length 1 ("a"), then offset 2 gives length 1
				// ("b").
				int length = text.Substring(offset).IndexOf(separator);
				Cells[row, column] = text.Substring(offset, length);
				offset = offset + length + 1;
			}
		}
	}

	event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
	{
		add
		{
			calculateValueChanged = (ValueChangedEventHandler)Delegate.Combine(calculateValueChanged, value);
		}
		remove
		{
			calculateValueChanged = (ValueChangedEventHandler)Delegate.Remove(calculateValueChanged, value);
		}
	}

	[SpecialName]
	public void AddValueChangedHandler(ValueChangedEventHandler handler)
	{
		valueChanged = (ValueChangedEventHandler)Delegate.Combine(valueChanged, handler);
	}

	[SpecialName]
	public void RemoveValueChangedHandler(ValueChangedEventHandler handler)
	{
		valueChanged = (ValueChangedEventHandler)Delegate.Remove(valueChanged, handler);
	}

	[SpecialName]
	public bool GetEnabled()
	{
		return enabled;
	}

	[SpecialName]
	public void SetEnabled(bool value)
	{
		enabled = value;
	}

	[SpecialName]
	public static char GetSeparator()
	{
		return separator;
	}

	[SpecialName]
	public static void SetSeparator(char value)
	{
		separator = value;
	}

	[SpecialName]
	public FormulaEngine GetEngine()
	{
		return Engine;
	}

	[SpecialName]
	public bool GetIgnoreChanges()
	{
		return ignoreChanges;
	}

	[SpecialName]
	public void SetIgnoreChanges(bool value)
	{
		ignoreChanges = value;
	}

	[SpecialName]
	public string GetTitle()
	{
		return title;
	}

	[SpecialName]
	public void SetTitle(string value)
	{
		title = value;
	}

	[SpecialName]
	public virtual int GetRowCount()
	{
		return Cells.GetLength(0);
	}

	[SpecialName]
	public virtual int GetColumnCount()
	{
		return Cells.GetLength(1);
	}

	[SpecialName]
	public object GetCellValue(int row, int column)
	{
		// Row and column pass through unchanged, so callers use 1-based numbers here.
		return ((IFormulaEngine)this).GetCaculateValue(row, column);
	}

	[SpecialName]
	public void SetCellValue(int row, int column, object value)
	{
		SetCellValue(row, column, value.ToString());
	}

	public static FormulaMatrix LoadFromFile(string fileName)
	{
		FormulaMatrix result = null;
		try
		{
			using (StreamReader streamReader = new StreamReader(fileName))
			{
				string text = streamReader.ReadLine();
				// The parsed version is discarded; a non-numeric first line throws, is caught
				// below and makes the method return null.
				int.Parse(text);
				result = Load(streamReader);
				streamReader.Close();
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex.Message);
		}
		return result;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("", title);
		info.AddValue("", GetRowCount());
		info.AddValue("", GetColumnCount());
		// Switched on for the loop so that each cell is written as its engine value where one
		// exists, and switched off again at the end.
		useCalculatedValues = true;
		StringBuilder stringBuilder = new StringBuilder();
		// Loops start at 1 because GetCaculateValue subtracts one from each index.
		for (int row = 1; row <= GetRowCount(); row++)
		{
			for (int column = 1; column <= GetColumnCount(); column++)
			{
				object value = ((IFormulaEngine)this).GetCaculateValue(row, column);
				stringBuilder.AppendFormat("", value, separator);
			}
		}
		info.AddValue("", stringBuilder.ToString());
		useCalculatedValues = false;
	}

	public virtual object GetCaculateValue(int row, int column)
	{
		// Only the upper bounds are checked: in a 3×2 grid, row 4 or column 3 returns an empty
		// string instead of indexing the array.
		if (row > Cells.GetLength(0) || column > Cells.GetLength(1))
		{
			return "";
		}
		if (!useCalculatedValues || Engine == null)
		{
			return Cells[row - 1, column - 1];
		}
		string value = Engine.dez.jtg(this, row, column);
		// An empty engine result falls back to the stored cell.
		if (value.Length <= 0)
		{
			return Cells[row - 1, column - 1];
		}
		return value;
	}

	protected virtual void OnValueChanged(ValueChangedEventArgs e)
	{
		if (valueChanged != null)
		{
			valueChanged(this, e);
		}
	}

	protected virtual void OnCalculateValueChanged(ValueChangedEventArgs e)
	{
		if (calculateValueChanged != null)
		{
			calculateValueChanged(this, e);
		}
	}

	public static FormulaMatrix Load(StreamReader reader)
	{
		string text = reader.ReadLine();
		int rows = int.Parse(text);
		text = reader.ReadLine();
		int columns = int.Parse(text);
		// Every cell is filled from a line of text, so cells loaded this way hold strings.
		FormulaMatrix result = new FormulaMatrix(rows, columns);
		text = reader.ReadLine();
		result.title = text;
		for (int row = 0; row < rows; row++)
		{
			text = reader.ReadLine();
			int column = 0;
			// With a tab separator, the line "x\ty" puts "x" in column 0 and "y" in column 1 of
			// this row.
			string[] parts = text.Split(separator);
			foreach (string part in parts)
			{
				result.Cells[row, column] = part;
				column++;
			}
		}
		return result;
	}

	public virtual void SetCellValue(int row, int column, string value)
	{
		// While changes are ignored the write is dropped and no event is raised.
		if (GetIgnoreChanges())
		{
			return;
		}
		SetCaculateValue(value, row, column);
		if (!GetEnabled())
		{
			// jub takes the value by ref, so the event below carries whatever the engine left in
			// it, not necessarily the value stored above.
			GetEngine().dez.jub(ref value);
			ValueChangedEventArgs args = new ValueChangedEventArgs(row, column, value);
			OnCalculateValueChanged(args);
		}
	}

	public virtual void SetCaculateValue(object value, int row, int column)
	{
		if (GetIgnoreChanges())
		{
			return;
		}
		Cells[row - 1, column - 1] = value;
		// Arguments are built only when someone has subscribed.
		if (valueChanged != null)
		{
			ValueChangedEventArgs args = new ValueChangedEventArgs(row, column, value.ToString());
			OnValueChanged(args);
		}
	}

	public virtual void Refresh()
	{
	}

	public void SaveToFile(string fileName)
	{
		try
		{
			using (StreamWriter streamWriter = new StreamWriter(fileName))
			{
				// Version header first, then the same layout that Load reads.
				streamWriter.WriteLine(version);
				WriteTo(streamWriter);
				streamWriter.Close();
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
	}

	public void WriteTo(StreamWriter writer, bool writeRawValues)
	{
		int rows = Cells.GetLength(0);
		int columns = Cells.GetLength(1);
		writer.WriteLine(rows);
		writer.WriteLine(columns);
		writer.WriteLine(title);
		for (int row = 0; row < rows; row++)
		{
			for (int column = 0; column < columns; column++)
			{
				// Separators go between cells only, never after the last one in a row.
				if (column > 0)
				{
					writer.Write(separator);
				}
				if (!writeRawValues)
				{
					// The +1 turns the 0-based loop indices into the 1-based numbers the engine
					// takes; a non-empty result is written in place of the stored cell.
					string text = Engine.dez.jtg(this, row + 1, column + 1);
					if (text.Length > 0)
					{
						writer.Write(text);
						continue;
					}
				}
				writer.Write(Cells[row, column]);
			}
			writer.WriteLine("");
		}
	}

	public void WriteTo(StreamWriter writer)
	{
		WriteTo(writer, false);
	}

	public void SaveAsText(string fileName)
	{
		try
		{
			using (StreamWriter streamWriter = new StreamWriter(fileName))
			{
				// Raw values with no version line, so this output matches what Load reads
				// directly, not what LoadFromFile expects.
				WriteTo(streamWriter, true);
				streamWriter.Close();
			}
		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
	}

	/// <summary>
	/// Runs once per application domain, so the tab is assigned only to the calling thread's copy
	/// of the thread-static field.
	/// </summary>
	static FormulaMatrix()
	{
		separator = '\t';
	}
}
