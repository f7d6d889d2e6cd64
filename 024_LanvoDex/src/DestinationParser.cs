/*
 * Turns a PDF action dictionary into an ISerializer. The PdfName entry picks the branch: one
 * builds a PdfSpireActionGoToLocation from a file string and an optional destination, and the
 * others build a PkcsSignatures.SignatureValidator from a string with a false or true flag. Any
 * failure inside, an unmatched type included, ends as a single ApplicationException.
 */
using System;
using LanvoDex.Actions;

internal class DestinationParser
{
    public static ISerializer ReadDestination(PdfDictionary dict)
    {
        ISerializer action = null;
        try
        {
            // If this entry is not a PdfName, the cast throws and the catch below replaces that
            // exception.
            string actionType = ((PdfName)dict[PdfNamedAction.b(string.Empty, 0x13)]).Value;
            if (actionType == PdfNamedAction.b(string.Empty, 0x13))
            {
                string destination = null;
                if (dict[PdfNamedAction.b(string.Empty, 0x13)] != null)
                {
                    // For an array, only its first element is used, and that element must be a
                    // PdfString; a missing entry leaves destination null for the constructor.
                    if (dict[PdfNamedAction.b(string.Empty, 0x13)] is PdfArray)
                    {
                        destination = ((dict[PdfNamedAction.b(string.Empty, 0x13)] as PdfArray)[0] as PdfString).Text;
                    }
                    else
                    {
                        destination = ((PdfString)dict[PdfNamedAction.b(string.Empty, 0x13)]).Text;
                    }
                }
                action = new PdfSpireActionGoToLocation(((PdfString)dict[PdfNamedAction.b(string.Empty, 0x13)]).Text, destination);
            }
            else if (actionType == PdfNamedAction.b(string.Empty, 0x13))
            {
                string destName = ((PdfString)dict[PdfNamedAction.b(string.Empty, 0x13)]).Value;
                action = new PkcsSignatures.SignatureValidator(destName, false);
            }
            else if (actionType == PdfNamedAction.b(string.Empty, 0x13) || actionType == PdfNamedAction.b(string.Empty, 0x13))
            {
                action = new PkcsSignatures.SignatureValidator(((PdfString)dict[PdfNamedAction.b(string.Empty, 0x13)]).Value, true);
            }
            else
            {
                throw new ApplicationException(string.Format(PdfNamedAction.b(string.Empty, 0x13), actionType));
            }
        }
        catch (Exception)
        {
            // Every exception from the try block, including the formatted one thrown above, is
            // replaced by this one, which does not keep it as an inner exception.
            throw new ApplicationException(PdfNamedAction.b(string.Empty, 0x13));
        }
        return action;
    }
    public DestinationParser()
    {
    }
}
