/*
 * Declares layout helpers for text blocks: overlap tests for shared rows or columns, grouping
 * blocks into rows, merging two blocks, and rotating a whole annotation result or a single block.
 */
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using System.Collections.Generic;

namespace Brinotro.Service.CalriRiaor.Domain.Visions
{
    public interface IVisionHelper
    {

        TextBlock AdjustForDecimalAlignment(TextBlock block);
        bool CheckIsSameColumn(TextBlock block1, TextBlock block2, double overlappingPercentage = 10);
        bool CheckIsSameRow(TextBlock block1, TextBlock block2, double overlappingPercentage = 10);
        /// <summary>
        /// The default overlap here is 20, double the 10 used by the pairwise row and column
        /// checks.
        /// </summary>
        List<List<TextBlock>> GetRows(ICollection<TextBlock> blocks, double overlappingPercentage = 20);
        TextBlock Merge(TextBlock block1, TextBlock block2, char? sepertor = default);
        void Rotate(TextAnnotationResult textAnnotationResult, double angleInDegrees);
        void RotatePoint(TextBlock pointToRotate, double x, double y, double angleInDegrees);
    }
}
