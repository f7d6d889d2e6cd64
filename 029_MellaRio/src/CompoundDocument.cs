/*
 * Wraps an OLE compound file that lives either in an in-memory lock-bytes buffer or, when opened
 * with STGM_CREATE, in a file on disk. The default constructor creates an empty storage in memory.
 * The stream constructor copies the stream's remaining bytes into a memory buffer and opens a
 * storage over them. Save commits the storage, flushes the buffer and copies it out in 32 KB
 * chunks. A file-backed instance has no buffer, so its Save throws. Dispose releases the storage
 * first, then the buffer.
 */
#pragma warning disable 0618

using System;
using System.IO;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

internal class CompoundDocument : IStreamContainer
{
    /// <summary>
    /// These two results from StgCreateStorageEx become SharingViolationException; any other
    /// nonzero result becomes ExternalException.
    /// </summary>
    private const int StgELockViolation = -2147287007;
    private const int StgEShareViolation = -2147287008;

    /// <summary>
    /// Exposed through RootStorage and set to null by Dispose.
    /// </summary>
    private OleCompoundFile m_oCompoundFile;
    /// <summary>
    /// Stays null for the file-backed constructor, so Save and WriteToStream only work for
    /// instances built by the other constructors.
    /// </summary>
    private IComStream m_pLockBytes;

    #region Constructors
    public CompoundDocument()
    {
        CreateNewFile();
    }

    public CompoundDocument(Stream myInputFile)
    {
        LoadFromStream(myInputFile);
    }

    public CompoundDocument(string sFileName, STGM grfMode)
    {
        if (sFileName == null)
            throw new ArgumentOutOfRangeException("fileName");
        if (sFileName.Length == 0)
            throw new ArgumentOutOfRangeException("fileName");

        // Without STGM_CREATE the file is opened read-only and its bytes are copied into memory,
        // so later saves never write back to the source file.
        if ((grfMode & STGM.STGM_CREATE) != 0)
        {
            IStorageCompound storage;
            Guid iid = new Guid("{0000000B-0000-0000-C000-000000000046}");

            int iResult = NativeStorageApi.StgCreateStorageEx(sFileName, grfMode,
                STGFMT.STGFMT_DOCFILE, 0, IntPtr.Zero, IntPtr.Zero, ref iid, out storage);
            if (iResult == StgELockViolation)
                throw new SharingViolationException();
            else if (iResult == StgEShareViolation)
                throw new SharingViolationException();
            else if (iResult == 0)
                m_oCompoundFile = new OleCompoundFile(storage);
            else
                throw new ExternalException("Can't open compound file \"" +
                    sFileName, iResult);
        }
        else
        {
            using (FileStream fileStream = new FileStream(sFileName,
                FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                LoadFromStream(fileStream);
            }
        }
    }
    #endregion

    public void Commit()
    {
        m_oCompoundFile.Commit();
        // The flush comes after Commit so the buffer already holds the committed storage when
        // WriteToStream reads it.
        if (m_pLockBytes != null)
            m_pLockBytes.Flush();
    }

    void CreateNewFile()
    {
        IntPtr hGlobal = IntPtr.Zero;
        // A zero handle makes the buffer allocate its own memory, and true frees that memory when
        // the buffer is released.
        int iResult = NativeStorageApi.CreateILockBytesOnHGlobal(hGlobal, true, out m_pLockBytes);

        if (iResult != 0)
            throw new ExternalException("Can't create LockBytes.", iResult);

        IStorageCompound storage;

        iResult = NativeStorageApi.StgCreateDocfileOnILockBytes(m_pLockBytes,
            STGM.STGM_READWRITE | STGM.STGM_SHARE_EXCLUSIVE | STGM.STGM_CREATE,
            0, out storage);

        if (iResult != 0)
            throw new ExternalException("Can't create storage on LockBytes.", iResult);
        m_oCompoundFile = new OleCompoundFile(storage);
    }

    /// <summary>
    /// Writes current instance into given stream.
    /// </summary>
    /// <param name="stream"></param>	
    public void WriteToStream(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        if (m_pLockBytes == null)
            throw new ArgumentNullException("m_pLockBytes");

        byte[] data = new byte[0x8000];
        long position = 0;

        // Reads 0x8000-byte chunks from offset 0 and stops after the first short read. For
        // example, 70000 bytes gives reads of 32768, 32768 and 4464. For an exact multiple of
        // 0x8000, the last read returns 0 and writes nothing.
        while (true)
        {
            uint bytesCopied;
            int iResult = m_pLockBytes.ReadAt(
                (ulong)position, data, 0x8000, out bytesCopied);

            if (iResult != 0)
                throw new ExternalException("Can't read LockBytes data.", iResult);

            stream.Write(data, 0, (int)bytesCopied);

            if (bytesCopied < 0x8000)
                break;

            position = position + 0x8000;
        }
    }

    void LoadFromStream(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");

        NativeStorageApi.CreateILockBytesOnHGlobal(IntPtr.Zero, true, out m_pLockBytes);
        // Only the bytes from the current position to the end are copied, so the stream should be
        // positioned at the start of the compound data.
        int length = (int)(stream.Length - stream.Position);
        byte[] data = new byte[length];
        stream.Read(data, 0, length);

        uint bytesWritten;
        m_pLockBytes.WriteAt(0UL, data, (uint)data.Length, out bytesWritten);
        m_pLockBytes.Flush();

        IStorageCompound storage;
        NativeStorageApi.StgOpenStorageOnILockBytes(m_pLockBytes, null,
            STGM.STGM_SHARE_DENY_NONE | STGM.STGM_DIRECT_SWMR, 0, 0, out storage);
        m_oCompoundFile = new OleCompoundFile(storage);
    }

    #region Properties
    /// <summary>
    /// Root storage of the document.
    /// </summary>
    public IStringList RootStorage
    {
        get { return m_oCompoundFile; }
    }
    #endregion

    /// <summary>
    /// Commit runs before the null check, so a file-backed storage is still committed to disk
    /// before the exception is thrown.
    /// </summary>
    public void Save(Stream myStream)
    {
        Commit();
        if (m_pLockBytes != null)
        {
            WriteToStream(myStream);
            return;
        }

        throw new Exception("LockBytes can't be null");
    }

    public void SaveToFile(string sFile)
    {
        // FileMode.Create truncates an existing file, and FileShare.None locks it while the buffer
        // is copied out.
        using (FileStream fileStream = new FileStream(sFile, FileMode.Create, FileAccess.ReadWrite,
            FileShare.None))
        {
            Save(fileStream);
        }
    }
    #region IDisposable Members

    public void Dispose()
    {
        // Once the storage is null, repeated calls do nothing.
        if (this.m_oCompoundFile != null)
        {
            m_oCompoundFile.Dispose();
            m_oCompoundFile = null;

            if (this.m_pLockBytes != null)
            {
                Marshal.ReleaseComObject(this.m_pLockBytes);
                GC.SuppressFinalize(this.m_pLockBytes);
                this.m_pLockBytes = null;
            }

            System.GC.SuppressFinalize(this);
        }
    }
    #endregion
}
