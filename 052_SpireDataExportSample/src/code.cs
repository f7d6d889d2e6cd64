/*
 * Holds an OLE DB connection and command, both created unconfigured.
 */
using System.Windows.Forms;
using System.Data.OleDb;
namespace Spire.DataExport.Sample
{
	class code
	{
		OleDbConnection connection = new OleDbConnection();
		OleDbCommand command = new OleDbCommand();

	}
}
