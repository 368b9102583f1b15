using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace BL3675
{
    /// <summary>
    /// 实体类转DataTable
    /// </summary>
    public class ModelHandler<T>
    {
        /// <summary>
        /// A column per public property of T, in order and named as the property, and a row per
        /// item.
        /// </summary>
        public DataTable FillDataTable(List<T> modelList)
        {
            PropertyInfo[] properties = typeof(T).GetProperties();
            DataTable dt = new DataTable(typeof(T).Name);
            foreach (PropertyInfo p in properties)
            {
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }
            foreach (T model in modelList)
            {
                DataRow row = dt.NewRow();
                foreach (PropertyInfo p in properties)
                {
                    row[p.Name] = p.GetValue(model, null) ?? DBNull.Value;
                }
                dt.Rows.Add(row);
            }
            return dt;
        }
    }
}
