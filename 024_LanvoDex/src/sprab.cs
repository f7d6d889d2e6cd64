/*
 * Holds a fill built from a list of stops, a shade object, an optional tile rectangle, a flip mode
 * and a rotate-with-shape flag, and turns it into a renderable object for a context. Rendering
 * finds the tile bounds, has the shade build the object for them, then hands it a stop array
 * padded with extra stops at 0 and 1 when the first or last stored stop is not there, mirrored
 * when the shade's flag is set. The stop list, shade and tile rectangle are created on first
 * access.
 */
using LanvoDex;
using LanvoDex.General.Paper.Drawing.Rendering.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Elements;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fonts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fonts.Latin;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.Dml;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.QT.General;
using System;
using System.Drawing;

internal class sprះ : cy, cx
{
	private DmlTileFlipMode flipMode;

	private bool rotateWithShape;

	private System.Collections.ArrayList stops;

	private iu shade;

	private sprᤪ tileRect;

	public DmlTileFlipMode ᜇ()
	{
		return flipMode;
	}

	public void ᜀ(DmlTileFlipMode value)
	{
		flipMode = value;
	}

	public bool ᜉ()
	{
		return rotateWithShape;
	}

	public void ᜀ(bool value)
	{
		rotateWithShape = value;
	}

	public System.Collections.ArrayList ᜊ()
	{
		if (stops == null)
		{
			stops = new System.Collections.ArrayList();
		}
		return stops;
	}

	public void ᜀ(System.Collections.ArrayList value)
	{
		stops = value;
	}

	public iu ᜈ()
	{
		if (shade == null)
		{
			shade = new iv();
		}
		return shade;
	}

	public void ᜀ(iu value)
	{
		shade = value;
	}

	public sprᤪ ᜆ()
	{
		if (tileRect == null)
		{
			tileRect = new sprᤪ();
		}
		return tileRect;
	}

	public void ᜀ(sprᤪ value)
	{
		tileRect = value;
	}

	private bool NeedsStartStop()
	{
		if (FirstStop() != null)
		{
			// A start stop is added only when the first stop's position is not exactly 0; for
			// stops at 0.2 and 0.8 the array becomes four entries: a copy of the first at 0, the
			// two stored stops, and a copy of the last at 1.
			return !(FirstStop().ᜂ().ᜀ() == 0d);
		}
		return false;
	}

	private bool NeedsEndStop()
	{
		if (LastStop() != null)
		{
			return !(LastStop().ᜂ().ᜀ() == 1d);
		}
		return false;
	}

	private sprᷔ FirstStop()
	{
		if (ᜊ().Count == 0)
		{
			return null;
		}
		return (sprᷔ)ᜊ()[0];
	}

	private sprᷔ LastStop()
	{
		if (ᜊ().Count == 0)
		{
			return null;
		}
		return (sprᷔ)ᜊ()[ᜊ().Count - 1];
	}

	public override sprᣏ ᜁ(sprᲂ context)
	{
		RectangleF rectangleF = GetTileBounds(context);
		sprḍ obj = ᜈ().ᜀ(rectangleF, context, ᜉ());
		obj.ᜀ(BuildStops(context));
		((ln)obj).ᜀ(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
		return obj;
	}

	public override void ᜀ(sprℰ target)
	{
		foreach (sprᷔ item in ᜊ())
		{
			item.ᜀ().__n72e339a6c48df2d7f70e5ceb(target);
		}
	}

	/// <summary>
	/// Reading the shade and tile rectangle through their getters creates them, so the copy always
	/// gets non-null ones.
	/// </summary>
	public override cy ᜀ()
	{
		sprះ obj = new sprះ();
		obj.ᜀ(ᜉ());
		obj.ᜀ(ᜇ());
		foreach (sprᷔ item in ᜊ())
		{
			obj.ᜊ().Add(item.ᜁ());
		}
		obj.ᜀ(ᜈ().ᜁ());
		obj.ᜀ(ᜆ().ᜁ());
		return obj;
	}

	public override wl ᜀ(sprᲂ context)
	{
		return wl.ᜋ;
	}

	private RectangleF GetTileBounds(sprᲂ context)
	{
		// Reads the field rather than the getter so no tile rectangle is created; when none is
		// set, the context's own bounds are used.
		RectangleF result = (tileRect == null) ? context.ᜀ() : ᜆ().ᜀ(context.ᜀ());
		return result;
	}

	private sprᦞ[] BuildStops(sprᲂ context)
	{
		// With no stops the built object receives null.
		if (ᜊ().Count == 0)
		{
			return null;
		}
		sprᦞ[] array = CreateStopArray();
		AddBoundaryStops(array, context);
		FillStops(array, context);
		ReverseStops(array);
		return array;
	}

	private void ReverseStops(sprᦞ[] stopArray)
	{
		// Mirrored entries swap their first component and keep their second; for an odd length the
		// middle entry is swapped with itself.
		if (!ᜈ().ᜀ())
		{
			return;
		}
		for (int i = 0; i < stopArray.Length / 2f; i++)
		{
			var position = stopArray[i].ᜀ();
			int mirror = stopArray.Length - 1 - i;
			stopArray[i] = new sprᦞ(stopArray[mirror].ᜀ(), stopArray[i].ᜁ());
			stopArray[mirror] = new sprᦞ(position, stopArray[mirror].ᜁ());
		}
	}

	private sprᦞ[] CreateStopArray()
	{
		int num = ᜊ().Count;
		if (NeedsStartStop())
		{
			num++;
		}
		if (NeedsEndStop())
		{
			num++;
		}
		return new sprᦞ[num];
	}

	private void FillStops(sprᦞ[] stopArray, sprᲂ context)
	{
		// Stored stops start at index 1 when a start stop took index 0; the end stop sits just
		// past the last stored one.
		int num = NeedsStartStop() ? 1 : 0;
		int num2 = 0;
		while (num2 < ᜊ().Count)
		{
			sprᷔ obj = (sprᷔ)ᜊ()[num2];
			stopArray[num + num2] = obj.ᜀ(context.ᜈ(), context.ᜇ());
			num2++;
		}
	}

	private void AddBoundaryStops(sprᦞ[] stopArray, sprᲂ context)
	{
		if (NeedsStartStop())
		{
			stopArray[0] = FirstStop().ᜀ(0f, context.ᜈ(), context.ᜇ());
		}
		if (NeedsEndStop())
		{
			stopArray[stopArray.Length - 1] = LastStop().ᜀ(1f, context.ᜈ(), context.ᜇ());
		}
	}
}
