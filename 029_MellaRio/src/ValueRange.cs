using System;

internal class ValueRange
{
	private int index;
	private int start;
	private int end = 255;

	internal ValueRange(int index)
	{
		this.index = index;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Start()
	{
		return this.start;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int End()
	{
		return this.end;
	}

	internal void Start(int value)
	{
		this.start = value;
	}

	internal void End(int value)
	{
		this.end = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Index()
	{
		return this.index;
	}

	internal void Index(int value)
	{
		this.index = value;
	}
}
