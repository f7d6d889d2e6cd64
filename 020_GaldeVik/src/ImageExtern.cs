/*
 * Wraps either a GDI+ bitmap or a GrayscaleImage behind the Brush2 interface, so both expose
 * height, width, rotation, disposal and cloning. Rotation accepts only 0, 90, 180 and 270. A value
 * of 0 returns at once and any other unlisted value throws. The accepted values replace the held
 * image with the output of ImageRotator.Rotate.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class BitmapImage : Brush2
{
    internal System.Drawing.Bitmap Frame;

    public BitmapImage(System.Drawing.Bitmap srcImage)
    {
        Frame = srcImage;
    }

    public Bitmap Picture
    {
        get { return Frame; }
    }

    #region Brush2 Members

    public int Height { get { return Frame.Height; } }

    /// <summary>
    /// The explicit implementation forwards to the public Height, so both give the same value.
    /// </summary>
    int Brush2.Height { get { return Height; } }

    public int Width { get { return Frame.Width; } }

    public void Rotate(int degree)
    {
        switch (degree)
        {
            case 0: return;

            case 90:
            case 180:
            case 270:
                break;

            default:
                throw new ArgumentException("Invalid rotate degree. Supported degree values are 90, -90, 270, -270, 180, -180 and 360.", "degree");
        }

        // Frame is reassigned, so Picture, Width and Height reflect the rotated image afterwards.
        Frame = (System.Drawing.Bitmap)ImageRotator.Rotate(degree, Frame);
    }

    public void Dispose()
    {
        // Setting Frame to null makes a second Dispose call do nothing.
        if (Frame != null)
        {
            Frame.Dispose();
            Frame = null;
        }
    }

    public object Clone()
    {
        // The clone copies the pixels into a new Bitmap, so disposing one wrapper leaves the other
        // usable.
        return new BitmapImage(new System.Drawing.Bitmap(Frame));
    }

    #endregion
}

internal class RegionImage : Brush2
{
    private GrayscaleImage barCodeImage;

    public RegionImage(GrayscaleImage bci)
    {
        barCodeImage = bci;
    }

    #region Brush2 Members

    public int Height { get { return barCodeImage.GetHeight(); } }

    int Brush2.Height { get { return Height; } }

    public int Width { get { return barCodeImage.GetWidth(); } }

    public GrayscaleImage Region { get { return barCodeImage; } }

    public void Rotate(int degree)
    {
        System.Drawing.Bitmap batmap;
        switch (degree)
        {
            case 0: return;

            case 90:
            case 180:
            case 270:
                break;

            default:
                throw new ArgumentException("Invalid rotate degree. Supported degree values are 90, -90, 180, -180, 270, -270 and 360.", "degree");
        }

        batmap = (System.Drawing.Bitmap)ImageRotator.Rotate(degree, Region.GetImage());
        // The new rectangle covers the full rotated size, because 90 and 270 swap the width and
        // height.
        barCodeImage = new GrayscaleImage(batmap, new Rectangle(0, 0, batmap.Width, batmap.Height));
    }

    /// <summary>
    /// Nothing is released here.
    /// </summary>
    public void Dispose() { }

    public object Clone()
    {
        // The clone holds the same GrayscaleImage reference, and a later Rotate on either wrapper
        // replaces only its own reference.
        return new RegionImage(barCodeImage);
    }

    #endregion
}
