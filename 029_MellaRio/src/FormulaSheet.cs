/*
 * Keeps a grid of cell values that are read and written with 1-based row and column numbers, and
 * raises change events when cells are set. The grid can be saved to and loaded from a text format:
 * a version line, then row count, column count, label, and one delimiter-joined line per row. It
 * also serializes through ISerializable by flattening every cell into one delimited string. While
 * serializing or saving, a cell's cached formula result from the attached engine is used in place
 * of the stored value whenever that result is non-empty.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Runtime.Serialization;
using MellaRio.Calculation;
using MellaRio.Core;


	[Serializable()]
	internal class FormulaSheet : IFormulaEngine, ISerializable
	{
		/// <summary>
		/// Storage is 0-based and sized rows by columns, while every public accessor takes 1-based
		/// indices and subtracts one.
		/// </summary>
		internal object[, ] Cells;

		/// <summary>
		/// Because the field is ThreadStatic, each thread holds its own copy, so SetDelimiter
		/// changes the separator only for the calling thread.
		/// </summary>
		[ThreadStatic]
		static char delimiter;

		internal FormulaEngine Engine = null;

		/// <summary>
		/// Set only for the duration of GetObjectData so that GetCaculateValue returns cached
		/// formula results instead of raw cell contents.
		/// </summary>
		private bool isSerializing = false;

		/// <summary>
		/// When true, both SetCaculateValue overloads return without storing anything or raising
		/// any event.
		/// </summary>
		private bool isLocked = false;

		/// <summary>
		/// Written as the first line by SaveToFile(string); LoadFromFile(string) reads that line
		/// back but does not keep the value.
		/// </summary>
		private int fileVersion = 0;

		private ValueChangedEventHandler valueChanged = null;

		private ValueChangedEventHandler caculateValueChanged = null;

		private bool isEnabled = true;

		private string label = "";

		static FormulaSheet()
		{
			delimiter = '\t';
		}

		public FormulaSheet()
		{
			Cells = null;
		}

		public FormulaSheet(int r, int c)
		{
			Cells = new object[r, c];
		}

		/// <summary>
		/// Lock-free subscribe: it combines the handler with the snapshot it read and retries if
		/// another thread replaced the field before the compare-exchange, so no concurrent add or
		/// remove is lost.
		/// </summary>
		public void AddValueChangedHandler(ValueChangedEventHandler handler)
		{
			ValueChangedEventHandler current = this.valueChanged;
			ValueChangedEventHandler previous;
			do
			{
				previous = current;
				ValueChangedEventHandler combined = (ValueChangedEventHandler)Delegate.Combine(previous, handler);
				current = Interlocked.CompareExchange(ref this.valueChanged, combined, previous);
			}
			while (!ReferenceEquals(current, previous));
		}

		/// <summary>
		/// Same retry loop as AddValueChangedHandler, but with Delegate.Remove, so a handler that
		/// is not subscribed leaves the list unchanged.
		/// </summary>
		public void RemoveValueChangedHandler(ValueChangedEventHandler handler)
		{
			ValueChangedEventHandler current = this.valueChanged;
			ValueChangedEventHandler previous;
			do
			{
				previous = current;
				ValueChangedEventHandler reduced = (ValueChangedEventHandler)Delegate.Remove(previous, handler);
				current = Interlocked.CompareExchange(ref this.valueChanged, reduced, previous);
			}
			while (!ReferenceEquals(current, previous));
		}

		/// <summary>
		/// Explicit interface event that uses the same compare-exchange retry pattern on its own
		/// delegate field.
		/// </summary>
		event ValueChangedEventHandler IFormulaEngine.CaculateValueChanged
		{
			add
			{
				ValueChangedEventHandler current = this.caculateValueChanged;
				ValueChangedEventHandler previous;
				do
				{
					previous = current;
					ValueChangedEventHandler combined = (ValueChangedEventHandler)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref this.caculateValueChanged, combined, previous);
				}
				while (!ReferenceEquals(current, previous));
			}	

			remove
			{
				ValueChangedEventHandler current = this.caculateValueChanged;
				ValueChangedEventHandler previous;
				do
				{
					previous = current;
					ValueChangedEventHandler reduced = (ValueChangedEventHandler)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref this.caculateValueChanged, reduced, previous);
				}
				while (!ReferenceEquals(current, previous));
			}
		}

		public bool GetIsEnabled()
		{
			return this.isEnabled;
		}

		public void SetIsEnabled(bool value)
		{
			this.isEnabled = value;
		}

		public virtual int ColumnCount()
		{
			return Cells.GetLength(1);
		}

		public static char GetDelimiter()
		{
			return FormulaSheet.delimiter;
		}

		public static void SetDelimiter(char value)
		{
			FormulaSheet.delimiter = value;
		}

		public FormulaEngine GetEngine()
		{
			return this.Engine;
		}

		public bool GetIsLocked()
		{
			return this.isLocked;
		}

		public void SetIsLocked(bool value)
		{
			this.isLocked = value;
		}

		public string GetLabel()
		{
			return this.label;
		}

		public void SetLabel(string value)
		{
			this.label = value;
		}

		public virtual int RowCount()
		{
			return Cells.GetLength(0);
		}

		/// <summary>
		/// Indices are 1-based, and reading goes through GetCaculateValue, so out-of-range reads
		/// past the end yield "0".
		/// </summary>
		public object ReadCell(int row, int col)
		{
			return this.GetCaculateValue(row, col);
		}

		/// <summary>
		/// The value is converted to a string and routed through SetCaculateValue, so the lock
		/// check applies.
		/// </summary>
		public void WriteCell(int row, int col, object value)
		{
			this.SetCaculateValue(row, col, value.ToString());
		}

		/// <summary>
		/// The first line is only parsed as an integer and then dropped. Any failure, such as a
		/// missing file or a non-numeric line, is printed to the console and null is returned.
		/// </summary>
		public static FormulaSheet LoadFromFile(string fileName)
		{
			FormulaSheet matrix = null;
			try 
			{
				using (StreamReader sr = new StreamReader (fileName)) 
				{

					String line = sr.ReadLine();
					int.Parse ( line );
					matrix = LoadFromFile (sr);
					sr.Close();
				}
			}
			catch (Exception e) 
			   {
				   Console.WriteLine (e.Message);
			   }
			return matrix;
		}
	
// Serializer protocol method
// the 'Serializable()' attribute at the beginning of the class definition
// allows the Framework's formatter objects to serialize and de-serialize instances of this class transparently.
// However, for more control over exactly what's serialized, this class implements the ISerializable interface, 
// which requires to implement the GetObjectData method that describes what should be serialized.
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The label is stored under the "Version" key, and the deserialization constructor
			// reads it back from the same key.
			info.AddValue("Version", label);
			info.AddValue("RowsCount", RowCount());
			info.AddValue("ColumnsCount", ColumnCount());
			this.isSerializing = true;

			// A delimiter follows every cell, including the last one. For example, with a tab
			// delimiter, a 2-by-1 sheet holding "a" and "b" becomes "a\tb\t".
			StringBuilder sb = new StringBuilder();			
			for (int r=1; r<=RowCount(); r++)
				for (int c=1; c<=ColumnCount(); c++)
				{
					object o = GetCaculateValue(r, c);
					
					sb.AppendFormat( "{0}{1}", o, delimiter );
				}
			info.AddValue("1DSerializedMatrix", sb.ToString() );
			this.isSerializing = false;
		}
		
		public virtual object GetCaculateValue (int r, int c) 
			{
				// A row or column beyond the grid's size returns the string "0" rather than
				// throwing. Only the upper bounds are checked here.
				if(r > Cells.GetLength(0))
					return "0";
			
				if(c > Cells.GetLength(1))
					return "0";

				if (this.isSerializing && Engine != null)
				{
					// The cached formula result takes priority over the stored cell only when it
					// is non-empty.
					string buf = Engine.Calculator.GetCachedFormulaResult(this, r, c);
					if (buf.Length > 0)
						return buf;
				}
				return Cells[r-1, c-1];
			}

		protected virtual void OnValueChanged(ValueChangedEventArgs ee)
		{
				if (this.valueChanged != null)
				{
					this.valueChanged(this, ee);
				}
		}

		protected virtual void RaiseExplicitValueChanged(ValueChangedEventArgs e)
		{
				if (this.caculateValueChanged != null)
				{
					this.caculateValueChanged(this, e);
				}
		}

		/// <summary>
		/// De-Serialization constructor. 
		/// Restores the object from the SerializationInfo
		/// </summary>
		protected FormulaSheet(SerializationInfo info, StreamingContext context)
		{
			label = (string) info.GetValue("Version", typeof(string));

			int rowsCount = (int) info.GetValue("RowsCount", typeof(int));
			int columnsCount = (int) info.GetValue("ColumnsCount", typeof(int));
			Cells = new object [rowsCount, columnsCount];

			String serialized = (string) info.GetValue("1DSerializedMatrix", typeof(string));
			int ix = 0;

			for (int r=0; r<rowsCount; r++)
			for (int c=0; c<columnsCount; c++)
				{
					// ix1 is measured from ix, not from the start of the string. Adding ix1 + 1
					// skips past the delimiter, so "a\tb\t" yields ix1 = 1 then ix = 2.
					int ix1 = serialized.Substring(ix).IndexOf(delimiter);
					Cells[r, c] = serialized.Substring(ix, ix1);
					ix = ix+ix1+1;
				}
		}

		/// <summary>
		/// Expects the row count, the column count and the label on three lines, followed by
		/// exactly rowsCount data lines split on this thread's delimiter.
		/// </summary>
		public static FormulaSheet LoadFromFile (StreamReader sr) 
		{
			char delim = delimiter;

			FormulaSheet matrix = null;

			String line = sr.ReadLine();
			int rowsCount = int.Parse ( line );
			line = sr.ReadLine();
			int colsCount = int.Parse ( line );
			matrix = new FormulaSheet ( rowsCount, colsCount );

			line = sr.ReadLine();
			matrix.label = line;

			for ( int r=0; r<rowsCount; r++ )
			{
				line = sr.ReadLine();
				int c = 0;
				// If a line has fewer fields than columns, the cells after the last field stay
				// null.
				foreach(  string pkt in line.Split(delim) )
				{
					matrix.Cells [ r, c ] = pkt;

					c++;
				}
			}

			return matrix;
		}

		public virtual void SetCaculateValue (int r, int c, string valueWithoutEqualsToken)
		{
			// The lock is checked before storing. Notification to CaculateValueChanged subscribers
			// happens only after the string has passed through the engine's FireStringEvent, which
			// may rewrite it by reference.
			if (this.GetIsLocked())
				return;

			SetCaculateValue (valueWithoutEqualsToken, r, c);

			if (this.GetIsEnabled())
				return;

			GetEngine().Calculator.FireStringEvent (ref valueWithoutEqualsToken);
			ValueChangedEventArgs ee = new ValueChangedEventArgs (r, c, valueWithoutEqualsToken);
			RaiseExplicitValueChanged(ee);
		}

		public virtual void SetCaculateValue (object value, int row, int col) 
		{
			// Stores the value at the 1-based position and builds event arguments only when at
			// least one ValueChanged handler is attached.
			if (!this.isLocked)
			{
				Cells[row-1, col-1] = value;
				if (this.valueChanged != null)
				{
					ValueChangedEventArgs ee = new ValueChangedEventArgs (row, col, value.ToString());

					this.OnValueChanged (ee); // tell the outside world that something has changed
				}
			}
		}

		public virtual void methodCalculate () 
		{
			return;
		}

		/// <summary>
		/// Saves matrix to file according specific format.
		/// </summary>
		/// <param name="fileName"></param>
		public void SaveToFile ( string fileName )
		{
			try 
			{
				using (StreamWriter sw = new StreamWriter (fileName, false)) 
				{
					// The version line is written here only. The StreamWriter overloads start
					// directly with the row count, so ExportValues output has no version line.
					sw.WriteLine(fileVersion);

					SaveToFile( sw );

					sw.Close();
				}
			}
			catch (Exception e) 
			{
				Console.WriteLine (e.ToString());
			}
			return;
		}

		public void SaveToFile ( StreamWriter sw, bool removeFormulas )
		{
			int rowsCount = Cells.GetLength(0);
			int colsCount = Cells.GetLength(1);

			sw.WriteLine(rowsCount);
			sw.WriteLine(colsCount);
			sw.WriteLine(label);
			for (int r=0; r<rowsCount; r++)
			{
				for (int c=0; c<colsCount; c++)
				{
					if (c > 0)
						sw.Write( delimiter );

					// When removeFormulas is true, or no engine is attached, the raw Cells
					// contents are written. Otherwise a non-empty cached formula result replaces
					// the stored cell.
					if (removeFormulas || Engine == null)
						sw.Write ( Cells[r, c] );
					else
					{
						// The engine is queried with 1-based indices, hence r+1 and c+1 from the
						// 0-based loop.
						string code = Engine.Calculator.GetCachedFormulaResult ( this, r+1, c+1);
						if (code.Length > 0)
							sw.Write ( code );
						else
							sw.Write ( Cells[r, c] );
					}
				}
				sw.WriteLine("");
			}
		}

		public void SaveToFile ( StreamWriter sw )
		{
			SaveToFile ( sw, false );
		}

		/// <summary>
		/// Writes the grid with removeFormulas set to true, so the engine is never consulted. Any
		/// I/O error is printed to the console instead of being thrown.
		/// </summary>
		public void ExportValues (string fileName) 
		{
			try 
			{
				using (StreamWriter sw = new StreamWriter (fileName)) 
				{
					SaveToFile( sw, true );
					sw.Close();
				}
			}
			catch (Exception e) 
			{
				Console.WriteLine (e.ToString());
			}
			return;
		}
	}
