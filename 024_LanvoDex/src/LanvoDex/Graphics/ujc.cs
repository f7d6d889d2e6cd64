/*
 * Wraps a path, byte array or stream in a decoder (uja) and keeps the result of uja.ᜀ(1) as ujb,
 * which supplies the two integer overrides. Save writes width, height, the constant 1 and several
 * named entries into base.Stream, then the content from ujb and its length, plus an optional
 * parameter dictionary built from uja's data. Afterwards it drops both references and sets ujc.
 */
using LanvoDex.Actions;

namespace LanvoDex.Graphics
{
	internal sealed partial class sprᪿ : PdfImage
	{
		internal override void Save(int options)
		{
			// The options value is not used.
			Save();
		}

		internal override void Save()
		{
			int num = 11;
			// ujc is set only at the end of Save, so later calls write nothing.
			if (this.ujc)
			{
				return;
			}
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aoh(PdfNamedAction.b("", num)));
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aoh(PdfNamedAction.b("", num)));
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aog(base.Width));
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aog(base.Height));
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aog(1));
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aoh(PdfNamedAction.b("", num)));
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aoh(PdfNamedAction.b("", num)));
			base.Stream.ᜁ(this.ujb.ᜀ(true));
			// The length is read after ujb's bytes are passed in on the line above.
			base.Stream.ᜀ(PdfNamedAction.b("", num), new aog(base.Stream.ᜄ().Length));
			byte[] array = this.uja.ᜀ(true);
			// When uja.ᜀ(true) gives null, no parameters entry is written.
			if (array != null)
			{
				sprᠽ image = new sprᠽ(new global::System.IO.MemoryStream(array));
				sprᦕ parameters = new sprᦕ();
				parameters.ᜀ(PdfNamedAction.b("", num), new spr᷺(image));
				base.Stream.ᜀ(PdfNamedAction.b("", num), parameters);
			}
			this.ReleaseDecoder();
			this.ujc = true;
			base.Stream.ᜀ(false);
		}

		private void ReleaseDecoder()
		{
			if (this.uja != null)
			{
				this.uja.ᜂ();
				this.uja = null;
			}
			if (this.ujb != null)
			{
				this.ujb = null;
			}
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public override int ᜁ()
		{
			return this.ujb.ᜃ;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public override int ᜅ()
		{
			return this.ujb.ᜄ;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		internal override global::System.Drawing.Image ᜂ()
		{
			return null;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public override float ᜃ()
		{
			return PdfUnitConvertor.dfu;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public override float ᜄ()
		{
			return PdfUnitConvertor.ᜁ;
		}

		public sprᪿ(string path)
			: this(global::System.IO.File.ReadAllBytes(path))
		{
		}

		public sprᪿ(byte[] data)
			: this((global::System.IO.Stream)new global::System.IO.MemoryStream(data))
		{
		}

		public sprᪿ(global::System.IO.Stream stream)
		{
			// uja.ᜄ() runs before ujb is taken from uja.ᜀ(1).
			this.uja = new bnc(spr᪖.ᜀ(stream));
			this.uja.ᜄ();
			this.ujb = this.uja.ᜀ(1);
		}
	}
}
