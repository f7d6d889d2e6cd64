using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using Spire.DataExport.Access;

/// <summary>
/// This class is responsible for the accessing the MS Access DB and the associated operations
/// </summary>
internal class AccessExportWriter : ExportStreamBase
{
	private Spire.DataExport.Common.ExportBase m_Export;

	/// <summary>
	/// This is an OleDB command object specific to the Access database
	/// </summary>
	private System.Data.OleDb.OleDbCommand dbcmd = new OleDbCommand();

	/// <summary>
	/// This holds the Connection string specific to the access
	/// </summary>
	String m_sConxString=String.Empty;

	public AccessExportWriter(Spire.DataExport.Common.ExportBase cExport, System.IO.Stream stream) : base(cExport, stream)
	{
		m_Export = cExport;
	}

	//This function checks for the existence of a given Table
	//If the table is  Present then nothing else it creates the table
	//with the query specified

	public void CreateTableIfMissing(string AccessConString, String sTableToCheck, String sCreateTableQuery)
	{
		DataRow row;
		OleDbCommand cmd = null;
		bool flag=false;

		using(OleDbConnection connection = new OleDbConnection())
		{
			connection.ConnectionString = AccessConString;
			try
			{
				connection.Open();
				try
				{
					using(DataTable dt= connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables,null))
					{
						
						foreach(DataRow row_loopVariable in dt.Rows)
						{
							row = row_loopVariable;
							if(string.Compare(row[Spire.DataExport.Common.FormatsExport.b("ml1v",10)].ToString(), Spire.DataExport.Common.FormatsExport.b("ml1v",10)) != 0)
								continue;

							if(string.Compare(row[Spire.DataExport.Common.FormatsExport.b("ml1v",10)].ToString(), sTableToCheck, true)==0)

								flag = true;

							if (flag)
								break;
						}
					}

					if ((flag == false))
					{
						using(cmd = new OleDbCommand(sCreateTableQuery, connection))
						{
							try
							{
								cmd.ExecuteNonQuery();
							}
							catch(Exception e)
							{
								throw new Exception(e.Message+Spire.DataExport.Common.FormatsExport.b("ml1v",10));
							}
						}
					}
				}
				finally
				{
					connection.Close();
				}
			}
			catch{}
		}
	}

	/// <summary>
	/// Prepares a dbcmd object specific to the table specified
	/// The associted SQL statement is also created here
	/// </summary>
	public void PrepareCommand(string AccessConString, String sOnetable, ParameterData[] arrCols)
	{
		ParameterData tmpData;
		String sConx = String.Empty;

		if (((m_Export as Spire.DataExport.Access.AccessExport).Password).Length > 0)
		{
			sConx = Spire.DataExport.Common.FormatsExport.b("ml1v",9) + string.Format(Spire.DataExport.Common.FormatsExport.b("ml1v",9), (m_Export as Spire.DataExport.Access.AccessExport).Password);
		}
		else
		{
			sConx = Spire.DataExport.Common.FormatsExport.b("ml1v",9);
		}

		dbcmd.Connection=new OleDbConnection(string.Format(sConx, AccessConString));
		dbcmd.Connection.Open();

		dbcmd.CommandText = sOnetable;

		foreach(ParameterData tmpData_loopVariable in arrCols)
		{
			tmpData = tmpData_loopVariable;

			dbcmd.Parameters.Add(new OleDbParameter(tmpData.Name, tmpData.Type, tmpData.Size, tmpData.ColumnName)).IsNullable=true;
		}

		dbcmd.Prepare();
	}

	internal void ExecuteScripts(string AccessConString, IEnumerable<string> cmds)
	{
		String sConx = String.Empty;

		if (((m_Export as Spire.DataExport.Access.AccessExport).Password).Length > 0)
		{
			sConx = Spire.DataExport.Common.FormatsExport.b("ml1v",16) + string.Format(Spire.DataExport.Common.FormatsExport.b("ml1v",16), (m_Export as Spire.DataExport.Access.AccessExport).Password);
		}
		else
		{
			sConx = Spire.DataExport.Common.FormatsExport.b("ml1v",16);
		}

		sConx = string.Format(sConx, AccessConString);

		using(OleDbConnection connection = new OleDbConnection(sConx))
		{
			connection.Open();
			using(OleDbCommand cmd = new OleDbCommand())
			{
				cmd.Connection = connection;

				foreach(var cmdtxt in cmds)
				{
					cmd.CommandText = cmdtxt;
					cmd.ExecuteNonQuery();
				}
			}
		}
	}


	/// <summary>
	/// Extracts the database embedded in the assembly as a file in the file-system
	/// </summary>
	public void ExtractResourceToFile(String Source)
	{
		System.IO.Stream str = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(Spire.DataExport.Common.FormatsExport.b("ml1v",15));
		int iRead;
		try 
		{
			if (Source != String.Empty)
			{
				System.IO.FileStream fileStream;
				fileStream = System.IO.File.Create(Source);
				iRead = 2048;
				byte[] Buffer = new Byte[2048];
				while (iRead > 0)
				{
					iRead = str.Read(Buffer,0,Buffer.Length);
					if (iRead > 0)
					{
						fileStream.Write(Buffer, 0, iRead);
					}
				}
				fileStream.Close();					
			}

		}
		finally 
		{
			str.Close();
		}
	}

	/// <summary>
	/// Tries to create the database file through the COM data-access engine.
	/// </summary>
	public bool TryInitializeComObject(string Source)
	{
		bool b;
		object objDAO;
		Type DBEngine;
		object access_driver;
		objDAO = null;
		DBEngine = null;
		try
		{
			DBEngine = Type.GetTypeFromProgID(Spire.DataExport.Common.FormatsExport.b("ml1v",5));
			objDAO = Activator.CreateInstance(DBEngine);
			if (objDAO == null)
			{
				b = false;
			}
			else
			{
				DBEngine.InvokeMember(Spire.DataExport.Common.FormatsExport.b("ml1v",5), BindingFlags.InvokeMethod, null, objDAO, new object[] {string.Format(Spire.DataExport.Common.FormatsExport.b("ml1v",5), Source)});
				access_driver = DBEngine.InvokeMember(Spire.DataExport.Common.FormatsExport.b("ml1v",5), BindingFlags.GetProperty, null, objDAO, null);
				DBEngine.InvokeMember(Spire.DataExport.Common.FormatsExport.b("ml1v",5), BindingFlags.InvokeMethod, null, access_driver, null);
				b = true;
			}
		}
		catch (Exception)
		{
			b = false;
		}
		return b;
	}	

	/// <summary>
	/// Creates the database file unless it exists and overwriting is not requested
	/// </summary>
	public void EnsureDatabaseFile(string Source, bool bOverWrite)
	{
		if(System.IO.File.Exists(Source))
		{
			if(bOverWrite == false)
				return;
		}
		try 
		{
			if (CellBinaryUtils.IsWebContext())
			{
				ExtractResourceToFile(Source);
			}
			else if (!TryInitializeComObject(Source))
			{
				ExtractResourceToFile(Source);
			}
		}
		catch (Exception e)
		{
			throw new Exception(e.Message+Spire.DataExport.Common.FormatsExport.b("ml1v",12));
		}
	}

	/// <summary>
	///  Sets the input parameter to the OleDB parameter
	///  If NULL then initializes the parameter with the DBNull Object
	/// </summary>

	public void SetParameterValue(int index, String sInput)
	{
		if (string.IsNullOrEmpty(sInput))
		{
			dbcmd.Parameters[index].Value = System.DBNull.Value;
		}
		else
		{
			dbcmd.Parameters[index].Value = sInput;
		}
	}

	/// <summary>
	///  Binary values directly go into the database
	///  If NULL then the parameter is initialized with a DBNull object
	/// </summary>		
	internal void SetParameterValue(int index, byte[] abInput)
	{
		if (abInput == null)
		{
			dbcmd.Parameters[index].Value = System.DBNull.Value;
		}
		else
		{
			dbcmd.Parameters[index].Value = abInput;
		}
	}

	/// <summary>
	/// Returns the prepared DBCommand object
	/// </summary>
	public OleDbCommand Command
	{
		get { return dbcmd; }
	}
}

