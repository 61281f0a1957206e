// Stands in for two of Accord.NET's helpers: Matrix.ToJagged (Accord.Math), which reads table
// columns into one array per row, and Classes.ToZeroOne (Accord.Statistics), bool labels to 0/1.
using System;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Accord.Math
{
    public static class Matrix
    {
        public static T[][] ToJagged<T>(this DataTable table, params string[] columns)
            => table.Rows.Cast<DataRow>()
                .Select(r => columns.Select(c => (T)Convert.ChangeType(r[c], typeof(T), CultureInfo.InvariantCulture)).ToArray())
                .ToArray();
    }
}

namespace Accord.Statistics
{
    public static class Classes
    {
        public static int[] ToZeroOne(this bool[] values) => values.Select(v => v ? 1 : 0).ToArray();
    }
}
