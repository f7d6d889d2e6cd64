/*
 * Keeps a list of sheets that all share one formula engine, and saves or loads them as a
 * line-based text file or through .NET serialization. Both constructors build the sheet list and
 * then call InitializeEngine. That method creates the engine from the first sheet, registers every
 * sheet with it under one session number and fills the lowercase title index used by the name
 * lookups; names are handed to the engine afterwards. Save and Load use the same layout: a version
 * line, a sheet count, tab-separated names, then each sheet's own block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;
[Serializable()]
    internal class CalcWorkbook : ISerializable
    {
        private CalcSheetList sheets;
        private FormulaEngine engine;
        /// <summary>
        /// Maps each lowercased sheet title to its list position; only InitializeEngine fills it,
        /// so it stays empty when there are no sheets.
        /// </summary>
        internal Hashtable SheetIndex = new Hashtable();
        /// <summary>
        /// Set from FormulaEngine.cdd() and passed with every sheet registration; it stays -1 when
        /// there are no sheets.
        /// </summary>
        internal int SessionId = -1;
        private int version;

        /// <summary>
        /// Name keys are uppercased with the invariant culture, so two names that differ only by
        /// case make Hashtable.Add throw. A null dictionary gives an empty table, and with zero
        /// sheets the names are not passed on.
        /// </summary>
        public CalcWorkbook(Sheet[] sheetArray, Dictionary<string, string> names)
        {
            this.sheets = new CalcSheetList(sheetArray, this);
            int i = this.sheets.Count;
            this.SheetIndex = new Hashtable();
            this.InitializeEngine(i);
            if (i > 0)
            {
                Hashtable hashtable = new Hashtable();
                if (names != null)
                {
                    foreach (string text in names.Keys)
                    {
                        hashtable.Add(text.ToUpper(CultureInfo.InvariantCulture), names[text]);
                    }
                }
                this.engine.cdc.afqu(hashtable);
            }
        }

        /// <summary>
        /// Follows the public constructor's order: the sheets, then the engine, then the stored
        /// name table, which is passed on without uppercasing.
        /// </summary>
        protected CalcWorkbook(SerializationInfo info, StreamingContext context)
        {
            int n = 0;
            this.sheets = new CalcSheetList((Sheet[])info.GetValue(RecordTableEnumerator.b("", n), typeof(Sheet[])), this);
            Hashtable names = (Hashtable)info.GetValue(RecordTableEnumerator.b("", n), typeof(Hashtable));
            int count = this.sheets.Count;
            this.SheetIndex = new Hashtable();
            this.InitializeEngine(count);
            this.engine.cdc.afqu(names);
        }

        [SpecialName]
        public CalcSheetList GetSheets()
        {
            return this.sheets;
        }

        [SpecialName]
        public void SetSheets(CalcSheetList value)
        {
            this.sheets = value;
        }

        [SpecialName]
        public FormulaEngine GetEngine()
        {
            return this.engine;
        }

        [SpecialName]
        public void SetEngine(FormulaEngine value)
        {
            // A value is accepted only while no engine exists, so once an engine is set this
            // setter cannot replace it.
            if (this.engine == null)
            {
                this.engine = value;
            }
        }

        [SpecialName]
        public int GetSheetCount()
        {
            return this.sheets.Count;
        }

        public Sheet this[string name]
        {
            get
            {
                // Lookup ignores case because FindSheetIndex and InitializeEngine both lowercase
                // titles.
                return this.sheets[this.FindSheetIndex(name)];
            }
            set
            {
                // The stored sheet object is kept; only its lky value is copied from the given
                // sheet.
                this.sheets[this.FindSheetIndex(name)].lky = value.lky;
            }
        }

        public Sheet this[int index]
        {
            get
            {
                return this.sheets[index];
            }
            set
            {
                this.sheets[index].lky = value.lky;
            }
        }

        /// <summary>
        /// Every sheet gets llh(false) before any cell is rewritten. Rows and columns run from 1 up
        /// to and including the counts the sheet reports. Text that starts with
        /// FormulaEngine.FormulaCharacter is written back as a string through the sheet indexer;
        /// null cells and other values are left alone.
        /// </summary>
        public virtual void Recalculate()
        {
            if (this.GetEngine().cdc.afrk() != null)
            {
                this.GetEngine().cdc.afrk().Clear();
            }
            foreach (Sheet sheet in this.sheets)
            {
                sheet.llh(false);
            }
            foreach (Sheet sheet in this.sheets)
            {
                sheet.__n4e07408562bedb8b60ce05c1().cdc.afsz();
                for (int i = 1; i <= sheet.__n5feceb66ffc86f38d952786c(); i++)
                {
                    for (int j = 1; j <= sheet.llh(); j++)
                    {
                        object obj2 = sheet[i, j];
                        if (obj2 != null)
                        {
                            string str = obj2.ToString();
                            if ((str.Length > 0) && (str[0] == MellaRio.Calculation.FormulaEngine.FormulaCharacter))
                            {
                                sheet[i, j] = str;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a prefix from the sheet's index, found by its lll() title, and removes every afrk
        /// key with that prefix. For each removed key, keys with the same prefix are also removed
        /// from afrf and afqz.
        /// </summary>
        public void ClearSheetEntries(Sheet sheet)
        {
            string str = string.Format(RecordTableEnumerator.b("", 7), this.FindSheetIndex(sheet.lll()));
            // Matching keys go into a list before any removal, so no collection changes while its
            // keys are being enumerated.
            ArrayList list = new ArrayList();
            foreach (string str2 in this.GetEngine().cdc.afrk().Keys)
            {
                if (str2.StartsWith(str))
                {
                    list.Add(str2);
                }
            }
            foreach (string text2 in list)
            {
                this.GetEngine().cdc.afrk().Remove(text2);
                ArrayList list2 = new ArrayList();
                foreach (string text3 in this.GetEngine().cdc.afrf().Keys)
                {
                    if (text3.StartsWith(str))
                    {
                        list2.Add(text3);
                    }
                }
                foreach (string text4 in list2)
                {
                    this.GetEngine().cdc.afrf().Remove(text4);
                }
                list2.Clear();
                foreach (string text5 in this.GetEngine().cdc.afqz().Keys)
                {
                    if (text5.StartsWith(str))
                    {
                        list2.Add(text5);
                    }
                }
                foreach (string text6 in list2)
                {
                    this.GetEngine().cdc.afqz().Remove(text6);
                }
            }
        }

        /// <summary>
        /// Stores the sheet data and the engine's afrv() table, which the serialization constructor
        /// reads back as a Sheet array and a Hashtable.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            int n = 3;
            info.AddValue(RecordTableEnumerator.b("", n), this.sheets.ccu());
            info.AddValue(RecordTableEnumerator.b("", n), this.GetEngine().cdc.afrv());
        }

        /// <summary>
        /// Returns the position stored under the lowercased name, or -1 when no sheet has that
        /// title.
        /// </summary>
        public int FindSheetIndex(string name)
        {
            if (this.SheetIndex.ContainsKey(name.ToLower()))
            {
                return (int)this.SheetIndex[name.ToLower()];
            }
            return -1;
        }

        /// <summary>
        /// Drops the first character, reads the sheet index from the text before the first '!', and
        /// hands the rest to the engine for row and column. For example, "x3!C7" gives sheetIndex 3
        /// and passes "C7" on; text with no '!' makes Substring throw.
        /// </summary>
        private void ParseCellReference(string reference, out int sheetIndex, out int row, out int column)
        {
            reference = reference.Substring(1);
            int index = reference.IndexOf('!');
            sheetIndex = int.Parse(reference.Substring(0, index));
            reference = reference.Substring(index + 1);
            row = this.GetEngine().cdc.afsi(reference);
            column = this.GetEngine().cdc.afso(reference);
        }

        /// <summary>
        /// FormulaEngine.cde() runs even when there are no sheets. With at least one sheet, the
        /// engine is built from sheets[0], and each sheet is registered under the same SessionId,
        /// indexed by its lowercased lll() title and given the engine through lla. Titles that are
        /// equal apart from case make SheetIndex.Add throw.
        /// </summary>
        private void InitializeEngine(int count)
        {
            FormulaEngine.cde();
            if (count > 0)
            {
                this.engine = new FormulaEngine(this.sheets[0]);
                this.engine.cdc.afru(true);
                this.SessionId = FormulaEngine.cdd();
                for (int i = 0; i < count; i++)
                {
                    string title = this.sheets[i].lll();
                    this.engine.cdc.afqu(title, this.sheets[i], this.SessionId);
                    this.SheetIndex.Add(title.ToLower(), i);
                    this.sheets[i].lla = this.engine;
                }
            }
        }


        /// <summary>
        /// Reads one line each for the version, sheet count and name count, then that many
        /// tab-split name lines, then each sheet through Sheet. For example, the lines "1", "2",
        /// "1", "Rate\t0.5" give one name and two sheets to read. A bad number, a line with no tab
        /// or a duplicate name is printed, and the method returns null.
        /// </summary>
        public static CalcWorkbook Load(string path)
        {
            CalcWorkbook workbook = null;
            try
            {
                using (StreamReader reader = new StreamReader(path))
                {
                    string str = reader.ReadLine();
                    // The version line is parsed only to check that it is an integer; its value is
                    // not kept.
                    int.Parse(str);
                    str = reader.ReadLine();
                    int length = int.Parse(str);
                    str = reader.ReadLine();
                    int num3 = int.Parse(str);
                    Dictionary<string, string> dictionary = new Dictionary<string, string>(num3);
                    for (int i = 0; i < num3; i++)
                    {
                        str = reader.ReadLine();
                        string[] strArray = str.Split(new char[] { '\t' });
                        dictionary.Add(strArray[0], strArray[1]);
                    }
                    Sheet[] sheetArray = new Sheet[length];
                    for (int j = 0; j < length; j++)
                    {
                        sheetArray[j] = Sheet.__n5feceb66ffc86f38d952786c(reader);
                    }
                    reader.Close();
                    workbook = new CalcWorkbook(sheetArray, dictionary);
                }
            }
            catch (Exception exception)
            {
                System.Console.WriteLine(exception.Message);
            }
            return workbook;
        }

        /// <summary>
        /// Writes the layout Load reads, in the same order, taking the names from the engine's
        /// afrv() table. Exceptions are printed to the console and not rethrown.
        /// </summary>
        public void Save(string path)
        {
            try
            {
                using (StreamWriter writer = new StreamWriter(path))
                {
                    writer.WriteLine(this.version);
                    int count = this.sheets.Count;
                    writer.WriteLine(count);
                    writer.WriteLine(this.GetEngine().cdc.afrv().Count);
                    foreach (string str in this.GetEngine().cdc.afrv().Keys)
                    {
                        writer.Write(str);
                        writer.Write('\t');
                        writer.WriteLine(this.GetEngine().cdc.afrv()[str]);
                    }
                    for (int i = 0; i < count; i++)
                    {
                        // Each sheet writes its own block to the same writer, matching the
                        // per-sheet read in Load.
                        this.sheets[i].__n5feceb66ffc86f38d952786c(writer);
                    }
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

    }
