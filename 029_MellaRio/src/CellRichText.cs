using System;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;

/// <summary>
/// Rich text that spans the ranges of several worksheets.
/// </summary>
internal class CellRichText : RichTextString, IRichTextString
{
	#region Fields
	/// <summary>
	/// Storage for the parent range.
	/// </summary>
	private MultiSheetRange range;
	#endregion

	#region Constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="CellRichText"/> class.
	/// </summary>
	/// <param name="appImp">Application implementation.</param>
	/// <param name="parent">The parent.</param>
	internal CellRichText(IApplicationContext appImp, object parent)
		: base(appImp, parent)
	{
		InitializeParent(parent);
	}
	#endregion

	#region InitalizeParent
	/// <summary>
	/// Initalizes parent object.
	/// </summary>
	/// <param name="parent">The parent.</param>
	private void InitializeParent(object parent)
	{
		range = XlsObject.FindParent(parent, typeof(MultiSheetRange)) as MultiSheetRange;

		if (range == null)
			throw new ArgumentOutOfRangeException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("欓欐欐欙", 5), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("欓欐欐欙欉欆欟欂欁欉欄欖欨歈歊欗", 5));
	}
	#endregion

	#region Elements

	/// <summary>
	/// Gets the <see cref="MellaRio.Core.IRichTextString"/> with the specified index.
	/// </summary>
	/// <returns>Reference to the <see cref="MellaRio.Core.IRichTextString"/> instance.</returns>
	public IRichTextString this[int index]
	{
		get
		{
			return range.WorksheetRangeAt(index).RichText;
		}
	}

	/// <summary>
	/// Gets the number of elements.
	/// </summary>
	public int Count
	{
		get
		{
			return range.WorksheetCount();
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Sets the font for the specified characters of every element.
	/// </summary>
	public void SetFont(int startIndex, int endIndex, IFont font)
	{
		int count = this.Count;
		for (int i = 0; i < count; i++)
		{
			((RichTextString)this[i]).SetRichTextFont(startIndex, endIndex, font);
		}
	}

	/// <summary>
	/// Clears the formatting of every element.
	/// </summary>
	public void ClearFormatting()
	{
		int count = this.Count;
		for (int i = 0; i < count; i++)
		{
			this[i].ClearFormatting();
		}
	}

	/// <summary>
	/// Appends the text with the specified font to every element.
	/// </summary>
	public void SetElement(string textValue, IFont font)
	{
		int count = this.Count;
		for (int i = 0; i < count; i++)
		{
			this[i].Append(textValue, font);
		}
	}

	/// <summary>
	/// Clears every element.
	/// </summary>
	public void Clear()
	{
		int count = this.Count;
		for ( int i = 0; i < count; ++i )
		{
			this[i].Clear();
		}
	}

	/// <summary>
	/// Begins an update.
	/// </summary>
	public void BeginUpdate()
	{
	}

	/// <summary>
	/// Ends an update.
	/// </summary>
	public void EndUpdate()
	{
	}

	#endregion

	#region Text Members

	/// <summary>
	/// Gets or sets the text. Returns null when the elements differ.
	/// </summary>
	/// <value>The text.</value>
	public new string Text
	{
		get
		{
			int count = this.Count;
			if (count == 0)
				return null;

			string text = this[0].Text;
			for (int i = 1; i < count; i++)
			{
				if (text != this[i].Text)
					return null;
			}
			return text;
		}
		set
		{
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				this[i].Text = value;
			}
		}
	}

	/// <summary>
	/// Gets the string for RTF text. Returns null when the elements differ.
	/// </summary>
	/// <value>The RTF text.</value>
	public new string RtfText
	{
		get
		{
			int count = this.Count;
			if (count == 0)
				return null;

			string rtfText = this[0].RtfText;
			for (int i = 1; i < count; i++)
			{
				if (rtfText != this[i].RtfText)
					return null;
			}
			return rtfText;
		}
	}

	/// <summary>
	/// Gets a value indicating whether this object is formatted.
	/// </summary>
	/// <value><c>true</c> if all elements are formatted; otherwise, <c>false</c>.</value>
	public new bool IsFormatted
	{
		get
		{
			int count = this.Count;
			if (count == 0)
				return false;

			bool isFormatted = this[0].IsFormatted;
			for (int i = 1; i < count; i++)
			{
				if (isFormatted != this[i].IsFormatted)
					return false;
			}
			return isFormatted;
		}
	}
	#endregion
}
