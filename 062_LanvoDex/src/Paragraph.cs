/*
 * Paragraph node holding layout measures, alignment and a list of child elements, visited through
 * a DocumentBuilder. Its text form joins the children's ToString results.
 */
using System.Collections;
using System.Text;

using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class Paragraph : ContentElement {
	public Paragraph() {
	}

	/// <summary>
	/// Copies indents, spacing and visibility and keeps the source as origin. Alignment and
	/// children are not copied, so the copy starts with the default alignment and an empty child
	/// list.
	/// </summary>
	public Paragraph(Paragraph source) {
		leftIndent = source.leftIndent;
		rightIndent = source.rightIndent;
		spaceBefore = source.spaceBefore;
		spaceAfter = source.spaceAfter;
		lineSpacing = source.LineSpacing;
		firstLineIndent = source.firstLineIndent;
		visible = source.visible;
		origin = source;
	}

	public float LeftIndent {
		get {
			return leftIndent;
		}
		set {
			leftIndent = value;
		}
	}

	public float RightIndent {
		get {
			return rightIndent;
		}
		set {
			rightIndent = value;
		}
	}

	public float SpaceBefore {
		get {
			return spaceBefore;
		}
		set {
			spaceBefore = value;
		}
	}

	public float SpaceAfter {
		get {
			return spaceAfter;
		}
		set {
			spaceAfter = value;
		}
	}

	public float LineSpacing {
		get {
			return lineSpacing;
		}
		set {
			lineSpacing = value;
		}
	}

	public float FirstLineIndent {
		get {
			return firstLineIndent;
		}
		set {
			// Negative values clamp to zero: setting -5 stores 0, while setting 12.5 stores 12.5.
			if (value < 0f)
			{
				firstLineIndent = 0f;
			} else {
				firstLineIndent = value;
			}
		}
	}

	public HorizontalAlignmentEnum Alignment {
		get {
			return alignment;
		}
		set {
			alignment = value;
		}
	}

	public ArrayList Children {
		get {
			return children;
		}
	}

	public void ApplyVisitor(DocumentBuilder builder) {
		builder.Visit(this);
	}

	public override string ToString() {
		StringBuilder stringBuilder = new StringBuilder();
		// Children are joined with no separator, so an empty list yields an empty string.
		foreach (object obj in Children) {
			stringBuilder.Append(obj.ToString());
		}

		return stringBuilder.ToString();
	}

	private ArrayList children = new ArrayList();

	/// <summary>
	/// New paragraphs start visible; the copy constructor carries this flag across.
	/// </summary>
	internal bool visible = true;

	internal Paragraph origin;

	private float leftIndent;

	private float rightIndent;

	private float spaceBefore;

	private float spaceAfter;

	private float lineSpacing;

	private float firstLineIndent;

	private HorizontalAlignmentEnum alignment;
}
