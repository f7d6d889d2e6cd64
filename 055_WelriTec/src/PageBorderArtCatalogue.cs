/*
 * Builds a table of page border art entries from an embedded XML resource, one entry for each Art
 * element, which supplies an ID, three widths and eight image names. LoadArtImage loads each named
 * image from an embedded .emz resource and returns an empty array when that fails. GetArt looks
 * entries up by the integer value of a PageBorderArt and throws InvalidOperationException when no
 * entry has that key.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec.Fields.Shape;

/// <summary>
/// Class to store page border art image
/// </summary>
internal partial class PageBorderArtCatalogue
{
    #region Private fields

    private static object syncRoot = new object();
    /// <summary>
    /// Volatile makes a reference written by one thread visible to other threads without caching.
    /// </summary>
    private volatile static Hashtable catalogue;

    #endregion

    #region Internal methods

    /// <summary>
    /// get page border art catalogue entry
    /// </summary>
    /// <param name="art"></param>
    /// <returns></returns>
    internal static sprᥳ GetArt(PageBorderArt art)
    {
        // The enum is boxed as an int for the lookup, so it matches only keys stored as boxed ints
        // with the same value.
        if (GetCatalogue().Contains((int)art))
        {
            return (sprᥳ)GetCatalogue()[(int)art];
        }
        else
        {
            throw new InvalidOperationException("Page Border Art dose not exist in the catalogue");
        }
    }

    #endregion

    #region Private methods

    /// <summary>
    /// initialize page border art catalogue
    /// </summary>
    /// <returns></returns>
    private static Hashtable LoadCatalogue()
    {
        // Reads Art elements while reader.ᜃ("Art") returns true; a repeated key makes
        // Hashtable.Add throw ArgumentException, which ends the load.
        Hashtable table = new Hashtable();

        Stream stream = sprḨ.ᜂ("WelriTec.Fields.Shape.PageBorderArtCatalogue.xml");
        try
        {
            spr᱇ reader = new spr᱇(stream);

            while (reader.ᜃ("Art"))
            {
                sprᥳ art = new sprᥳ(
                    Convert.ToInt32(reader.ᜀ("Art", "ID")), 
                    Convert.ToInt32(reader.ᜀ("Art", "FirstWidth")),
                    Convert.ToInt32(reader.ᜀ("Art", "MiddleWidth")),
                    Convert.ToInt32(reader.ᜀ("Art", "LastWidth")));

                // Top and bottom get first, middle and last images, while left and right get only
                // a middle image, eight images in all.
                art.ᜀ(BorderType.Top, PageBorderArtElementPosition.First, LoadArtImage(reader.ᜀ("Art", "TopFirstImage")));
                art.ᜀ(BorderType.Top, PageBorderArtElementPosition.Middle, LoadArtImage(reader.ᜀ("Art", "TopMiddleImage")));
                art.ᜀ(BorderType.Top, PageBorderArtElementPosition.Last, LoadArtImage(reader.ᜀ("Art", "TopLastImage")));
                art.ᜀ(BorderType.Left, PageBorderArtElementPosition.Middle, LoadArtImage(reader.ᜀ("Art", "LeftImage")));
                art.ᜀ(BorderType.Right, PageBorderArtElementPosition.Middle, LoadArtImage(reader.ᜀ("Art", "RightImage")));
                art.ᜀ(BorderType.Bottom, PageBorderArtElementPosition.First, LoadArtImage(reader.ᜀ("Art", "BottomFirstImage")));
                art.ᜀ(BorderType.Bottom, PageBorderArtElementPosition.Middle, LoadArtImage(reader.ᜀ("Art", "BottomMiddleImage")));
                art.ᜀ(BorderType.Bottom, PageBorderArtElementPosition.Last, LoadArtImage(reader.ᜀ("Art", "BottomLastImage")));

                table.Add(art.ᜁ(), art);
            }
        }
        finally
        {
            // Disposing in finally releases the resource stream even when parsing or Add throws.
            if (stream != null)
                ((IDisposable)stream).Dispose();
        }
        return table;
    }

    /// <summary>
    /// get art image data from the embedded resources
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    internal static byte[] LoadArtImage(string name)
    {
        // Any exception while opening or converting the image is swallowed and an empty array
        // returned, so one bad image leaves its slot empty and LoadCatalogue goes on.
        try
        {
            // The name "X" opens the resource "WelriTec.Fields.Shape.Arts.X.emz".
            Stream stream = sprḨ.ᜂ(string.Format(
                "WelriTec.Fields.Shape.Arts.{0}.emz", name));
            try
            {
                __nfa47350188875e8896933660 image = __nfa47350188875e8896933660.ᜀ(1, 1, 96d, 96d);
                return spr᮵.ᜀ(ArgumentValidator.ᜀ(stream), image);
            }
            finally
            {
                if (stream != null)
                    ((IDisposable)stream).Dispose();
            }
        }
        catch (Exception)
        { }
        return new byte[0];
    }
    #endregion
}