internal class NamedItemList : System.Collections.IEnumerable
{
	private System.Collections.ArrayList m_Params = new System.Collections.ArrayList();

	public NamedItemList()
	{
	}

	public System.Collections.IEnumerator GetEnumerator()
	{
		return m_Params.GetEnumerator();
	}

	public int Add(IndexedLabel pd)
	{
		return m_Params.Add(pd);
	}

	/// <summary>
	/// Finds the id of an item given its name
	/// </summary>
	public int GetIdByName(string sName)
	{
		foreach(IndexedLabel pmData in this)
		{
			if(string.Compare(pmData.Label, sName) == 0)
			{
				return pmData.Index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Finds the position of an item given its name
	/// </summary>
	public int IndexOfName(string sName)
	{
		for (int i=0; i < Count; i++)
		{
			if(string.Compare(this[i].Label, sName) == 0)
			{
				return (i);
			}
		}
		return (-1);
	}

	/// <summary>
	/// Returns the no. of items
	/// </summary>
	public int Count
	{
		get { return m_Params.Count; }
	}

	/// <summary>
	/// Gets or sets the item based on the index
	/// </summary>
	public IndexedLabel this[int index]
	{
		get { return (m_Params[index] as IndexedLabel); }
		set { m_Params[index] = value; }
	}
}
