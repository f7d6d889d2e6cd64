/*
 * Holds the layout state of a grouped shape: offsets, wrap distances, location, size, origins,
 * alignments, wrapping, z-order, visibility, lock flag and borders. Most of these are exposed as
 * getter/setter method pairs over private fields. Child items live in a ParagraphItemCollection
 * bound to the owning Document. The constructor creates that collection and registers this group
 * with it through ᜀ, and ParagraphItems rebuilds it the same way when the field is null.
 * DocumentObjects returns the collection as it stands, while GetNonEmptyItems turns an empty
 * collection into null.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Drawing;

internal partial class ShapeGroup2 : ParagraphBase, IDocumentObject
{
	internal float OffsetX()
	{
		return fmb;
	}

	internal void OffsetX(float A_0)
	{
		fmb = A_0;
	}

	internal float OffsetY()
	{
		return fmc;
	}

	internal void OffsetY(float A_0)
	{
		fmc = A_0;
	}

	internal float DistanceLeft()
	{
		return fmd;
	}

	internal void DistanceLeft(float A_0)
	{
		fmd = A_0;
	}

	internal float DistanceRight()
	{
		return fme;
	}

	internal void DistanceRight(float A_0)
	{
		fme = A_0;
	}

	internal Point Location()
	{
		return fmo;
	}

	internal void Location(Point A_0)
	{
		fmo = A_0;
	}

	internal Size Size()
	{
		return fmp;
	}

	internal void Size(Size A_0)
	{
		fmp = A_0;
	}

	internal bool Visible()
	{
		return fmn;
	}

	internal void Visible(bool A_0)
	{
		fmn = A_0;
	}

	public bool Locked()
	{
		return fmm;
	}

	public void Locked(bool A_0)
	{
		fmm = A_0;
	}

	public ParagraphItemCollection ParagraphItems()
	{
		// If the field is null, the collection is rebuilt with the stored document and this group
		// is registered again, so this getter does not return null.
		if (fln == null)
		{
			fln = new ParagraphItemCollection(flo);
			fln.ᜀ(this);
		}
		return fln;
	}

	public DocumentObjectCollection DocumentObjects()
	{
		// Unlike ParagraphItems, this getter has no null check and returns the field unchanged.
		return fln;
	}

	internal IDocumentObjectCollection GetNonEmptyItems()
	{
		// Zero items map to null; otherwise the same collection instance is returned.
		if (fln.Count == 0)
		{
			return null;
		}
		return fln;
	}

	public int ZOrder()
	{
		return fma;
	}

	public void ZOrder(int A_0)
	{
		fma = A_0;
	}

	public override DocumentObjectType DocumentObjectType
	{
		get { return DocumentObjectType.ShapeGroup; }
	}

	public float DistanceTop()
	{
		return flp;
	}

	public void DistanceTop(float A_0)
	{
		flp = A_0;
	}

	public float DistanceBottom()
	{
		return flq;
	}

	public void DistanceBottom(float A_0)
	{
		flq = A_0;
	}

	public HorizontalOrigin HorizontalOrigin()
	{
		return flr;
	}

	public void HorizontalOrigin(HorizontalOrigin A_0)
	{
		flr = A_0;
	}

	public VerticalOrigin VerticalOrigin()
	{
		return fls;
	}

	public void VerticalOrigin(VerticalOrigin A_0)
	{
		fls = A_0;
	}

	public float Width()
	{
		return flt;
	}

	public void Width(float A_0)
	{
		flt = A_0;
	}

	public float Height()
	{
		return flu;
	}

	public void Height(float A_0)
	{
		flu = A_0;
	}

	public TextWrappingStyle WrapStyle()
	{
		return flv;
	}

	public void WrapStyle(TextWrappingStyle A_0)
	{
		flv = A_0;
	}

	public TextWrappingType WrapType()
	{
		return flw;
	}

	public void WrapType(TextWrappingType A_0)
	{
		flw = A_0;
	}

	public ShapeHorizontalAlignment HorizontalAlignment()
	{
		return flx;
	}

	public void HorizontalAlignment(ShapeHorizontalAlignment A_0)
	{
		flx = A_0;
	}

	public ShapeVerticalAlignment VerticalAlignment()
	{
		return fly;
	}

	public void VerticalAlignment(ShapeVerticalAlignment A_0)
	{
		fly = A_0;
	}

	internal void Borders(Borders A_0)
	{
		flz = A_0;
	}

	internal ShapeGroup2(IDocument A_0)
		: base((Document)A_0)
	{
		// The left and right wrap distances start at 9.5, while location and size start empty.
		fmd = 9.5f;
		fme = 9.5f;
		fmo = Point.Empty;
		fmp = System.Drawing.Size.Empty;
		flo = (A_0 as Document);
		// The child collection is created eagerly and linked to this group through ᜀ, matching the
		// lazy path in ParagraphItems.
		fln = new ParagraphItemCollection(flo);
		fln.ᜀ(this);
	}
}
