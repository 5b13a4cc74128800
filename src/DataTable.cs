// セーブデータ
using System.Collections.Generic;

public class DataRow : Dictionary<string, object>
{
    
    /// <summary>
    /// Hides the Dictionary indexer, so reading a missing column returns null instead of throwing,
    /// and writing an unknown column adds it.
    /// </summary>
    public new object this[string column]
    {
        get
        {
            if (ContainsKey(column))
                return base[column];
            else
                return null;
        }
        set
        {
            if (ContainsKey(column))
                base[column] = value;
            else
                Add(column, value); // data insert
        }
    }
}

/// <summary>
/// Holds each row as a column-name dictionary. Columns must be filled before AddRow, because values
/// are matched to columns by position.
/// </summary>
public class DataTable
{
    public List<string> Columns
    {
        get;
        set;
    }

    public List<DataRow> Rows
    {
        get;
        set;
    }
    
    public DataTable()
    {
        Columns = new List<string>();
        Rows = new List<DataRow>();
    }
    
    public DataRow this[int row]
    {
        get
        {
            return Rows[row];
        }
    }
    
    public void AddRow(object[] values)
    {
        // A length mismatch throws before any row is built, so Rows never gets a partial row; for
        // example, three columns with two values throw.
        if (values.Length != Columns.Count)
            throw new System.IndexOutOfRangeException("The number of values in the row must match the number of column");
        
        DataRow row = new DataRow();
        for (int i = 0; i < values.Length; i++)
        {
            row[Columns[i]] = values[i];
        }
        Rows.Add(row);
    }
}
