/*
 * Decodes one region from a stream of flags and tables, then either overlays it onto a page image
 * or hands it back to the reader object kop. The public method first lets the base class run, then
 * vez loads the flag sets veq and ver and the short pairs veu and vev that later calls read.
 * Bitmap pages are gathered from the decoders listed in kol, optional lookup tables and a
 * run-coded per-page table are built, and all of it is passed to BitImage.DecodeTile. The
 * constructor's pkf_present choice, kept in vet, selects between overlay and hand-back.
 */
using System.Collections;
using LanvoDex.Actions;
internal partial class TableSerializer : TableWriterBase
{
    public override void __n5feceb66ffc86f38d952786c()
    {
        int flagKey = 15;
        // The base call and vez must run before any flag lookup below, since veq and ver are only
        // filled by vez.
        base.__n5feceb66ffc86f38d952786c();
        vez();
        short[] Flag = new short[4];
        kop.apar(Flag);
        ves = vex.pyl(Flag);
        int NumData = kol.ndb();
        int[] FieldOffset = kol.ndc();
        ArrayList FieldList = new ArrayList();
        ArrayList KidsList = new ArrayList();
        int TotalNumSon = 0;
        // Decoders whose ncz() is 0 must be FaxDecoder or the cast throws; their pages are
        // counted, those returning 53 go to FieldList, and any other value is skipped.
        for (int cnt = 0; cnt < NumData; cnt++)
        {
            DecoderBase kidsTuple = kop.apav(FieldOffset[cnt]);
            int NumTupleKids = kidsTuple.kol.ncz();
            if (NumTupleKids == 0)
            {
                KidsList.Add(kidsTuple);
                TotalNumSon += ((FaxDecoder)kidsTuple).GetPageCount();
            }
            else if (NumTupleKids == 53)
            {
                FieldList.Add(kidsTuple);
            }
        }
        int SymbolCodeLength = 0;
        // Computes the bits needed to number TotalNumSon pages: for 5 pages range runs 1, 2, 4 and
        // stops at 8, giving 3; for 0 or 1 page it stays 0.
        for (int range = 1; range < TotalNumSon; range <<= 1)
        {
            SymbolCodeLength++;
        }
        int k = 0;
        BitImage[] kids = new BitImage[TotalNumSon];
        // Pages are concatenated in KidsList order, so each GetPages result must be as long as its
        // GetPageCount or the kids array overflows.
        foreach (DecoderBase kidsTuple in KidsList)
        {
            if (kidsTuple.kol.ncz() != 0)
            {
                continue;
            }
            BitImage[] skids = ((FaxDecoder)kidsTuple).GetPages();
            for (int j = 0; j < skids.Length; j++)
            {
                kids[k] = skids[j];
                k = k + 1;
            }
        }
        int[][] TempArray16 = null;
        int[][] TempArray15 = null;
        int[][] TempArray13 = null;
        int[][] TempArray11 = null;
        int[][] TempArray10 = null;
        int[][] TempArray9 = null;
        int[][] TempArray8 = null;
        int[][] TempArray2 = null;
        // Each selection below picks one of fixed vew tables; a value with no matching branch
        // leaves that array null. TempArray10, 9 and 8 share the same two choices as TempArray11.
        bool hasIndirectReferences = veq.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
        if (hasIndirectReferences)
        {
            int selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray16 = vew.ahpf;
            }
            else if (selection == 1)
            {
                TempArray16 = vew.ahpg;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray15 = vew.ahph;
            }
            else if (selection == 1)
            {
                TempArray15 = vew.ahpi;
            }
            else if (selection == 2)
            {
                TempArray15 = vew.ahpj;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray13 = vew.ahpk;
            }
            else if (selection == 1)
            {
                TempArray13 = vew.ahpl;
            }
            else if (selection == 2)
            {
                TempArray13 = vew.ahpm;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray11 = vew.ahpn;
            }
            else if (selection == 1)
            {
                TempArray11 = vew.ahpo;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray10 = vew.ahpn;
            }
            else if (selection == 1)
            {
                TempArray10 = vew.ahpo;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray9 = vew.ahpn;
            }
            else if (selection == 1)
            {
                TempArray9 = vew.ahpo;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray8 = vew.ahpn;
            }
            else if (selection == 1)
            {
                TempArray8 = vew.ahpo;
            }
            selection = ver.GetFlagValue(PdfNamedAction.b("", flagKey));
            if (selection == 0)
            {
                TempArray2 = vew.ahpa;
            }
        }
        // runTable has 36 rows; data has one row per page plus a final row used as an end marker.
        int[][] runTable = vey.pwt(36, 4);
        int[][] data = vey.pwt(TotalNumSon + 1, 4);
        if (hasIndirectReferences)
        {
            kop.apat();
            // Rows 0 to 31 map codes 0 to 31 to literal values, each with a length read via
            // kop.apau(4).
            for (int idx = 0; idx < 32; idx++)
            {
                int[] row = {idx, kop.apau(4), 0, 0};
                runTable[idx] = row;
            }
            // Codes 259, 515 and 523 mark runs, with 2, 3 and 7 in the third column; row 35 holds
            // vew.ahoz as the table's last row before vew.ahpp processes the first 35.
            int[] I_264 = {259, kop.apau(4), 2, 0};
            runTable[32] = I_264;
            int[] I_265 = {515, kop.apau(4), 3, 0};
            runTable[33] = I_265;
            int[] I_266 = {523, kop.apau(4), 7, 0};
            runTable[34] = I_266;
            int[] I_267 = {0, 0, vew.ahoz};
            runTable[35] = I_267;
            runTable = vew.ahpp(runTable, 35);
            for (int idx = 0; idx < TotalNumSon; idx++)
            {
                int[] row = {idx, 0, 0, 0};
                data[idx] = row;
            }
            int dataPres = 0;
            while (dataPres < TotalNumSon)
            {
                // Codes above 512 write zeros and codes 257 to 512 repeat the previous value, in
                // both cases runCode minus the offset times, clipped at TotalNumSon; e.g. 515
                // writes three zeros and 259 copies the previous value three times. Any smaller
                // code is stored as the value itself.
                int runCode = kom.ahpp(runTable).abok();
                if (runCode > 512)
                {
                    runCode -= 512;
                    while (runCode != 0 && dataPres < TotalNumSon)
                    {
                        data[dataPres++][1] = 0;
                        runCode--;
                    }
                }
                else if (runCode > 256)
                {
                    runCode -= 256;
                    while (runCode != 0 && dataPres < TotalNumSon)
                    {
                        data[dataPres][1] = data[dataPres - 1][1];
                        dataPres++;
                        runCode--;
                    }
                }
                else
                {
                    data[dataPres++][1] = runCode;
                }
            }
            // The extra row gets the same vew.ahoz marker layout as row 35 of runTable before
            // vew.ahpp runs on the page rows.
            data[TotalNumSon][1] = 0;
            data[TotalNumSon][2] = vew.ahoz;
            data = vew.ahpp(data, TotalNumSon);
            kop.apat();
        }
        else
        {
            // Without indirect references no per-page table is passed and SymbolCodeLength is
            // given to kon instead.
            data = null;
            kon.abob(SymbolCodeLength);
            kon.aboc();
        }
        // These values are forwarded unchanged to DecodeTile, apart from keyIsIntermediate and
        // NodeLevel, which also drive the kon.abno call.
        bool keyIsIntermediate = veq.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
        int flagTemp = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        int flagTemp2 = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        int flagTemp3 = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        bool isDuplicatesOk = veq.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
        int flagTemp4 = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        int flagTemp5 = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        int NodeLevel = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        if (keyIsIntermediate)
        {
            // This runs before BitImage is built from kon, so the region sees the NodeLevel
            // setting.
            kon.abno(NodeLevel, (DecodeNode)null);
        }
        BitImage region = new BitImage(pya, pyb, kon, kom, koo);
        region.DecodeTile(hasIndirectReferences, keyIsIntermediate, ves, flagTemp, TotalNumSon, data, SymbolCodeLength, kids, flagTemp2, flagTemp3, isDuplicatesOk, flagTemp4, flagTemp5, TempArray16, TempArray15, TempArray13, TempArray11, TempArray10, TempArray9, TempArray8, TempArray2, NodeLevel, veu, vev, kop);
        // vet comes from pkf_present in the constructor: true draws the region onto the page found
        // through kol.ndd() at pyc, pyd; false stores it through kop.apar.
        if (vet)
        {
            DocumentWriter page = kop.apaq(kol.ndd());
            BitImage pageImage = page.tdi();
            int combination = pye.GetFlagValue(PdfNamedAction.b("", flagKey));
            pageImage.Overlay(region, pyc, pyd, combination);
        }
        else
        {
            region.Spare = kol.ncx();
            kop.apar(region);
        }
        // Runs on both paths as the last step.
        kop.apat();
    }
    private void vez()
    {
        int flagKey = 11;
        short[] Flag = new short[2];
        kop.apar(Flag);
        veq.setFlags(vex.pym(Flag));
        // ver is read only when this flag is set; otherwise it keeps the flags it already had.
        if (veq.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0)
        {
            short[] Flag_200 = new short[2];
            kop.apar(Flag_200);
            ver.setFlags(vex.pym(Flag_200));
        }
        bool refine = veq.GetFlagValue(PdfNamedAction.b("", flagKey)) != 0;
        int refineTemplate = veq.GetFlagValue(PdfNamedAction.b("", flagKey));
        // The four kos() reads alternate veu and vev, so the order must match the stream; without
        // this branch both arrays keep their earlier values, all zero on a new instance.
        if (refine && refineTemplate == 0)
        {
            veu[0] = kos();
            vev[0] = kos();
            veu[1] = kos();
            vev[1] = kos();
        }
    }

    public TableSerializer(DecoderContext _kob, bool pkf_present) : base(_kob)
    {
        veq = new PageFlagSet();
        ver = new StreamFlagSet();
        veu = new short[2];
        vev = new short[2];
        vew = new ArrayReader();
        vex = new BitPacker();
        vey = new RowBuilder();
        // vet is fixed per instance and decides the final step of the decode method.
        vet = pkf_present;
    }

}
