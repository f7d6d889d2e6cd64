/*
 * Turns a DML element into a Sprite or a Transformable when its local name matches a fixed name,
 * and returns null otherwise. Each map method first points the inherited ElementReader at the
 * given element. It then reads the shared transform flags from that element's attributes and walks
 * its children, filling extents and offset through the same helpers and skipping children it does
 * not recognise.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Texts
{
	internal class ActionReader : DmlPartReader, IGlyphMapper
	{
		public ActionReader(ReaderContext A_0) : base(A_0)
		{
		}

		public Sprite MapToGlyph(DmlElementReader A_0)
		{
			if (A_0.LocalName() == PdfNamedAction.DecryptString("Í", 19))
			{
				// The helpers all read through this inherited field, so it must be set before
				// ReadSprite or ReadTransform runs.
				this.ElementReader = A_0;
				Sprite sprite = new Sprite();
				this.ReadSprite(sprite);
				return sprite;
			}
			return null;
		}

		public Transformable MapToCharacter(DmlElementReader A_0)
		{
			if (A_0.LocalName() == PdfNamedAction.DecryptString("Í", 10))
			{
				this.ElementReader = A_0;
				Transformable transformable = new Transformable();
				this.ReadTransform(transformable);
				return transformable;
			}
			return null;
		}

		private void ReadSprite(Sprite A_0)
		{
			// The flags come from the element's own attributes, so they are read before ReadChild
			// moves the reader into the children.
			this.ReadTransformFlags(A_0);
			while (this.ElementReader.ReadChild(PdfNamedAction.DecryptString("Í4", 17)))
			{
				string text;
				if ((text = this.ElementReader.LocalName()) == null)
				{
					// Nameless and unrecognised children are skipped whole, so the loop carries on
					// with the next sibling.
					this.SkipElement();
				}
				else if (text == PdfNamedAction.DecryptString("Í9", 17))
				{
					this.ReadExtents(A_0);
				}
				else if (text == PdfNamedAction.DecryptString("ÍÃ", 17))
				{
					this.ReadOffset(A_0);
				}
				else if (text == PdfNamedAction.DecryptString("Í3", 17))
				{
					// Missing attributes leave the content size at 0.0.
					A_0.set_ContentWidth(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("Í3", 17), 0.0));
					A_0.set_ContentHeight(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("Í3", 17), 0.0));
				}
				else if (text == PdfNamedAction.DecryptString("ÍÎ", 17))
				{
					A_0.set_OriginX(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("Í9", 17), 0.0));
					A_0.set_OriginY(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("Í9", 17), 0.0));
				}
				else
				{
					this.SkipElement();
				}
			}
		}

		private void ReadTransform(Transformable A_0)
		{
			// The name is captured before the loop because LocalName then reports each child,
			// while ReadChild keeps being passed the parent's name.
			string text = this.ElementReader.LocalName();
			this.ReadTransformFlags(A_0);
			while (this.ElementReader.ReadChild(text))
			{
				string text2;
				if ((text2 = this.ElementReader.LocalName()) == null)
				{
					this.SkipElement();
				}
				else if (text2 == PdfNamedAction.DecryptString("ÍÃ", 4))
				{
					this.ReadExtents(A_0);
				}
				else if (text2 == PdfNamedAction.DecryptString("Í9", 4))
				{
					this.ReadOffset(A_0);
				}
				else
				{
					this.SkipElement();
				}
			}
		}

		private void ReadTransformFlags(Transformable A_0)
		{
			// Visible and Locked default to false when absent. Zoom is read as degrees, so a
			// missing attribute gives an angle of 0.
			A_0.set_Visible(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("ÍÃ", 9), false));
			A_0.set_Locked(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("ÍÃ", 9), false));
			A_0.set_Zoom(Angle.FromDegrees(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("Íþ", 9), 0.0)));
		}

		private void ReadOffset(Transformable A_0)
		{
			A_0.set_Left(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("“Å", 3), 0.0));
			A_0.set_Top(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("“Å", 3), 0.0));
		}

		private void ReadExtents(Transformable A_0)
		{
			A_0.set_Width(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("ÍI", 10), 0.0));
			A_0.set_Height(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("ÍI", 10), 0.0));
		}
	}
}
