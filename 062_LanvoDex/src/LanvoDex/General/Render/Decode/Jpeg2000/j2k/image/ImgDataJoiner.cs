/*
 * Presents several single-tile image sources as one image, where joined component c is component
 * compIdx[c] of source imData[c]. The constructor checks every source, takes the largest component
 * width and height as the image size, and derives each component's subsampling factor from it.
 * Per-component queries and data requests are then forwarded to the matching source, while the
 * tile-related members always report one tile at index 0 with no offsets.
 */
using System;
namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.image
{
	public class ImgDataJoiner : BlkImgDataSrc
	{
		private int width;
		private int height;
		private int numComps;
		/// <summary>
		/// Parallel to compIdx: entry c names the source that supplies joined component c, and
		/// compIdx[c] the component index inside it.
		/// </summary>
		private BlkImgDataSrc[] imData;
		private int[] compIdx;
		/// <summary>
		/// Subsampling factors, set once in the constructor from the largest width and height.
		/// </summary>
		private int[] subsX;
		private int[] subsY;
		public virtual int TileWidth
		{
			get
			{
				return this.width;
			}
		}
		public virtual int TileHeight
		{
			get
			{
				return this.height;
			}
		}
		public virtual int NomTileWidth
		{
			get
			{
				return this.width;
			}
		}
		public virtual int NomTileHeight
		{
			get
			{
				return this.height;
			}
		}
		public virtual int ImgWidth
		{
			get
			{
				return this.width;
			}
		}
		public virtual int ImgHeight
		{
			get
			{
				return this.height;
			}
		}
		public virtual int NumComps
		{
			get
			{
				return this.numComps;
			}
		}
		public virtual int TileIdx
		{
			get
			{
				return 0;
			}
		}
		public virtual int TilePartULX
		{
			get
			{
				return 0;
			}
		}
		public virtual int TilePartULY
		{
			get
			{
				return 0;
			}
		}
		public virtual int ImgULX
		{
			get
			{
				return 0;
			}
		}
		public virtual int ImgULY
		{
			get
			{
				return 0;
			}
		}
		public ImgDataJoiner(BlkImgDataSrc[] imD, int[] cIdx)
		{
			this.imData = imD;
			this.compIdx = cIdx;
			if (this.imData.Length != this.compIdx.Length)
			{
				throw new ArgumentException("different number of image data sources");
			}
			this.numComps = imD.Length;
			this.subsX = new int[this.numComps];
			this.subsY = new int[this.numComps];
			int i;
			for (i = 0; i < this.numComps; i++)
			{
				// The joiner can only map a single tile anchored at the origin, so a source with
				// more tiles or a nonzero component offset is rejected.
				if (((ImgData)imD[i]).getNumTiles() != 1 || imD[i].getCompULX(cIdx[i]) != 0 || imD[i].getCompULY(cIdx[i]) != 0)
				{
					throw new ArgumentException("ImgDataAdapter can't handle" + " offsets in any component A_0tiles");
				}
			}
			// The image size is the largest component width and the largest component height over
			// all sources.
			int num = 0;
			int num2 = 0;
			for (i = 0; i < this.numComps; i++)
			{
				if (imD[i].getCompImgWidth(cIdx[i]) > num)
				{
					num = imD[i].getCompImgWidth(cIdx[i]);
				}
				if (imD[i].getCompImgHeight(cIdx[i]) > num2)
				{
					num2 = imD[i].getCompImgHeight(cIdx[i]);
				}
			}
			this.width = num;
			this.height = num2;
			for (i = 0; i < this.numComps; i++)
			{
				// Ceiling division, for example a largest width of 100 and a component width of 50
				// gives (100 + 49) / 50 = 2.
				this.subsX[i] = (num + imD[i].getCompImgWidth(cIdx[i]) - 1) / imD[i].getCompImgWidth(cIdx[i]);
				this.subsY[i] = (num2 + imD[i].getCompImgHeight(cIdx[i]) - 1) / imD[i].getCompImgHeight(cIdx[i]);
				// The factor must give back the component size; for widths 100 and 33 the factor
				// is 4, but (100 + 3) / 4 = 25, not 33, so this throws.
				if ((num + this.subsX[i] - 1) / this.subsX[i] != imD[i].getCompImgWidth(cIdx[i]))
				{
					throw new ApplicationException("Subsampling factors inconsistent " + "with image size");
				}
				if ((num2 + this.subsY[i] - 1) / this.subsY[i] != imD[i].getCompImgHeight(cIdx[i]))
				{
					throw new ApplicationException("Subsampling factors inconsistent " + "with image size");
				}
			}
		}
		public virtual int getCompSubsX(int c)
		{
			return this.subsX[c];
		}
		public virtual int getCompSubsY(int c)
		{
			return this.subsY[c];
		}
		/// <summary>
		/// Each per-component query swaps the joined index c for the source's own component index
		/// before forwarding.
		/// </summary>
		public virtual int getTileCompWidth(int t, int c)
		{
			return this.imData[c].getTileCompWidth(t, this.compIdx[c]);
		}
		public virtual int getTileCompHeight(int t, int c)
		{
			return this.imData[c].getTileCompHeight(t, this.compIdx[c]);
		}
		public virtual int getCompImgWidth(int c)
		{
			return this.imData[c].getCompImgWidth(this.compIdx[c]);
		}
		public virtual int getCompImgHeight(int n)
		{
			return this.imData[n].getCompImgHeight(this.compIdx[n]);
		}
		public virtual int getNomRangeBits(int c)
		{
			return this.imData[c].getNomRangeBits(this.compIdx[c]);
		}
		public virtual int getFixedPoint(int c)
		{
			return this.imData[c].getFixedPoint(this.compIdx[c]);
		}
		public virtual DataBlk getInternCompData(DataBlk blk, int c)
		{
			return this.imData[c].getInternCompData(blk, this.compIdx[c]);
		}
		public virtual DataBlk getCompData(DataBlk blk, int c)
		{
			return this.imData[c].getCompData(blk, this.compIdx[c]);
		}
		/// <summary>
		/// There is only tile (0,0), so any other position throws.
		/// </summary>
		public virtual void setTile(int x, int y)
		{
			if (x != 0 || y != 0)
			{
				throw new ArgumentException();
			}
		}
		/// <summary>
		/// Since the single tile is always current, there is never a next tile.
		/// </summary>
		public virtual void nextTile()
		{
			throw new NoNextElementException();
		}
		/// <summary>
		/// A null argument gets a fresh Coord; otherwise the given one is set to (0,0) and
		/// returned.
		/// </summary>
		public virtual Coord getTile(Coord co)
		{
			if (co == null)
			{
				return new Coord(0, 0);
			}
			co.x = 0;
			co.y = 0;
			return co;
		}
		public virtual int getCompULX(int c)
		{
			return 0;
		}
		public virtual int getCompULY(int c)
		{
			return 0;
		}
		public virtual Coord getNumTiles(Coord co)
		{
			if (co == null)
			{
				return new Coord(1, 1);
			}
			co.x = 1;
			co.y = 1;
			return co;
		}
		public virtual int getNumTiles()
		{
			return 1;
		}
		public override string ToString()
		{
			string text = "ImgDataJoiner: w=" + this.width + " h=" + this.height;
			for (int i = 0; i < this.numComps; i++)
			{
				text = text + " n=" + i + ": " + this.imData[i];
			}
			return text;
		}
	}
}
