	/// <summary>
	/// Reads named values from a shared reader and stores three of them on a ProfileSource.
	/// RouteRequest takes a key, looks it up in a lookup table built once and shared through
	/// ColorSpaceCache.KeywordIndex, and calls the handler for that key's index. Three handlers
	/// check through the cursor that the current value is a number, read it as a double and store
	/// it on the source. The other handlers consume the value without using it.
	/// </summary>
	internal class IccProfileLoader : ReaderBase
	{
		/// <summary>
		/// Receives the values that are read; supplied by the caller and written only by the three
		/// reading handlers.
		/// </summary>
		private ProfileSource source;

		/// <summary>
		/// Built over the same reader that GetReader returns, so its number check looks at the
		/// value the handlers are about to read.
		/// </summary>
		private ValueCursor cursor;

		public IccProfileLoader(IReaderContext context, ProfileSource profileSource)
			: base(context)
		{
			this.source = profileSource;
			this.cursor = new ValueCursor(GetReader());
		}

		public override void RouteRequest(string str_)
		{
			string text;
			int num4;
			int num2 = 17;
			// A null key ends the call before the table is touched, so TryGetValue below is never
			// called with null.
			if ((object)(text = str_) == null)
			{
				return;
			}
			// The table is built on the first call and reused by every later call and every
			// instance. Dictionary.Add throws if two keys come out equal.
			if (ColorSpaceCache.KeywordIndex == null)
			{
				System.Collections.Generic.Dictionary<string, int> val = new System.Collections.Generic.Dictionary<string, int>(18);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 0);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 1);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 2);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 3);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 4);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 5);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 6);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 7);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 8);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 9);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 10);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 11);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 12);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 13);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 14);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 15);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 16);

				val.Add(LanvoDex.ColorSpace.PdfICCColor.b("", num2), 17);
				ColorSpaceCache.KeywordIndex = val;
			}
			// A key that is not in the table returns at once and consumes nothing from the reader.
			if (!ColorSpaceCache.KeywordIndex.TryGetValue(text, out num4))
			{
				return;
			}
			// Each index from 0 to 17 has exactly one case, in the order the keys were added
			// above.
			switch (num4)
			{
			case 0:
				CompleteLoad();
				return;
			case 1:
				CompleteHeader();
				return;
			case 2:
				CompleteTrailer();
				return;
			case 3:
				CompleteFooter();
				return;
			case 4:
				CompleteAndExitA();
				return;
			case 5:
				CompleteAndExitB();
				return;
			case 6:
				ReadLongValue();
				return;
			case 7:
				ReadPrimaryValue();
				return;
			case 8:
				ReadSecondaryValue();
				return;
			case 9:
				FinishWithoutCheck();
				return;
			case 10:
				CompleteSection();
				return;
			case 11:
				CompleteTable();
				return;
			case 12:
				CompleteIndex();
				return;
			case 13:
				CompleteChunk();
				return;
			case 14:
				CompleteBlock();
				return;
			case 15:
				CompleteRecord();
				return;
			case 16:
				CompleteEntry();
				return;
			case 17:
				FinishWithCheck();
				return;
			}
		}

		public void CompleteLoad()
		{
			GetReader().SkipValue();
		}

		public void CompleteHeader()
		{
			GetReader().SkipValue();
		}

		public void CompleteTrailer()
		{
			GetReader().SkipValue();
		}

		public void CompleteFooter()
		{
			GetReader().SkipValue();
		}

		public void CompleteAndExitA()
		{
			GetReader().SkipValue();
		}

		public void CompleteAndExitB()
		{
			GetReader().SkipValue();
		}

		public void ReadLongValue()
		{
			if (cursor.HasNumber())
			{
				double num = GetReader().ReadDouble();
				// The cast truncates toward zero, so 3.9 is stored as 3 and -3.9 as -3.
				source.LongValue = (long)num;
			}
			// This runs whether or not a number was read just above.
			GetReader().SkipValue();
		}

		public void ReadPrimaryValue()
		{
			// If the cursor does not report a number, nothing is read and the value stays in the
			// reader.
			if (cursor.HasNumber())
			{
				double num = GetReader().ReadDouble();
				source.PrimaryValue = num;
			}
		}

		public void ReadSecondaryValue()
		{
			if (cursor.HasNumber())
			{
				double num = GetReader().ReadDouble();
				source.SecondaryValue = num;
			}
		}

		public void FinishWithoutCheck()
		{
			GetReader().SkipValue();
		}

		public void CompleteSection()
		{
			GetReader().SkipValue();
		}

		public void CompleteTable()
		{
			GetReader().SkipValue();
		}

		public void CompleteIndex()
		{
			GetReader().SkipValue();
		}

		public void CompleteChunk()
		{
			GetReader().SkipValue();
		}

		public void CompleteBlock()
		{
			GetReader().SkipValue();
		}

		public void CompleteRecord()
		{
			GetReader().SkipValue();
		}

		public void CompleteEntry()
		{
			GetReader().SkipValue();
		}

		public void FinishWithCheck()
		{
			GetReader().SkipValue();
		}
	}
