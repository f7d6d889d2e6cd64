/*
 * Geometry helpers for detected text blocks, each an axis-aligned box from (X1,Y1) to (X2,Y2).
 * They merge boxes, rotate them about a point and group them into rows by overlap. The row and
 * column tests share FindOverlappingPercentage, and GetRows builds on CheckIsSameRow. Every
 * coordinate is read through .Value, so a null coordinate throws InvalidOperationException.
 */
using System;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;

namespace Brinotro.Service.CalriRiaor.Domain.Visions;

public class VisionHelper : IVisionHelper
{
    /// <summary>
    /// The block with the smaller X1 is the left one, with block1 winning a tie. The new box takes
    /// its top-left corner from the left block and its bottom-right corner from the right block,
    /// and Confidence is their mean. A null separator interpolates as nothing: "CD" at X1=5 and
    /// "AB" at X1=10 give "CDAB", or "CD AB" with ' '.
    /// </summary>
    public TextBlock Merge(TextBlock block1, TextBlock block2, char? sepertor = null)
    {
        var leftBlock = block1;
        var rightBlock = block2;

        if (block1.X1 > block2.X1)
        {
            rightBlock = block1;
            leftBlock = block2;
        }

        var textBlock = new TextBlock
        {
            X1 = leftBlock.X1,
            X2 = rightBlock.X2,
            Y1 = leftBlock.Y1,
            Y2 = rightBlock.Y2,
            Text = $"{leftBlock.Text}{sepertor}{rightBlock.Text}",
            Confidence = (leftBlock.Confidence + rightBlock.Confidence) / 2
        };
        return textBlock;
    }

    /// <summary>
    /// Rotates the two stored corners about (x, y) with the rotation matrix, changing the block in
    /// place, then reorders them so X1&lt;=X2 and Y1&lt;=Y2. At 90 degrees about the origin, (1,2)
    /// and (3,4) become (-2,1) and (-4,3), stored as X1=-4, Y1=1, X2=-2, Y2=3.
    /// </summary>
    public void RotatePoint(TextBlock pointToRotate, double x, double y, double angleInDegrees)
    {
        var angle = angleInDegrees * Math.PI / 180;
        var cosTheta = Math.Cos(angle);
        var sinTheta = Math.Sin(angle);
        var xLeft = (cosTheta * (pointToRotate.X1 - x) - sinTheta * (pointToRotate.Y1 - y)) + x;
        var yLeft = (sinTheta * (pointToRotate.X1 - x) + cosTheta * (pointToRotate.Y1 - y)) + y;
        var xRight = (cosTheta * (pointToRotate.X2 - x) - sinTheta * (pointToRotate.Y2 - y)) + x;
        var yRight = (sinTheta * (pointToRotate.X2 - x) + cosTheta * (pointToRotate.Y2 - y)) + y;

        pointToRotate.X1 = Math.Min(xLeft.Value, xRight.Value);
        pointToRotate.Y1 = Math.Min(yLeft.Value, yRight.Value);
        pointToRotate.X2 = Math.Max(xLeft.Value, xRight.Value);
        pointToRotate.Y2 = Math.Max(yLeft.Value, yRight.Value);
    }

    public void Rotate(TextAnnotationResult textAnnotationResult, double angleInDegrees)
    {
        foreach (var textBlock in textAnnotationResult.TextBlocks)
        {
            RotatePoint(textBlock, 0, 0, angleInDegrees);
        }
    }

    public bool CheckIsSameRow(TextBlock block1, TextBlock block2, double overlappingPercentage = 10)
    {
        return FindOverlappingPercentage(block1.Y1, block1.Y2, block2.Y1, block2.Y2) >= overlappingPercentage;
    }

    public bool CheckIsSameColumn(TextBlock block1, TextBlock block2, double overlappingPercentage = 10)
    {
        return FindOverlappingPercentage(block1.X1, block1.X2, block2.X1, block2.X2) >= overlappingPercentage;
    }

    private double FindOverlapping(double? start1, double? end1, double? start2, double? end2)
    {
        return Math.Max(0, // If there is no overlapping, the number will be < 0
            Math.Min(end1.Value, end2.Value) - Math.Max(start1.Value, start2.Value));
    }

    /// <summary>
    /// Taking the larger of the two ratios gives the overlap as a share of the shorter interval.
    /// For example, [0,10] and [5,25] overlap by 5, which scores 50 rather than 25.
    /// </summary>
    private double FindOverlappingPercentage(double? start1, double? end1, double? start2, double? end2)
    {
        var overlapping = FindOverlapping(start1, end1, start2, end2);
        return Math.Max(overlapping / (end1.Value - start1.Value) * 100,
            overlapping / (end2.Value - start2.Value) * 100);
    }

    /// <summary>
    /// Blocks are visited by X1, so each row stays ordered left to right. A block joins the first
    /// row, top to bottom, whose first (leftmost) block passes CheckIsSameRow, and it is compared
    /// with no other member. The default threshold here is 20, not 10.
    /// </summary>
    public List<List<TextBlock>> GetRows(ICollection<TextBlock> blocks, double overlappingPercentage = 20)
    {
        var sortedByX = blocks.OrderBy(x => x.X1).ToList();
        var result = new List<List<TextBlock>>();
        foreach (var textBlock in sortedByX)
        {
            var resultCount = result.Count;
            var isSameRow = false;
            for (var i = 0; i < resultCount; i++)
            {
                if (CheckIsSameRow(result[i][0], textBlock, overlappingPercentage))
                {
                    result[i].Add(textBlock);
                    isSameRow = true;
                    break;
                }
            }

            if (!isSameRow)
            {
                result.Add(new List<TextBlock>() { textBlock });
                // Re-sorting rows by their first block's Y1 keeps both the search and the result
                // top to bottom.
                result = result.OrderBy(x => x[0].Y1).ToList();
            }
        }

        return result;
    }

    /// <summary>
    /// Only text that parses as a double and contains '.' is shifted: X1 moves left by 10 for each
    /// digit the integer part falls short of two. "5.25" moves by 10 and ".5" by 20, while "12.5"
    /// is returned as the same instance.
    /// </summary>
    public TextBlock AdjustForDecimalAlignment(TextBlock block)
    {
        if (double.TryParse(block.Text, out _) && block.Text.Contains("."))
        {
            var integerPart = block.Text.Split('.')[0].Length;

            if (integerPart < 2)
            {
                var increment = (2 - integerPart) * 10;

                // The shifted copy keeps Text, X2, Y1, Y2 and Confidence; only X1 moves.
                return new TextBlock()
                {
                    Text = block.Text,
                    X1 = block.X1 - increment,
                    X2 = block.X2,
                    Y1 = block.Y1,
                    Y2 = block.Y2,
                    Confidence = block.Confidence,
                };
            }
        }

        return block;
    }
}
