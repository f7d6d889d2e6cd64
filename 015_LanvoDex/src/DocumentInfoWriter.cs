/*
 * Writes a document's information entries into a PdfInfoDictionary in a fixed sequence. For the
 * two marked dates it adds pdfmark entries only when the date is set. The private constructor
 * leaves the static WriteInfo as the only way to use the class.
 */
using System;

internal class DocumentInfoWriter
{
    private DocumentInfoWriter()
    {
    }

    public static void WriteInfo(PdfInfoDictionary info, string title, string author, string subject, string keywords, string creator, string producer, string creationDateText, DateTime modDate, DateTime markCreationDate, DateTime markModDate, string trapped)
    {
        info.ahkh("/Info");
        // Each of these five keys first gets an empty string through ahkq, and the real values
        // follow through ahki below.
        info.ahkq("/Title", "");
        info.ahkq("/Author", "");
        info.ahkq("/Subject", "");
        info.ahkq("/Keywords", "");
        info.ahkq("/Creator", "");
        info.ahki("/Title", title);
        info.ahki("/Author", author);
        info.ahki("/Subject", subject);
        info.ahki("/Keywords", keywords);
        info.ahki("/Creator", creator);
        info.ahki("/Producer", producer);
        info.ahkl("/CreationDate", creationDateText);
        info.ahko("/ModDate", modDate);
        // Mark dates go through WriteDate, which writes nothing for a default DateTime.
        WriteDate(info, "/CreationDate", markCreationDate);
        WriteDate(info, "/ModDate", markModDate);
        info.ahki("/Trapped", trapped);
        info.ahki();
    }

    private static void WriteDate(PdfInfoDictionary info, string name, DateTime date)
    {
        // Year 1 is the year of default(DateTime), so an unset date is skipped, while any date
        // from year 2 onward is written.
        if (date.Year > 1)
        {
            info.ahkj("/pdfmark/" + name);
            info.ahkq("XXXXXXXXXXXXXXXXX", "");
            info.ahkq(NumberFormatter.anxd(date));
            info.ahkk();
        }
    }
}
