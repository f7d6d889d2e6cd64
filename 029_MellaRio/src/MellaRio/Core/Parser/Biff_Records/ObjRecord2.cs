/*
 * Keeps an ordered list of sub-records for one OBJ record. ParseStructure fills the list by
 * reading sub-records one after another from the provider, and CreateSubRecord picks the concrete
 * class for each from its 2-byte type code. InfillInternalData writes the list back in the same
 * order and recomputes the stored length, while GetStoreSize sums the same per-item sizes. Lookup
 * goes by sub-record type, and Clone gives the copy a list of its own.
 */
using System.Runtime;
using System.Security.Permissions;
using System.Security;
using MellaRio.AIR;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
namespace MellaRio.Core.Parser.Biff_Records
{
	using System;
	using System.IO;
	using System.Collections.Generic;
	using Spire.License;
	using MellaRio.Core.Spreadsheet.Charts;

	[CLSCompliant(false)]
	[RecordType(TBIFFRecord.OBJ)]
	internal class ObjRecord2 : BiffRecordRaw, ICloneable, IRecordStorage 
	{  
    /// <summary>
    /// List order is the order in which sub-records are written back; GetSubRecords hands out this
    /// live list, while GetSubRecordsArray returns a new array over the same items.
    /// </summary>
    private List<ObjSubRecord> m_subRecords = new List<ObjSubRecord>(); 
		public ObjRecord2() 
		{
		} 
		public ObjRecord2(Stream A_0, out int A_1)
			: base(A_0, out A_1)
		{
		}
		public ObjRecord2(int A_0)
			: base(A_0)
		{
		} 
		public ObjSubRecord[] GetSubRecordsArray() 
		{ 
			return m_subRecords.ToArray(); 
		}
		public List<ObjSubRecord> GetSubRecords() 
		{ 
			return m_subRecords; 
		}
		/// <summary>
		/// IsSerializable always returns true, so this is always true.
		/// </summary>
		public override bool NeedDataArray => IsSerializable();
		public bool IsSerializable() { return true; }   
		/// <summary>
		/// A_1 is the start offset and the loop runs until the offset reaches start plus m_iLength;
		/// the start offset is also passed to CreateSubRecord for its length recovery. Because this
		/// is a do-while loop, at least one sub-record is read even when m_iLength is 0. For
		/// example, a start of 100, a length of 30 and a first DataSize of 18 move the offset to
		/// 122, which is below 130, so a second sub-record is read.
		/// </summary>
		public override void ParseStructure(DataProvider A_0, int A_1, int A_2, MellaRio.ExcelVersion A_3)
		{
 TObjType c; 
  			int a, b; 
			a = A_1; 
			b = A_1 + m_iLength; 
			c = TObjType.otGroup; 
			do 
			{ 
				ObjSubRecord d = CreateSubRecord(A_0, A_1, a, c); 
				m_subRecords.Add(d); 				
				// Sub-records read before the ftCmo one are created with otGroup; later ones get
				// the object type it declares.
				if (d.SubRecordType == TObjSubRecordType.ftCmo) { c = (d as CmoSubRecord).ObjectType; }
				// The 4 bytes are the type and length fields that CreateSubRecord reads ahead of
				// the payload.
				A_1 += 4 + d.DataSize;
			} 
			while (A_1 < b);
		} 
		public override void InfillInternalData(DataProvider A_0, int A_1, MellaRio.ExcelVersion A_2)
		{ 
			// The length is rebuilt from the sizes actually written, so it matches the list after
			// items are added or removed.
			m_iLength = 0; 
			int a, b; 
			a = 0; 
			b = m_subRecords.Count; 
			while (true) 
			{ 
				if (!(a < b)) break; 
				ObjSubRecord d = m_subRecords[a]; 
				d.SaveData(A_0, A_1); 
				int c = d.GetStoreSize(A_2); 
				m_iLength += c; 
				A_1 += c; 
				a++; 
			} 
		}
		/// <summary>
		/// Sums the sizes of the sub-records, so an empty list gives 0.
		/// </summary>
		public override int GetStoreSize(MellaRio.ExcelVersion A_0) 
		{
			int a, b, c; 
			a = 0; 
			b = 0; 
			c = m_subRecords.Count; 
			while (true) 
			{ 
				if (!(b < c)) break; 
				ObjSubRecord d = m_subRecords[b]; 
				a += d.GetStoreSize(A_0); 
                b++;
            } 
			return a;
        } 
		protected ObjSubRecord CreateSubRecord(DataProvider A_0, int A_1, int A_2, TObjType A_3) 
		{
            TObjSubRecordType a = (TObjSubRecordType)A_0.ReadInt16(A_1);
            ushort b = A_0.ReadUInt16(A_1 + 2);
            // When the declared length would run past Length, or the type is ftLbsData, the length
            // is derived from the record end instead. Four trailing bytes are reserved, or eight
            // if the Int32 at Length-4 is zero. For example, Length 60, A_1 40, A_2 0 and a
            // nonzero tail give 60-40-4=16; a zero tail gives 12.
            if (a == TObjSubRecordType.ftLbsData || b + A_1 + 4 > Length)
            { 
				int c = 4; 
				int d = Length - 4; 
				if (A_0.ReadInt32(d) == 0) 
				{ 
					c += 4; 
				} 
				int f = Length - A_1 - c + A_2; 
				if (f < 0) 
				{ 
					f = 0; 
				} 
				b = (ushort)f; 			
			} 
			// ftEnd always gets an empty payload, whatever length was read.
			if (a == TObjSubRecordType.ftEnd) 
			{ 
				b = 0; 
			} 
            byte[] e = new byte[b]; 
            A_0.ReadArray(A_1 + 4, e);
            // Any type not matched here, and the types listed just below, become RawDataSubRecord;
            // only ftLbsData also receives the object type.
            switch (a)
            {                    
                case TObjSubRecordType.ftEnd:                    
                        return new EndSubRecord(a, b, e);                    
                case TObjSubRecordType.ftMacro:                                        
                    return new MacroObjSubRecord(b, e);                    
				case TObjSubRecordType.ftPictFmla:
                case TObjSubRecordType.ftButton:                    
                case TObjSubRecordType.ftEdoData:
                case TObjSubRecordType.ftGboData:
                case TObjSubRecordType.ftGmo:				
				case TObjSubRecordType.Reserved0:
				case TObjSubRecordType.Reserved1:					
                case TObjSubRecordType.Reserved2:
                    return new RawDataSubRecord(a, b, e);                    
                case TObjSubRecordType.ftCblsFmla:                    
                        return new CblsFormulaSubRecord(a, b, e);                    
                case TObjSubRecordType.ftCbls:                    
                        return new CheckBoxObjSubRecord(a, b, e);                    
                case TObjSubRecordType.ftCblsData:                    
                        return new CheckboxObjRecord(a, b, e);                    
                case TObjSubRecordType.ftRbo:                    
                        return new PaddedObjSubRecord(b, e);                    
                case TObjSubRecordType.ftLbsData:                    
                        return new ComboBoxObject(a, b, e, A_3);                    
                case TObjSubRecordType.ftCmo:                    
                        return new CmoSubRecord(a, b, e);                    
				case TObjSubRecordType.ftPioGrbit:                                        
					return new ObjectSubRecord(TObjSubRecordType.ftPioGrbit, b, e);                    
                    case TObjSubRecordType.ftCf:                                        
                        return new ObjectDataRecord(TObjSubRecordType.ftCf, b, e);                    
				case TObjSubRecordType.ftRboData:                                        
					return new RadioButtonDataSubRecord(b, e);                    
				case TObjSubRecordType.ftNts:
                        return new SubRecordWithPayload(a, b, e);
                case TObjSubRecordType.ftSbs:                    
						return new SbsSubRecord(a, b, e);                    
				case TObjSubRecordType.ftSbsFormula:
                        return new SbsFormulaSubRecord(a, b, e);

                default:
                    return new RawDataSubRecord(a, b, e);

            }
        }
		public void AddSubRecord(ObjSubRecord A_0) 
		{ 
			m_subRecords.Add(A_0); 
		} 
		/// <summary>
		/// Returns the first sub-record of the given type, or null when none is present.
		/// </summary>
		public ObjSubRecord FindSubRecord(TObjSubRecordType A_0)
		{ 
			int a = IndexOfSubRecord(A_0); 
			if(a < 0)
			{
				return null; 
			}

			return m_subRecords[a]; 
		} 
		/// <summary>
		/// Linear scan from the front; returns the first matching index or -1.
		/// </summary>
		public int IndexOfSubRecord(TObjSubRecordType A_0) 
		{ 
			int a, b, c; 
			a = -1; 
			b = 0; 
			c = m_subRecords.Count; 
			while (true) 
			{ 
				if (!(b < c)) break; 
				ObjSubRecord d = m_subRecords[b]; 
				if (d.SubRecordType != A_0) 
				{ 
					b++; 
					continue; 
				} 
				a = b; 
				break; 
			} 
			return a; 
		}   
		public Object Clone() 
		{ 
			ObjRecord2 a = (ObjRecord2)base.Clone();
			// Replaces the list that the clone got from base.Clone with one built by
			// ArrayCloner.CloneList from this record's sub-records.
			a.m_subRecords = ArrayCloner.CloneList<ObjSubRecord>(m_subRecords); 
			return a; 
		} 	
		}
}
