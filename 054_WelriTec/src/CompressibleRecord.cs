/*
 * Abstract base for records that keep an int level and a boolean fixed at construction; GetLevel
 * and SetLevel read and replace the level, IsEnabled returns the boolean, which nothing here can
 * change, and subclasses supply WriteTo and Clone.
 */
using System.IO;

    internal abstract class CompressibleRecord : BinaryHelper
    {
        #region Fields
        int m_cRef;
        bool m_fDelayStm;
        #endregion

        #region Constructors
        internal CompressibleRecord(int cRef, bool fDelayStm)
        {
            m_cRef = cRef;
            m_fDelayStm = fDelayStm;
        }
        #endregion

        #region Methods
        internal abstract void WriteTo(Stream stream);

        internal abstract CompressibleRecord Clone();

        internal int GetLevel()
        {
            return m_cRef;
        }

        internal void SetLevel(int value)
        {
            m_cRef = value;
        }

        internal bool IsEnabled()
        {
            return m_fDelayStm;
        }
        #endregion
    }
