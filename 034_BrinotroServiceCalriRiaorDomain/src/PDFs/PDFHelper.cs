/*
 * Turns PDF page content into TextBlock objects by walking the parsed content stream recursively.
 * Sequences give each block found inside an element that element's 1-based position as Y. Tj and
 * TJ operators merge their string operands into blocks with 1-based X positions, and bare strings
 * become raw blocks. X and Y are therefore ordinal indices, not page coordinates.
 */
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brinotro.Service.CalriRiaor.Domain.PDFs;

public class PDFHelper : IPDFHelper
{
    //https://github.com/empira/PDFsharp/blob/master/docs/programming/how-to-access-the-page-content-stream.md
    public IEnumerable<TextBlock> ExtractTextBlocks(PdfPage page)
    {
        CSequence content = ContentReader.ReadContent(page);
        return ExtractTextBlocks(content);
    }

    public IEnumerable<TextBlock> ExtractTextBlocks(CObject cObject)
    {
        var textBlocks = new List<TextBlock>();
        if (cObject is COperator)
        {
            var cOperator = (COperator)cObject;
            if (cOperator.OpCode.Name == OpCodeName.Tj.ToString() || cOperator.OpCode.Name == OpCodeName.TJ.ToString())
            {
                // x counts both blocks and blank separators. For TJ [(Hello) -200 ( ) (World)],
                // "Hello" gets X1=1, the blank moves x to 3, and "World" gets X1=3; numeric
                // operands yield nothing.
                int x = 1;
                bool isStartNewTextBlockString = true;
                foreach (var cOperand in cOperator.Operands)
                {
                    var textBlocksRecursive = ExtractTextBlocks(cOperand);
                    foreach (var textBlock in textBlocksRecursive)
                    {
                        if (textBlock.Text.Trim() == string.Empty)
                        {
                            isStartNewTextBlockString = true;
                            x++;
                            continue;
                        }

                        if (isStartNewTextBlockString)
                        {
                            textBlocks.Add(new TextBlock { Confidence = 1, Text = textBlock.Text, X1 = x, X2 = x + 1 });
                            x++;
                        }
                        else
                        {
                            // Last() always has an element here, because the flag becomes false
                            // only after a block has been added to this list.
                            textBlocks.Last().Text += textBlock.Text;
                        }
                        isStartNewTextBlockString = false;
                    }
                }

            }
        }
        else if (cObject is CSequence)
        {
            int y = 1;
            foreach (CObject cOperand in (CSequence)cObject)
            {
                var textBlocksRecursive = ExtractTextBlocks(cOperand);
                foreach (var textBlock in textBlocksRecursive)
                {
                    // Nested sequences overwrite Y on the way out, so the outermost sequence's
                    // index wins.
                    textBlock.Y1 = y;
                    textBlock.Y2 = y + 1;

                    textBlocks.Add(textBlock);
                }

                // Y advances for every element, including operators with no text.
                y++;
            }
        }
        else if (cObject is CString)
        {
            // Blocks built here have no Confidence; only operator-level blocks set it to 1.
            textBlocks.Add(new TextBlock { Text = ((CString)cObject).Value });
        }

        return textBlocks;
    }
}
