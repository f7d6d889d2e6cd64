/*
 * Holds the texts used to locate fill data, loads the bytes through a PageHandle on demand and
 * caches them, and derives a FileFormat from those bytes. Setting either text clears the cache, so
 * the next LoadData call fetches again, and GetFileFormat goes through LoadData and shares the
 * same cache.
 */
using System;
using System.Collections;
using System.Security.Cryptography;

using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class CompressedFillData
{
    #region 字段

    /// <summary>
    /// Bytes from the last successful load; null means not loaded yet, and either text setter
    /// resets it.
    /// </summary>
    private byte[] cachedData;

    private string primaryText = String.Empty;

    private string secondaryText = String.Empty;

    private ArrayList items;

    private DmlCompressionState compressionState;

    #endregion

    #region 构造函数

    public CompressedFillData()
    {		
    }

    #endregion

    #region 属性

    public DmlCompressionState CompressionState
    {
        get
        {
            return compressionState;
        }
        set
        {
            compressionState = value;
        }
    }

    public string PrimaryText
    {
        get
        {
            if (primaryText == null) primaryText = String.Empty;
            return primaryText;
        }
        set
        {
            primaryText = value;
            cachedData = null;
        }
    }

    public string SecondaryText
    {
        get
        {
            if (secondaryText == null) secondaryText = String.Empty;
            return secondaryText;
        }
        set
        {
            secondaryText = value;
            cachedData = null;
        }
    }

    public ArrayList Items
    {
        get
        {
            if (items == null) items = new ArrayList();
            return items;
        }
        set
        {
            items = value;
        }
    }
    #endregion

    public CompressedFillData Clone()
    {
        // Only the compression state and both texts are copied, so the clone starts with no cached
        // bytes and gets an empty Items list on first access.
        CompressedFillData clone = new CompressedFillData();
        clone.compressionState = CompressionState;
        clone.primaryText = PrimaryText;
        clone.secondaryText = SecondaryText;
        return clone;
    }

    public FileFormat GetFileFormat(PageHandle handle)
    {
        return ImageDecoder.hae(LoadData(handle));
    }

    public byte[] LoadData(PageHandle handle)
    {
        byte[] result;
        try
        {
            if (cachedData == null)
            {
                // PrimaryText takes precedence: SecondaryText is tried only when the sprḬ.ᜋ check
                // on PrimaryText fails, and if both fail the cache stays null and null is
                // returned.
                if (sprḬ.ᜋ(PrimaryText))
                {
                    cachedData = handle.ᜃ(PrimaryText);
                }
                else if (sprḬ.ᜋ(SecondaryText))
                {
                    cachedData = handle.ᜅ(SecondaryText);
                }
            }
            result = cachedData;
        }
        catch (Exception)
        {
            result = null;
        }
        return result;
    }
}
