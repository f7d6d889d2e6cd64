using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal abstract class MetafileRenderContext
{
    protected const byte StateReady = 2;
    protected const byte StateBusy = 4;

    protected static readonly int IntSize = Marshal.SizeOf(typeof(int));
    protected static readonly int ShortSize = Marshal.SizeOf(typeof(short));
    protected static readonly int FloatSize = Marshal.SizeOf(typeof(float));

    private System.Drawing.Graphics.EnumerateMetafileProc enumerateProc;

    private GdiToZalviTraer owner;
    private object tag;
    private object userData;
    private System.Drawing.Imaging.Metafile metafile;
    private float scale;
    private System.Drawing.GraphicsUnit unit;

    #region Constructors
    public MetafileRenderContext()
    {
    }

    public MetafileRenderContext(GdiToZalviTraer Document)
    {
        if (Document == null)
            throw new ArgumentNullException("Document");

        this.owner = Document;
    }
    #endregion

    #region "Destructors"
    /// <summary>
    /// Release the enumeration callback and the owning converter.
    /// </summary>
    public virtual void Release()
    {
        this.enumerateProc = null;
        this.owner = null;
        return;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Get the <see cref="System.Drawing.Graphics.EnumerateMetafileProc">EnumerateMetafileProc</see>
    /// function pointer to the metafile enumeration procedure.
    /// </summary>
    public System.Drawing.Graphics.EnumerateMetafileProc EnumerateProc
    {
        get
        {
            if (this.enumerateProc == null)
                this.enumerateProc = this.CreateEnumerateProc();

            return this.enumerateProc;

        } // END public get


    } // END public property EnumerateProc

    /// <summary>
    /// Get or set the converter that owns this context.
    /// </summary>
    public GdiToZalviTraer Owner
    {
        get
        {
            return this.owner;

        } // END public get
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("̸à¤à  ྃ৙ᘿở", 15));
            } // END if

            if (this.owner != value)
            {
                this.owner = value;

            } // END if

            return;

        } // END public set

    } // END public property Owner

    /// <summary>
    /// Get the type of metafile the concrete context is designed for.
    /// </summary>
    public abstract System.Drawing.Imaging.MetafileType MetafileType { get; }

    /// <summary>
    /// Get and set an object reference to the current active metafile record.
    /// </summary>
    public object Tag
    {
        get
        {
            return this.tag;

        } // END public get
        set
        {
            if (this.tag != value)
            {
                this.tag = value;

            } // END if

            return;

        } // END public set

    } // END public property Tag

    public object UserData
    {
        get
        {
            return this.userData;

        } // END public get
        set
        {
            if (this.userData != value)
            {
                this.userData = value;

            } // END if

            return;

        } // END public set

    } // END public property UserData

    /// <summary>
    /// Get and set the metafile to render.
    /// </summary>
    public System.Drawing.Imaging.Metafile Metafile
    {
        get
        {
            return this.metafile;

        } // END public get
        set
        {
            if (value == null)
                throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("̸à¤à  ྃ৙ᘿගම", 9));

            if (this.metafile != value)
            {
                this.metafile = value;

            } // END if

            return;

        } // END public set

    } // END public property Metafile

    public float Scale
    {
        get { return this.scale; }
        set { this.scale = value; }
    }

    public System.Drawing.GraphicsUnit Unit
    {
        get { return this.unit; }
        set { this.unit = value; }
    }
    #endregion

    #region "Helper functions"
    /// <summary>
    /// Query the last native error when a native call has failed.
    /// 
    /// <param name="supportedResult">
    /// Result of the native call.
    /// </param>
    /// </summary>
    protected internal static void CheckLastError(bool supportedResult)
    {
        if (!supportedResult)
            NativeKernel.GetLastError();

        return;

    } // END protected void CheckLastError

    /// <summary>
    /// Get an array of bytes as a short or float value.
    /// 
    /// <param name="Data">
    /// Data bytes.
    /// </param>
    /// <param name="StartIndex">
    /// Start offset.
    /// </param>
    /// <param name="ItemSize">
    /// Size of the item in bytes.
    /// </param>
    /// </summary>
    protected float ReadNumber(byte[] Data,
        int StartIndex,
        int ItemSize)
    {
        float returnFloat = default(Single);

        if (Data == null)
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("̸࣐ࠒ࣒ DŽɸࡤ࣪ࡸˤࢾࠨ࠾࣮ࠬˈࡼ࠶ˀࡸࡴࡀ࠺Ƚࡦ࣐ࠬȽȩ࠺", 0));

        returnFloat = 0.0f;

        if (ItemSize == ShortSize)
        {
            returnFloat =
                Convert.ToSingle(BitConverter.ToInt16(Data, StartIndex));
        }
        else if (ItemSize == FloatSize)
        {
            returnFloat =
                BitConverter.ToSingle(Data, StartIndex);
        } // END if

        return returnFloat;

    } // END protected float ReadNumber

    /// <summary>
    /// Get a pointer to the metafile enumeration function.
    /// </summary>
    protected abstract System.Drawing.Graphics.EnumerateMetafileProc CreateEnumerateProc();
    #endregion
} // end internal class MetafileRenderContext
