using System;
using System.Diagnostics;
using System.Security;
using System.Runtime.Serialization;

namespace Spire.Spreadsheet.Grid
{
	/// <p class="Real"> Stores text and formula information for <b>SpreadCellFormulaRenderer</b> </p>
	///	<seealso cref="SpreadCellFormulaRenderer"/>
	[Serializable]
	internal class GridFormulaTag: ISerializable,ICloneable
	{
		#region Fields

		/// <p class="Code"> Storage Variable </p>
		private string formula;

		/// <p class="Code"> Storage Variable </p>
		private string text;
        
		/// <p class="Code"> Storage Variable </p>
		private int parsedRow;

		/// <p class="Code"> Storage Variable </p>
		private int parsedCol;

		#endregion

		#region Constructors
		
		/// <p class="Code"><b> GridFormulaTag Constructor</b>
		/// <br></br> This constructor initializes the object with empty values.</p>
		public GridFormulaTag()
		{
			this.formula = "";
			this.text = "";
			this.parsedRow = -1;
			this.parsedCol = -1;
		}
		
		/// <p class="Code"> <b>GridFormulaTag Constructor</b>
		/// <br></br> This constructor initializes the formula text and formula value,
		/// however parsedCol and parsedRow are initialized to -1 (invalid).</p>
		///	<seealso cref="GridFormulaTag"/>
		public GridFormulaTag(string formula, string text)
		{
			this.formula   = formula;
			this.text      = text;
			this.parsedRow = -1;
			this.parsedCol = -1;
		}

		/// <p class="Code"><b>GridFormulaTag Constructor</b>
		/// <br></br>This constructor initializes the formula string, formula 
		/// evaluated value, parsed row and parsed column using the given values</p>
		///	<param name="formula"> Takes the formula string as the parameter. This string is passed 
		/// to <b>GridRenderStyleInfo</b></param>
		///	<param name="text"> Takes the evaluated formula value that gets
		/// displayed in the grid cell.</param>
		///	<param name="parsedRow">Row where the formula data is stored (row on which the
		///	formula is applied)</param>
		/// <param name="parsedCol" > Column where the formula data is stored (column on which the
		///formula is applied) </param>
		///	<seealso cref="GridRenderStyleInfo"/>
		public GridFormulaTag(string formula, string text,int parsedRow, int parsedCol)
		{
			this.formula   = formula;
			this.text      = text;
			this.parsedRow = parsedRow;
			this.parsedCol = parsedCol;
		}
		
		/// <p class="Code"><b>GridFormulaTag Constructor</b> </p>
		///	<param name="info"> Stores or gets the data being serialized or deserialized </param>
		///	<param name="context"> Describes the source and destination of the serialize 
		/// stream </param>
		protected GridFormulaTag(SerializationInfo info,StreamingContext context)
		{
			this.parsedRow = (int)info.GetValue("parsedRow",typeof(int));
			this.parsedCol = (int)info.GetValue("parsedCol",typeof(int));
			this.formula   = (string)info.GetValue("formula",typeof(string));
			this.text      = (string)info.GetValue("text",typeof(string));
		}
		#endregion

		#region Properties
		
		/// <p class="Code"><b>Formula</b> </p>
		/// <remarks>Data member for Formula.</remarks>
		public string Formula
		{
			get{ return formula; }
			set{ formula = value; }
		}

		/// <p class="Code"><b>ParsedRow</b> </p>
		/// <remarks>Data member for ParsedRow.</remarks>
		public int ParsedRow
		{
			get{ return parsedRow; }
			set{ parsedRow = value; }
		}

		/// <p class="Code"><b>ParsedCol</b> </p>
		/// <remarks>Data member for ParsedCol.</remarks>
		public int ParsedCol
		{
			get{ return parsedCol; }
			set{ parsedCol = value; }
		}

		/// <p class="Code"><b>Text</b> </p>
		/// <remarks>Data member for Text.</remarks>
		public string Text
		{
			get{ return text; }
			set{ text = value; }
		}
		#endregion
        
        
        
        #region Methods
        
		/// <p class="Code"><b>ToString</b> </p>
		///	<returns>Returns the string value of <b> GridFormulaTag </b></returns>
		///	<seealso cref="GridFormulaTag"/>
		public override string ToString()
		{
			return string.Format("Formula={0};Text={1};ParsedRow={2};ParsedCol={3}",formula,text,parsedRow,parsedCol);
		}

		#endregion

		#region ISerializable members

		[SecurityCritical]
		void ISerializable.GetObjectData(SerializationInfo info,StreamingContext context)
		{
			info.AddValue("parsedRow", parsedRow);
			info.AddValue("parsedCol", parsedCol);
			info.AddValue("formula", formula);
			info.AddValue("text", text);
		}

		#endregion





		#region ICloneable Members

		[DebuggerStepThrough]
		public object Clone()
		{
			return new GridFormulaTag(this.Formula,this.Text,this.ParsedRow,this.ParsedCol);
		}

		#endregion

        #region Implementation
		/// <p class="Code"><b>Reset </b></p>
		///	<seealso cref="ClearContent"/>
		///	<seealso cref="ClearText"/>
		public void Reset()
		{
			formula = null;
			text  = null;
			parsedRow = -1;
			parsedCol = -1;
		}

		/// <p class="Code"><b>ClearText</b> </p>
		///	<seealso cref="ClearContent"/>
		public void ClearText()
		{
			text    = null; 
		}

		/// <p class="Code"><b>ClearContent</b> </p>
		///	<seealso cref="ClearText"/>
		public void ClearContent()
		{
			formula = null;
			text    = null; 
		}

		#endregion
	}
}
