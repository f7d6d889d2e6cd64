/*
 * WrappingPolygon walks a tree of groups and shapes as a visitor and collects one combined path.
 * Either the path is used for text wrapping over an area, or only the bounds are wanted. Entering
 * a group pushes that group's clip figure and transform data; leaving it pops them. Each shape,
 * picture or figure visited in between has its path clipped by the innermost group. Every figure
 * is then transformed through all open groups before being added to the result. Walk resets all
 * state, so each static entry point uses a fresh instance.
 */
using System.Drawing;
using System.Collections;

internal class WrappingPolygon : sprᥝ
{
	private bool boundsOnly;

	private sprằ result;

	private RectangleF bounds;

	private ArrayList groupStack;

	internal static sprằ CreatePolygon(__n485a3a962c001edef4762ea5 root, RectangleF area)
	{
		WrappingPolygon polygon = new WrappingPolygon();
		return polygon.Walk(root, area);
	}

	/// <summary>
	/// In bounds-only mode the area is empty and wrap polygons are skipped; the bounds come from
	/// the collected path.
	/// </summary>
	internal static RectangleF GetBounds(__n485a3a962c001edef4762ea5 root)
	{
		WrappingPolygon polygon = new WrappingPolygon
		{
			boundsOnly = true
		};
		sprằ path = polygon.Walk(root, RectangleF.Empty);
		return path.ᜁ();
	}

	public override void ᜀ(__n485a3a962c001edef4762ea5 group)
	{
		lk entry = new lk(group.ᜀ());
		if (group.ᜃ() != null)
		{
			aan builder = new aan();
			// Builds a shape from the group's clip data, then reduces it to a path. When that path
			// has no figures, null is stored and no clipping is done.
			sprᲧ clipShape = builder.ᜀ(group.ᜃ(), false, false);
			clipShape.ᜀ(new __n0591c85915aa24cb697c6075(__n5213fe5edf6f9c49220da282.ᜋ));
			clipShape.ᜀ().ᜂ(0f);
			sprằ clipPath = lj.ᜅ(clipShape);
			entry.ᜀ((clipPath.ᜀ() <= 0) ? null : clipPath.ᜀ(0));
		}
		groupStack.Add(entry);
	}

	public override void ᜁ(__n485a3a962c001edef4762ea5 group)
	{
		// An empty group still adds a single point at the origin when only bounds are wanted, so
		// it takes part in them.
		if (boundsOnly && ((sprἙ)group).ᜋ() == 0)
		{
			AddPath(new sprằ(new sprᤵ(new PointF[1]
			{
				PointF.Empty
			})));
		}
		groupStack.RemoveAt(groupStack.Count - 1);
	}

	public override void ᜀ(sprᲧ shape)
	{
		sprằ path = GetShapePath(shape);
		AddPath(path);
	}

	public override void ᜀ(sprὌ picture)
	{
		sprằ path = GetPicturePath(picture);
		AddPath(path);
	}

	public override void ᜀ(__n38acd02ed3a83c5547302413 figure)
	{
		sprằ path = new sprằ(new sprᤵ(figure.ᜄ()));
		AddPath(path);
	}

	private void AddPath(sprằ path)
	{
		// Relies on the stack having an entry, so leaf callbacks must arrive between a group's
		// enter and exit calls.
		ClipToGroup(path);
		for (int i = 0; i < path.ᜀ(); i++)
		{
			TransformByGroups(path.ᜀ(i));
			if (boundsOnly)
			{
				result.ᜀ(path.ᜀ(i));
			}
			else
			{
				// The two modes add figures to the result through different calls.
				result.ᜂ(path.ᜀ(i));
			}
		}
	}

	private sprằ Walk(__n485a3a962c001edef4762ea5 root, RectangleF area)
	{
		bounds = area;
		result = new sprằ();
		groupStack = new ArrayList();
		((sprᮡ)root).ᜀ((sprᥝ)this);
		return result;
	}

	private sprằ GetShapePath(sprᲧ shape)
	{
		sprằ path = null;
		if (!boundsOnly)
		{
			path = GetWrapPolygon(shape);
		}
		// Falls back to the shape's own outline when bounds are wanted or when no wrap polygon
		// applies.
		if (path == null)
		{
			path = lj.ᜅ(shape);
		}
		return path;
	}

	private sprằ GetWrapPolygon(sprᲧ shape)
	{
		// A wrap polygon is only taken from shapes for which this check returns null and whose
		// source has the expected type.
		if (shape.ᜀ() != null)
		{
			return null;
		}
		__nfd107a1d3423d2a7265bd3d4 wrapSource = shape.ᜈ() as __nfd107a1d3423d2a7265bd3d4;
		if (wrapSource == null)
		{
			return null;
		}
		return kd.ᜀ(wrapSource.ᜁ(), bounds);
	}

	private void ClipToGroup(sprằ path)
	{
		lk entry = (lk)groupStack[groupStack.Count - 1];
		if (entry.ᜀ() != null)
		{
			path.ᜁ(entry.ᜀ());
		}
	}

	private void TransformByGroups(sprᤵ figure)
	{
		// Runs from the innermost group outwards, so nested transforms are applied before their
		// parents' transforms.
		for (int i = groupStack.Count - 1; i >= 0; i--)
		{
			lk entry = (lk)groupStack[i];
			__nfc286684e34b7bd948bb013d transform = __nfc286684e34b7bd948bb013d.ᜀ(entry.ᜁ(), (__nfc286684e34b7bd948bb013d)null) ? entry.ᜁ() : null;
			if (__nfc286684e34b7bd948bb013d.ᜀ(transform, (__nfc286684e34b7bd948bb013d)null))
			{
				figure.ᜀ(transform);
			}
		}
	}

	private static sprằ GetPicturePath(sprὌ picture)
	{
		return kd.ᜀ(picture.ᜊ(), picture.ᜂ());
	}
}
