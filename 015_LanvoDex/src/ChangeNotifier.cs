/*
 * Keeps ParagraphProperty observers and links a ChartText2 source to geometry and appearance
 * objects that are created on first access. AddObserver hands each observer this notifier before
 * storing it. Attach records the source and passes its aexy() value to Geometry, to Geometry's
 * agse() result and to Appearance.
 */
using System.Collections;

internal class ChangeNotifier
{
	private readonly ArrayList observers = new ArrayList();

	private ChartDocument appearance;

	private CharacterTarget geometry;

	private ChartText2 source;

	public ArrayList Observers
	{
		get
		{
			return observers;
		}
	}

	public CharacterTarget Geometry
	{
		get
		{
			if (geometry == null)
			{
				geometry = new CharacterTarget();
			}
			return geometry;
		}
	}

	public ChartDocument Appearance
	{
		get
		{
			if (appearance == null)
			{
				appearance = new ChartDocument();
			}
			return appearance;
		}
	}

	public ChartText2 Source
	{
		get
		{
			return source;
		}
	}

	public void AddObserver(ParagraphProperty observer)
	{
		observer.__nd4735e3a265e16eee03f5971(this);
		observers.Add(observer);
	}

	internal void Attach(ChartText2 text)
	{
		source = text;
		Geometry.agrs(text.aexy());
		Geometry.agse().adke(this, text.aexy());
		Appearance.adke(this, text.aexy());
	}
}
