internal partial class FormulaEvaluator4
{
    /// <summary>
    /// Fetches the workbook through the aqry chain, then builds shapes from LayoutFactory in a
    /// fixed sequence. Each of the first four shapes goes to its writer before the next is built.
    /// The ten parts are all built first and then handed to aqtp together.
    /// </summary>
    private void aquf()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqpv(workbook);
        aquw(shape1);
        SheetShape shape2 = LayoutFactory.aqpw(workbook);
        // shape2 goes to both aqux and aquy, in that order, so one factory result feeds two
        // writers.
        aqux(shape2);
        aquy(shape2);
        SheetShape shape3 = LayoutFactory.aqpx(workbook);
        aqut(shape3);
        SheetShape shape4 = LayoutFactory.aqpy(workbook);
        aqum(shape4);
        SheetShape part1 = LayoutFactory.aqpz(workbook);
        SheetShape part2 = LayoutFactory.aqqa(workbook);
        SheetShape part3 = LayoutFactory.aqqb(workbook);
        SheetShape part4 = LayoutFactory.aqqc(workbook);
        SheetShape part5 = LayoutFactory.aqqd(workbook);
        SheetShape part6 = LayoutFactory.aqqe(workbook);
        SheetShape part7 = LayoutFactory.aqqf(workbook);
        SheetShape part8 = LayoutFactory.aqqg(workbook);
        SheetShape part9 = LayoutFactory.aqqh(workbook);
        SheetShape part10 = LayoutFactory.aqqi(workbook);
        // aqtp takes eleven positional slots here, and the null fills the eighth slot between
        // part7 and part8. Adding or removing an argument would shift every later part into a
        // different slot.
        aqtp(part1, part2, part3, part4, part5, part6, part7, null, part8, part9, part10);
        SheetShape last = LayoutFactory.aqqj(workbook);
        // The closing shape goes through a separate single-argument aqtp call after the
        // eleven-slot call.
        aqtp(last);
    }

    /// <summary>
    /// Follows the same sequence as aquf with its own factory methods. It adds a step that builds
    /// three shapes and passes them together to aqvc before the parts.
    /// </summary>
    private void aqug()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqqk(workbook);
        aquw(shape1);
        SheetShape shape2 = LayoutFactory.aqql(workbook);
        aqux(shape2);
        aquy(shape2);
        SheetShape shape3 = LayoutFactory.aqqm(workbook);
        aqut(shape3);
        SheetShape shape4 = LayoutFactory.aqqn(workbook);
        aqum(shape4);
        SheetShape group1 = LayoutFactory.aqqo(workbook);
        SheetShape group2 = LayoutFactory.aqqp(workbook);
        SheetShape group3 = LayoutFactory.aqqq(workbook);
        aqvc(group1, group2, group3);
        SheetShape part1 = LayoutFactory.aqqr(workbook);
        SheetShape part2 = LayoutFactory.aqqs(workbook);
        SheetShape part3 = LayoutFactory.aqqt(workbook);
        SheetShape part4 = LayoutFactory.aqqu(workbook);
        SheetShape part5 = LayoutFactory.aqqv(workbook);
        SheetShape part6 = LayoutFactory.aqqw(workbook);
        // Six parts spread over eleven slots, with nulls in slots 2, 3, 5, 6 and 8, so each part's
        // position is fixed by where it sits in this list.
        aqtp(part1, null, null, part2, null, null, part3, null, part4, part5, part6);
        SheetShape last = LayoutFactory.aqqx(workbook);
        aqtp(last);
    }

    /// <summary>
    /// Unlike aquf and aqug, this has no aquw step and starts with the aqux/aquy pair on its first
    /// shape.
    /// </summary>
    private void aquh()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqqy(workbook);
        aqux(shape1);
        aquy(shape1);
        SheetShape shape2 = LayoutFactory.aqqz(workbook);
        aqut(shape2);
        SheetShape shape3 = LayoutFactory.aqra(workbook);
        aqum(shape3);
        SheetShape keyed1 = LayoutFactory.aqrb(workbook);
        SheetShape keyed2 = LayoutFactory.aqrc(workbook);
        SheetShape keyed3 = LayoutFactory.aqrd(workbook);
        // The arguments alternate shape and key, with the integers cast to CellKey. The keys run
        // 19, 21, 20 rather than ascending, so each must stay right after its shape.
        aqtp(keyed1, (CellKey)19, keyed2, (CellKey)21, keyed3, (CellKey)20);
        SheetShape part1 = LayoutFactory.aqre(workbook);
        SheetShape part2 = LayoutFactory.aqrf(workbook);
        SheetShape part3 = LayoutFactory.aqrg(workbook);
        SheetShape part4 = LayoutFactory.aqrh(workbook);
        SheetShape part5 = LayoutFactory.aqri(workbook);
        SheetShape part6 = LayoutFactory.aqrj(workbook);
        SheetShape part7 = LayoutFactory.aqrk(workbook);
        // Seven parts with nulls in slots 2, 3, 5 and 8.
        aqtp(part1, null, null, part2, null, part3, part4, null, part5, part6, part7);
        SheetShape last = LayoutFactory.aqrl(workbook);
        aqtp(last);
    }

    /// <summary>
    /// Same shape as aquh, without the keyed step.
    /// </summary>
    private void aqui()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqrm(workbook);
        aqux(shape1);
        aquy(shape1);
        SheetShape shape2 = LayoutFactory.aqrn(workbook);
        aqut(shape2);
        SheetShape shape3 = LayoutFactory.aqro(workbook);
        aqum(shape3);
        SheetShape part1 = LayoutFactory.aqrp(workbook);
        SheetShape part2 = LayoutFactory.aqrq(workbook);
        SheetShape part3 = LayoutFactory.aqrr(workbook);
        SheetShape part4 = LayoutFactory.aqrs(workbook);
        SheetShape part5 = LayoutFactory.aqrt(workbook);
        SheetShape part6 = LayoutFactory.aqru(workbook);
        // part1 fills both the first and second slots. Nulls sit in slots 3, 6, 9 and 11, so the
        // last slot is empty here.
        aqtp(part1, part1, null, part2, part3, null, part4, part5, null, part6, null);
        SheetShape last = LayoutFactory.aqrv(workbook);
        aqtp(last);
    }

    /// <summary>
    /// Reuses factory methods that aqto and aquk also call. aqfn, aqfo, aqgp and aqgq are called
    /// here with the workbook alone, while those methods pass an extra flag.
    /// </summary>
    private void aquj()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqez(workbook);
        aquw(shape1);
        SheetShape shape2 = LayoutFactory.aqrw(workbook);
        aqux(shape2);
        aquy(shape2);
        SheetShape shape3 = LayoutFactory.aqrx(workbook);
        aqut(shape3);
        SheetShape shape4 = LayoutFactory.aqfn(workbook);
        aqum(shape4);
        SheetShape part1 = LayoutFactory.aqfo(workbook);
        SheetShape part2 = LayoutFactory.aqfp(workbook);
        SheetShape part3 = LayoutFactory.aqgp(workbook);
        SheetShape part4 = LayoutFactory.aqgq(workbook);
        SheetShape part5 = LayoutFactory.aqkb(workbook);
        SheetShape part6 = LayoutFactory.aqkc(workbook);
        SheetShape part7 = LayoutFactory.aqkv(workbook);
        SheetShape part8 = LayoutFactory.aqls(workbook);
        SheetShape part9 = LayoutFactory.aqlt(workbook);
        // part6 fills both the seventh and eighth slots.
        aqtp(part1, null, part2, part3, part4, part5, part6, part6, part7, part8, part9);
        SheetShape last = LayoutFactory.aqmm(workbook);
        aqtp(last);
    }

    /// <summary>
    /// Builds its section from a longer sequence. It copies one row of records into a target shape,
    /// writes rows, and derives a flag that picks factory variants and gates an extra label scan.
    /// It finishes by passing a closing shape to the one-argument aquk.
    /// </summary>
    private void aqto()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqfk(workbook);
        aquw(shape1);
        SheetShape shape2 = LayoutFactory.aqff(workbook);
        aqux(shape2);
        SheetShape shape3 = LayoutFactory.aqfq(workbook);
        aqus(shape3);
        SheetShape shape4 = LayoutFactory.aqfr(workbook);
        aqut(shape4);
        SheetShape shape5 = LayoutFactory.aqfb(workbook);
        aqva(shape5);
        SheetShape shape6 = LayoutFactory.aqfa(workbook);
        aquz(shape6);
        SheetShape shape7 = LayoutFactory.aqfl(workbook);
        aqvb(shape7);
        SheetShape labels = LayoutFactory.aqfs(workbook);
        // The same labels shape fills all three arguments of aqtq.
        aqtq(labels, labels, labels);
        SheetShape target = LayoutFactory.aqfg(workbook);
        // The copy loop starts at column enn - enj and stops before aqtb. For example, with enn =
        // 5 and enj = 2 it copies columns 3 up to aqtb - 1. If span is at least aqtb, nothing is
        // copied.
        int span = aqry.enn - aqry.enj;
        int row = 0;
        // Row 1 of both arrays is used when anwf() is positive; otherwise row 0.
        if (aqry.epy().anwf() > 0)
        {
            row = 1;
        }
        for (int column = span; column < aqtb; column++)
        {
            // A fresh CellFormat per column means no format object is shared between copied
            // records.
            CellFormat format = new CellFormat();
            // eou and aqtc are read with the same [row, column] index, so both must cover every
            // column up to aqtb on the chosen row.
            RecordCopier.CopyRecordWithIndex(aqry.eou[row, column], target, format, 22, aqtc[row, column]);
        }
        SheetShape rows = LayoutFactory.aqfh(workbook);
        SheetShape rowItems = LayoutFactory.aqfi(workbook);
        // rowItems is passed as both the second and third argument.
        WriteRows(rows, rowItems, rowItems);
        // The returned shape is not kept.
        LayoutFactory.aqfj(workbook);
        // shape1, already passed to aquw at the start, is reused here with aquv after the rows are
        // written.
        aquv(shape1);
        SheetShape section = LayoutFactory.aqfm(workbook);
        aquu(section);
        // The flag is computed once and used twice: for the aqfn/aqfo variants and to decide on
        // the extra label block below.
        bool enabled = NormalizeValue(aqry.epz());
        SheetShape first = LayoutFactory.aqfn(workbook, enabled);
        SheetShape second = LayoutFactory.aqfo(workbook, enabled);
        // first is passed on both sides of second.
        aqtp(first, second, first);
        SheetShape group1 = LayoutFactory.aqfv(workbook);
        SheetShape group2 = LayoutFactory.aqfw(workbook);
        SheetShape group3 = LayoutFactory.aqfx(workbook);
        aqvc(group1, group2, group3);
        // The aqnd shape is built and scanned only when the flag is true.
        if (enabled)
        {
            SheetShape extra = LayoutFactory.aqnd(workbook);
            ScanLabels(extra);
        }
        SheetShape closing = LayoutFactory.aqfd(workbook);
        // This calls the one-parameter aquk overload, not the parameterless aquk defined below, so
        // it is not recursion.
        aquk(closing);
        SheetShape tail1 = LayoutFactory.aqfz(workbook);
        aqvc(tail1);
        SheetShape tail2 = LayoutFactory.aqfy(workbook);
        aqvd(tail2);
        SheetShape last = LayoutFactory.aqga(workbook);
        aqtp(last);
    }

    /// <summary>
    /// Mirrors aqto with its own factory methods and copies the same row of records. It has no
    /// aqfj/aquv step and calls aqtp on first/second before aquu, whereas aqto does the reverse. It
    /// passes one group to aqvc and the three tail shapes together at the end.
    /// </summary>
    private void aquk()
    {
        Workbook2 workbook = aqry.emy.rlm.jso().acym();
        SheetShape shape1 = LayoutFactory.aqgg(workbook);
        aquw(shape1);
        SheetShape shape2 = LayoutFactory.aqge(workbook);
        aqva(shape2);
        SheetShape shape3 = LayoutFactory.aqgd(workbook);
        aquz(shape3);
        SheetShape shape4 = LayoutFactory.aqgh(workbook);
        aqus(shape4);
        SheetShape shape5 = LayoutFactory.aqgi(workbook);
        aqut(shape5);
        SheetShape shape6 = LayoutFactory.aqgj(workbook);
        aqvb(shape6);
        SheetShape labels = LayoutFactory.aqgn(workbook);
        aqtq(labels, labels, labels);
        SheetShape target = LayoutFactory.aqgk(workbook);
        // The same column range and row choice as in aqto. If span is at least aqtb, the loop
        // copies nothing.
        int span = aqry.enn - aqry.enj;
        int row = 0;
        if (aqry.epy().anwf() > 0)
        {
            row = 1;
        }
        for (int column = span; column < aqtb; column++)
        {
            CellFormat format = new CellFormat();
            RecordCopier.CopyRecordWithIndex(aqry.eou[row, column], target, format, 22, aqtc[row, column]);
        }
        SheetShape rows = LayoutFactory.aqgl(workbook);
        SheetShape rowItems = LayoutFactory.aqgm(workbook);
        WriteRows(rows, rowItems, rowItems);
        // The flag selects the aqgp/aqgq variants and gates the aqnd scan further down.
        bool enabled = NormalizeValue(aqry.epz());
        SheetShape first = LayoutFactory.aqgp(workbook, enabled);
        SheetShape second = LayoutFactory.aqgq(workbook, enabled);
        aqtp(first, second, first);
        SheetShape section = LayoutFactory.aqgo(workbook);
        aquu(section);
        SheetShape group = LayoutFactory.aqgv(workbook);
        aqvc(group);
        if (enabled)
        {
            SheetShape extra = LayoutFactory.aqnd(workbook);
            ScanLabels(extra);
        }
        SheetShape closing = LayoutFactory.aqfd(workbook);
        // As in aqto, this goes to the one-parameter aquk overload, not back into this method.
        aquk(closing);
        SheetShape tail1 = LayoutFactory.aqgr(workbook);
        SheetShape tail2 = LayoutFactory.aqgs(workbook);
        SheetShape tail3 = LayoutFactory.aqgt(workbook);
        aqvc(tail1, tail2, tail3);
        SheetShape last = LayoutFactory.aqgu(workbook);
        aqtp(last);
    }
}
