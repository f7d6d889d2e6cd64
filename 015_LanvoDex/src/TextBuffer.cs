/*
 * Keeps a string as parallel per-character structures: a char per index, a Hashtable of attributes
 * per index, and an int flag per index, all rebuilt together by Initialize. A single cursor,
 * CursorIndex, is shared by every scan and character read, and CharAt moves it as a side effect.
 * ApplyAttributes stamps values onto a range; the forward and backward scans find where runs of
 * flags or values end.
 */
using System;
using System.Collections;
using System.Collections.Generic;


	internal class TextBuffer : spr332
	{
		internal int[] Flags;

		internal int CursorIndex;

		internal string Text;

		internal Hashtable CharsByIndex = new Hashtable();

		internal Hashtable Attributes2 = new Hashtable();

		internal ArrayList Segments = new ArrayList();

		internal static int FlagNext;

		internal static int FlagPrev;

		internal static int FlagOn;

		internal static int FlagOff;

		private int startOffset;

		private int endOffset;

		public TextBuffer()
		{
		}

		/// <summary>
		/// Starts with empty text and records the given name in Attributes with an empty value.
		/// </summary>
		public TextBuffer(string attributeName)
		{
			Text = "";
			Initialize();
			if (!Attributes().ContainsKey(attributeName))
			{
				Attributes().Add(attributeName, "");
			}
		}

		public TextBuffer(TextBuffer source)
		{
			CopyFrom(source);
		}

		public virtual void SetText(string text)
		{
			Text = text;
			Initialize();
		}

		/// <summary>
		/// The argument is ignored; this rebuilds every structure from the current Text and drops
		/// all applied attributes.
		/// </summary>
		public virtual void Refresh(string text)
		{
			Initialize();
		}

		/// <summary>
		/// Example: on "hello" with start -2 and end 10 the range clamps to 0..4; the char at
		/// offset i gets values[min(i, last)], so one value covers the whole range and three values
		/// over four chars give v0, v1, v2, v2. values must not be empty.
		/// </summary>
		public virtual void ApplyAttributes(TextBuffer key, object[] values, int start, int end)
		{
			start = Math.Max(start, 0);
			end = Math.Min(end, Text.Length - 1);
			// Neighbour flags just outside the range are rewritten so they no longer point into
			// it.
			if (start > 0 && Flags[start] == FlagPrev)
			{
				if (Flags[start - 1] == FlagOn)
				{
					Flags[start - 1] = FlagPrev;
				}
				else
				{
					Flags[start - 1] = FlagOff;
				}
			}
			if (end + 1 < Flags.Length && Flags[end + 1] == FlagPrev)
			{
				Flags[end + 1] = FlagOff;
			}
			else if (end + 1 < Flags.Length && Flags[end + 1] == FlagOn)
			{
				Flags[end + 1] = FlagNext;
			}
			for (int index = start; index <= end; index++)
			{
				Flags[index] = FlagOff;
				int valueIndex = Math.Min(index - start, values.Length - 1);
				((IDictionary)Segments[index])[key] = values[valueIndex];
			}
		}

		public virtual Hashtable Attributes()
		{
			return Attributes2;
		}

		public virtual object GetAttribute(string name)
		{
			if (Attributes2.ContainsKey(name))
			{
				return Attributes2[name];
			}
			return null;
		}

		public virtual IDictionary CurrentSegment()
		{
			return (IDictionary)Segments[CursorIndex];
		}

		/// <summary>
		/// Moves at least one step, then skips FlagOn entries; flags 0,0,1,1,0 from cursor 1 return
		/// 4. Running past the end throws.
		/// </summary>
		public virtual int ScanForward()
		{
			int index = CursorIndex;
			do
			{
				index++;
			}
			while (Flags[index] == FlagOn);
			return index;
		}

		/// <summary>
		/// Returns one past the run of segments sharing the cursor's value for key, at most
		/// Segments.Count; a missing key reads as null. Values a, a, b from cursor 0 give 2.
		/// </summary>
		public virtual int IndexOfText(TextBuffer key)
		{
			int index = CursorIndex;
			object value = CurrentSegment()[key];
			if (value != null)
			{
				do
				{
					index++;
				}
				while (index < Segments.Count && value.Equals(((IDictionary)Segments[index])[key]));
			}
			else
			{
				do
				{
					index++;
				}
				while (index < Segments.Count && ((IDictionary)Segments[index])[key] == null);
			}
			return index;
		}

		/// <summary>
		/// Hashtable keeps reference equality, so only the same stored instance counts as a match.
		/// </summary>
		public virtual int IndexOfAttributes(Hashtable attributes)
		{
			int index = CursorIndex;
			do
			{
				index++;
			}
			while (attributes.Equals(Segments[index]));
			return index;
		}

		public virtual int ScanBackward()
		{
			int index = CursorIndex;
			while (Flags[index] == FlagOn)
			{
				index--;
			}
			return index;
		}

		public virtual int LastIndexOfText(TextBuffer key)
		{
			int index = CursorIndex;
			object value = CurrentSegment()[key];
			// Reading Segments[-1] throws ArgumentOutOfRangeException, which is caught to end the
			// walk at index 0.
			try
			{
				if (value != null)
				{
					while (value.Equals(((IDictionary)Segments[index - 1])[key]))
					{
						index--;
					}
				}
				else
				{
					while (((IDictionary)Segments[index - 1])[key] == null)
					{
						index--;
					}
				}
			}
			catch (ArgumentOutOfRangeException ex)
			{
				_ = ex.Message;
			}
			return index;
		}

		public virtual int LastIndexOfAttributes(Hashtable attributes)
		{
			int index = CursorIndex;
			try
			{
				while (attributes.Equals(Segments[index - 1]))
				{
					index--;
				}
			}
			catch (ArgumentOutOfRangeException ex)
			{
				_ = ex.Message;
			}
			return index;
		}

		public virtual char CurrentChar()
		{
			return (char)CharsByIndex[CursorIndex];
		}

		private void Initialize()
		{
			Attributes2 = new Hashtable();
			Segments = new ArrayList();
			CharsByIndex = new Hashtable();
			endOffset = Text.Length;
			for (int index = 0; index < Text.Length; index++)
			{
				Segments.Add(new Hashtable());
				CharsByIndex.Add(index, Text[index]);
			}
			Flags = new int[Text.Length];
			for (int index = 0; index < Flags.Length; index++)
			{
				Flags[index] = FlagOff;
			}
		}

		/// <summary>
		/// Shares the source's attribute table rather than copying it. CharAt(Position() + 1)
		/// advances the source cursor one step per character, so each copied segment comes from the
		/// source's current position and the source cursor is left moved.
		/// </summary>
		private void CopyFrom(TextBuffer source)
		{
			Attributes2 = source.Attributes();
			int length = source.EndOffset() - source.StartOffset();
			endOffset = length;
			Segments = new ArrayList(length);
			Flags = new int[length];
			char current = source.FirstChar();
			char[] chars = new char[length];
			for (int index = 0; index < length; index++)
			{
				chars[index] = current;
				CharsByIndex.Add(index, current);
				Flags[index] = FlagOff;
				Segments.Add(new Hashtable(source.CurrentSegment()));
				current = source.CharAt(source.Position() + 1);
			}
			Text = new string(chars);
		}

		public virtual char FirstChar()
		{
			if (CharsByIndex.Count > 0)
			{
				return (char)CharsByIndex[0];
			}
			return '\0';
		}

		public virtual int StartOffset()
		{
			return startOffset;
		}

		public virtual int EndOffset()
		{
			return endOffset;
		}

		public virtual int Position()
		{
			return CursorIndex;
		}

		public virtual void SetPosition(int position)
		{
			CursorIndex = position;
		}

		public virtual char LastChar()
		{
			return (char)CharsByIndex[CharsByIndex.Count - 1];
		}

		public virtual char NextChar()
		{
			if (CursorIndex + 1 <= CharsByIndex.Count - 1)
			{
				return (char)CharsByIndex[CursorIndex + 1];
			}
			return (char)CharsByIndex[CursorIndex];
		}

		public virtual char PreviousChar()
		{
			if (CursorIndex - 1 >= 1)
			{
				return (char)CharsByIndex[CursorIndex - 1];
			}
			return (char)CharsByIndex[0];
		}

		public virtual char CharAt(int index)
		{
			// The cursor moves even when the index is out of range, which then returns a space.
			CursorIndex = index;
			if (CharsByIndex.Count - 1 < index || index < 0)
			{
				return ' ';
			}
			return (char)CharsByIndex[index];
		}

		static TextBuffer()
		{
			FlagNext = 2;
			FlagPrev = 3;
			FlagOn = 1;
			FlagOff = 0;
		}
	}
