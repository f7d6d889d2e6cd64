// Written from its callers: the style members the readers and writers name that Style.StyleId.cs lacks (istd, base istd, stk, built-in flag, table-style bytes, the factory the readers call).
using WelriTec.Core.Biff_Records;

namespace WelriTec.Documents
{
	public abstract partial class Style
	{
		private int m_istd = 4095;

		private WordStyleType? m_typeCode;

		/// <summary>
		/// The index of the style in the style sheet (istd): StyleNameApplier gives it the fixed MS-DOC one of a built-in
		/// style or the next free one; the .doc reader sets the one read. 4095 (istdNil) until then.
		/// </summary>
		internal int Istd
		{
			get { return m_istd; }
			set { m_istd = value; }
		}

		/// <summary>
		/// The style's built-in identifier (sti, [MS-DOC] STD.sti: 0 Normal, 65 Default Paragraph Font, 4094 a user style) as a
		/// number: the .doc reader sets the one read (SubdocumentWriters.WriteStyles), else it is the one StyleNameApplier gave.
		/// Not the index (Istd).
		/// </summary>
		internal int StyleDocId
		{
			get { return (int)StyleIdentifier; }
			set { SetStyleId((StyleIdentifier)value); }
		}

		/// <summary>
		/// The istd of the base style, 4095 (istdNil) for a style based on none.
		/// </summary>
		internal int BasedOnIstd
		{
			get { return BaseStyle != null ? BaseStyle.Istd : 4095; }
		}

		/// <summary>
		/// The style kind (stk) as the .doc reader read it; else the one of the style's type (the numbers are the same).
		/// </summary>
		internal WordStyleType TypeCode
		{
			get { return m_typeCode ?? (WordStyleType)GetStyleType(); }
			set { m_typeCode = value; }
		}

		/// <summary>
		/// Whether the style is one of Word's built-in styles (has a built-in identifier).
		/// </summary>
		internal bool BuiltIn
		{
			get { return StyleIdentifier != StyleIdentifier.User; }
		}

		/// <summary>
		/// Whether the style is shown in the quick style gallery (w:qFormat): IsPrimaryStyle under the readers' name.
		/// </summary>
		internal bool QuickFormat
		{
			get { return IsPrimaryStyle; }
			set { IsPrimaryStyle = value; }
		}

		/// <summary>
		/// The extra bytes of a table style's STD as the .doc reader read them, which the .doc writer writes back.
		/// </summary>
		internal byte[] TableStyleData { get; set; }

		/// <summary>
		/// A new paragraph style, or a character style for any other type, not yet among the document's styles
		/// (the split Document.CreateStyle makes).
		/// </summary>
		internal static Style ivw(StyleType type, Document doc)
		{
			if (type == StyleType.ParagraphStyle)
			{
				return new ParagraphStyle(doc, false);
			}
			return new CharacterStyle2(doc);
		}

		internal void SetName(string name)
		{
			Name = name;
		}
	}
}
