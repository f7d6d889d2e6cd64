using System;
using LanvoDex.Graphics;

namespace LanvoDex.AutomaticFields
{
	/// <summary>
	/// Represents 'composite field' of the PDF document.
	/// Composite automatic fields are compositions of single and multiple value fields.
	/// </summary>
	public class PdfCompositeField : PdfMultipleValueField
	{
		#region Fields

		/// <summary>
		/// Represents list of composing automatic fields.
		/// </summary>
		private PdfAutomaticField[] fields;

		/// <summary>
		/// Stores the text of this field.
		/// </summary>
		private string text = string.Empty;

		#endregion
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class. 
		/// </summary>
		public PdfCompositeField()
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class. 
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfCompositeField(PdfFontBase font) : base(font)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class. 
		/// </summary>
		/// <param name="font">The font</param>
		/// <param name="brush">The brush.</param>
		public PdfCompositeField(PdfFontBase font, PdfBrush brush) : base(font, brush)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="text">The text.</param>
		public PdfCompositeField(PdfFontBase font, string text) : base(font)
		{
			this.Text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="text">The text.</param>
		public PdfCompositeField(PdfFontBase font, PdfBrush brush, string text) : base(font, brush)
		{
			this.Text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="list">The composing automatic fields.</param>
		public PdfCompositeField(string text, params PdfAutomaticField[] list)
		{
			this.fields = list;
			this.Text = text;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="text">The text.</param>
		/// <param name="list">The composing automatic fields.</param>
		public PdfCompositeField(PdfFontBase font, string text, params PdfAutomaticField[] list) : base(font)
		{
			this.Text = text;
			this.fields = list;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfCompositeField"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		/// <param name="brush">The brush.</param>
		/// <param name="text">The text.</param>
		/// <param name="list">The composing automatic fields.</param>
		public PdfCompositeField(PdfFontBase font, PdfBrush brush, string text, params PdfAutomaticField[] list) : base(font, brush)
		{
			this.Text = text;
			this.fields = list;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the text of this field.
		/// </summary>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.text = value;
			}
		}

		/// <summary>
		/// Gets or sets the list of composing automatic fields.
		/// </summary>
        /// <value>Default value is null.</value>
		public PdfAutomaticField[] AutomaticFields
		{
			get
			{
				return this.fields;
			}
			set
			{
				this.fields = value;
			}
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Overrides the <see cref="M:LanvoDex.AutomaticFields.PdfMultipleValueField.GetValue"/> function.
		/// </summary>
		/// <param name="graphics"><see cref="LanvoDex.Graphics.PdfCanvas"/> that specifies the context of the drawn field.</param>
		/// <returns><see cref="System.String"/> wich stores the actual field's value.</returns>
		protected internal override string GetValue(PdfCanvas graphics)
		{
			if (this.fields != null && this.fields.Length > 0)
			{
				// Create array with composing values.
				// ... array of field's texts.
				string[] texts = new string[this.fields.Length];
				int i = 0;
				// ... iteration for each composing field.
				foreach (PdfAutomaticField field in this.fields)
				{
					texts[i++] = field.GetValue(graphics);
				}
				// Return formatted value.
				return string.Format(this.text, texts);
			}
			// Return default text.
			return this.text;
		}

		#endregion
	}
}
