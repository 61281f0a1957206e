// Stands in for Accord.NET's Codification filter (Accord.Statistics.Filters): each text column of a
// table gets an integer code per distinct value, in the order the values first appear.
// CodificationVariableType.Continuous is only used by the tests, to mark a numeric column.
using System;
using System.Collections.Generic;
using System.Data;

namespace Accord.Statistics.Filters
{
    public enum CodificationVariableType { Ordinal, Categorical, CategoricalBaseline, Continuous }

    public class Codification
    {
        readonly Dictionary<string, Dictionary<string, int>> codes = new Dictionary<string, Dictionary<string, int>>();

        public Codification(DataTable data)
        {
            foreach (DataColumn col in data.Columns)
            {
                if (col.DataType != typeof(string)) continue;
                var map = new Dictionary<string, int>();
                foreach (DataRow row in data.Rows)
                    if (!map.ContainsKey((string)row[col])) map[(string)row[col]] = map.Count;
                codes[col.ColumnName] = map;
            }
        }

        // A copy of the table with each learned text column replaced by its codes.
        public DataTable Apply(DataTable data)
        {
            DataTable result = data.Clone();
            foreach (DataColumn col in result.Columns)
                if (codes.ContainsKey(col.ColumnName)) col.DataType = typeof(int);
            foreach (DataRow row in data.Rows)
            {
                DataRow coded = result.NewRow();
                foreach (DataColumn col in data.Columns)
                {
                    object v = row[col];
                    if (codes.TryGetValue(col.ColumnName, out var map))
                        v = map.TryGetValue((string)v, out int code) ? code
                            : throw new ArgumentException($"'{v}' in column '{col.ColumnName}' was not seen in training.");
                    coded[col.ColumnName] = v;
                }
                result.Rows.Add(coded);
            }
            return result;
        }
    }
}
