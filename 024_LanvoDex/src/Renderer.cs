internal partial class Renderer : CacheBase
    {
        /// <summary>
        /// Creates fresh flag and bit-unpacking helpers for each instance; isPreview decides at the
        /// end whether the decoded region is composited at once or handed on.
        /// </summary>
        internal Renderer(DecoderContext _p, bool _isPreview) : base(_p)
        {
            flags = new FlagSet();
            pixels = new BitUnpacker();
            isPreview = _isPreview;
        }

        /// <summary>
        /// Decodes a grid of pattern indices one bit plane at a time, then stamps the selected
        /// patterns into a new region at stepped fixed-point positions. The base call and setFlags
        /// must run first, because every flag value read later comes from setFlags.
        /// </summary>
        public override void __n5feceb66ffc86f38d952786c()
        {
            base.__n5feceb66ffc86f38d952786c();
            setFlags();
            // Grid width, height and the two origin coordinates each come from a four-element read
            // converted by ucs; the two step values come from two-element reads converted by uct.
            short[] val = new short[4];
            gcr.aegt(val);
            int wInCells = pixels.ucs(val);
            val = new short[4];
            gcr.aegt(val);
            int hInCells = pixels.ucs(val);
            val = new short[4];
            gcr.aegt(val);
            int originX = pixels.ucs(val);
            val = new short[4];
            gcr.aegt(val);
            int originY = pixels.ucs(val);
            val = new short[2];
            gcr.aegt(val);
            int dxU = pixels.uct(val);
            val = new short[2];
            gcr.aegt(val);
            int dyU = pixels.uct(val);
            // Rejects negative sizes and grids whose cell count would overflow int, since vals is
            // allocated with wInCells * hInCells elements.
            if (wInCells < 0 || hInCells < 0 || (long)wInCells * hInCells > int.MaxValue)
            {
                throw new System.InvalidOperationException();
            }
            int[] arr = gcn.soc();
            DecoderBase so = gcr.aegx(arr[0]);
            Frame s = (Frame)so;

            // bitCount becomes the smallest number with 2^bitCount >= s.pru(); for example, 5
            // patterns step patternCount through 1, 2, 4, 8, giving bitCount 3, while a single
            // pattern gives 0, so no plane is decoded and every index stays 0.
            int bitCount = 0;
            int patternCount = 1;
            while (patternCount < s.pru())
            {
                bitCount++;
                patternCount <<= 1;
            }

            // p and r come from the first pattern and widen the bounds test below, so a cell
            // counts as outside only when the whole pattern misses the region.
            CacheEntry plane = s.prv()[0];
            int p = plane.zid();
            int r = plane.zie();
            bool reuseContext = flags.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 7)) != 0;
            int template = flags.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 7));
            if (!reuseContext)
            {
                gcp.nru(template, (PageWriter)null);
                gcp.nrv();
            }

            int defaultPixel = flags.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("c97c978bb588c28f198870b1bb5e9e1690027e0b00c86272b2d69cb12306cdf1", 7));
            CacheEntry region = new CacheEntry(gcv, gcw, gcp, gco, gcq);
            region.zie(defaultPixel);
            bool _enable = flags.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("c97c978bb588c28f198870b1bb5e9e1690027e0b00c86272b2d69cb12306cdf1", 7)) != 0;
            CacheEntry ctrlPlane = null;
            // Positions are fixed point with 8 fractional bits; cells whose pattern would fall
            // entirely outside the region are marked 1 and then skipped during plane decoding and
            // placement.
            if (_enable)
            {
                ctrlPlane = new CacheEntry(wInCells, hInCells, gcp, gco, gcq);
                ctrlPlane.zie(0);
                for (int x = 0; x < hInCells; x++)
                {
                    for (int y = 0; y < wInCells; y++)
                    {
                        int gx = originX + x * dyU + y * dxU;
                        int gy = originY + x * dxU - y * dyU;
                        if (((gx + p) >> 8) <= 0 || (gx >> 8) >= gcv || ((gy + r) >> 8) <= 0 || (gy >> 8) >= gcw)
                        {
                            ctrlPlane.zie(x, y, 1);
                        }
                    }
                }
            }

            int[] vals = new int[wInCells * hInCells];
            short[] xs = new short[4];
            short[] ys = new short[4];
            // These four offset pairs are passed to every plane decode; only the first x offset
            // depends on template.
            xs[0] = (short)(template <= 1 ? 3 : 2);
            ys[0] = -1;
            xs[1] = -3;
            ys[1] = -1;
            xs[2] = 2;
            ys[2] = -2;
            xs[3] = -2;
            ys[3] = -2;
            // Planes run from the most significant bit down; each decoded bit is XORed with the
            // previous low bit before being shifted in, so plane bits 1 then 1 give 1 and then 1^1
            // = 0, producing index 2.
            for (int plInd = bitCount - 1; plInd >= 0; plInd--)
            {
                CacheEntry inPlane = new CacheEntry(wInCells, hInCells, gcp, gco, gcq);
                inPlane.zie(reuseContext, template, false, _enable, ctrlPlane, xs, ys, -1);
                int planeInd = 0;
                for (int y = 0; y < hInCells; y++)
                {
                    for (int x = 0; x < wInCells; x++)
                    {
                        int tempPix = inPlane.zif(x, y) ^ (vals[planeInd] & 1);
                        vals[planeInd] = (vals[planeInd] << 1) | tempPix;
                        planeInd++;
                    }
                }
            }

            int colNum = flags.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("c97c978bb588c28f198870b1bb5e9e1690027e0b00c86272b2d69cb12306cdf1", 7));
            int cellInd = 0;
            for (int y = 0; y < hInCells; y++)
            {
                // The row start advances by (dyU, dxU) per row; within a row each cell steps by
                // (dxU, -dyU), and >> 8 drops the fraction before placement.
                int gx = originX + y * dyU;
                int gy = originY + y * dxU;
                for (int x = 0; x < wInCells; x++)
                {
                    if (!_enable || ctrlPlane.zif(y, x) != 1)
                    {
                        // Guards the pattern lookup, since an index at or above s.pru() can arise
                        // when the pattern count is not a power of two.
                        if (vals[cellInd] < 0 || vals[cellInd] >= s.pru())
                        {
                            throw new System.InvalidOperationException();
                        }
                        CacheEntry pattern = s.prv()[vals[cellInd]];
                        region.zie(pattern, gx >> 8, gy >> 8, (long)colNum);
                    }
                    gx += dxU;
                    gy -= dyU;
                    cellInd++;
                }
            }

            // Preview composites the finished region into the device target at gcx, gcy; otherwise
            // the region takes the value of gcn.snx() and is passed to gcr.aegt.
            if (isPreview)
            {
                Device device = gcr.aegs(gcn.sod());
                CacheEntry target = device.vqf();
                int op = gcz.GetFlagValue(LanvoDex.Annotations.Pdf3DActivation.b("", 7));
                target.zie(region, gcx, gcy, (long)op);
            }
            else
            {
                region.zic = gcn.snx();
                gcr.aegt(region);
            }
        }

        /// <summary>
        /// Reads a short through gcr.aehb and loads it into flags, which every later GetFlagValue
        /// call depends on.
        /// </summary>
        private void setFlags()
        {
            short activationFlags = gcr.aehb();
            flags.setFlags(activationFlags);
        }
    }
