/*
 * Turns an embedded metafile image into a drawable element group placed at the image's location
 * and size. Each distinct image data is rendered once at a 1000 by 1000 size and kept in a
 * hash-keyed cache, optionally scaled down so its coordinates stay below 32767. Every call then
 * wraps a deep copy of the cached result in a new group that carries the clip and placement
 * transform.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class MetadorraRener
{
	internal const float MaxCoordinateValue = 32767f;

	private readonly RenderingOptions options;

	private readonly bool normalizeCoordinates;

	private readonly Hashtable cache = new Hashtable();

	public MetadorraRener(RenderingOptions renderingOptions, bool normalize)
	{
		options = renderingOptions;
		normalizeCoordinates = normalize;
	}

	public ChartSeriesElement ConvertImage(EmbeddedImage image, PageRecorder recorder)
	{
		// The hash of the image data is the cache key, so images with identical data share one
		// rendering; a null rendering is cached too and makes every later call return null.
		int num = RectangleInsets.ComputeHash(image.GetData(), null);
		if (!cache.ContainsKey(num))
		{
			byte[] data = image.GetData();
			SizeF size = new SizeF(1000f, 1000f);
			MetafileRenderer renderer = MetafileRenderer.Create(data, recorder);
			ChartSeriesElement rendered = renderer.Render(size, options);
			if (normalizeCoordinates)
			{
				NormalizeCoordinates(rendered);
			}
			cache.Add(num, rendered);
		}
		ChartSeriesElement cached = (ChartSeriesElement)cache[num];
		if (cached == null)
		{
			return null;
		}
		cached = (ChartSeriesElement)cached.DeepCopy();
		ChartSeriesElement group = new ChartSeriesElement();
		group.Add(cached);
		RectangleF a = new RectangleF(0f, 0f, 1000f, 1000f);
		if (!RectangleInsets.IsNullOrEmpty(image.GetOwner()))
		{
			a = image.GetOwner().ApplyToRectF(a);
			group.Parent = PathGeometry2.FromRect2(a);
		}
		group.Data = new TransformMatrix();
		// Because each step is prepended, a point is first shifted by minus a's origin, then
		// scaled, then moved to the image location: with a = (0,0,1000,1000), size 200x100 and
		// location (50,20), point (500,500) becomes (100,50), then (150,70).
		group.Effect.Translate(image.GetLocation().X, image.GetLocation().Y, MatrixOrder.Prepend);
		group.Effect.Scale(image.GetSize().Width / a.Width, image.GetSize().Height / a.Height, MatrixOrder.Prepend);
		group.Effect.Translate(0f - a.X, 0f - a.Y, MatrixOrder.Prepend);
		group.Format = image.GetLink();
		return group;
	}

	/// <summary>
	/// Shrinks the contents by the factor and prepends the inverse scale to the element's own
	/// transform, so the drawn size is unchanged: for max |X| 65532 the factor is 0.5, contents are
	/// halved and the transform doubles them.
	/// </summary>
	private static void NormalizeCoordinates(ChartSeriesElement element)
	{
		if (element == null)
		{
			return;
		}
		float num = ComputeScaleFactor(element);
		if (num >= 1f)
		{
			return;
		}
		PageScaler scaler = new PageScaler();
		scaler.SetClipEnabled(true);
		scaler.ScaleElement(element, num);
		if (TransformMatrix.AreEqual(element.Effect, null))
		{
			element.Data = new TransformMatrix();
		}
		element.Effect.Scale(1f / num, 1f / num, MatrixOrder.Prepend);
	}

	private static float ComputeScaleFactor(ChartSeriesElement element)
	{
		XpsBoundsVisitor visitor = new XpsBoundsVisitor();
		visitor.ProcessNode(element);
		float num = visitor.MaxAbsX();
		// The factor drops below 1 only when the largest absolute X reaches 32767.
		float result = ((num < 32767f) ? 1f : (32766f / num));
		return result;
	}
}
