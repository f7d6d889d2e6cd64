/*
 * Each WriteShape call builds the records for one picture shape. It first writes a header atom to
 * the sink. It then adds to the sink's shape context an anchor from the context's position and
 * size, a blip for the image bytes, drawing-group defaults and text-box option groups. The shapeId
 * field is the only state kept between calls, and it feeds the anchor and the option groups.
 * Pictures form a linked chain of SceneItem entries, and a picture's 1-based place in that chain
 * is stored as the value of option 260.
 */
using System.Drawing;

using LanvoDex.Annotations;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class PictureRecordWriter
{
	/// <summary>
	/// Starts at 2; WriteShape adds 1 before building and 3 after, so the first shape uses 3, the
	/// second 7, then 11.
	/// </summary>
	private int shapeId = 2;

	private void WriteShapeHeader(RecordSink sink)
	{
		AtomRecord atom = new AtomRecord();
		atom.stt(Pdf3DActivation.b("QV9QQgcFAA==", 14));
		atom.stt(true);
		sink.__n5feceb66ffc86f38d952786c(atom);
	}

	public void WriteShape(DocumentContext context, RecognitionMode mode, RecordSink sink)
	{
		this.shapeId++;
		// The header atom goes into the sink before shape data is built on the context from
		// sink.adzs().
		this.WriteShapeHeader(sink);
		this.WriteShapeData(context, sink.adzs());
		this.shapeId += 3;
	}

	/// <summary>
	/// Detects the type from leading bytes: 0xFF 0xD8 marks JPEG, and the 8-byte PNG signature
	/// marks PNG only when more than 8 bytes exist. Anything else, including 2 bytes or fewer,
	/// stays MsoblipError. The blip is always added to image.xvx and then appended to the chain.
	/// The return is its 1-based place, so with two blips already chained the loop counts 2, 3 and
	/// returns 3.
	/// </summary>
	private static int AddPicture(byte[] data, ImageContext image)
	{
		Msobliptype type = Msobliptype.MsoblipError;
		if (data.Length > 2)
		{
			if (data[0] == 255 && data[1] == 216)
			{
				type = Msobliptype.MsoblipJpeg;
			}
			else if (data.Length > 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71 && data[4] == 13 && data[5] == 10 && data[6] == 26 && data[7] == 10)
			{
				type = Msobliptype.MsoblipPng;
			}
		}
		BlipRecord blip = new BlipRecord();
		blip.rdb(type);
		blip.rda(type);
		blip.rde(1L);
		blip.rdb((SceneItem)null);
		blip.rda(data);
		blip.rdb(new byte[16]);
		blip.rda((long)data.Length);
		blip.rdb(255);
		image.xvx.Add((object)blip);
		// With no chain yet, a new ItemSetSerializer holds the blip as its first entry, numbered
		// 1.
		if (image.xvw.dcg().adyr() == null)
		{
			image.xvw.dcg().adys(new ItemSetSerializer());
			SceneItem first = new SceneItem();
			first.pyt((RecordBase2)blip);
			image.xvw.dcg().adyr().pyp().Add((object)first);
			return 1;
		}
		SceneItem item = (SceneItem)image.xvw.dcg().adyr().pyp()[0];
		int index = 2;
		BlipRecord last = (BlipRecord)(object)item.pyt();
		while (last.rdf() != null)
		{
			item = last.rdf();
			index++;
			last = (BlipRecord)(object)item.pyt();
		}
		SceneItem next = new SceneItem();
		next.pyt((RecordBase2)blip);
		last.rdb(next);
		return index;
	}

	/// <summary>
	/// After this the xti list always ends with qaa(). A new list first gets qaa() minus 1, while
	/// an existing list has its last entry overwritten with qaa() minus 1. With qaa() at 5, a list
	/// [4, 5] becomes [4, 4, 5].
	/// </summary>
	private void AddAnchor(DocumentContext context, int anchorId, ShapeContext shape)
	{
		if (shape.abcr().xvv == null)
		{
			shape.abcr().xvv = new TagList();
			shape.abcr().xvv.xti().Add((object)(shape.abcq().qaa() - 1L));
		}
		else
		{
			shape.abcr().xvv.xti()[shape.abcr().xvv.xti().Count - 1] = (object)(shape.abcq().qaa() - 1L);
		}
		shape.abcr().xvv.xti().Add((object)shape.abcq().qaa());
		ClientAnchor anchor = new ClientAnchor();
		anchor.zma((short)0);
		anchor.zly((short)0);
		anchor.zly(true);
		anchor.zmc((short)3);
		if (anchor.zmc() == 3)
		{
			anchor.zmc(false);
		}
		anchor.zlz((short)0);
		anchor.zly(anchorId);
		// The four bounds come from context.uew() and uex(): zmm gets Y plus Height, zmk gets X,
		// zml gets X plus Width and zmj gets Y. Each part is converted through MathUtil.qru on its
		// own before adding.
		ClientAnchor.AnchorField bottomField = anchor.zlz();
		PointF location = context.uew();
		int top = MathUtil.qru((double)location.Y);
		SizeF size = context.uex();
		bottomField.zmm(top + MathUtil.qru((double)size.Height));
		ClientAnchor.AnchorField leftField = anchor.zlz();
		location = context.uew();
		leftField.zmk(MathUtil.qru((double)location.X));
		ClientAnchor.AnchorField rightField = anchor.zlz();
		location = context.uew();
		int left = MathUtil.qru((double)location.X);
		size = context.uex();
		rightField.zml(left + MathUtil.qru((double)size.Width));
		ClientAnchor.AnchorField topField = anchor.zlz();
		location = context.uew();
		topField.zmj(MathUtil.qru((double)location.Y));
		shape.abcr().xvv.xtj().Add((object)anchor);
	}

	private void WriteShapeData(DocumentContext context, ShapeContext shape)
	{
		// The anchor takes the shapeId already advanced by WriteShape.
		this.AddAnchor(context, this.shapeId, shape);
		ImageContext image = shape.abcr();
		if (image.xvw == null)
		{
			image.xvw = new ShapeData();
		}
		int pictureIndex = AddPicture(context.uey(), image);
		var drawingGroup = image.xvw.dcg();
		// The first picture sets up the drawing group. ssl becomes 2 if it was 0, ssj becomes 3 if
		// ssm was 0, and otherwise each is one more; four colour entries are also added. Later
		// pictures only set ssm to 1026 and ssj to the picture index plus 1, for example 3 for the
		// second picture.
		if (drawingGroup.adyu() == null)
		{
			drawingGroup.adys(new ColorScheme());
			LineStyle lineStyle = drawingGroup.adyu().abbr();
			lineStyle.ssk(lineStyle.ssj() + 1L);
			lineStyle.ssl((lineStyle.ssl() == 0L) ? 2L : (lineStyle.ssl() + 1L));
			lineStyle.ssj((lineStyle.ssm() == 0L) ? 3L : (lineStyle.ssm() + 1L));
			lineStyle.ssm(2050L);
			drawingGroup.adyu().abbq().hrm(1L);
			drawingGroup.adyu().abbq().hrn(4L);
			drawingGroup.adys(new FillStyle());
			drawingGroup.adyy().lcl().Add((object)new ColorEntry((short)255, (short)255, (short)0, false));
			drawingGroup.adyy().lcl().Add((object)new ColorEntry((short)0, (short)0, (short)255, false));
			drawingGroup.adyy().lcl().Add((object)new ColorEntry((short)128, (short)128, (short)128, false));
			drawingGroup.adyy().lcl().Add((object)new ColorEntry((short)247, (short)0, (short)0, false));
		}
		else
		{
			drawingGroup.adyu().abbr().ssm(1026L);
			drawingGroup.adyu().abbr().ssj((long)(pictureIndex + 1));
		}
		// The text box and its file record are created once and reused by later shapes.
		if (image.xvw.dch().acty() == null)
		{
			image.xvw.dch().actx(new TextBox());
		}
		var textBox = image.xvw.dch().acty();
		if (textBox.dbx == null)
		{
			textBox.dbx = new FileRecord2();
		}
		FileRecord2 fileRecord = textBox.dbx;
		// DataOffset grows by one per shape, while DataLength, Position and the header value are
		// set to fixed values each time.
		fileRecord.DataOffset = fileRecord.DataOffset + 1L;
		textBox.dbx.DataLength = 1025L;
		textBox.dbx.Position = (short)1;
		textBox.dbx.Header.eqn((short)1);
		// The shared ActivationData with its five rendering options is built only for a new text
		// box.
		if (textBox.dca == null)
		{
			textBox.dca = new ActivationData();
			textBox.dca.Camera().wfp(true);
			textBox.dca.Camera().wfr(true);
			textBox.dca.Camera().wfu(true);
			textBox.dca.xun(new FontProperties());
			textBox.dca.Mesh().lcn = FontProperties.lcp().srs();
			textBox.dca.xun(new NodeSet2());
			textBox.dca.Node().hrx = NodeSet2.hrz().srs();
			textBox.dca.xun(new LinkReference());
			textBox.dca.Rendering().wgc(new BooleanOptions());
			textBox.dca.Rendering().wgb().srj().Add((object)new OptionEntry(1048576L, 447, false, false));
			textBox.dca.Rendering().wgb().srj().Add((object)new OptionEntry(0L, 459, false, false));
			textBox.dca.Rendering().wgb().srj().Add((object)new OptionEntry(524288L, 511, false, false));
			textBox.dca.Rendering().wgb().srj().Add((object)new OptionEntry(9L, 772, false, false));
			textBox.dca.Rendering().wgb().srj().Add((object)new OptionEntry(65537L, 831, false, false));
		}
		if (textBox.dbz == null)
		{
			textBox.dbz = new OptionList();
		}
		PropertyGroup group;
		ActivationData data;
		// A leading group holding ComplexFlags and shapeId minus 1 is added only while the option
		// list is empty, so it stays first; on the first shape it carries 2.
		if (textBox.dbz.pyp().Count == 0)
		{
			group = new PropertyGroup();
			data = new ActivationData();
			data.xun(new ComplexFlags());
			data.Camera().wfy();
			data.Camera().wfi(true);
			data.Camera().wfn(true);
			data.Camera().wfi((long)(this.shapeId - 1));
			group.pyt((RecordBase2)data);
			textBox.dbz.pyp().Add((object)group);
		}
		// Every call appends one group for this shape, with shapeId in the camera and pictureIndex
		// as option 260, the only option flagged true. The first shape adds id 3 with picture 1,
		// the second id 7 with picture 2.
		group = new PropertyGroup();
		data = new ActivationData();
		data.xun(new FontProperties());
		data.Mesh().lcn = FontProperties.lcp().srs();
		data.xun(new NodeSet2());
		data.Node().hrx = NodeSet2.hrz().srs();
		data.xun(new SizedRecord());
		data.Material().Header().eqn(0L);
		data.Material().Header().eqn(61730);
		data.Material().Header().eqn((short)7);
		data.Material().Header().eqo((short)3);
		data.Material().xtx(new BooleanOptions());
		data.Material().Body().srj().Add((object)new OptionEntry(6291456L, 447, false, false));
		data.Material().Body().srj().Add((object)new OptionEntry(0L, 911, false, false));
		data.Material().Body().srj().Add((object)new OptionEntry(1L, 912, false, false));
		data.Material().Body().srj().Add((object)new OptionEntry(0L, 913, false, false));
		data.Material().Body().srj().Add((object)new OptionEntry(1L, 914, false, false));
		data.Material().Body().srj().Add((object)new OptionEntry(0L, 938, false, false));
		data.Material().Body().srj().Add((object)new OptionEntry(65536L, 1343, false, false));
		data.Camera().wfy();
		data.Camera().wfr(true);
		data.Camera().wfu(true);
		data.Camera().wfi((long)this.shapeId);
		data.xun(new LinkReference());
		data.Rendering().wgc(new BooleanOptions());
		data.Rendering().wgb().srj().Add((object)new OptionEntry((long)pictureIndex, 260, true, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(0L, 267, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(393216L, 319, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(65536L, 386, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(65536L, 388, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(1048576L, 447, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(524288L, 511, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(0L, 769, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(0L, 904, false, false));
		data.Rendering().wgb().srj().Add((object)new OptionEntry(2228256L, 959, false, false));
		group.pyt((RecordBase2)data);
		textBox.dbz.pyp().Add((object)group);
	}
}
