/*
 * Keeps named MemoryStreams and nested containers in one SortedList ordered by KeyComparer, tagged
 * with a Guid ObjectID. Get methods return null for a missing key, and Require methods turn that
 * null into an InvalidOperationException.
 */
using WelriTec;

using System;
using System.Collections;
using System.IO;

internal class StreamContainer : SortedList
{
	private Guid lcg = Guid.Empty;

	public Guid ObjectID
	{
		get
		{
			return lcg;
		}
		set
		{
			lcg = value;
		}
	}

	public StreamContainer()
		: this(Guid.Empty)
	{
	}

	public StreamContainer(Guid A_0)
		: base(new KeyComparer())
	{
		lcg = A_0;
	}

	public void AddStream(string A_0, MemoryStream A_1)
	{
		// SortedList.Add throws ArgumentException on a duplicate key, and streams and
		// subcollections share one key space.
		Add(A_0, A_1);
	}

	public void AddSubCollection(string A_0, StreamContainer A_1)
	{
		Add(A_0, A_1);
	}

	public MemoryStream GetStream(string A_0)
	{
		MemoryStream memoryStream = base[A_0] as MemoryStream;
		if (memoryStream != null)
		{
			// Rewinds the shared stream so each caller reads from the start.
			memoryStream.Position = 0L;
		}
		return memoryStream;
	}

	public MemoryStream RequireStream(string A_0)
	{
		MemoryStream memoryStream = GetStream(A_0);
		if (memoryStream == null)
		{
			throw new InvalidOperationException(string.Format(BookmarkStart.b("඀ሸዺᏼᓾᘠᛂᢄᣆᦈ\u1b4a᲌ᶎᾐἒ℔⅖⍘⑚├♞⚠⢢⣤⦦⩨⫪㒬㕮㘰", 7), A_0));
		}
		return memoryStream;
	}

	public StreamContainer GetSubCollection(string A_0)
	{
		// A missing key gives null, but a key holding a MemoryStream makes this cast throw
		// InvalidCastException.
		return (StreamContainer)base[A_0];
	}

	public StreamContainer RequireSubCollection(string A_0)
	{
		StreamContainer container = GetSubCollection(A_0);
		if (container == null)
		{
			throw new InvalidOperationException(string.Format(BookmarkStart.b("඀ሸዺᏼᓾᘠᛂᢄᣆᦈ\u1b4a᲌ᶎᾐἒ℔⅖⍘⑚├♞⚠⢢⣤⦦⩨⫪㒬㕮㘰", 13), A_0));
		}
		return container;
	}
}
