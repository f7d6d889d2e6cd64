/*
 * Builds an 8×8 one-bit pattern from a HatchBrush. The static constructor loads a shared byte
 * table from an embedded resource once. Each instance then copies its style's 8 bytes and makes a
 * two-color palette of background and foreground. It adds a per-pixel alpha mask only when either
 * color is not fully opaque. ComputeKey turns the colors and MD5 hashes of the pattern and mask
 * into a string key.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

namespace LanvoDex.Attachments
{
	internal class HatchBrushPattern : BrushPatternBase
	{
		private readonly HatchBrush hatchBrush;

		private static readonly byte[] hatchPatterns;

		private HatchBrushPattern()
		{
		}

		internal HatchBrushPattern(HatchBrush brush)
		{
			this.hatchBrush = brush;
			this.BuildPattern();
		}

		private void BuildPattern()
		{
			byte[] buffer = new byte[8];
			// The table holds 8 bytes per hatch style, one byte per row. HatchStyle value 3 copies
			// table bytes 24 to 31.
			Array.Copy(HatchBrushPattern.hatchPatterns, (int)this.hatchBrush.HatchStyle * 8, buffer, 0, 8);
			this.patternBits = buffer;
			this.palette = new Color[]
			{
				this.hatchBrush.BackgroundColor,
				this.hatchBrush.ForegroundColor
			};
			if (this.HasTransparency())
			{
				this.alphaMask = new byte[8 * 8];
				for (int i = 0; i < 8; i++)
				{
					for (int j = 0; j < 8; j++)
					{
						// Shift binds tighter than &, so the mask is 128 >> j and bit j is counted
						// from the most significant bit. A set bit picks palette index 1
						// (foreground) and a clear bit picks background. A row byte of 128 gives
						// foreground only at j = 0.
						int num = ((int)this.patternBits[i] & 128 >> j) > 0 ? 1 : 0;
						this.alphaMask[j + i * 8] = this.palette[num].A;
					}
				}
				return;
			}
			// Opaque brushes get an empty mask, so ComputeKey leaves the mask hash out of the key.
			this.alphaMask = new byte[0];
		}

		internal override Image PatternImage()
		{
			return null;
		}

		internal override int Width()
		{
			return 8;
		}

		internal override int Height()
		{
			return 8;
		}

		internal override int ColorDepth()
		{
			return 1;
		}

		internal override ImageFactory Source()
		{
			return ImageFactory.Default();
		}

		internal override bool HasTransparency()
		{
			return this.hatchBrush.BackgroundColor.A < 255 || this.hatchBrush.ForegroundColor.A < 255;
		}

		internal override bool IsOpaque()
		{
			return !this.HasTransparency();
		}

		static HatchBrushPattern()
		{
			HatchBrushPattern.hatchPatterns = HatchBrushPattern.LoadPatternData();
		}

		internal static byte[] LoadPatternData()
		{
			byte[] bytes;
			using (Stream stream = ResourceLoader.GetStream("LanvoDex.Demos.LanvoDex.Nevron.Library.Pdf.Editor.UI.Controls.dither.bin"))
			{
				bytes = DrawingUtils.ReadAllBytes(stream);
			}
			return bytes;
		}

		/// <summary>
		/// Two brushes with the same colors and hatch style produce the same key. The hash bytes
		/// are read as ASCII text before they are joined into the key.
		/// </summary>
		internal override string ComputeKey()
		{
			string empty = string.Empty;
			empty = empty + "HatchBrush" + this.hatchBrush.BackgroundColor.ToString();
			empty = empty + "HatchBrush" + this.hatchBrush.ForegroundColor.ToString();
			MD5 mD = new MD5CryptoServiceProvider();
			mD.Initialize();
			if (this.patternBits != null && this.patternBits.Length > 0)
			{
				empty = empty + "HatchBrush" + Encoding.ASCII.GetString(mD.ComputeHash(this.patternBits));
			}
			if (this.alphaMask != null && this.alphaMask.Length > 0)
			{
				empty = empty + "HatchBrush" + Encoding.ASCII.GetString(mD.ComputeHash(this.alphaMask));
			}
			return empty;
		}
	}
}
