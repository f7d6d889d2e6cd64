using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// 表示在文档中指定了书签的位置。
	/// </summary>
	public partial class BookmarkStart : WelriTec.Fields.ParagraphBase, IBookmarkItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="T:WelriTec.BookmarkStart" /> class.</summary>
		/// <param name="doc">Document.</param>
		/// <param name="name">The bookmark name.</param>
		public BookmarkStart(Document doc, string name)
			: base(doc)
		{
			Name = name;
		}

		/// <summary>
		/// Gets or sets how the bookmark is displaced by custom XML.
		/// </summary>
		internal DisplacedByCustomXml DisplacedByCustomXml
		{
			get;
			set;
		}

		/// <summary>
		/// 获取或设置书签名称。
		/// </summary>
		public string Name
		{
			get
			{
				return GetAttrString(227);
			}
			set
			{
				SetAttrString(227, value);
			}
		}

		internal object Attrs
		{
			get;
			set;
		}

		internal bool IsCellGroupBkmk
		{
			get;
			set;
		}

		/// <summary>
		/// Gets the ColumnFirst.
		/// </summary>
		/// <value>default is -1.</value>
		public int ColumnFirst
		{
			get
			{
				string inAttrs = base.AttrCollection.GetString(243);
				return FindColumn(0, inAttrs);
			}
			set
			{
				SetColumn(0, value);
			}
		}

		/// <summary>
		/// Gets the ColumnLast.
		/// </summary>
		/// <value>default is -1.</value>
		public int ColumnLast
		{
			get
			{
				string inAttrs = base.AttrCollection.GetString(243);
				return FindColumn(1, inAttrs);
			}
			set
			{
				SetColumn(1, value);
			}
		}

		private int FindColumn(int index, string inAttrs)
		{
			if (string.IsNullOrEmpty(inAttrs))
			{
				return -1;
			}
			string[] array = inAttrs.Split(new char[1] { ',' });
			if (array.Length > index)
			{
				return int.Parse(array[index]);
			}
			return -1;
		}

		internal bool IsTableColumnBookmark
		{
			set;
			get;
		}
	}
}
