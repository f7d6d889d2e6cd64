/*
 * Writes mail merge recipient settings through the writer obtained in Attach, one named value per
 * call. Attach must run before any Write method, because mby is set only there. Each recipient is
 * written as its own group, opened by omd and closed by ome.
 */
using System.Text;
using WelriTec.Collections;
using WelriTec;

internal partial class RecipientDataWriter : RecipientWriterBase
{
    public RecipientDataWriter()
    {
    }

    internal void Attach(MailMergeTarget document, AuthorSource api)
    {
        mby = api.__n4523540f1504cd17100c4835();
        mbx(document, (AttributeSource) api);
    }

    protected override void WriteText(string val)
    {
        mby.omu(ColumnCollection.b("緲緭緦緱練緲緤緹緩緥緹緩", 18), val);
    }

    protected override void WriteLabel(string val)
    {
        mby.omu(ColumnCollection.b("緲緭緦緳", 6), val);
    }

    protected override void WriteValue(string val)
    {
        mby.omu(ColumnCollection.b("練緮緥緳緱緦緳緩緥緭", 18), val);
    }

    protected override void WriteSelection(MailMergeSettings api)
    {
        // The value from kdc is converted by MergeFieldNames.afeq before it is written, and the
        // extra integer entry is written only when kcy is true.
        mby.omu(ColumnCollection.b("練緺緼緷緯緶緉緜緒緶緉緳緭緺緹緒緷緥緹緥緳", 2), MergeFieldNames.afeq(api.kdc(), false));
        if (api.kcy())
        {
            mby.omv(ColumnCollection.b("練緺緼緷緯緶緉緹緷緲緳", 2), 1);
        }
    }

    protected override void WriteRecipients(MailMergeSettings api)
    {
        foreach (OdsoRecipientData emu in api.kde())
        {
            mby.omd(ColumnCollection.b("練緥緦緱緳緶緭緫緭緓緶緺緥緳緥緵緽緐緵緩緱締緥緭", 14));
            // Only inactive recipients get an explicit 0 entry; active ones leave it out.
            if (!emu.Active)
            {
                mby.omv(ColumnCollection.b("練緥緦緱緳緶緭緫緭緓緶緺緥緳緥緵緽緐緵緩緱締緥緭", 14), 0);
            }
            mby.omt(ColumnCollection.b("練緥緦緱緳緶緭緫緭緓緶緺緥緳緥緵緽緐緵緩緱締緥緭", 14), emu.Column, 0);
            mby.omt(ColumnCollection.b("練緥緦緱緳緶緭緫緭緓緶緺緥緳緥緵緽緐緵緩緱締緥緭", 14), emu.Hash, 0);
            // UniqueTag is optional and, when present, is decoded as UTF-16 little-endian text.
            byte[] uTag = emu.UniqueTag;
            if (uTag != null)
            {
                mby.omu(ColumnCollection.b("練緥緦緱緳緶緭緫緭緓緶緺緥緳緥緵緽緐緵緩緱締緥緭", 14), Encoding.Unicode.GetString(uTag, 0, uTag.Length));
            }
            mby.ome();
        }
    }
}
