/*
 * Carries one floating item: a picture, its layout source, a position and two flags, each read and
 * written through a same-named method pair. Instances order by position so a list of them can be
 * sorted.
 */
using System;
using WelriTec.Fields;

internal class FloatingLayoutArgs : IComparable, IDisposable
{
	private DocPicture picture;

	private LayoutItem source;

	private bool isMarked;

	private long position;

	private bool isVisible;

	public DocPicture Picture()
	{
		return picture;
	}

	public void Picture(DocPicture A_0)
	{
		picture = A_0;
	}

	public LayoutItem Source()
	{
		return source;
	}

	public void Source(LayoutItem A_0)
	{
		source = A_0;
	}

	public bool IsMarked()
	{
		return isMarked;
	}

	public void IsMarked(bool A_0)
	{
		isMarked = A_0;
	}

	public long Position()
	{
		return position;
	}

	public void Position(long A_0)
	{
		position = A_0;
	}

	public bool IsVisible()
	{
		return isVisible;
	}

	public void IsVisible(bool A_0)
	{
		isVisible = A_0;
	}

	/// <summary>
	/// Only drops the two references; the objects they point to are not disposed here.
	/// </summary>
	public void Dispose()
	{
		if (picture != null)
		{
			picture = null;
		}
		if (source != null)
		{
			source = null;
		}
	}

	public int CompareTo(object A_0)
	{
		if (!(A_0 is FloatingLayoutArgs))
		{
			throw new ArgumentException();
		}
		FloatingLayoutArgs other = A_0 as FloatingLayoutArgs;
		if (Position() > other.Position())
		{
			return 1;
		}
		if (Position() < other.Position())
		{
			return -1;
		}
		// On equal positions, an entry with a picture sorts before one without, and two entries
		// that both have or both lack a picture compare equal.
		if (Picture() == null)
		{
			if (other.Picture() == null)
			{
				return 0;
			}
			return 1;
		}
		if (other.Picture() != null)
		{
			return 0;
		}
		return -1;
	}
}
