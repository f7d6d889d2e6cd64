/*
 * Bundles an image with lists of named rectangles and named crop marks, one dictionary per list
 * entry. The setters and the three-argument constructor store the given references without
 * copying, so any outside holder shares the same lists.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

internal class ImageRegionInfo : IDisposable
{
    #region Data Members
    private Image picture = null;
    private List<Dictionary<String, RectangleF>> regions = null;
    private List<Dictionary<String, CropMark>> cropMarks = null;
    #endregion

    #region Properties
    /// <summary>
    /// Gets or sets Picture
    /// </summary>
    public Image Picture
    {
        get { return picture; }
        set { picture = value; }
    }

    /// <summary>
    /// Gets or sets Regions
    /// </summary>
    public List<Dictionary<String, RectangleF>> Regions
    {
        get { return regions; }
        set { regions = value; }
    }

    /// <summary>
    /// Gets or sets CropMarks
    /// </summary>
    public List<Dictionary<String, CropMark>> CropMarks
    {
        get { return cropMarks; }
        set { cropMarks = value; }
    }
    #endregion

    #region Constructors
    public ImageRegionInfo()
    {
    }

    public ImageRegionInfo(Image image, List<Dictionary<String, System.Drawing.RectangleF>> regionList, List<Dictionary<String, CropMark>> cropMarkList)
    {
        picture = image;
        regions = regionList;
        cropMarks = cropMarkList;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Clears the lists before dropping them, which also empties them for any caller that shares
    /// them; Picture is neither cleared nor disposed, and a second call does nothing more.
    /// </summary>
    public void Dispose()
    {
        if (regions != null)
        {
            regions.Clear();
            regions = null;
        }
        if (cropMarks != null)
        {
            cropMarks.Clear();
            cropMarks = null;
        }
    }

    #endregion
}
