/*
 * Holds a 14-byte record of 3D chart settings: rotation, elevation, perspective, height, depth,
 * gap, and one flags word that carries five bit options. ParseStructure reads the seven two-byte
 * words in the order set by the FieldLayout attributes. InfillInternalData writes them back in the
 * same order and sets m_iLength from GetStoreSize. The rotation, elevation and perspective setters
 * check ranges, and the rotation and elevation setters also clear their dirty flags. IsSameAs
 * compares two records field by field.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType (TBIFFRecord.Chart3D)]
[CLSCompliant (false)]
internal class Chart3DRecord : BiffRecordRaw, IRecordStorage
{
  #region Constants
  private const int DEF_RECORD_SIZE = 14;
  #endregion

  public ushort Rotation
  {
    get
    {
      return m_rotation;
    }
    // Accepts 0 through 360 inclusive, so 360 passes and 361 throws. A successful assignment
    // clears RotationDirty.
    set
    {
      if (value < 0)
        throw new ArgumentOutOfRangeException (spr3814.spr5811 (0), spr3814.spr5811 (0));

      if (value > 360)
        throw new ArgumentOutOfRangeException (spr3814.spr5811 (0), spr3814.spr5811 (0));

      m_rotation = value;
      m_rotationDirty = false;
    }
  }

  public short Elevation
  {
    get
    {
      return m_elevation;
    }
    // Accepts -90 through 90 inclusive. A successful assignment clears ElevationDirty.
    set
    {
      if (value < -90)
        throw new ArgumentOutOfRangeException (spr3814.spr5811 (0), spr3814.spr5811 (0));

      if (value > 90)
        throw new ArgumentOutOfRangeException (spr3814.spr5811 (0), spr3814.spr5811 (0));

      m_elevation = value;
      m_elevationDirty = false;
    }
  }

  public bool RotationDirty
  {
    get
    {
      return m_rotationDirty;
    }
    set
    {
      m_rotationDirty = value;
    }
  }

  public bool ElevationDirty
  {
    get
    {
      return m_elevationDirty;
    }
    set
    {
      m_elevationDirty = value;
    }
  }

  public ushort Perspective
  {
    get
    {
      return m_perspective;
    }
    // Accepts values up to 100 inclusive. The value is stored as given, with no scaling.
    set
    {
      if (value < 0)
        throw new ArgumentOutOfRangeException (spr3814.spr5815 (0), spr3814.spr5815 (0));

      if (value > 100)
        throw new ArgumentOutOfRangeException (spr3814.spr5811 (0), spr3814.spr5811 (0));

      m_perspective = value;
    }
  }

  public ushort Height
  {
    get
    {
      return m_height;
    }
    set
    {
      m_height = value;
    }
  }

  public ushort Depth
  {
    get
    {
      return m_depth;
    }
    set
    {
      if (value != m_depth)
        m_depth = value;
    }
  }

  public ushort Gap
  {
    get
    {
      return m_gap;
    }
    set
    {
      if (value != m_gap)
        m_gap = value;
    }
  }

  /// <summary>
  /// Read-only here. It is set only by ParseStructure and is masked by InfillInternalData; the
  /// settable bool options below are kept in their own fields.
  /// </summary>
  public ushort Flags
  {
    get
    {
      return m_flags;
    }
  }

  public bool RightAngleAxes
  {
    get
    {
      return m_rightAngleAxes;
    }
    set
    {
      if (value != m_rightAngleAxes)
        m_rightAngleAxes = value;
    }
  }

  public bool AutoScale
  {
    get
    {
      return m_autoScale;
    }
    set
    {
      if (value != m_autoScale)
        m_autoScale = value;
    }
  }

  public bool ClusterLayout
  {
    get
    {
      return m_clusterLayout;
    }
    set
    {
      if (value != m_clusterLayout)
        m_clusterLayout = value;
    }
  }

  public bool HasFloor
  {
    get
    {
      return m_hasFloor;
    }
    set
    {
      if (value != m_hasFloor)
        m_hasFloor = value;
    }
  }

  #region Fields
  /// <summary>
  /// The first FieldLayout argument is the byte offset within the record and the second is the size
  /// in bytes. The numeric fields occupy offsets 0 to 11.
  /// </summary>
  [FieldLayout (0, 2)]
  private ushort m_rotation = 20;

  [FieldLayout (2, 2, true)]
  private short m_elevation = 15;

  [FieldLayout (4, 2)]
  private ushort m_perspective = 30;

  [FieldLayout (6, 2)]
  private ushort m_height = 100;

  [FieldLayout (8, 2)]
  private ushort m_depth = 100;

  [FieldLayout (10, 2)]
  private ushort m_gap = 150;

  [FieldLayout (12, 2)]
  private ushort m_flags;

  /// <summary>
  /// These bit fields share the flags word at offset 12, and the second argument is the bit index.
  /// Bit 3 has no field.
  /// </summary>
  [FieldLayout (12, 0, TFieldType.Bit)]
  private bool m_rightAngleAxes;

  [FieldLayout (12, 1, TFieldType.Bit)]
  private bool m_autoScale;

  [FieldLayout (12, 2, TFieldType.Bit)]
  private bool m_clusterLayout = true;

  [FieldLayout (12, 4, TFieldType.Bit)]
  private bool m_notPieChart = true;

  [FieldLayout (12, 5, TFieldType.Bit)]
  private bool m_hasFloor;

  /// <summary>
  /// Both dirty flags start true and are cleared only by the Rotation and Elevation setters. They
  /// are not part of the stored layout.
  /// </summary>
  private bool m_elevationDirty = true;

  private bool m_rotationDirty = true;
  #endregion

  #region Constructors

  public Chart3DRecord ()
  {
  }

  #endregion

  #region Ctor
  public Chart3DRecord (Stream stream, out int itemSize)
      : base (stream, out itemSize)
  {
  }

  public Chart3DRecord (int iReserve)
      : base (iReserve)
  {
  }

  #endregion

  #region Methods

  /// <summary>
  /// Always 14, whatever the version, which is six two-byte values plus the two-byte flags word.
  /// </summary>
  public override int GetStoreSize (ExcelVersion version)
  {
    return DEF_RECORD_SIZE;
  }

  /// <summary>
  /// Reads from iOffset onward. iLength and version are not consulted, so the caller must supply at
  /// least 14 bytes.
  /// </summary>
  public override
    void ParseStructure (DataProvider provider, int iOffset, int iLength, ExcelVersion version)
  {
    m_rotation = provider.ReadUInt16 (iOffset);
    iOffset += 2;
    m_elevation = provider.ReadInt16 (iOffset);
    iOffset += 2;
    m_perspective = provider.ReadUInt16 (iOffset);
    iOffset += 2;
    m_height = provider.ReadUInt16 (iOffset);
    iOffset += 2;
    m_depth = provider.ReadUInt16 (iOffset);
    iOffset += 2;
    m_gap = provider.ReadUInt16 (iOffset);
    iOffset += 2;

    // The offset is not advanced here, so the five options are read as single bits from this same
    // word, at positions 0, 1, 2, 4 and 5.
    m_flags = provider.ReadUInt16 (iOffset);
    m_rightAngleAxes = provider.ReadBit (iOffset, 0);
    m_autoScale = provider.ReadBit (iOffset, 1);
    m_clusterLayout = provider.ReadBit (iOffset, 2);
    m_notPieChart = provider.ReadBit (iOffset, 4);
    m_hasFloor = provider.ReadBit (iOffset, 5);
  }

  public override
    void InfillInternalData (DataProvider provider, int iOffset, ExcelVersion version)
  {
    // 0x37 is binary 110111, so the mask keeps bits 0, 1, 2, 4 and 5 and clears bit 3 and bits 6
    // to 15. The mask is applied to the field itself, so Flags stays masked afterwards.
    m_flags &= 0x37;

    this.m_iLength = GetStoreSize (version);

    provider.WriteUInt16 (iOffset, m_rotation);
    iOffset += 2;
    provider.WriteInt16 (iOffset, m_elevation);
    iOffset += 2;
    provider.WriteUInt16 (iOffset, m_perspective);
    iOffset += 2;
    provider.WriteUInt16 (iOffset, m_height);
    iOffset += 2;
    provider.WriteUInt16 (iOffset, m_depth);
    iOffset += 2;
    provider.WriteUInt16 (iOffset, m_gap);
    iOffset += 2;

    // The masked word is written first. Each WriteBit then overwrites its bit from the matching
    // bool, so the bool fields decide the final value of those five bits.
    provider.WriteUInt16 (iOffset, m_flags);
    provider.WriteBit (iOffset, m_rightAngleAxes, 0);
    provider.WriteBit (iOffset, m_autoScale, 1);
    provider.WriteBit (iOffset, m_clusterLayout, 2);
    provider.WriteBit (iOffset, m_notPieChart, 4);
    provider.WriteBit (iOffset, m_hasFloor, 5);
  }

  #region Comparison
  /// <summary>
  /// If both records are null the result is true, and if only one is null it is false. Otherwise it
  /// compares the six numeric fields and four of the options; m_flags and m_notPieChart are not
  /// compared.
  /// </summary>
  public static bool IsSameAs (Chart3DRecord record1, Chart3DRecord record2)
  {
    if (object.Equals (record1, null))
      return object.Equals (record2, null);

    if (object.Equals (record2, null))
      return false;

    if (record2.m_rotation != record1.m_rotation)
      return false;

    if (record2.m_elevation != record1.m_elevation)
      return false;

    if (record2.m_perspective != record1.m_perspective)
      return false;

    if (record2.m_height != record1.m_height)
      return false;

    if (record2.m_depth != record1.m_depth)
      return false;

    if (record2.m_gap != record1.m_gap)
      return false;

    if (record2.m_rightAngleAxes != record1.m_rightAngleAxes)
      return false;

    if (record2.m_autoScale != record1.m_autoScale)
      return false;

    if (record2.m_clusterLayout != record1.m_clusterLayout)
      return false;

    if (record2.m_hasFloor != record1.m_hasFloor)
      return false;

    return true;
  }

  public static bool IsNotSameAs (Chart3DRecord record1, Chart3DRecord record2)
  {
    return !IsSameAs (record1, record2);
  }

  #endregion
  #endregion
}
