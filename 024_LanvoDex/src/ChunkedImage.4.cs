/*
 * Reads only the header of an image from a file, byte array or stream, collecting width, height,
 * component counts and bit depth, and writes those values as entries through the Stream writer
 * when saved. All constructors lead into the Stream one, which builds the writer and then runs
 * readHeader. readHeader walks the header through readBoxHeader, readInt, readColourBox and
 * readBoxData, and closes and drops the input whether parsing succeeds or throws. Save runs at
 * most once, guarded by the saved flag, and then clears the parsed box data through
 * releaseResources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex.Actions;

internal sealed class ChunkedImage : LanvoDex.Graphics.PdfImage{
  private Stream stream;
  private int boxLength;
  private int boxType;
  private int numComponents;
  /// <summary>
  /// Filled only by the colour box loop in readHeader, and stays null when no such box follows the
  /// header.
  /// </summary>
  private List<NullableIntList> colourBoxes;
  private bool jp2Format;
  private byte[] bitsPerComponentData;
  /// <summary>
  /// Starts at -1 and is set only by the non-box header form, so Save writes the colour entries
  /// only for that form.
  /// </summary>
  private int colorComponents;
  private int width;
  private int height;
  private int bitsPerComponent;
  private bool saved;

  [System.Runtime.CompilerServices.SpecialName]
  internal override System.Drawing.Image GetThumbnail()  {
      return null;
  }
  
  [System.Runtime.CompilerServices.SpecialName]
    public  override int GetWidth() {
      return width;
  }
  
  [System.Runtime.CompilerServices.SpecialName]
    public  override int GetHeight() {
      return height;
  }
  
  [System.Runtime.CompilerServices.SpecialName]
    public  override float GetHorizontalDpi() {
      return LanvoDex.Graphics.PdfUnitConvertor.cnh;
  }
  
  [System.Runtime.CompilerServices.SpecialName]
    public  override float GetVerticalDpi() {
      return LanvoDex.Graphics.PdfUnitConvertor.cnm;
  }
  
  /// <summary>
  /// Creates an image from the specified file.
  /// </summary>
  /// <param name="fileName">The path of the image file.</param>
  public ChunkedImage(string fileName)
: this(File.ReadAllBytes(fileName)){
  }
  
  /// <summary>
  /// Creates an image from a byte array.
  /// </summary>
  /// <param name="data">An array of bytes that represents the image.</param>
  public ChunkedImage(byte[] data)
: this((Stream)new MemoryStream(data)){
  }
  
  /// <summary>
  /// Creates an image from a Stream.
  /// </summary>
  /// <param name="stream">The data stream used to load the image.</param>
  public ChunkedImage(Stream stream){
    colorComponents = -1;
    bitsPerComponent = 1;
    this.stream = stream;
      // Stream is built from the input before readHeader runs, because readHeader's finally block
      // closes this.stream and sets it to null.
      Stream = new ContentStreamWriter(StreamFilter.pot(stream));
      readHeader ();
  }
  
  /// <summary>
  /// Reads len bytes big-endian into an int, where pos &lt;&lt; 3 gives the bit shift for each
  /// byte. For example, len 4 with bytes 00 00 00 0C gives 12, and a first byte of 0x80 or more
  /// lands in the sign bit and makes the result negative.
  /// </summary>
  private int readInt (int len) {
      int val = 0;
      int pos = len - 1;
      while (pos >= 0) {
        val += this.stream.ReadByte () << (pos << 3);
        pos--;
      }
      return val;
  }
  
  /// <summary>
  /// Sets boxLength and boxType from the next eight bytes. A length of 1 means eight more bytes
  /// follow, whose high four must be zero and whose low four become the length. A length of 0 in
  /// either place throws.
  /// </summary>
  private void readBoxHeader ()
{
      int key = 6;
      boxLength = this.readInt (4);
      boxType = this.readInt (4);
      if (boxLength == 1) {
        if (this.readInt (4) != 0) {
          throw new IOException (PdfNamedAction.b("", key));
        }
        boxLength = this.readInt (4);
        if (boxLength == 0) {
          throw new ArgumentException (PdfNamedAction.b("", key));
        }
      } else if (boxLength == 0) {
        throw new IOException (PdfNamedAction.b("", key));
      }
  }
  
  private void readHeader ()
{
      int key = 2;
      try {
        // The first four bytes choose the layout: 12 starts the box form, a fixed negative marker
        // starts the other form, and any other value throws.
        this.boxLength = this.readInt (4);
        if (this.boxLength == 12) {
          jp2Format = true;
          this.boxType = this.readInt (4);
          if (this.boxType != 1783636000) {
            throw new IOException (PdfNamedAction.b("", key));
          }
          if (this.readInt (4) != 218793738) {
            throw new IOException (PdfNamedAction.b("", key));
          }
          this.readBoxHeader ();
          if (this.boxType != 1718909296) {
            throw new IOException (PdfNamedAction.b("", key));
          }
          // boxLength counts the eight header bytes already read, which is why 8 is subtracted
          // here.
          StreamUtility.alrs (this.stream, this.boxLength - 8);
          this.readBoxHeader ();
          // Boxes are passed over until the target type appears, and meeting the other listed type
          // first throws.
          while (this.boxType != 1785737832) {
            if (this.boxType == 1785737827) {
              throw new IOException (PdfNamedAction.b("", key));
            }
            StreamUtility.alrs (this.stream, this.boxLength - 8);
            this.readBoxHeader ();
          }
          this.readBoxHeader ();
          if (this.boxType != 1768449138) {
            throw new IOException (PdfNamedAction.b("", key));
          }
          // Height is read before width, four bytes each, followed by a two-byte component count
          // and a one-byte bit depth.
          height = this.readInt (4);
          width = this.readInt (4);
          numComponents = this.readInt (2);
          bitsPerComponent = -1;
          bitsPerComponent = this.readInt (1);
          StreamUtility.alrs (this.stream, 3);
          this.readBoxHeader ();
          if (this.boxType == 1651532643) {
            bitsPerComponentData = this.readBoxData (this.boxLength - 8);
          } else {
            // Each consecutive box of this type is parsed by readColourBox and appended to
            // colourBoxes.
            while (this.boxType == 1668246642) {
              if (this.colourBoxes == null) {
                this.colourBoxes = new List<NullableIntList> ();
              }
              this.colourBoxes.Add (this.readColourBox ());
              try {
                this.readBoxHeader ();
              } catch (Exception) {
              }
            }
          }
        } else if (this.boxLength == -11534511) {
          StreamUtility.alrs (this.stream, 4);
          int xSize = this.readInt (4);
          int ySize = this.readInt (4);
          int xOffset = this.readInt (4);
          int yOffset = this.readInt (4);
          StreamUtility.alrs (this.stream, 16);
          colorComponents = this.readInt (2);
          bitsPerComponent = 8;
          // Each dimension is size minus offset, so xSize 640 with xOffset 40 gives a width of
          // 600.
          height = ySize - yOffset;
          width = xSize - xOffset;
        } else {
          throw new IOException (PdfNamedAction.b("", key));
        }
      } finally {
        if (this.stream != null) {
          try {
            this.stream.Close ();
          } catch {
          }
          this.stream = null;
        }
      }
  }
  
  /// <summary>
  /// Returns four values: three single bytes, then a four-byte value when the first byte is 1 or 0
  /// otherwise. Any bytes left in the box are kept as data. bytesRead starts at 8 to count the
  /// header, so with boxLength 20 and a first byte of 2, bytesRead reaches 11 and the last 9 bytes
  /// go to SetData.
  /// </summary>
  private NullableIntList readColourBox ()
{
      int bytesRead = 8;
      NullableIntList box = new NullableIntList ();
      for (int j = 0; j < 3; j++) {
        box.Add (new Nullable<int> (this.readInt (1)));
        bytesRead++;
      }
      Nullable<int> method = box.GetFirst ();
      if (method == 1) {
        box.Add (new Nullable<int> (this.readInt (4)));
        bytesRead += 4;
      } else {
        box.Add (new Nullable<int> (0));
      }
      if (this.boxLength - bytesRead > 0) {
        byte[] data = this.readBoxData (this.boxLength - bytesRead);
        box.SetData (data);
      }
      return box;
  }

  private byte[] readBoxData (int len)
{
      int key = 2;
      // Rejects a negative length before allocating the buffer, and on seekable streams also
      // rejects a length longer than the bytes that remain.
      if (len < 0 || (this.stream.CanSeek && len > this.stream.Length - this.stream.Position)) {
        throw new IOException (PdfNamedAction.b("", key));
      }
      byte[] data = new byte[len];
      this.stream.Read (data, 0, len);
      return data;
  }
  
  private int getComponentCount () {
      return numComponents;
  }
  
  private byte[] getBitsPerComponentData ()
{
      return bitsPerComponentData;
  }
  
  private List<NullableIntList> getColourBoxes ()
{
      return colourBoxes;
  }
  
  private bool isJp2Format ()
{
      return jp2Format;
  }
  
  private void releaseResources ()
{
      if (this.stream != null) {
        this.stream.Dispose ();
        this.stream = null;
      }
      if (this.bitsPerComponentData != null) {
        this.bitsPerComponentData = null;
      }
      if (this.colourBoxes != null) {
        this.colourBoxes.Clear ();
        this.colourBoxes = null;
      }
  }
  
  internal override void Save () {
      int key = 11;
      // Repeated calls return here, so entries are written and resources released only once.
      if (saved) {
        return;
      }
      Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", key)));
      Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", key)));
      Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfNumber(Width));
      Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfNumber(Height));
      Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", key)));
      // The name written depends on the component count, with separate cases for 1 and 3 and a
      // shared case for any other positive count. The bit depth entry is written only inside this
      // block.
      if (colorComponents > 0) {
        switch (colorComponents) {
        case 1:
            Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", key)));
            break;
        case 3:
            Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", key)));
            break;
        default:
            Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfName(PdfNamedAction.b("", key)));
            break;
        }
        Stream.jun (PdfNamedAction.b("", key), (IPdfPrimitive)new PdfNumber(bitsPerComponent));
      }
      saved = true;
      Stream.srl (false);
      releaseResources ();
  }
  
  /// <summary>
  /// The index is ignored, and this overload behaves like Save().
  /// </summary>
  internal override void Save (int index) {
      Save ();
  }

  /// <summary>
  /// Holds the values of one colour box in order. GetFirst to GetFourth return null when the list
  /// is too short, and any trailing box bytes are kept through SetData.
  /// </summary>
  internal class NullableIntList : List<Nullable<int>> {
      private byte[] data;

      public Nullable<int> GetFirst () {
        if (Count > 0) {
          return this [0];
        }
        return null;
      }

      public Nullable<int> GetSecond () {
        if (Count > 1) {
          return this [1];
        }
        return null;
      }

      public Nullable<int> GetThird () {
        if (Count > 2) {
          return this [2];
        }

        return null;
      }

      public Nullable<int> GetFourth () {
        if (Count > 3) {
          return this [3];
        }
        return null;
      }

      public byte[] GetData () {
          return data;
      }

      internal void SetData (byte[] value) {
          data = value;
      }
  }
}
