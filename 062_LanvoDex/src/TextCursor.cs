/*
 * Keeps a start and length window over a string. SetLength clamps the window to the text's end,
 * Advance trims the window from the front, and Retreat trims it from the back.
 */
using System;
internal class TextCursor
{
	private int length;

	private int start;

	private string text;

	public TextCursor(string A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("text");
		}
		this.text = A_0;
		this.SetStart(0);
		this.SetLength(A_0.Length);
	}

	public char First()
	{
		return this.CharAt(0);
	}

	public bool HasContent()
	{
		return this.Length() > 0;
	}

	public char Last()
	{
		return this.CharAt(this.Length() - 1);
	}

	public int Start()
	{
		return this.start;
	}

	/// <summary>
	/// Keeps the end fixed. On "abcdef" with start 1 and length 4, SetStart(3) leaves length 2, and
	/// SetStart(7) gives start 5 and length 0.
	/// </summary>
	public void SetStart(int A_0)
	{
		int num = this.End();
		if (A_0 > this.End())
		{
			this.start = this.End();
		}
		else
		{
			this.start = A_0;
		}
		this.SetLength(num - this.start);
	}

	public int End()
	{
		return this.start + this.Length();
	}

	public void SetEnd(int A_0)
	{
		// An end before the start yields an empty window rather than a negative length.
		if (A_0 < this.Start())
		{
			this.SetLength(0);
		}
		else
		{
			this.SetLength(A_0 - this.start);
		}
	}

	public int Length()
	{
		return this.length;
	}

	public void SetLength(int A_0)
	{
		if (this.Start() + A_0 > this.Text().Length)
		{
			this.length = this.Text().Length - this.Start();
		}
		else
		{
			this.length = A_0;
		}
	}

	public string Text()
	{
		return this.text;
	}

	public void SetText(string A_0)
	{
		this.text = A_0;
	}

	public override string ToString()
	{
		return this.text.Substring(this.start, this.length);
	}

	public char CharAt(int A_0)
	{
		// The index is relative to Start, so First and Last throw on an empty window.
		if (A_0 < 0 || A_0 >= this.Length())
		{
			throw new ArgumentOutOfRangeException("index");
		}
		return this.text[this.Start() + A_0];
	}

	public void Advance(int A_0)
	{
		this.SetStart(this.Start() + A_0);
	}

	public void Retreat(int A_0)
	{
		this.SetEnd(this.End() - A_0);
	}

	public TextCursor Clone()
	{
		return (TextCursor)this.MemberwiseClone();
	}
}
