/*
 * Runs Data Matrix decoding as a scan operation. Invoke checks the request's mode flags and hands
 * off to DecodeAll, which walks the regions found by a CandidateFinder. Regions already covered by
 * results are skipped, and each remaining region gets up to six read attempts through
 * DecodeCandidate. DecodeCandidate reads a symbol matrix and rejects sizes outside 10–144. It then
 * decodes the text, handles a leading fnc1 character and packs the text and corners into a
 * BarcodeItem. Decoded items go into the request's shared result list.
 */
using System;
using System.Drawing;
using System.Text;
using GaldeVik.WebUI;

internal class MatrixDecodeOperation : AsyncOperation
{
    internal MatrixDecodeOperation()
    {
    }

    /// <summary>
    /// Swaps the sides so num is the shorter one, then rejects an area under 36 or a ratio above 8.
    /// For example, 4×10 gives area 40 and ratio 2.5, so it passes; 3×30 gives ratio 10, so it
    /// fails.
    /// </summary>
    internal static bool IsPlausibleRegion(CandidateRegion region)
    {
        double num = Math.Abs(region.Right - region.Left);
        double num2 = Math.Abs(region.Bottom - region.Top);
        if (num > num2)
        {
            double num3 = num;
            num = num2;
            num2 = num3;
        }
        return !(num * num2 < 36.0) && !(num2 / num > 8.0);
    }

    internal static PathBuilderList DecodeAll(MatrixScanRequest request, PathBuilderList results)
    {
        CandidateFinder finder = new CandidateFinder(request);
        MatrixDecoder decoder = new MatrixDecoder(request);
        for (int i = 0; i < finder.GetCandidates().Count; i++)
        {
            if (request.IsStopRequested())
            {
                return results;
            }
            // Skips a candidate whose bounds already match a result, so one symbol is not added
            // twice.
            if (ResultFilter.ContainsRegion(results, finder.GetCandidates().GetAt(i).GetBounds()))
            {
                continue;
            }
            // Candidates are decoded only when the DataMatrix flag is set in the request modes.
            if (((long)request.GetModes() & (long)EncodingMode.DataMatrix) <= 0L)
            {
                continue;
            }
            // Attempt values 0 through 5 go to ReadSymbol; the first non-null item ends the loop.
            // Exceptions are swallowed, so a failed attempt falls through to the next one.
            for (int attempt = 0; attempt <= 5; attempt++)
            {
                try
                {
                    Point[] corners = null;
                    BarcodeItem item = MatrixDecodeOperation.DecodeCandidate(decoder, finder.GetCandidates().GetAt(i), attempt, out corners, request);
                    if (item != null)
                    {
                        results.Add(item);
                        break;
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        return results;
    }

    private static BarcodeItem DecodeCandidate(MatrixDecoder decoder, CandidateRegion region, int attempt, out Point[] corners, MatrixScanRequest request)
    {
        SymbolMatrix matrix = decoder.ReadSymbol(region.Left, region.Top, region.Right, region.Bottom, attempt, out corners);
        // Only matrix sizes from 10 to 144 inclusive are decoded.
        if (matrix.GetSize() <= 9 || matrix.GetSize() >= 145)
        {
            return null;
        }
        StringBuilder stringBuilder = decoder.DecodeText(matrix);
        char fnc1 = 'è';
        // A leading fnc1 character is removed; unless raw output is requested, a prefix from
        // BarCodeHtmlHelper.DecodeString replaces it.
        if (stringBuilder.Length > 0 && stringBuilder[0] == fnc1)
        {
            stringBuilder = stringBuilder.Remove(0, 1);
            if (!request.IsRawOutput())
            {
                stringBuilder.Insert(0, BarCodeHtmlHelper.DecodeString("", 14));
            }
        }
        // With fewer than four corners, the item keeps its default points; otherwise corners are
        // stored in order 1, 0, 2, 3.
        if (corners.Length <= 3)
        {
            return new BarcodeItem(stringBuilder.ToString(), EncodingMode.DataMatrix);
        }
        BarcodeItem item = new BarcodeItem(stringBuilder.ToString(), EncodingMode.DataMatrix);
        item.GetPoints().Clear();
        item.GetPoints().Add(corners[1]);
        item.GetPoints().Add(corners[0]);
        item.GetPoints().Add(corners[2]);
        item.GetPoints().Add(corners[3]);
        return item;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the request is not a MatrixScanRequest.
    /// </summary>
    private static PathBuilderList DecodeAll(ScanRequest request, PathBuilderList results)
    {
        return MatrixDecodeOperation.DecodeAll((MatrixScanRequest)request, results);
    }

    internal override void Invoke(ScanRequest request)
    {
        // Returns without work unless the DataMatrix or Gs1DataMatrix flag is set.
        if (((long)request.GetModes() & (long)EncodingMode.DataMatrix) <= 0L)
        {
            if (((long)request.GetModes() & (long)EncodingMode.Gs1DataMatrix) <= 0L)
            {
                return;
            }
        }
        MatrixDecodeOperation.DecodeAll(request, request.GetResults());
    }

    internal override AsyncOperationBase Clone()
    {
        return new MatrixDecodeOperation();
    }
}
