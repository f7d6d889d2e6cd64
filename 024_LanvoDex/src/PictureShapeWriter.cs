/*
 * Writes one picture shape into a document model. Each WriteShape call appends a placeholder text
 * run to the target. WriteDrawing then records an anchor rectangle, registers the image bytes as a
 * blip, and adds a shape record that refers to that blip by its index. The shared drawing
 * structures on writer.ᜉ() are created lazily on the first shape and reused afterwards, so later
 * shapes only append to them. The shapeId counter is the state that links calls, and it must
 * advance before WriteDrawing reads it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using System.Drawing;

internal class PictureShapeWriter
{
	/// <summary>
	/// Starts at 2. WriteShape raises it by 1 before drawing and by 3 after, so the first shape
	/// gets id 3, the second 7 and the third 11.
	/// </summary>
	private int shapeId = 2;

	public PictureShapeWriter()
	{
	}

	private void AppendPlaceholderText(atf target)
	{
		// Builds a text run from PdfNamedAction.b with length argument 5, coloured black, and
		// appends it to target before the drawing is written.
		sprỵ text = new sprỵ();
		text.ᜀ(PdfNamedAction.b("", 5));
		text.ᜀ(Color.Black);
		text.ᜁ(true);
		target.ᜀ(text);
	}

	public void WriteShape(spr᮶ shape, RecognitionMode mode, atf target)
	{
		// Incremented first so that AddShapeAnchor and the shape records in WriteDrawing all see
		// the new id. WriteDrawing also uses shapeId - 1, which the starting value keeps at 2 or
		// above.
		shapeId++;
		this.AppendPlaceholderText(target);
		// The drawing is written through target.ᜀ(), not through target itself.
		this.WriteDrawing(shape, target.ᜀ());
		shapeId += 3;
	}

	/// <summary>
	/// Classifies imageData by its leading bytes and wraps it in a sprᰯ. It adds the blip to
	/// document.ᜂ and links it at the end of the chain under document.rlu, then returns the new
	/// blip's 1-based position in that chain.
	/// </summary>
	private static int AddBlip(byte[] imageData, azo document)
	{
		LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype blipType = LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipError;
		// Two leading bytes matching the JPEG start marker select JPEG, and the eight-byte PNG
		// signature selects PNG. Anything else, including arrays too short for either test, stays
		// MsoblipError.
		if (imageData.Length > 2 && imageData[0] == 255 && imageData[1] == 216)
		{
			blipType = LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipJpeg;
		}
		else if (imageData.Length > 8 && imageData[0] == 137 && imageData[1] == 80 && imageData[2] == 78 && imageData[3] == 71 && imageData[4] == 13 && imageData[5] == 10 && imageData[6] == 26 && imageData[7] == 10)
		{
			blipType = LanvoDex.General.Paper.Word.Doc.Structures.ODRAW.Msobliptype.MsoblipPng;
		}
		sprᰯ blip = new sprᰯ();
		blip.ᜀ(blipType);
		blip.ᜁ(blipType);
		blip.ᜁ(1L);
		blip.ᜀ((sprắ)null);
		blip.ᜀ(imageData);
		blip.ᜁ(new byte[16]);
		blip.ᜂ((long)imageData.Length);
		blip.ᜀ(255);
		document.ᜂ.Add(blip);
		// With no chain head yet, this blip becomes the first entry and its index is 1. This
		// requires document.rlu to be non-null, which WriteDrawing ensures before calling.
		if (document.rlu.ᜀ().ᜅ() == null)
		{
			document.rlu.ᜀ().ᜀ(new mm());
			sprắ firstEntry = new sprắ();
			firstEntry.ᜀ(blip);
			document.rlu.ᜀ().ᜅ().ᜃ().Add(firstEntry);
			return 1;
		}
		sprắ entry = (sprắ)document.rlu.ᜀ().ᜅ().ᜃ()[0];
		// Counting starts at 2 because the head entry is position 1, and each hop along ᜋ() adds
		// one. With one existing blip the loop does not run and 2 is returned; with two chained
		// blips it returns 3.
		int index = 2;
		sprᰯ current = (sprᰯ)(object)entry.ᜀ();
		while (current.ᜋ() != null)
		{
			entry = current.ᜋ();
			index++;
			current = (sprᰯ)(object)entry.ᜀ();
		}
		sprắ lastEntry = new sprắ();
		lastEntry.ᜀ(blip);
		// The new entry hangs off the last blip in the chain, unlike the head, which was added to
		// the ᜃ() list.
		current.ᜀ(lastEntry);
		return index;
	}

	private void AddShapeAnchor(spr᮶ shape, int id, sprἻ writer)
	{
		// The rlt list ends in the current position p = writer.ᜆ().ᜂ(). An existing last value is
		// overwritten with p - 1, or a new list starts with p - 1, and then p is appended. For p =
		// 10 the list ends 9, 10.
		if (writer.ᜉ().rlt != null)
		{
			writer.ᜉ().rlt.ᜀ()[writer.ᜉ().rlt.ᜀ().Count - 1] = writer.ᜆ().ᜂ() - 1L;
		}
		else
		{
			writer.ᜉ().rlt = new sprᶝ();
			writer.ᜉ().rlt.ᜀ().Add(writer.ᜆ().ᜂ() - 1L);
		}
		writer.ᜉ().rlt.ᜀ().Add(writer.ᜆ().ᜂ());
		rp anchor = new rp();
		anchor.ᜀ((short)0);
		anchor.ᜂ((short)0);
		anchor.ᜀ(true);
		anchor.ᜁ((short)3);
		// The value read back through ᜆ() is compared with the 3 just passed to ᜁ. When they are
		// equal, the boolean set above is switched to false.
		if (anchor.ᜆ() == 3)
		{
			anchor.ᜁ(false);
		}
		anchor.ᜃ((short)0);
		anchor.ᜀ(id);
		// Each edge is converted through sprὂ.ᜋ separately before summing, in the order Y +
		// Height, X, X + Width, Y. The values come from the position shape.ᜃ() and the size
		// shape.ᜂ().
		anchor.ᜃ().ᜀ(sprὂ.ᜋ((double)shape.ᜃ().Y) + sprὂ.ᜋ((double)shape.ᜂ().Height));
		anchor.ᜃ().ᜂ(sprὂ.ᜋ((double)shape.ᜃ().X));
		anchor.ᜃ().ᜃ(sprὂ.ᜋ((double)shape.ᜃ().X) + sprὂ.ᜋ((double)shape.ᜂ().Width));
		anchor.ᜃ().ᜁ(sprὂ.ᜋ((double)shape.ᜃ().Y));
		writer.ᜉ().rlt.ᜁ().Add(anchor);
	}

	private void WriteDrawing(spr᮶ shape, sprἻ writer)
	{
		// The anchor is added before the blip, and AddBlip needs rlu, which is created just below.
		// The returned blipIndex feeds both the group counters and the shape record's property
		// list.
		this.AddShapeAnchor(shape, shapeId, writer);
		if (writer.ᜉ().rlu == null)
		{
			writer.ᜉ().rlu = new spr᫈();
		}
		int blipIndex = AddBlip(shape.ᜀ(), writer.ᜉ());
		// On the first drawing only, this creates the group record and derives its counters from
		// values read before later lines overwrite them. On a record reading zero, these become 2
		// and 3. Four colours are also added to the list under ᜆ().
		if (writer.ᜉ().rlu.ᜀ().ᜁ() == null)
		{
			writer.ᜉ().rlu.ᜀ().ᜀ(new sprᢌ());
			sprↁ drawingGroup = writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ();
			drawingGroup.ᜁ(drawingGroup.ᜁ() + 1L);
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜃ((writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜂ() == 0L) ? 2L : (writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜂ() + 1L));
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜂ((writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜀ() == 0L) ? 3L : (writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜀ() + 1L));
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜀ(2050L);
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜁ().ᜁ(1L);
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜁ().ᜀ(4L);
			writer.ᜉ().rlu.ᜀ().ᜀ(new zu());
			writer.ᜉ().rlu.ᜀ().ᜆ().ᜂ().Add(new apa(byte.MaxValue, byte.MaxValue, 0, fPaletteIndex: false));
			writer.ᜉ().rlu.ᜀ().ᜆ().ᜂ().Add(new apa(0, 0, byte.MaxValue, fPaletteIndex: false));
			writer.ᜉ().rlu.ᜀ().ᜆ().ᜂ().Add(new apa(128, 128, 128, fPaletteIndex: false));
			writer.ᜉ().rlu.ᜀ().ᜆ().ᜂ().Add(new apa(247, 0, 0, fPaletteIndex: false));
		}
		else
		{
			// Later drawings set ᜂ from the blip index, so blipIndex 2 gives 3.
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜀ(1026L);
			writer.ᜉ().rlu.ᜀ().ᜁ().ᜃ().ᜂ((long)(blipIndex + 1));
		}
		if (writer.ᜉ().rlu.ᜁ().ᜁ() == null)
		{
			writer.ᜉ().rlu.ᜁ().ᜀ(new spr᠒());
		}
		if (writer.ᜉ().rlu.ᜁ().ᜁ().ᜁ == null)
		{
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜁ = new zw();
		}
		zw drawing = writer.ᜉ().rlu.ᜁ().ᜁ().ᜁ;
		// This counter is bumped once on every call.
		drawing.ᜁ(drawing.ᜁ() + 1L);
		writer.ᜉ().rlu.ᜁ().ᜁ().ᜁ.ᜀ(1025L);
		writer.ᜉ().rlu.ᜁ().ᜁ().ᜁ.ᜀ((short)1);
		writer.ᜉ().rlu.ᜁ().ᜁ().ᜁ.ᜄ().ᜀ((short)1);
		// The default properties of the shared azj are built once and left unchanged on later
		// calls.
		if (writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ == null)
		{
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ = new azj();
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜈ().ᜋ(true);
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜈ().ᜊ(true);
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜈ().ᜁ(true);
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜀ(new sprᴽ());
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜌ().phq = sprᴽ.ᜀ().ᜁ();
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜀ(new spr᧕());
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜅ().qbc = spr᧕.ᜀ().ᜁ();
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜀ(new awm());
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜋ().ᜀ(new sprᯧ());
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprឤ(1048576L, 447, fComplex: false, fBid: false));
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprឤ(0L, 459, fComplex: false, fBid: false));
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprឤ(524288L, 511, fComplex: false, fBid: false));
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprឤ(9L, 772, fComplex: false, fBid: false));
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜄ.ᜋ().ᜂ().ᜀ().Add(new sprឤ(65537L, 831, fComplex: false, fBid: false));
		}
		if (writer.ᜉ().rlu.ᜁ().ᜁ().ᜃ == null)
		{
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜃ = new atb();
		}
		ata container;
		azj shapeRecord;
		// An empty container list first receives a record carrying id shapeId - 1, ahead of the
		// picture records added after it. Later calls skip this step.
		if (writer.ᜉ().rlu.ᜁ().ᜁ().ᜃ.ᜃ().Count == 0)
		{
			container = new ata();
			shapeRecord = new azj();
			shapeRecord.ᜀ(new sprᨓ());
			shapeRecord.ᜈ().ᜇ();
			shapeRecord.ᜈ().ᜂ(true);
			shapeRecord.ᜈ().ᜇ(true);
			shapeRecord.ᜈ().ᜀ((long)(shapeId - 1));
			container.ᜀ(shapeRecord);
			writer.ᜉ().rlu.ᜁ().ᜁ().ᜃ.ᜃ().Add(container);
		}
		// Every call appends one record with id shapeId. Its property list holds blipIndex as the
		// only entry flagged complex, which ties this shape to its image.
		container = new ata();
		shapeRecord = new azj();
		shapeRecord.ᜀ(new sprᴽ());
		shapeRecord.ᜌ().phq = sprᴽ.ᜀ().ᜁ();
		shapeRecord.ᜀ(new spr᧕());
		shapeRecord.ᜅ().qbc = spr᧕.ᜀ().ᜁ();
		shapeRecord.ᜁ(new sprᯒ());
		shapeRecord.ᜆ().ᜁ().ᜀ(0L);
		shapeRecord.ᜆ().ᜁ().ᜀ(61730);
		shapeRecord.ᜆ().ᜁ().ᜀ((short)7);
		shapeRecord.ᜆ().ᜁ().ᜁ((short)3);
		shapeRecord.ᜆ().ᜀ(new sprᯧ());
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(6291456L, 447, fComplex: false, fBid: false));
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(0L, 911, fComplex: false, fBid: false));
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(1L, 912, fComplex: false, fBid: false));
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(0L, 913, fComplex: false, fBid: false));
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(1L, 914, fComplex: false, fBid: false));
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(0L, 938, fComplex: false, fBid: false));
		shapeRecord.ᜆ().ᜂ().ᜀ().Add(new sprឤ(65536L, 1343, fComplex: false, fBid: false));
		shapeRecord.ᜈ().ᜇ();
		shapeRecord.ᜈ().ᜊ(true);
		shapeRecord.ᜈ().ᜁ(true);
		shapeRecord.ᜈ().ᜀ((long)shapeId);
		shapeRecord.ᜀ(new awm());
		shapeRecord.ᜋ().ᜀ(new sprᯧ());
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ((long)blipIndex, 260, fComplex: true, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(0L, 267, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(393216L, 319, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(65536L, 386, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(65536L, 388, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(1048576L, 447, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(524288L, 511, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(0L, 769, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(0L, 904, fComplex: false, fBid: false));
		shapeRecord.ᜋ().ᜂ().ᜀ().Add(new sprឤ(2228256L, 959, fComplex: false, fBid: false));
		container.ᜀ(shapeRecord);
		writer.ᜉ().rlu.ᜁ().ᜁ().ᜃ.ᜃ().Add(container);
	}
}
