using System;
using System.Collections.Generic;
using System.Reflection;
using WelriTec;
using Xunit;

namespace WelriTec.Tests
{
    public class WordBinaryTests
    {
        // When a .doc is read, the proofing offsets are moved for the text range taken out: an offset
        // inside the range goes to its start, an offset past it moves down by its length. The table
        // is internal, so it is reached by reflection.
        [Fact]
        public void ProofingOffsetsPastARemovedRangeMoveDownByItsLength()
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic;
            Type tableType = typeof(Document).Assembly.GetType("IndexTable");
            object table = Activator.CreateInstance(tableType, true);
            List<int> offsets = new List<int> { 0, 4, 8, 12, 20 };
            tableType.GetField("valueOffsets", Any).SetValue(table, offsets);
            Assert.True((bool)tableType.GetMethod("ShiftOffsets", Any).Invoke(table, new object[] { true, 4, 10, 6 }));
            Assert.Equal(new[] { 0, 4, 4, 6, 14 }, offsets);
        }
    }
}
