/*
 * Turns stored EMF+ bytes into a record. CreateRecord parses the bytes while gathering warnings
 * and builds the record with vector and EMF+ rendering options. If any warning arose, it signals
 * the notifier once. It then shifts the record's transform by the top-left corner of the metafile
 * bounds.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Core;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusMetafileData : MetafileData
{
	private readonly EmfPlusMetafileDataType dataType;

	private readonly oy notifier;

	public EmfPlusMetafileData(byte[] bytes, EmfPlusMetafileDataType dataType, oy notifier)
		: base(bytes)
	{
		this.notifier = notifier;
		this.dataType = dataType;
	}

	protected override sprᯩ CreateRecord()
	{
		sprἽ options = new sprἽ();
		options.ᜀ(MetafileRenderingModeCore.Vector);
		options.ᜀ(EmfPlusDualRenderingModeCore.EmfPlus);
		sprᢅ warnings = new sprᢅ();
		sprḇ metafile = sprḇ.ᜀ(Bytes, warnings);
		sprឧ record = metafile.ᜁ(metafile.ᜁ().ᜍ(), options);
		if (warnings.ᜀ())
		{
			notifier.ᜀ(PdfNamedAction.b("%u", 9));
		}
		// A transform that compares equal to null is replaced by a new one, so the translation
		// below always has a matrix to act on.
		if (spr៦.ᜁ(record.ᜀ(), null))
		{
			record.ᜀ(new spr៦());
		}
		spr៦ transform = record.ᜀ();
		RectangleF bounds = metafile.ᜁ().ᜎ();
		float x = bounds.X;
		RectangleF bounds2 = metafile.ᜁ().ᜎ();
		// Append applies the bounds offset after whatever transform the record already holds.
		transform.ᜀ(x, bounds2.Y, MatrixOrder.Append);
		return record;
	}
}
