/*
 * Groups an array of formula sheets under one shared formula engine so that formulas can reach
 * across sheets, and reads or writes the whole set as a line-based text file. Both constructors
 * build the sheet list and then call Initialize, which creates one engine on the first sheet,
 * registers every sheet with it and maps each lowercase label to its position in NameIndex. Only
 * after that are the names handed to the engine. Load parses a header, name lines and the sheets
 * before constructing, and Save writes the same layout in the same order. RemoveSheetEntries and
 * RebuildDependencies edit the engine's tables in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using MellaRio.Calculation;
using MellaRio.Core.Spreadsheet.Collections;

[Serializable]
internal class CalcWorkbook: ISerializable{
private CalcSheetList sheets;
private FormulaEngine engine;
internal Hashtable NameIndex;
private int fileVersion;
/// <summary>
/// Stays -1 when there are no sheets, because Initialize returns before assigning it.
/// </summary>
internal int EngineId=-1;
public CalcWorkbook(FormulaSheet[] sheetArray,Dictionary<string,string>names){
sheets=new CalcSheetList(sheetArray,this);
int count=sheets.Count;
NameIndex=new Hashtable();
// Must run before SetNames because the engine is created here. With zero sheets the engine stays
// null, which is why names are applied only when count is above zero.
Initialize(count);
if(count>0){
Hashtable upperNames=new Hashtable();
if(names!=null){
foreach(string key in names.Keys){
// Keys are uppercased with the invariant culture so they do not depend on the locale. Two keys
// that differ only in case make Add throw.
upperNames.Add(key.ToUpper(CultureInfo.InvariantCulture),names[key]);
}
}
engine.Context.SetNames(upperNames);
}
}
protected CalcWorkbook(SerializationInfo info,StreamingContext context){
sheets=new CalcSheetList((FormulaSheet[])info.GetValue(RecordTableEnumerator.GetString("", 5),typeof(FormulaSheet[])),this);
Hashtable names=(Hashtable)info.GetValue(RecordTableEnumerator.GetString("", 5),typeof(Hashtable));
int count=sheets.Count;
NameIndex=new Hashtable();
Initialize(count);
engine.Context.SetNames(names);
}

public CalcSheetList Sheets
{
    get { return this.sheets; }
    set { this.sheets = value; }
}

public FormulaEngine Engine
{
    get { return this.engine; }
    set
    {
        // The engine can be assigned only once, and any later value is ignored.
        if (this.engine == null)
        {
            this.engine = value;
        }
    }
}

public int SheetCount
{
    get { return this.sheets.Count; }
}

public FormulaSheet this[string name]
{
    // An unknown name gives index -1 from GetSheetIndex, and that index is passed straight to the
    // list.
    get { return this.sheets[this.GetSheetIndex(name)]; }
    // Only the Cells of the given sheet are copied into the existing sheet, so its label and
    // engine are kept.
    set { this.sheets[this.GetSheetIndex(name)].Cells = value.Cells; }
}

public FormulaSheet this[int index]
{
    get { return this.sheets[index]; }
    set { this.sheets[index].Cells = value.Cells; }
}

	/// <summary>
	/// Clears the dependent formulas and disables every sheet before any rewriting starts. It then
	/// resets each sheet's engine context and writes each cell whose text starts with the formula
	/// character back with its own text. Rows and columns run from 1.
	/// </summary>
	public virtual void RebuildDependencies(){
		if(Engine.Context.DependentFormulas()!=null){
			Engine.Context.DependentFormulas().Clear();
		}
		foreach(FormulaSheet sheet in sheets){
			sheet.SetIsEnabled(false);
		}
		foreach(FormulaSheet sheet in sheets){
			sheet.GetEngine().Context.Reset();
			for (int row = 1; row <= sheet.RowCount; ++row)
			{
				for (int column = 1; column <= sheet.ColumnCount; ++column)
				{
					object value = sheet.ReadCell(row, column);
					if (value != null)
					{
						string text = value.ToString();
						if ((text.Length > 0) && (text[0] == FormulaEngine.FormulaCharacter))
						{
							sheet.WriteCell(row, column, text);
						}
					}
				}
			}
		}
	}

	public void RemoveSheetEntries(FormulaSheet sheet){
		// The prefix comes from the sheet's position in NameIndex. Matching keys are collected
		// first and removed afterwards, because removing keys while enumerating a Hashtable
		// throws.
		string prefix = string.Format(RecordTableEnumerator.GetString("", 17), GetSheetIndex(sheet.GetLabel()));
		ArrayList dependentKeys = new ArrayList();

		foreach(string key in Engine.Context.DependentFormulas().Keys)
		{
			if (key.StartsWith(prefix))
				dependentKeys.Add(key);
		}

		foreach(string key in dependentKeys)
		{
			Engine.Context.DependentFormulas().Remove(key);

			ArrayList matches = new ArrayList();
			foreach(string infoKey in Engine.Context.FormulaInfoTable().Keys)
			{
				if (infoKey.StartsWith(prefix))
				{
					matches.Add(infoKey);
				}
			}

			foreach(string infoKey in matches)
			{
				Engine.Context.FormulaInfoTable().Remove(infoKey);
			}

			matches.Clear();
			foreach(string dependencyKey in Engine.Context.DependencyTable().Keys)
			{
				if (dependencyKey.StartsWith(prefix))
				{
					matches.Add(dependencyKey);
				}
			}

			foreach(string dependencyKey in matches)
			{
				Engine.Context.DependencyTable().Remove(dependencyKey);
			}
		}
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context){
		info.AddValue(RecordTableEnumerator.GetString("", 3), sheets.ToArray());
		info.AddValue(RecordTableEnumerator.GetString("", 3), Engine.Context.NamedRanges());
	}

    public int GetSheetIndex(string name)
    {
        // Both stored and queried names are lowercased, so the lookup ignores case, and a missing
        // name gives -1.
        if (!this.NameIndex.ContainsKey(name.ToLower()))
        {
            return -1;
        }
        return (int) this.NameIndex[name.ToLower()];
    }

    private void ParseCellReference(string reference, out int sheetIndex, out int row, out int column)
    {
        // Drops the first character and reads the text up to the first '!' as the sheet index,
        // leaving the rest for row and column. Without a '!', IndexOf gives -1 and Substring
        // throws.
        reference = reference.Substring(1);
        int index = reference.IndexOf('!');
        sheetIndex = int.Parse(reference.Substring(0, index));
        reference = reference.Substring(index + 1);
        row = this.Engine.Context.RowIndex(reference);
        column = this.Engine.Context.ColumnIndex(reference);
    }

    private void Initialize(int count)
    {
        // Engine ids are reset on every construction, before the new id is created.
        FormulaEngine.ResetEngineIds();
        if (count <= 0)
        {
            return;
        }
        this.engine = new FormulaEngine(this.sheets[0]);
        this.engine.Context.SetMultiSheet(true);
        this.EngineId = FormulaEngine.CreateEngineId();
        for (int i = 0; i < count; i++)
        {
            string text = this.sheets[i].GetLabel();
            this.engine.Context.RegisterSheet(text, this.sheets[i], this.EngineId);
            // Two labels that differ only in case make Add throw.
            this.NameIndex.Add(text.ToLower(), i);
            this.sheets[i].Engine = this.engine;
        }
    }

public static CalcWorkbook Load(string path)
{
    CalcWorkbook workbook = null;
    try
    {
        using (StreamReader reader = new StreamReader(path))
        {
            // The version line is parsed but not stored, so fileVersion keeps its default.
            int.Parse(reader.ReadLine());
            int sheetCount = int.Parse(reader.ReadLine());
            int nameCount = int.Parse(reader.ReadLine());
            Dictionary<string, string> names = new Dictionary<string, string>(nameCount);
            for (int i = 0; i < nameCount; i++)
            {
                string line = reader.ReadLine();
                // Each name line is the name, a tab, then the value. A line without a tab makes
                // parts[1] throw.
                string[] parts = line.Split(new char[] { '\t' });
                names.Add(parts[0], parts[1]);
            }
            FormulaSheet[] sheetArray = new FormulaSheet[sheetCount];
            for (int i = 0; i < sheetCount; i++)
            {
                sheetArray[i] = FormulaSheet.Read(reader);
            }
            reader.Close();
            workbook = new CalcWorkbook(sheetArray, names);
        }
    }
    catch (Exception ex)
    {
        // Any failure is printed and Load returns null.
        Console.WriteLine(ex.Message);
    }
    return workbook;
}

	public void Save(string path){
		try{ 
		using (StreamWriter writer = new StreamWriter(path)) {
		// Writes the version, the sheet count, the name count, one tab-separated line per name,
		// then every sheet, which is the order Load reads.
		writer.WriteLine(fileVersion);
		int count = sheets.Count;
		writer.WriteLine(count);
		writer.WriteLine(Engine.Context.NamedRanges().Count);
		foreach (string name in Engine.Context.NamedRanges().Keys) {
			writer.Write(name); 
			writer.Write('\t'); 
			writer.WriteLine(Engine.Context.NamedRanges()[name]);
		}
		for (int i = 0; i < count; i++) {
			sheets[i].Write(writer);
		}
		}
		} catch (Exception ex) { Console.WriteLine(ex); }
	}
}
