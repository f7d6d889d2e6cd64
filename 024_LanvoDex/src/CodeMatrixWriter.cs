/*
 * Decodes a grid of symbols from the stream and renders them into one tile. The stream is read in
 * a fixed order: flags, six grid parameters, the symbol set, then one bit plane per id bit, so the
 * read order must not change. Symbol ids are rebuilt from those planes. Each in-range, unmasked id
 * is drawn at a grid position given in 1/256-pixel units. The finished tile is either composited
 * onto an existing page bitmap or stored as a new result, chosen by the constructor flag.
 */
using LanvoDex.Actions;

internal partial class CodeMatrixWriter : MatrixWriterBase {
  internal CodeMatrixWriter(DecodingContext arg, bool needSetOff) : base(arg) {
    flags = new FlagStore();
    lookup = new CodeEncoder();
    invertColors = needSetOff;
  }

  public override void __n5feceb66ffc86f38d952786c() {
    base.__n5feceb66ffc86f38d952786c();
    // Must run before any GetFlagValue call, because every later decision reads these flags.
    LoadFlags();

    // Four values are read from 4-element codes via luk and two from 2-element codes via lul, each
    // into a fresh array.
    short[] ai = new short[4];
    hjf.aduj(ai);
    int nc_count = lookup.luk(ai);
    ai = new short[4];
    hjf.aduj(ai);
    int nr_count = lookup.luk(ai);
    ai = new short[4];
    hjf.aduj(ai);
    int wc_count = lookup.luk(ai);
    ai = new short[4];
    hjf.aduj(ai);
    int wr_count = lookup.luk(ai);
    ai = new short[2];
    hjf.aduj(ai);
    int wi = lookup.lul(ai);
    ai = new short[2];
    hjf.aduj(ai);
    int hi = lookup.lul(ai);

    int[] ida = hjb.jlg();
    DecoderBase v = hjf.adun(ida[0]);
    SymbolBlock widgetSet = (SymbolBlock) v;
    int symbolCount = widgetSet.vei();
    if (symbolCount <= 0) {
      throw new System.IO.InvalidDataException("Empty symbol set.");
    }

    // count the bits needed to address a symbol
    int curr_widget = 0;
    // Finds the bits per id as the smallest n with 2^n >= count. For 5 symbols, curr_bit goes 1,
    // 2, 4, 8, giving 3 planes. For 1 symbol there are no planes, and every id stays 0.
    int curr_bit = 1;
    while (curr_bit < widgetSet.vei()) {
      curr_widget++;
      curr_bit = curr_bit << 0x01;
    }

    // The first symbol's size is used as the extent for the off-region test below.
    ImageTile fl_cell = widgetSet.vej()[0];
    int sa_x = fl_cell.acok();
    int sa_y = fl_cell.acol();
    bool rotate_flag = flags.GetFlagValue(PdfNamedAction.b("", 16)) != 0;
    int fl_rot_flags = flags.GetFlagValue(PdfNamedAction.b("", 16));
    if (!rotate_flag) {
      hjd.thk(fl_rot_flags, (MatrixSink) null);
      hjd.thl();
    }

    int cell_flag = flags.GetFlagValue(PdfNamedAction.b("", 16));
    ImageTile target = new ImageTile(ltz, lua, hjd, hjc, hje);
    target.acol(cell_flag);
    bool skipEnabled = flags.GetFlagValue(PdfNamedAction.b("", 16)) != 0;
    ImageTile skipMask = null;
    if (skipEnabled) {
      // mark the cells that fall outside the region
      skipMask = new ImageTile(nc_count, nr_count, hjd, hjc, hje);
      skipMask.acol(0);
      for (int row = 0; row < nr_count; row++) {
        for (int col = 0; col < nc_count; col++) {
          // Columns step by (wi, -hi) and rows by (hi, wi). For example, wc=wr=0, hi=0, wi=256,
          // row 1, col 2 gives x=512 and y=256, which is pixel (2, 1).
          int x = wc_count + row * hi + col * wi;
          int y = wr_count + row * wi - col * hi;
          if ((x + sa_x) >> 8 <= 0 || x >> 8 >= ltz || (y + sa_y) >> 8 <= 0 || y >> 8 >= lua) {
            skipMask.acol(row, col, 1);
          }
        }
      }
    }

    // The product is computed in long so an int overflow of the array size is rejected.
    if (nc_count < 0 || nr_count < 0 || (long) nc_count * nr_count > int.MaxValue) {
      throw new System.IO.InvalidDataException("Invalid grid size.");
    }
    int[] symbolIds = new int[nc_count * nr_count];
    short[] prev_coord_shift = new short[4];
    short[] curr_coord_shift = new short[4];
    prev_coord_shift[0] = (short) (fl_rot_flags <= 1 ? 3 : 2);
    curr_coord_shift[0] = -1;
    prev_coord_shift[1] = -3;
    curr_coord_shift[1] = -1;
    prev_coord_shift[2] = 2;
    curr_coord_shift[2] = -2;
    prev_coord_shift[3] = -2;
    curr_coord_shift[3] = -2;

    // read the symbol ids one bit plane at a time
    for (int plane = curr_widget - 1; plane >= 0; plane--) {
      ImageTile bitPlane = new ImageTile(nc_count, nr_count, hjd, hjc, hje);
      bitPlane.acol(rotate_flag, fl_rot_flags, false, skipEnabled, skipMask,
        prev_coord_shift, curr_coord_shift, -1);
      int index = 0;
      for (int row = 0; row < nr_count; row++) {
        for (int col = 0; col < nc_count; col++) {
          // Because & binds tighter than ^, the read bit is XORed with the bit taken from the
          // previous plane. Planes 1 then 1 give bits 1 and 0, so the id is 2.
          int bit = bitPlane.acom(col, row) ^ symbolIds[index] & 1;
          symbolIds[index] = symbolIds[index] << 1 | bit;
          index++;
        }
      }
    }

    // place the symbols
    int combination = flags.GetFlagValue(PdfNamedAction.b("", 16));
    int cell = 0;
    for (int row = 0; row < nr_count; row++) {
      int pos_x = wc_count + row * hi;
      int pos_y = wr_count + row * wi;
      for (int col = 0; col < nc_count; col++) {
        // Masked cells and ids outside the symbol count are skipped without error.
        if ((!skipEnabled || skipMask.acom(row, col) != 1) &&
            symbolIds[cell] >= 0 && symbolIds[cell] < symbolCount) {
          ImageTile symbol = widgetSet.vej()[symbolIds[cell]];
          target.acol(symbol, pos_x >> 8, pos_y >> 8, (long) combination);
        }
        pos_x += wi;
        pos_y -= hi;
        cell++;
      }
    }

    // In this branch the tile is drawn onto the page bitmap at (lub, luc), and the method returns
    // without storing target.
    if (invertColors) {
      BitmapSource source = hjf.adui(hjb.jlh());
      ImageTile page = source.nig();
      int operation = lud.GetFlagValue(PdfNamedAction.b("", 16));
      page.acol(target, lub, luc, (long) operation);
      return;
    }
    target.acoj = hjb.jlb();
    hjf.aduj(target);
  }

  private void LoadFlags() {
    short value = hjf.adur();
    flags.setFlags(value);
  }
}
