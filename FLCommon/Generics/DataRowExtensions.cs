using System;
using System.Data;

namespace FlCommon.Generics
{
    public static class DataRowExtensions
    {
        /// <summary>
        /// The column's value as a number; DBNull or a text that is no number gives 0.
        /// </summary>
        public static int GetDataAsInt(this DataRow row, string column)
        {
            int value;
            return int.TryParse(GetDataAsString(row, column), out value) ? value : 0;
        }

        public static string GetDataAsString(this DataRow row, string column)
        {
            return Convert.ToString(row[column]);
        }
    }
}
