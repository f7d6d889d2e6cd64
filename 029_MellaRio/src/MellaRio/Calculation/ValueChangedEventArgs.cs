// Types held by no folder: the event a formula engine raises when it has computed a cell's value
// (IFormulaEngine.CaculateValueChanged; the sheet collections and the formula matrix raise it, the
// spreadsheet functions and evaluators handle it). Written from those callers: the cell (row and column as
// the raisers pass them) and the computed value as text.
namespace MellaRio.Calculation
{
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);

    public class ValueChangedEventArgs : System.EventArgs
    {
        private readonly int m_row;
        private readonly int m_column;
        private readonly string m_value;

        public ValueChangedEventArgs(int row, int column, string value)
        {
            m_row = row;
            m_column = column;
            m_value = value;
        }

        public int Row
        {
            get { return m_row; }
        }

        public int Column
        {
            get { return m_column; }
        }

        public string Value
        {
            get { return m_value; }
        }
    }
}
