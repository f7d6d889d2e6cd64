/*
 * Builds a Flash movie from an ordered list of FlashFrame objects and writes it out as bytes, into
 * either a MemoryStream or a file. Frames are added, replaced or removed through the list members.
 * On save, the first frame receives a background ColorRecord, plus an EndRecord when protection is
 * on. Every frame is then built into a temporary BitWriter, and a header with signature, version,
 * total length, stage rectangle, frame rate and frame count is written ahead of those bytes.
 * Character IDs and depths come from two separate counters, and temporary files from
 * CreateTempFile are deleted at the end of SaveToFile.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;


namespace Spire
{
	[ToolboxBitmap(typeof(FlashMovie))]
	public class FlashMovie : System.ComponentModel.Component, IWebChannel
	{
		/// <summary>
		/// Frames in play order; index 0 receives the background record on save.
		/// </summary>
		private ArrayList FlashFrameArray = new ArrayList();
		
		internal int width = 200;
		internal int height = 200;
		private double frameRate = 25;
		private UInt32 Valbemex_FileVersion = 6;
		private Color BackgroundColor = Color.White;
		private bool Uncopyable = false;
		/// <summary>
		/// Next character ID to hand out; it starts at 1 and is returned post-increment, so the
		/// first call to NextCharacterId yields 1.
		/// </summary>
		private UInt16 CharacterIDMap = 1;
		private UInt16 PlayerInstanceIDMap = 1;
		/// <summary>
		/// Paths returned by CreateTempFile, deleted by SaveToFile after the movie file has been
		/// written.
		/// </summary>
		private ArrayList tempFileList = new ArrayList();
		private string UserName ="";
		private string PassWord = "";
		private ArrayList objectIDList = new ArrayList();

		/// <summary>
		/// Out-of-range reads return null and out-of-range writes are ignored, so a bad index never
		/// raises an exception here.
		/// </summary>
		[Description("FlashFrame collections")]
		public FlashFrame this[int Index]
		{
			get
			{
				if (Index >= 0 && Index<FlashFrameArray.Count)
					return (FlashFrame)FlashFrameArray[Index];
				else
					return null;
			}
			set
			{
				if (Index >= 0 && Index<FlashFrameArray.Count)
				  FlashFrameArray[Index] = value; 
			}
		}

		[Browsable(false)]
		[Description("Gets frame count")]
		public int Count
		{
			get{return FlashFrameArray.Count;}
		}

		[Category("Movie")] 
		[Description("Gets or sets the background color")]
		public Color BackColor
		{
			get { return this.BackgroundColor; }
			set { this.BackgroundColor = value; }
		}

		[Category("Movie")] 
		[Description("Gets or sets the Width.")]
		public int Width{
			get{ return width;}
			set{ width = value;}
		}

		[Category("Movie")]
		[Description("Gets or sets the Height.")]
		public int Height{
			get{return height;}
			set{height = value;}
		}

		[Category("Movie")]
		[Description("Gets or sets the movie frame rate.")]
		public double FrameRate{
			get{return frameRate;}
			set{frameRate = value;}
		}

		public FlashMovie()
		{
		}
		public FlashMovie(int Width, int Height, double FrameRate)
		{
			this.width = Width;
			this.height = Height;
			this.frameRate = FrameRate;
		}

		/// <summary>
		/// Create FlashMoive class.
		/// </summary>
		/// <param name="width">The width of the valbemex file.</param>
		/// <param name="height">The height of the valbemex file.</param>
		/// <param name="frameRate">The frame rage of the valbemex file.</param>
		/// <param name="backgroundColor">The backgound color of the valbemex file.</param>
		public FlashMovie(int width,int height,double frameRate,Color backgroundColor)
		{
			this.width = width;
			this.height = height;
			this.frameRate = frameRate;
			BackgroundColor = backgroundColor;
		}
		
		/// <summary>
		/// Create FlashMoive class.
		/// </summary>
		/// <param name="width">The width of the valbemex file.</param>
		/// <param name="height">The height of the valbemex file.</param>
		/// <param name="frmaeRate">The frame rage of the valbemex file.</param>
		/// <param name="backGroundColor">The backgound color of the valbemex file.</param>
		/// <param name="Protect">Whether the valbemex file is protected.</param>
		public FlashMovie(int width,int height,double frmaeRate,Color backGroundColor,bool Protect)
		{
			this.width = width;
			this.height = height;
			this.frameRate = frmaeRate;
			this.BackgroundColor = backGroundColor;
			this.Uncopyable = Protect;
		}

		/// <summary>
		/// Appends to the end, so frames play in the order they are added.
		/// </summary>
		public void AddFrame(FlashFrame Frame)
		{
			FlashFrameArray.Add(Frame);
		}
		/// <summary>
		/// An out-of-range index is ignored; a removal shifts every later frame down by one
		/// position.
		/// </summary>
		public void Remove(int Index)
		{
			if (Index>=0 && Index < FlashFrameArray.Count)
				FlashFrameArray.RemoveAt(Index);
		}

		public void Clear()
		{
			FlashFrameArray.Clear();
		}

		/// <summary>
		/// Save the movie to the MemoryStream.
		/// </summary>
		/// <param name="memStream">The MemoryStream to store the movie.</param>
		public void SaveToStream(MemoryStream memStream)
		{
			// An empty movie writes nothing, leaving memStream unchanged.
			if (FlashFrameArray.Count == 0)
			{
				return;
			}
			BitWriter Stream = new BitWriter();

			IEnumerator myEnumerator = FlashFrameArray.GetEnumerator();
			// Move to the first frame so that the background record, and the EndRecord when
			// protection is on, are placed into frame 0.
			myEnumerator.Reset();
			myEnumerator.MoveNext();
			ColorRecord background = new ColorRecord(BackgroundColor);
			((FlashFrame)myEnumerator.Current).placeObject(background);
			if (Uncopyable)
			{
				EndRecord Protection = new EndRecord();
				((FlashFrame)myEnumerator.Current).placeObject(Protection);
			}

			BitWriter TempStream = new BitWriter();
			// Reset so the loop below builds every frame, including the first, after the extra
			// records have been placed in it.
			myEnumerator.Reset();
			while (myEnumerator.MoveNext())
			{
				TempStream.WriteBytes(((FlashFrame)myEnumerator.Current).build());
			}
	
			Stream.WriteByte((UInt32)'F');
			Stream.WriteByte((UInt32)'W');
			Stream.WriteByte((UInt32)'S');
			Stream.WriteByte((UInt32)Valbemex_FileVersion);
			// The length field is a fixed 23 plus the bytes of all built frames.
			Stream.WriteUInt32((UInt32)(23+TempStream.Buffer.Count));
			// The stage rectangle uses 15 bits per coordinate, 5 + 4 × 15 = 65 bits in all; X and
			// Y minimums are 0, and a converted size above 32767 cannot fit a 15-bit field.
			Stream.WriteBits(15,5);  //Nbits
			Stream.WriteBits(0,15);  //X
			Stream.WriteBits((UInt32)BitWriter.ToTwipsInt(width),15);
			Stream.WriteBits(0,15);  //Y
			Stream.WriteBits((UInt32)BitWriter.ToTwipsInt(height),15);
			// Flush sits between the bit-packed rectangle, whose 65 bits end mid-byte, and the
			// 16-bit fields that follow.
			Stream.Flush();
			Stream.WriteUInt16((UInt32)BitWriter.ToFixed8(frameRate));
			// The frame count is the number of FlashFrame entries, written as 16 bits.
			Stream.WriteUInt16((UInt32)FlashFrameArray.Count);

			Stream.WriteBytes(TempStream.Buffer.ToArray());
			// The FileAttributesTag bytes go after all frame bytes.
			FileAttributesTag fileAttributes = new FileAttributesTag();
			Stream.WriteBytes(fileAttributes.Serialize());
			
			// Draining the queue copies the bytes in order and leaves Stream empty.
			while (Stream.Buffer.Count>0)
			{
				memStream.WriteByte((byte)Stream.Buffer.Dequeue()); 
			}
		}
		
		/// <summary>
		/// Save the movie to the specified file.
		/// </summary>
		/// <param name="fileName">The specified file.</param>
		public void SaveToFile(string fileName)
		{
			// Produces the same byte layout as SaveToStream; unlike it, this writes to a file and
			// afterwards deletes the temporary files.
			if (FlashFrameArray.Count == 0)
				return;

			BitWriter Stream = new BitWriter();

			//Process the SetBackgroundColor;
			IEnumerator myEnumerator = FlashFrameArray.GetEnumerator();
			myEnumerator.Reset();
			myEnumerator.MoveNext();
			ColorRecord background = new ColorRecord(BackgroundColor);
			((FlashFrame)myEnumerator.Current).placeObject(background);
			if (Uncopyable)
			{
				EndRecord Protection = new EndRecord();
				((FlashFrame)myEnumerator.Current).placeObject(Protection);
			}

			BitWriter TempStream = new BitWriter();
			myEnumerator.Reset();
			while (myEnumerator.MoveNext())
			{
				TempStream.WriteBytes(((FlashFrame)myEnumerator.Current).build());
			}

			Stream.WriteByte((UInt32)'F');
			Stream.WriteByte((UInt32)'W');
			Stream.WriteByte((UInt32)'S');
			Stream.WriteByte((UInt32)Valbemex_FileVersion);
			Stream.WriteUInt32((UInt32)(23+TempStream.Buffer.Count));
			Stream.WriteBits(15,5);  //Nbits
			Stream.WriteBits(0,15);  //X
			Stream.WriteBits((UInt32)BitWriter.ToTwipsInt(width),15);
			Stream.WriteBits(0,15);  //Y
			Stream.WriteBits((UInt32)BitWriter.ToTwipsInt(height),15);
			Stream.Flush();
			Stream.WriteUInt16((UInt32)BitWriter.ToFixed8(frameRate));
			Stream.WriteUInt16((UInt32)FlashFrameArray.Count);

			Stream.WriteBytes(TempStream.Buffer.ToArray());
			FileAttributesTag fileAttributes = new FileAttributesTag();
			Stream.WriteBytes(fileAttributes.Serialize());
			
			// FileMode.Create overwrites an existing file, and FileShare.None keeps other handles
			// from opening it while it is being written.
			FileStream MemStream = new FileStream(fileName,FileMode.Create,FileAccess.Write,FileShare.None);
			while (Stream.Buffer.Count>0)
			{
				MemStream.WriteByte((byte)Stream.Buffer.Dequeue()); 
			}
			MemStream.Close();
			// Temporary files are removed only after the movie file is closed, so anything the
			// frames read from them must already be in the built bytes; delete failures are
			// ignored and tempFileList is not cleared.
			int InternalFileCount = 0;
			while (InternalFileCount<tempFileList.Count)
			{
				try
				{
					FileInfo file = new FileInfo((string)tempFileList[InternalFileCount]);
					if (file.Exists)
					{
						file.Delete();
					}
				}
				catch
				{
				}
				InternalFileCount++;
			}

		}
		
		/// <summary>
		/// Input UserID and PassWord to register authority.
		/// </summary>
		/// <param name="userName">UserID</param>
		/// <param name="passWord">PassWord</param>
		public void License(string userName , string passWord)
		{
			UserName = userName;
			PassWord = passWord;
		}

		/// <summary>
		/// Allocate a CharacterID
		/// </summary>
		/// <returns>CharacterID</returns>
		internal UInt16 NextCharacterId()
		{
			// Returns the current value, then advances it; the UInt16 counter wraps to 0 after
			// 65535.
			return CharacterIDMap ++;
		}
		/// <summary>
		/// Allocate a depth
		/// </summary>
		/// <returns>Depth</returns>
		internal UInt16 NextDepth()
		{
			// Depths follow the same scheme as character IDs, using their own counter that starts
			// at 1.
			return PlayerInstanceIDMap ++;
		}

		internal string CreateTempFile()
		{
			// GetTempFileName creates an empty file and returns its path; recording the path here
			// lets SaveToFile delete the file later.
			string fileName = System.IO.Path.GetTempFileName();
			tempFileList.Add(fileName);
			return fileName;
		}
	}
}
