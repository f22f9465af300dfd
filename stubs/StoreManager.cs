// Stand-in for the maker's StoreManager library: SQL Server can't be had here, so it runs on SQLite
// through Microsoft.Data.Sqlite. Written from its callers in src/ and in the ApplicationManager stand-in.
using Microsoft.Data.Sqlite;
using System;
using System.Collections.Generic;

namespace StoreManager
{
  public class SqlAdapter
  {
    string connectionString;
    SqliteDataReader current;

    public void setConnectionString(string _connectionString)
    {
      connectionString = _connectionString;
    }

    SqliteCommand command(SqliteConnection _connection, string _sql, Dictionary<string, object> _params)
    {
      _connection.Open();
      SqliteCommand command = new SqliteCommand(_sql, _connection);
      foreach (KeyValuePair<string, object> param in _params)
        command.Parameters.AddWithValue("@" + param.Key, param.Value ?? DBNull.Value);
      return command;
    }

    public int execute(string _sql, Dictionary<string, object> _params)
    {
      using (SqliteConnection connection = new SqliteConnection(connectionString))
        return command(connection, _sql, _params).ExecuteNonQuery();
    }

    public List<T> query<T>(string _sql, Dictionary<string, object> _params, Func<T> _read)
    {
      List<T> rows = new List<T>();
      using (SqliteConnection connection = new SqliteConnection(connectionString))
      using (current = command(connection, _sql, _params).ExecuteReader())
        while (current.Read())
          rows.Add(_read());
      return rows;
    }

    T? field<T>(string _name, Func<int, T> _get) where T : struct
    {
      int ordinal = current.GetOrdinal(_name);
      return current.IsDBNull(ordinal) ? null : _get(ordinal);
    }

    public int? Integer(string _name) { return field(_name, current.GetInt32); }
    public short? Short(string _name) { return field(_name, current.GetInt16); }
    public bool? Bool(string _name) { return field(_name, current.GetBoolean); }
    public DateTime? Date(string _name) { return field(_name, current.GetDateTime); }

    public string String(string _name)
    {
      int ordinal = current.GetOrdinal(_name);
      return current.IsDBNull(ordinal) ? null : current.GetString(ordinal);
    }
  }

  public class Filter
  {
    public List<string> conditions = new List<string>();
    public Dictionary<string, object> values = new Dictionary<string, object>();

    public void add(string _field, string _op, object _value)
    {
      string name = "p" + values.Count;
      conditions.Add(_field + " " + _op + " @" + name);
      values[name] = _value;
    }

    public string where()
    {
      return conditions.Count == 0 ? "" : " WHERE " + string.Join(" AND ", conditions);
    }
  }
}
