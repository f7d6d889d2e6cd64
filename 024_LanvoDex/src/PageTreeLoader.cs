/*
 * Reads a table from code at offsets held in procedureIdPlusLength and writes it back out with
 * recomputed offsets. The constructor builds pageIndex, then fills three parallel arrays: one
 * pageRefs entry, one pageObjects entry and one optional pageValues entry per item. Writing runs
 * UpdateFlags, ComputeOffsets and WriteData in that order, because the offsets must be stored
 * before WriteData serializes the parts.
 */
using System;
using System.Collections;

internal class PageTreeLoader : spr1422
{
    private spr540[] pageRefs;
    private spr3311 pageIndex;
    private spr653[] pageValues;
    private spr540[] pageObjects;

    public PageTreeLoader(spr1605 code, spr1886 package, spr653 storageDeclarations, spr540 procedureIdPlusLength, spr653 procedureCaches, spr653 cacheOffsets, spr653 cacheCounters, spr4840 supplementalData)
        : base(package, storageDeclarations, procedureIdPlusLength, procedureCaches, cacheOffsets, cacheCounters, supplementalData)
    {
        // Both aira() and aiqt() must be nonzero; otherwise the constructor throws.
        if (procedureIdPlusLength.aira() != 0 && procedureIdPlusLength.aiqt() != 0)
        {
            code.aelj(procedureIdPlusLength.aira());
            this.pageIndex = spr3311.wjw(code, cacheCounters.adar());

            code.aelj(procedureIdPlusLength.aiqt());
            spr653 nameOffsets = code.aeln();
            this.pageRefs = new spr540[nameOffsets.adar()];
            this.pageObjects = new spr540[nameOffsets.adar()];
            // All three arrays have the item count of the list read at aiqt(), and index i refers
            // to the same item in each.
            this.pageValues = new spr653[nameOffsets.adar()];

            int i = 0;
            while (i < nameOffsets.adar())
            {
                spr540 nameOffset = spr1357.yit(nameOffsets.adaq(i));
                this.pageRefs[i] = nameOffset;

                // An item whose aiqu() is zero has no data to read, so it is rejected.
                if (nameOffset.aiqu() == 0)
                    throw new InvalidOperationException("");

                code.aelj(nameOffset.aiqu());
                spr540 pageObject = spr1357.yit(code.aelk(nameOffset.aiqw()));
                this.pageObjects[i] = pageObject;

                // A zero aiqy() means the item has no value list; the null stored here is what
                // UpdateFlags, ComputeOffsets and WriteData test.
                if (pageObject.aiqy() == 0)
                {
                    this.pageValues[i] = null;
                }
                else
                {
                    // aiqy() is relative to the item's own aiqu(), not to the start of code.
                    code.aelj(nameOffset.aiqu() + pageObject.aiqy());
                    this.pageValues[i] = code.aeln();
                }

                i++;
            }
        }
        else
        {
            throw new InvalidOperationException("");
        }
    }

    public override void __n5feceb66ffc86f38d952786c(FontWriter2 writer)
    {
        this.UpdateFlags();
        this.ComputeOffsets();
        this.WriteData(writer);
    }

    private void UpdateFlags()
    {
        reu.aird();
        reu.aiqr();
        // reu.aiqz() is called only when req is absent.
        if (req == null)
        {
            reu.aiqz();
        }

        int length = 0;
        while (length < this.pageRefs.Length)
        {
            this.pageRefs[length].aiqz();
            this.pageRefs[length].aird();

            // aiqv() is called only on objects whose item has no value list.
            if (this.pageValues[length] == null)
                this.pageObjects[length].aiqv();

            length++;
        }
    }

    private void ComputeOffsets()
    {
        int headerSize = reu.airb();
        int size2 = spr653.adar(1, headerSize);
        // offset is the combined size of the parts that WriteData emits before req, in the same
        // order: res, rew, a one-item list of headerSize (size2), ret and rer.
        int offset = res.aelp() + rew.adap() + size2 + ret.adap() + rer.adap();

        int reqSize = 0;
        if (req != null)
        {
            reu.aiqr(offset);
            reqSize = req.llg();
        }

        // req, when present, sits at offset, so the following part starts reqSize bytes later.
        reu.aiqs(offset + reqSize);
        reu.aiqt(reu.aira() + this.pageIndex.wjw());
        reu.aiqw(reu.aiqs() + rev.adap());

        int offset0 = 0;
        {
            int i0 = 0;
            while (i0 < this.pageRefs.Length)
            {
                offset0 += this.pageRefs[i0].airb();
                i0++;
            }
        }

        // size3 is the size of the list WriteOffsets emits, so pcOffset starts right after it.
        int size3 = spr653.adar(this.pageRefs.Length, offset0);
        int pcOffset = reu.aiqt() + size3;

        {
            int i0 = 0;
            while (i0 < this.pageRefs.Length)
            {
                // Items are laid out back to back: with pcOffset 100, a 10-byte object and a
                // 4-byte value list, the next item starts at 114.
                this.pageRefs[i0].aiqv(pcOffset);
                int pcLength = this.pageObjects[i0].airb();

                this.pageRefs[i0].aiqx(pcLength);

                int nameReqSize = 0;
                if (this.pageValues[i0] != null)
                {
                    // The value list is written right after its object, so its position relative
                    // to the item is pcLength.
                    this.pageObjects[i0].aiqz(pcLength);
                    nameReqSize = this.pageValues[i0].adap();
                }

                pcOffset += pcLength + nameReqSize;

                i0++;
            }
        }
    }

    private void WriteData(FontWriter2 writer)
    {
        // Most parts go through wrapper, but each page object is written to the raw writer.
        spr2030 wrapper = new spr2030(writer);
        res.aelp(wrapper);
        rew.adar(wrapper);
        this.rey(wrapper);
        ret.adar(wrapper);
        rer.adar(wrapper);

        if (req != null)
            req.llg(wrapper);

        this.pageIndex.wjw(wrapper);
        rev.adar(wrapper);
        this.WriteOffsets(wrapper);

        int i = 0;
        while (i < this.pageObjects.Length)
        {
            this.pageObjects[i].aird(writer);
            if (this.pageValues[i] != null)
                this.pageValues[i].adar(wrapper);
            i++;
        }
    }

    /**
     * Writes the offsets of the page references.
     */
    private void WriteOffsets(spr2030 wrapper)
    {
        // The list holds one airc() per pageRefs entry, in array order.
        ArrayList offsets = new ArrayList();
        int i = 0;
        while (i < this.pageRefs.Length)
        {
            offsets.Add(this.pageRefs[i].airc());

            i++;
        }

        spr653 offsetWrpper = new spr653(offsets);
        offsetWrpper.adar(wrapper);
    }
}
