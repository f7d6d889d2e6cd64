partial class ListItem : ImageHandle
{
    /// <summary>
    /// Returns pyd, which ReadHeaderFields sets from the second-to-last header group; BuildRows
    /// sizes the exported array pyf by it, and other dictionaries that reference this one add it to
    /// their count of imported symbols.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal int GetDepth()
    {
        return pyd;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDepth(int value)
    {
        // Setting this after BuildRows has run leaves pyf at its old length, so GetDepth and
        // GetBlocks().Length can then disagree.
        pyd = value;
    }

    /// <summary>
    /// The short arrays hold position pairs read by ReadHeaderFields: pym/pyn hold up to four pairs
    /// for generic decoding and pyo/pyp two pairs for refinement, so their lengths must match the
    /// reads there.
    /// </summary>
    public ListItem(Jbig2Document2 decoder)
        : base(decoder)
    {
        pyg = new spr4616();
        pyj = new LookupTable2();
        pyk = new FlagCodec();
        pyl = new TableBuilder();
        pym = new short[4];
        pyn = new short[4];
        pyo = new short[2];
        pyp = new short[2];
    }

    public override void BuildRows()
    {
        // The header has to be consumed first because it fills pyd, pye and the position arrays,
        // and it advances ByteUtil to the data that follows.
        ReadHeaderFields();

        System.Collections.ArrayList table_segments = new System.Collections.ArrayList();

        int start_pos = 0;

        // The referred segments are looked up by number; those whose nee() is 0 are treated as
        // ListItem dictionaries and supply imported symbols, while 53 marks a table segment that
        // is only collected.
        int num_images = Counter2.neg();

        int[] obj_numbers = Counter2.neh();

        for (int p = 0; p < num_images; p++)
        {
            ImageHandle im_ref = ByteUtil.FindRegionByNumber(obj_numbers[p]);

            int im_ref_flags = im_ref.Counter2.nee();

            if (im_ref_flags == 0)
                start_pos += ((ListItem)im_ref).pyd;
            else if (im_ref_flags == 53)
                table_segments.Add(im_ref);
        }

        // The long cast keeps start_pos + pye from wrapping before it is compared. The export
        // count pyd may not exceed the imported plus new symbols, since the export loop draws from
        // that pool.
        if (pyd < 0 || pye < 0 || (long)start_pos + pye > int.MaxValue || pyd > start_pos + pye)
            throw new System.IO.InvalidDataException("Invalid JBIG2 symbol dictionary symbol counts.");

        int code_length = 0;
        int i = 1;

        // code_length becomes the bit width needed to index every symbol: for start_pos + pye = 5,
        // i runs 1, 2, 4, 8 and code_length ends at 3; a total of 1 gives 0 bits.
        while (i < start_pos + pye)
        {
            code_length++;
            i <<= 1;
        }

        BitmapSurface[] sub_images = new BitmapSurface[start_pos + pye];

        int image_num_count = 0;

        ListItem mask_image = null;

        // Imported symbols fill the front of sub_images in reference order, so new symbol i is
        // later stored at index start_pos + i. mask_image ends as the last dictionary referenced,
        // and its contexts are the ones reused below.
        for (i = 0; i < num_images; i++)
        {
            ImageHandle im_ref = ByteUtil.FindRegionByNumber(obj_numbers[i]);

            if (im_ref.Counter2.nee() == 0)
            {
                mask_image = (ListItem)im_ref;

                for (int q = 0; q < mask_image.pyd; q++)
                {
                    sub_images[image_num_count++] = mask_image.pyf[q];
                }
            }
        }

        int[][] height_table = null;
        int[][] width_table = null;
        int[][] bitmap_size_table = null;
        int[][] aggregate_table = null;

        bool use_huffman = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1)) != 0;

        int height_selection = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        int width_selection = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        int bitmap_size_selection = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        int aggregate_selection = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        // With Huffman coding every later value comes from Reader with one of these tables;
        // otherwise Renderer supplies arithmetic-decoding contexts and the tables stay null.
        if (use_huffman)
        {
            if (height_selection == 0)
                height_table = pyj.ahqi;
            else if (height_selection == 1)
                height_table = pyj.ahqj;
            else
                height_table = null;

            if (width_selection == 0)
                width_table = pyj.ahqg;
            else if (width_selection == 1)
                width_table = pyj.ahqh;
            else
                width_table = null;

            if (bitmap_size_selection == 0)
                bitmap_size_table = pyj.ahqf;
            else
                bitmap_size_table = null;

            if (aggregate_selection == 0)
                aggregate_table = pyj.ahqf;
            else
                aggregate_table = null;
        }

        int context_used = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        int generic_template = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        // In arithmetic mode the generic contexts are either taken over from the referenced
        // dictionary (pyh) or started fresh with a null slot, and the symbol-id decoder is set up
        // for code_length bits before decoding begins.
        if (!use_huffman)
        {
            if (context_used != 0 && mask_image != null)
                Renderer.abpl(generic_template, mask_image.pyh);
            else
                Renderer.abpl(generic_template, (RenderSlot)null);

            Renderer.abpl(code_length);
            Renderer.abpm();
        }

        int refine_aggregate = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        int refine_template = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        // Refinement contexts are prepared only when refine_aggregate is set, taking pyi from the
        // referenced dictionary under the same condition as above.
        if (refine_aggregate != 0)
        {
            if (context_used != 0 && mask_image != null)
                Renderer.aboy(refine_template, mask_image.pyi);
            else
                Renderer.aboy(refine_template, (RenderSlot)null);
        }

        int[] class_widths = new int[pye];

        int class_height = 0;

        i = 0;

        // Symbols are decoded in height classes. Each class adds a height delta to class_height,
        // then reads width deltas until the decoder returns a result whose abpv() is false, which
        // closes the class.
        while (i < pye)
        {
            int height_delta = 0;

            if (use_huffman)
                height_delta = Reader.ahqu(height_table).abpu();
            else
                height_delta = Renderer.aboy(Renderer.abox()).abpu();

            class_height += height_delta;

            if (class_height < 0)
                throw new System.IO.InvalidDataException("Invalid JBIG2 symbol height.");

            int symbol_width = 0;
            int total_width = 0;
            int class_start = i;

            while (true)
            {
                int width_delta = 0;
                spr3028 result;

                if (use_huffman)
                    result = Reader.ahqu(width_table);
                else
                    result = Renderer.aboy(Renderer.aboy());

                if (!result.abpv())
                    break;

                width_delta = result.abpu();
                symbol_width += width_delta;

                // i >= pye means the stream holds more symbols than the header declared; a
                // negative running width is rejected as well.
                if (i >= pye || symbol_width < 0)
                    throw new System.IO.InvalidDataException("Invalid JBIG2 symbol width or symbol count.");

                // Huffman coding without refinement only records widths here; the pixels for the
                // whole class come later from one collective bitmap.
                if (use_huffman && refine_aggregate == 0)
                {
                    class_widths[i] = symbol_width;
                    total_width += symbol_width;
                }
                else if (refine_aggregate == 1)
                {
                    int instance_count = 0;

                    if (use_huffman)
                        instance_count = Reader.ahqu(aggregate_table).abpu();
                    else
                        instance_count = Renderer.aboy(Renderer.abpa()).abpu();

                    // A count of 1 refines a single earlier symbol; the id may point at any
                    // imported symbol or at a new symbol already decoded in this pass (below
                    // start_pos + i). Other counts decode an aggregate built from several placed
                    // symbols.
                    if (instance_count == 1)
                    {
                        int symbol_id = 0;
                        int ref_dx = 0;
                        int ref_dy = 0;

                        if (use_huffman)
                        {
                            symbol_id = ByteUtil.ReadBits(code_length);
                            ref_dx = Reader.ahqu(pyj.ahqt).abpu();
                            ref_dy = Reader.ahqu(pyj.ahqt).abpu();
                            // In Huffman mode the refinement data is byte aligned after the
                            // offsets are read, and the arithmetic decoder is restarted with
                            // abpm().
                            ByteUtil.AlignToByte();
                            Renderer.abpm();
                        }
                        else
                        {
                            symbol_id = (int)Renderer.abpl((long)code_length, Renderer.abpk());
                            ref_dx = Renderer.aboy(Renderer.abpf()).abpu();
                            ref_dy = Renderer.aboy(Renderer.abpg()).abpu();
                        }

                        if (symbol_id < 0 || symbol_id >= start_pos + i)
                            throw new System.IO.InvalidDataException("Invalid JBIG2 symbol reference.");

                        BitmapSurface reference_image = sub_images[symbol_id];
                        BitmapSurface refined_image = new BitmapSurface(symbol_width, class_height, Renderer, Reader, Layout2);
                        refined_image.anio(refine_template, false, reference_image, ref_dx, ref_dy, pyo, pyp);
                        sub_images[start_pos + i] = refined_image;
                    }
                    else
                    {
                        BitmapSurface aggregate_image = new BitmapSurface(symbol_width, class_height, Renderer, Reader, Layout2);
                        aggregate_image.anio(use_huffman, true, instance_count, 0, start_pos + i, (int[][])null, code_length, sub_images, 0, 0, false, 1, 0, pyj.ahqk, pyj.ahqm, pyj.ahqp, pyj.ahqt, pyj.ahqt, pyj.ahqt, pyj.ahqt, pyj.ahqf, refine_template, pyo, pyp, ByteUtil);
                        sub_images[start_pos + i] = aggregate_image;
                    }
                }
                else
                {
                    // Without Huffman or refinement, each symbol is its own generic region of
                    // symbol_width by class_height, decoded with the pym/pyn positions.
                    BitmapSurface gen_im = new BitmapSurface(symbol_width, class_height, Renderer, Reader, Layout2);
                    gen_im.anio(false, generic_template, false, false, (BitmapSurface)null, pym, pyn, 0);
                    sub_images[start_pos + i] = gen_im;
                }

                i++;
            }

            // After a Huffman class without refinement, a size value picks between an uncompressed
            // collective bitmap (size 0) and one decoded in generic mode from bitmap_size bytes.
            if (use_huffman && refine_aggregate == 0)
            {
                int bitmap_size = Reader.ahqu(bitmap_size_table).abpu();
                ByteUtil.AlignToByte();

                BitmapSurface collective_image = new BitmapSurface(total_width, class_height, Renderer, Reader, Layout2);

                if (bitmap_size == 0)
                {
                    int padding = total_width % 8;
                    int bytes_per_row = (int)System.Math.Ceiling(total_width / 8d);
                    // Rows are (total_width + 7) >> 3 bytes long: for total_width 13 and
                    // class_height 4 that is 2 bytes a row and 8 in all. The long product guards
                    // the int allocation.
                    if (total_width < 0 || (long)class_height * (total_width + 7 >> 3) > int.MaxValue)
                        throw new System.IO.InvalidDataException("Invalid JBIG2 collective bitmap size.");

                    int data_size = class_height * (total_width + 7 >> 3);

                    short[] data = new short[data_size];
                    ByteUtil.WriteShorts(data);

                    short[][] rows = pyl.pyb(class_height, bytes_per_row);

                    int pos = 0;

                    for (int row = 0; row < class_height; row++)
                    {
                        for (int col = 0; col < bytes_per_row; col++)
                        {
                            rows[row][col] = data[pos];
                            pos++;
                        }
                    }

                    int y = 0;
                    int x = 0;

                    // Bits are written most-significant first, and the final byte of each row
                    // stops at the padding bit before y moves to the next row.
                    for (int row = 0; row < class_height; row++)
                    {
                        for (int col = 0; col < bytes_per_row; col++)
                        {
                            if (col == bytes_per_row - 1)
                            {
                                short last_byte = rows[row][col];

                                for (int bit = 7; bit >= padding; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int bit_value = (last_byte & mask) >> bit;
                                    collective_image.anio(x, y, bit_value);
                                    x++;
                                }

                                y++;
                                x = 0;
                            }
                            else
                            {
                                short current_byte = rows[row][col];

                                for (int bit = 7; bit >= 0; bit--)
                                {
                                    short mask = (short)(1 << bit);
                                    int bit_value = (current_byte & mask) >> bit;
                                    collective_image.anio(x, y, bit_value);
                                    x++;
                                }
                            }
                        }
                    }
                }
                else
                {
                    collective_image.anio(true, 0, false, false, (BitmapSurface)null, (short[])null, (short[])null, bitmap_size);
                }

                int x_offset = 0;

                // The collective bitmap is cut left to right into one sub-image per symbol of the
                // class, using the widths stored in class_widths.
                while (class_start < i)
                {
                    sub_images[start_pos + class_start] = collective_image.anio(x_offset, 0, class_widths[class_start], class_height);
                    x_offset += class_widths[class_start];
                    class_start++;
                }
            }
        }

        pyf = new BitmapSurface[pyd];

        int exported_count = 0;

        i = 0;

        bool do_export = false;

        // Export flags come as alternating runs that start with a skip run: for a total of 5
        // symbols, runs 2, 3 skip symbols 0–1 and export 2–4. The check stops a run from passing
        // the pool or overfilling pyf.
        while (i < start_pos + pye)
        {
            int run_length = 0;

            if (use_huffman)
                run_length = Reader.ahqu(pyj.ahqf).abpu();
            else
                run_length = Renderer.aboy(Renderer.aboz()).abpu();

            if (run_length < 0 || run_length > start_pos + pye - i || (do_export && run_length > pyd - exported_count))
                throw new System.IO.InvalidDataException("Invalid JBIG2 exported symbol run length.");

            if (do_export)
            {
                for (int cnt = 0; cnt < run_length; cnt++)
                {
                    pyf[exported_count++] = sub_images[i++];
                }
            }
            else
            {
                i += run_length;
            }

            do_export = !do_export;
        }

        int context_retained = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 1));

        // When retained, the context objects are replaced by what abpr() returns, so a later
        // dictionary that references this one can reuse them through pyh and pyi.
        if (!use_huffman && context_retained == 1)
        {
            pyh = pyh.abpr();

            if (refine_aggregate == 1)
                pyi = pyi.abpr();
        }

        // The stream is left byte aligned for the next segment.
        ByteUtil.AlignToByte();
    }

    private void ReadHeaderFields()
    {
        // Two bytes are read and combined by pzw into the flag word, and the later GetFlagValue
        // calls read fields from that word.
        short[] flag_bytes = new short[2];
        ByteUtil.WriteShorts(flag_bytes);

        int flags = pyk.pzw(flag_bytes);
        pyg.setFlags(flags);

        int num_sub_images = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));
        int num_bits_per_pixel = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));

        // Depending on two flag values, either four pairs or one pair of generic positions follow,
        // or none at all; the read order must match the stream.
        if (num_sub_images == 0)
        {
            if (num_bits_per_pixel == 0)
            {
                pym[0] = kpx();
                pyn[0] = kpx();
                pym[1] = kpx();
                pyn[1] = kpx();
                pym[2] = kpx();
                pyn[2] = kpx();
                pym[3] = kpx();
                pyn[3] = kpx();
            }
            else
            {
                pym[0] = kpx();
                pyn[0] = kpx();
            }
        }

        int sub_image_type = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));

        int num_sub_images_type = pyg.GetFlagValue(LanvoDex.Actions.PdfNamedAction.b("", 12));

        // Refinement positions are read only when the first of these two flags is non-zero and the
        // second is zero.
        if (sub_image_type != 0 && num_sub_images_type == 0)
        {
            pyo[0] = kpx();
            pyp[0] = kpx();
            pyo[1] = kpx();
            pyp[1] = kpx();
        }

        // Two four-byte groups follow, and pzv turns them into the exported count (pyd) and the
        // new-symbol count (pye) that BuildRows checks.
        short[] im_numbers = new short[4];
        ByteUtil.WriteShorts(im_numbers);
        int tmp_num_images = pyk.pzv(im_numbers);

        pyd = tmp_num_images;

        short[] mask_numbers = new short[4];
        ByteUtil.WriteShorts(mask_numbers);
        int tmp_num_masks = pyk.pzv(mask_numbers);

        pye = tmp_num_masks;
    }

    /// <summary>
    /// Returns the array itself rather than a copy, so callers see and can change the exported
    /// symbols.
    /// </summary>
    public BitmapSurface[] GetBlocks()
    {
        return pyf;
    }
}
