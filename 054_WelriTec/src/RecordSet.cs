/*
 * Reads and writes a size-prefixed record holding a count, that many KeyValueRecord entries and
 * one trailing string, through a CryptoHelper; the constructor reads in the order Save writes, so
 * both must change together.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;

	/// <summary>
    /// 可变页错误配置的结构(7.6.37)
	/// </summary>
	[CLSCompliant(false)]
	internal class RecordSet{
	internal RecordSet(){}

	/// <summary>
	/// 从流读取
	/// </summary>
	/// <param name="A_0">流</param>
	internal RecordSet(Stream A_0){
		byte[] tempByte = new byte[4];
		// The leading size written by Save is read and discarded.
		helper.ReadInt32(A_0, tempByte);
		int tempCount = helper.ReadInt32(A_0, tempByte);
		for (int i = 0; i < tempCount; i++){
			var item = new KeyValueRecord(A_0);
			pagevarInfo.Add(item);}
        pagevarRecalculate = helper.ReadString(A_0);}

	/// <summary>
	/// 写到流
	/// </summary>
	/// <param name="A_0">流</param>
	internal void Save(Stream A_0){
	    if(A_0==null){ throw new ArgumentNullException(ClipboardData.b("",15)); }
	    // Keeps the spot for the size and skips four bytes to fill in later.
	    long tempPos= A_0.Position;
		A_0.Position += 4;
        int tempCount = pagevarInfo.Count;
		helper.Write(A_0, tempCount);
		for (int i = 0; i < tempCount; i++){
			pagevarInfo[i].Save(A_0);}
        helper.Write(A_0, pagevarRecalculate);
	    long tempSize = A_0.Position;
	    A_0.Position = tempPos;
        // The size counts its own four bytes: from position 100 with a 20-byte body, the end is
        // 124, so 24 is written.
        helper.Write(A_0, (int)(tempSize - tempPos));
        // Moves back to the end so later writes follow this record.
        A_0.Position = tempSize;
	}

        /// <summary>
        /// 页错误列表
        /// </summary>
        internal List<KeyValueRecord> Records
        {
            get { return pagevarInfo; }
        }
        private List<KeyValueRecord> pagevarInfo = new List<KeyValueRecord>();

        /// <summary>
        /// 一些必须重计算的域头额外文本
        /// </summary>
        internal string Title
        {
            get { return pagevarRecalculate; }
            set { pagevarRecalculate = value; }
        }
        private string pagevarRecalculate;

        private CryptoHelper helper = new CryptoHelper();
	}
