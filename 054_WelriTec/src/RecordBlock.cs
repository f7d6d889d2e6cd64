/*
 * Groups 92 FileRecordInfo entries, Section01 to Section92, with two plain integers, and moves
 * them to and from a binary stream in one fixed sequence. Read and Write visit the same entries in
 * the same order, with IntValue1 and IntValue2 placed between Section87 and Section88, so what
 * Write produces reads back into the same fields. The Has… properties only test whether chosen
 * entries have a positive ᜁ, and SetDepth copies one value into the lde of four entries.
 */
using System.IO;

	internal class RecordBlock
	{
		internal bool HasText
		{
			get
			{
				// True if Section53 or Section54 has a positive ᜁ; these values come from the last
				// Read, so before any Read the result depends only on how a new FileRecordInfo
				// starts out.
				return this.Section53.ᜁ > 0 || this.Section54.ᜁ > 0;
			}
		}

		internal bool HasShapes
		{
			get
			{
				// Checks seven entries, Section78 to Section83 plus Section92; one positive ᜁ is
				// enough, and evaluation stops at the first one found.
				return this.Section78.ᜁ > 0
					|| this.Section79.ᜁ > 0
					|| this.Section80.ᜁ > 0
					|| this.Section81.ᜁ > 0
					|| this.Section82.ᜁ > 0
					|| this.Section83.ᜁ > 0
					|| this.Section92.ᜁ > 0;
			}
		}

		internal bool HasBackground
		{
			get
			{
				// A positive ᜁ in any of Section28, Section29 or Section30 makes this true.
				return this.Section28.ᜁ > 0 || this.Section29.ᜁ > 0 || this.Section30.ᜁ > 0;
			}
		}

		internal bool HasHeaders
		{
			get
			{
				// Uses three entries that are not adjacent, Section63, Section85 and Section90, so
				// renumbering or moving an entry means updating this test as well.
				return this.Section63.ᜁ > 0 || this.Section85.ᜁ > 0 || this.Section90.ᜁ > 0;
			}
		}

		internal bool HasFootnotes
		{
			get
			{
				// Depends on Section31 alone; a ᜁ of exactly zero counts as absent, and so does
				// any negative value.
				return this.Section31.ᜁ > 0;
			}
		}

		internal bool HasEndnotes
		{
			get
			{
				// Same single-entry test, applied to Section56.
				return this.Section56.ᜁ > 0;
			}
		}

		internal bool HasMacros
		{
			get
			{
				// Same single-entry test, applied to Section71.
				return this.Section71.ᜁ > 0;
			}
		}

		internal bool HasComments
		{
			get
			{
				// Same single-entry test, applied to Section89.
				return this.Section89.ᜁ > 0;
			}
		}

		internal bool HasStyles
		{
			get
			{
				// Same single-entry test, applied to Section86.
				return this.Section86.ᜁ > 0;
			}
		}

		internal bool HasContent
		{
			get
			{
				// Same single-entry test, applied to Section72.
				return this.Section72.ᜁ > 0;
			}
		}

		internal void Read(BinaryReader A_0)
		{
			// Each entry reads its own part of A_0 before the next one starts, so this sequence
			// fixes the layout: adding, removing or swapping a call shifts every later field and
			// must be repeated in Write. If other code has set an internal entry to null, this
			// throws NullReferenceException at that entry, and the entries before it have already
			// been loaded.
			this.Section01.ᜀ(A_0);
			this.Section02.ᜀ(A_0);
			this.Section03.ᜀ(A_0);
			this.Section04.ᜀ(A_0);
			this.Section05.ᜀ(A_0);
			this.Section06.ᜀ(A_0);
			this.Section07.ᜀ(A_0);
			this.Section08.ᜀ(A_0);
			this.Section09.ᜀ(A_0);
			this.Section10.ᜀ(A_0);
			this.Section11.ᜀ(A_0);
			this.Section12.ᜀ(A_0);
			this.Section13.ᜀ(A_0);
			this.Section14.ᜀ(A_0);
			this.Section15.ᜀ(A_0);
			this.Section16.ᜀ(A_0);
			this.Section17.ᜀ(A_0);
			this.Section18.ᜀ(A_0);
			this.Section19.ᜀ(A_0);
			this.Section20.ᜀ(A_0);
			this.Section21.ᜀ(A_0);
			this.Section22.ᜀ(A_0);
			this.Section23.ᜀ(A_0);
			this.Section24.ᜀ(A_0);
			this.Section25.ᜀ(A_0);
			this.Section26.ᜀ(A_0);
			this.Section27.ᜀ(A_0);
			this.Section28.ᜀ(A_0);
			this.Section29.ᜀ(A_0);
			this.Section30.ᜀ(A_0);
			this.Section31.ᜀ(A_0);
			this.Section32.ᜀ(A_0);
			this.Section33.ᜀ(A_0);
			this.Section34.ᜀ(A_0);
			this.Section35.ᜀ(A_0);
			this.Section36.ᜀ(A_0);
			this.Section37.ᜀ(A_0);
			this.Section38.ᜀ(A_0);
			this.Section39.ᜀ(A_0);
			this.Section40.ᜀ(A_0);
			this.Section41.ᜀ(A_0);
			this.Section42.ᜀ(A_0);
			this.Section43.ᜀ(A_0);
			this.Section44.ᜀ(A_0);
			this.Section45.ᜀ(A_0);
			this.Section46.ᜀ(A_0);
			this.Section47.ᜀ(A_0);
			this.Section48.ᜀ(A_0);
			this.Section49.ᜀ(A_0);
			this.Section50.ᜀ(A_0);
			this.Section51.ᜀ(A_0);
			this.Section52.ᜀ(A_0);
			this.Section53.ᜀ(A_0);
			this.Section54.ᜀ(A_0);
			this.Section55.ᜀ(A_0);
			this.Section56.ᜀ(A_0);
			this.Section57.ᜀ(A_0);
			this.Section58.ᜀ(A_0);
			this.Section59.ᜀ(A_0);
			this.Section60.ᜀ(A_0);
			this.Section61.ᜀ(A_0);
			this.Section62.ᜀ(A_0);
			this.Section63.ᜀ(A_0);
			this.Section64.ᜀ(A_0);
			this.Section65.ᜀ(A_0);
			this.Section66.ᜀ(A_0);
			this.Section67.ᜀ(A_0);
			this.Section68.ᜀ(A_0);
			this.Section69.ᜀ(A_0);
			this.Section70.ᜀ(A_0);
			this.Section71.ᜀ(A_0);
			this.Section72.ᜀ(A_0);
			this.Section73.ᜀ(A_0);
			this.Section74.ᜀ(A_0);
			this.Section75.ᜀ(A_0);
			this.Section76.ᜀ(A_0);
			this.Section77.ᜀ(A_0);
			this.Section78.ᜀ(A_0);
			this.Section79.ᜀ(A_0);
			this.Section80.ᜀ(A_0);
			this.Section81.ᜀ(A_0);
			this.Section82.ᜀ(A_0);
			this.Section83.ᜀ(A_0);
			this.Section84.ᜀ(A_0);
			this.Section85.ᜀ(A_0);
			this.Section86.ᜀ(A_0);
			this.Section87.ᜀ(A_0);
			// The two plain integers are read as 4-byte little-endian values; ReadInt32 throws
			// EndOfStreamException if fewer than 4 bytes remain, again after all earlier entries
			// have been updated.
			this.IntValue1 = A_0.ReadInt32();
			this.IntValue2 = A_0.ReadInt32();
			this.Section88.ᜀ(A_0);
			this.Section89.ᜀ(A_0);
			this.Section90.ᜀ(A_0);
			this.Section91.ᜀ(A_0);
			this.Section92.ᜀ(A_0);
		}

		internal void Write(BinaryWriter A_0)
		{
			// Mirrors Read call for call, so data written here reads back into the same entries;
			// nothing is written for the Has… properties, which are derived from the entries.
			this.Section01.ᜀ(A_0);
			this.Section02.ᜀ(A_0);
			this.Section03.ᜀ(A_0);
			this.Section04.ᜀ(A_0);
			this.Section05.ᜀ(A_0);
			this.Section06.ᜀ(A_0);
			this.Section07.ᜀ(A_0);
			this.Section08.ᜀ(A_0);
			this.Section09.ᜀ(A_0);
			this.Section10.ᜀ(A_0);
			this.Section11.ᜀ(A_0);
			this.Section12.ᜀ(A_0);
			this.Section13.ᜀ(A_0);
			this.Section14.ᜀ(A_0);
			this.Section15.ᜀ(A_0);
			this.Section16.ᜀ(A_0);
			this.Section17.ᜀ(A_0);
			this.Section18.ᜀ(A_0);
			this.Section19.ᜀ(A_0);
			this.Section20.ᜀ(A_0);
			this.Section21.ᜀ(A_0);
			this.Section22.ᜀ(A_0);
			this.Section23.ᜀ(A_0);
			this.Section24.ᜀ(A_0);
			this.Section25.ᜀ(A_0);
			this.Section26.ᜀ(A_0);
			this.Section27.ᜀ(A_0);
			this.Section28.ᜀ(A_0);
			this.Section29.ᜀ(A_0);
			this.Section30.ᜀ(A_0);
			this.Section31.ᜀ(A_0);
			this.Section32.ᜀ(A_0);
			this.Section33.ᜀ(A_0);
			this.Section34.ᜀ(A_0);
			this.Section35.ᜀ(A_0);
			this.Section36.ᜀ(A_0);
			this.Section37.ᜀ(A_0);
			this.Section38.ᜀ(A_0);
			this.Section39.ᜀ(A_0);
			this.Section40.ᜀ(A_0);
			this.Section41.ᜀ(A_0);
			this.Section42.ᜀ(A_0);
			this.Section43.ᜀ(A_0);
			this.Section44.ᜀ(A_0);
			this.Section45.ᜀ(A_0);
			this.Section46.ᜀ(A_0);
			this.Section47.ᜀ(A_0);
			this.Section48.ᜀ(A_0);
			this.Section49.ᜀ(A_0);
			this.Section50.ᜀ(A_0);
			this.Section51.ᜀ(A_0);
			this.Section52.ᜀ(A_0);
			this.Section53.ᜀ(A_0);
			this.Section54.ᜀ(A_0);
			this.Section55.ᜀ(A_0);
			this.Section56.ᜀ(A_0);
			this.Section57.ᜀ(A_0);
			this.Section58.ᜀ(A_0);
			this.Section59.ᜀ(A_0);
			this.Section60.ᜀ(A_0);
			this.Section61.ᜀ(A_0);
			this.Section62.ᜀ(A_0);
			this.Section63.ᜀ(A_0);
			this.Section64.ᜀ(A_0);
			this.Section65.ᜀ(A_0);
			this.Section66.ᜀ(A_0);
			this.Section67.ᜀ(A_0);
			this.Section68.ᜀ(A_0);
			this.Section69.ᜀ(A_0);
			this.Section70.ᜀ(A_0);
			this.Section71.ᜀ(A_0);
			this.Section72.ᜀ(A_0);
			this.Section73.ᜀ(A_0);
			this.Section74.ᜀ(A_0);
			this.Section75.ᜀ(A_0);
			this.Section76.ᜀ(A_0);
			this.Section77.ᜀ(A_0);
			this.Section78.ᜀ(A_0);
			this.Section79.ᜀ(A_0);
			this.Section80.ᜀ(A_0);
			this.Section81.ᜀ(A_0);
			this.Section82.ᜀ(A_0);
			this.Section83.ᜀ(A_0);
			this.Section84.ᜀ(A_0);
			this.Section85.ᜀ(A_0);
			this.Section86.ᜀ(A_0);
			this.Section87.ᜀ(A_0);
			// Written through BinaryWriter.Write(int) as 4 bytes each, matching the two ReadInt32
			// calls at the same point in Read.
			A_0.Write(this.IntValue1);
			A_0.Write(this.IntValue2);
			this.Section88.ᜀ(A_0);
			this.Section89.ᜀ(A_0);
			this.Section90.ᜀ(A_0);
			this.Section91.ᜀ(A_0);
			this.Section92.ᜀ(A_0);
		}

		internal void SetDepth(int A_0)
		{
			// Gives the same lde value to Section09, Section15, Section10 and Section11 and to no
			// other entry; A_0 is stored as given, with no range check.
			this.Section09.lde = A_0;
			this.Section15.lde = A_0;
			this.Section10.lde = A_0;
			this.Section11.lde = A_0;
		}

		/// <summary>
		/// Every entry starts as its own new FileRecordInfo, so none is null unless other code
		/// replaces an internal one.
		/// </summary>
		internal FileRecordInfo Section01 = new FileRecordInfo();

		internal FileRecordInfo Section02 = new FileRecordInfo();

		internal FileRecordInfo Section03 = new FileRecordInfo();

		internal FileRecordInfo Section04 = new FileRecordInfo();

		internal FileRecordInfo Section05 = new FileRecordInfo();

		internal FileRecordInfo Section06 = new FileRecordInfo();

		internal FileRecordInfo Section07 = new FileRecordInfo();

		/// <summary>
		/// Private entries such as this one are reached only through Read, Write, SetDepth or the
		/// Has… properties.
		/// </summary>
		private FileRecordInfo Section08 = new FileRecordInfo();

		private FileRecordInfo Section09 = new FileRecordInfo();

		private FileRecordInfo Section10 = new FileRecordInfo();

		private FileRecordInfo Section11 = new FileRecordInfo();

		internal FileRecordInfo Section12 = new FileRecordInfo();

		internal FileRecordInfo Section13 = new FileRecordInfo();

		internal FileRecordInfo Section14 = new FileRecordInfo();

		internal FileRecordInfo Section15 = new FileRecordInfo();

		internal FileRecordInfo Section16 = new FileRecordInfo();

		internal FileRecordInfo Section17 = new FileRecordInfo();

		internal FileRecordInfo Section18 = new FileRecordInfo();

		internal FileRecordInfo Section19 = new FileRecordInfo();

		internal FileRecordInfo Section20 = new FileRecordInfo();

		private FileRecordInfo Section21 = new FileRecordInfo();

		internal FileRecordInfo Section22 = new FileRecordInfo();

		internal FileRecordInfo Section23 = new FileRecordInfo();

		internal FileRecordInfo Section24 = new FileRecordInfo();

		internal FileRecordInfo Section25 = new FileRecordInfo();

		private FileRecordInfo Section26 = new FileRecordInfo();

		private FileRecordInfo Section27 = new FileRecordInfo();

		private FileRecordInfo Section28 = new FileRecordInfo();

		internal FileRecordInfo Section29 = new FileRecordInfo();

		internal FileRecordInfo Section30 = new FileRecordInfo();

		private FileRecordInfo Section31 = new FileRecordInfo();

		internal FileRecordInfo Section32 = new FileRecordInfo();

		internal FileRecordInfo Section33 = new FileRecordInfo();

		internal FileRecordInfo Section34 = new FileRecordInfo();

		private FileRecordInfo Section35 = new FileRecordInfo();

		private FileRecordInfo Section36 = new FileRecordInfo();

		internal FileRecordInfo Section37 = new FileRecordInfo();

		internal FileRecordInfo Section38 = new FileRecordInfo();

		private FileRecordInfo Section39 = new FileRecordInfo();

		private FileRecordInfo Section40 = new FileRecordInfo();

		internal FileRecordInfo Section41 = new FileRecordInfo();

		internal FileRecordInfo Section42 = new FileRecordInfo();

		internal FileRecordInfo Section43 = new FileRecordInfo();

		internal FileRecordInfo Section44 = new FileRecordInfo();

		internal FileRecordInfo Section45 = new FileRecordInfo();

		internal FileRecordInfo Section46 = new FileRecordInfo();

		internal FileRecordInfo Section47 = new FileRecordInfo();

		internal FileRecordInfo Section48 = new FileRecordInfo();

		internal FileRecordInfo Section49 = new FileRecordInfo();

		private FileRecordInfo Section50 = new FileRecordInfo();

		internal FileRecordInfo Section51 = new FileRecordInfo();

		internal FileRecordInfo Section52 = new FileRecordInfo();

		private FileRecordInfo Section53 = new FileRecordInfo();

		private FileRecordInfo Section54 = new FileRecordInfo();

		internal FileRecordInfo Section55 = new FileRecordInfo();

		private FileRecordInfo Section56 = new FileRecordInfo();

		internal FileRecordInfo Section57 = new FileRecordInfo();

		internal FileRecordInfo Section58 = new FileRecordInfo();

		internal FileRecordInfo Section59 = new FileRecordInfo();

		internal FileRecordInfo Section60 = new FileRecordInfo();

		internal FileRecordInfo Section61 = new FileRecordInfo();

		internal FileRecordInfo Section62 = new FileRecordInfo();

		private FileRecordInfo Section63 = new FileRecordInfo();

		private FileRecordInfo Section64 = new FileRecordInfo();

		private FileRecordInfo Section65 = new FileRecordInfo();

		private FileRecordInfo Section66 = new FileRecordInfo();

		private FileRecordInfo Section67 = new FileRecordInfo();

		private FileRecordInfo Section68 = new FileRecordInfo();

		private FileRecordInfo Section69 = new FileRecordInfo();

		private FileRecordInfo Section70 = new FileRecordInfo();

		internal FileRecordInfo Section71 = new FileRecordInfo();

		private FileRecordInfo Section72 = new FileRecordInfo();

		internal FileRecordInfo Section73 = new FileRecordInfo();

		internal FileRecordInfo Section74 = new FileRecordInfo();

		internal FileRecordInfo Section75 = new FileRecordInfo();

		internal FileRecordInfo Section76 = new FileRecordInfo();

		internal FileRecordInfo Section77 = new FileRecordInfo();

		private FileRecordInfo Section78 = new FileRecordInfo();

		private FileRecordInfo Section79 = new FileRecordInfo();

		private FileRecordInfo Section80 = new FileRecordInfo();

		private FileRecordInfo Section81 = new FileRecordInfo();

		private FileRecordInfo Section82 = new FileRecordInfo();

		private FileRecordInfo Section83 = new FileRecordInfo();

		private FileRecordInfo Section84 = new FileRecordInfo();

		private FileRecordInfo Section85 = new FileRecordInfo();

		private FileRecordInfo Section86 = new FileRecordInfo();

		private FileRecordInfo Section87 = new FileRecordInfo();

		/// <summary>
		/// Read and Write are the only users of these two integers.
		/// </summary>
		private int IntValue1;

		private int IntValue2;

		private FileRecordInfo Section88 = new FileRecordInfo();

		private FileRecordInfo Section89 = new FileRecordInfo();

		private FileRecordInfo Section90 = new FileRecordInfo();

		internal FileRecordInfo Section91 = new FileRecordInfo();

		internal FileRecordInfo Section92 = new FileRecordInfo();
	}
