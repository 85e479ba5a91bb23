/*
 * Stand-in for the SimpleSQL database plugin: a SQLite file under Application.persistentDataPath,
 * handed on to Microsoft.Data.Sqlite. Tables and rows map to a type's public read/write
 * properties, and `?` placeholders take their values as parameters in order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using UnityEngine;

namespace SimpleSQL
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PrimaryKeyAttribute : Attribute
    {
    }

    public class SimpleSQLManager
    {
        private readonly SqliteConnection _connection;

        public SimpleSQLManager(string databaseFileName)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            var builder = new SqliteConnectionStringBuilder
            {
                DataSource = Path.Combine(Application.persistentDataPath, databaseFileName),
                Pooling = false
            };
            _connection = new SqliteConnection(builder.ToString());
            _connection.Open();
        }

        public void CreateTable<T>()
        {
            var columns = Columns(typeof(T)).Select(p => "\"" + p.Name + "\" " + ColumnType(p.PropertyType)
                + (p.IsDefined(typeof(PrimaryKeyAttribute)) ? " PRIMARY KEY" : ""));
            Execute("CREATE TABLE IF NOT EXISTS \"" + typeof(T).Name + "\" (" + string.Join(", ", columns) + ")");
        }

        public List<T> Query<T>(string sql, params object[] args) where T : new()
        {
            var rows = new List<T>();
            var properties = Columns(typeof(T)).ToList();
            using (var command = Command(sql, args))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new T();
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var property = properties.FirstOrDefault(p =>
                            string.Equals(p.Name, reader.GetName(i), StringComparison.OrdinalIgnoreCase));
                        if (property != null && !reader.IsDBNull(i))
                        {
                            property.SetValue(row, FromColumn(reader.GetValue(i), property.PropertyType));
                        }
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        public int Execute(string sql, params object[] args)
        {
            using (var command = Command(sql, args))
            {
                return command.ExecuteNonQuery();
            }
        }

        public int InsertOrReplace(object row)
        {
            var columns = Columns(row.GetType()).ToList();
            var sql = "INSERT OR REPLACE INTO \"" + row.GetType().Name + "\" ("
                + string.Join(", ", columns.Select(p => "\"" + p.Name + "\"")) + ") VALUES ("
                + string.Join(", ", columns.Select(p => "?")) + ")";
            return Execute(sql, columns.Select(p => p.GetValue(row)).ToArray());
        }

        public void Close()
        {
            _connection.Close();
            _connection.Dispose();
        }

        private static IEnumerable<PropertyInfo> Columns(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p =>
                p.GetGetMethod() != null && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0);
        }

        private static string ColumnType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
            {
                return "REAL";
            }
            return type.IsEnum || type == typeof(bool) || type == typeof(byte) || type == typeof(sbyte)
                || type == typeof(short) || type == typeof(ushort) || type == typeof(int) || type == typeof(uint)
                || type == typeof(long) || type == typeof(ulong) ? "INTEGER" : "TEXT";
        }

        private static object FromColumn(object value, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsEnum ? Enum.ToObject(type, Convert.ToInt64(value))
                : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Each `?` outside quotes becomes @p0, @p1 and so on, bound to the arguments in order.
        /// </summary>
        private SqliteCommand Command(string sql, object[] args)
        {
            var text = new StringBuilder();
            var quote = '\0';
            var index = 0;
            foreach (var c in sql)
            {
                if (quote == '\0' && c == '?')
                {
                    text.Append("@p" + index++);
                    continue;
                }
                if (quote == '\0' && (c == '\'' || c == '"'))
                {
                    quote = c;
                }
                else if (c == quote)
                {
                    quote = '\0';
                }
                text.Append(c);
            }
            var command = _connection.CreateCommand();
            command.CommandText = text.ToString();
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                command.Parameters.AddWithValue("@p" + i, arg == null ? DBNull.Value : arg is Enum ? Convert.ToInt64(arg) : arg);
            }
            return command;
        }
    }
}
