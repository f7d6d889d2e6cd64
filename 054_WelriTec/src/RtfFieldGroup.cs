// The RTF reader's field group and row-padding types (written from the
// reader's callers): both renderings of the reader (RtfDocumentReader, ListFormatter) gather fields and row paddings in them.
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// An RTF field group ({\field{\*\fldinst ...}{\fldrslt ...}}) as the reader gathers it: the instruction items
/// (the code text first, then pictures, objects and nested fields) with the character state of each, and the result
/// parts (FieldResult or nested groups).
/// </summary>
internal partial class DocElement2
{
	private List<object> codeItems = new List<object>();
	private List<RtfDocumentReader.BreakFormatSource> formats = new List<RtfDocumentReader.BreakFormatSource>();
	private List<object> children = new List<object>();
	private DocPicture picture;
	private bool isLocked;
	private bool isDirty;
	private bool isRubyText;

	public List<object> GetEntries()
	{
		return codeItems;
	}

	public List<object> GetCodeItems()
	{
		return codeItems;
	}

	public List<RtfDocumentReader.BreakFormatSource> GetFormats()
	{
		return formats;
	}

	public List<object> GetChildren()
	{
		return children;
	}

	public List<object> GetResultItems()
	{
		return children;
	}

	/// <summary>The field code: the first instruction item when it is text.</summary>
	public string GetCode()
	{
		if (codeItems.Count > 0 && codeItems[0] is string)
		{
			return (string)codeItems[0];
		}
		return string.Empty;
	}

	public FieldType GetFieldType()
	{
		string code = GetCode();
		if (code.Length > 0)
		{
			return FieldTypeNames.Parse(code);
		}
		return FieldType.FieldUnknown;
	}

	/// <summary>The field's result part, when its first part is one.</summary>
	public FieldResult GetResult()
	{
		return children.Count > 0 ? children[0] as FieldResult : null;
	}

	public DocPicture GetPicture()
	{
		return picture;
	}

	public bool IsLocked()
	{
		return isLocked;
	}

	public bool IsDirty()
	{
		return isDirty;
	}

	public bool IsRubyText()
	{
		return isRubyText;
	}
}

/// <summary>
/// The cell paddings a table row's \trpadd* words set (top, bottom, left, right, and the default one); a value type,
/// as the reader resets it with default(CellContext).
/// </summary>
internal partial struct CellContext
{
	private float? top;
	private float? bottom;
	private float? left;
	private float? right;
	private float? all;

	public bool HasTopPadding()
	{
		return top.HasValue;
	}

	public bool HasBottomPadding()
	{
		return bottom.HasValue;
	}

	public bool HasLeftPadding()
	{
		return left.HasValue;
	}

	public bool HasRightPadding()
	{
		return right.HasValue;
	}

	public bool HasDefaultPadding()
	{
		return all.HasValue;
	}

	public float? GetDefaultPadding()
	{
		return all;
	}
}
