// Stand-in for the outside data layer Dot.StreamObject: records mapped by [AttributeMapping] onto a
// SQLite file through Mono.Data.Sqlite. Every value reaches SQLite as a parameter.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
	public class EntityObject
	{
		public bool Verified { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class AttributeMapping : Attribute
	{
		public string TableName { get; set; }
		public string ColumnName { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// One database, named by a setting (appSettings[dbName], a file path relative to the
	/// application's folder). A writeable context holds one connection and transaction until
	/// Commit, RollBack or Close; any other context opens a connection for each call.
	/// </summary>
	public class StreamContext
	{
		static readonly object _Lock = new object();
		readonly string _Path;
		SqliteConnection _Connection;
		SqliteTransaction _Transaction;
		Dictionary<string, object> _Parameters = new Dictionary<string, object>();

		public StreamContext(string dbName)
		{
			_Path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Ixlelin.Framework.Util.ZZGeneral.Setting(dbName) ?? dbName + ".db");
		}

		public bool Writeable
		{
			get { return _Transaction != null; }
			set
			{
				if (!value || _Transaction != null) return;
				if (_Connection == null) _Connection = Connect();
				_Transaction = _Connection.BeginTransaction();
			}
		}

		public void Commit()
		{
			if (_Transaction != null) _Transaction.Commit();
			_Transaction = null;
		}

		public void RollBack()
		{
			if (_Transaction != null) _Transaction.Rollback();
			_Transaction = null;
		}

		public void Close()
		{
			RollBack();
			if (_Connection != null) _Connection.Dispose();
			_Connection = null;
		}

		/// <summary>Adds a value for the next Query and returns its parameter name.</summary>
		public string Param(object value)
		{
			string name = "@p" + _Parameters.Count;
			_Parameters[name] = value;
			return name;
		}

		/// <summary>Runs sql with the values added by Param since the last call.</summary>
		public List<Dictionary<string, object>> Query(string sql)
		{
			Dictionary<string, object> values = _Parameters;
			_Parameters = new Dictionary<string, object>();
			return Run(sql, values);
		}

		/// <summary>The first column of the first row, or null.</summary>
		public string Value(string sql)
		{
			Dictionary<string, object> row = Query(sql).FirstOrDefault();
			return row == null ? null : Convert.ToString(row.Values.First(), CultureInfo.InvariantCulture);
		}

		public List<string> KeyColumns(string table)
		{
			Dictionary<string, object> values = new Dictionary<string, object> { { "@t", table } };
			return Run("SELECT name FROM pragma_table_info(@t) WHERE pk > 0 ORDER BY pk", values).Select(r => (string)r["name"]).ToList();
		}

		public List<EntityObject> RetrieveEntitys(CriteriaRetrieve criteria)
		{
			return RetrieveEntitys<EntityObject>(criteria);
		}

		public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
		{
			string where = criteria.Where.ToSql(this);
			string sql = "SELECT * FROM " + Table(criteria.EntityType) + (where == "" ? "" : " WHERE " + where);
			if (criteria.Orders.Count > 0) sql += " ORDER BY " + string.Join(", ", criteria.Orders);
			if (criteria.Top > 0) sql += " LIMIT " + criteria.Top;
			return Query(sql).Select(r => (T)Fill((EntityObject)Activator.CreateInstance(criteria.EntityType), r)).ToList();
		}

		public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
		{
			criteria.Top = 1;
			return RetrieveEntitys(criteria).FirstOrDefault();
		}

		/// <summary>Fills the record by its key; Verified tells whether it was found.</summary>
		public void RetrieveEntity(EntityObject entity)
		{
			Dictionary<string, object> row = Query("SELECT * FROM " + Table(entity.GetType()) + " WHERE " + KeyWhere(entity)).FirstOrDefault();
			if (row != null) Fill(entity, row);
		}

		public void SaveChanges(EntityObject entity)
		{
			List<PropertyInfo> columns = Mapped(entity.GetType());
			string table = Table(entity.GetType());
			if (entity.Verified)
			{
				string keys = KeyWhere(entity);
				Query("UPDATE " + table + " SET " + string.Join(", ", columns.Select(p => Map(p).ColumnName + " = " + Param(p.GetValue(entity)))) + " WHERE " + keys);
			}
			else
			{
				Query("INSERT INTO " + table + " (" + string.Join(", ", columns.Select(p => Map(p).ColumnName)) + ") VALUES (" + string.Join(", ", columns.Select(p => Param(p.GetValue(entity)))) + ")");
			}
			entity.Verified = true;
		}

		public void DeleteEntity(EntityObject entity)
		{
			Query("DELETE FROM " + Table(entity.GetType()) + " WHERE " + KeyWhere(entity));
		}

		/// <summary>The SQL term: the column's value contains the parameter's text, whatever its case.</summary>
		internal static string Contains(string column, string parameter)
		{
			return "instr(upper(" + Quote(column) + "), upper(" + parameter + ")) > 0";
		}

		internal static string Quote(string column)
		{
			return string.Join(".", column.Split('.').Select(p => "\"" + p.Replace("\"", "\"\"") + "\""));
		}

		static List<PropertyInfo> Mapped(Type type)
		{
			return type.GetProperties().Where(p => p.IsDefined(typeof(AttributeMapping), true)).ToList();
		}

		static AttributeMapping Map(PropertyInfo property)
		{
			return (AttributeMapping)property.GetCustomAttributes(typeof(AttributeMapping), true)[0];
		}

		static string Table(Type type)
		{
			return Map(Mapped(type)[0]).TableName;
		}

		string KeyWhere(EntityObject entity)
		{
			List<string> keys = KeyColumns(Table(entity.GetType()));
			return string.Join(" AND ", Mapped(entity.GetType()).Where(p => keys.Contains(Map(p).ColumnName)).Select(p => Map(p).ColumnName + " = " + Param(p.GetValue(entity))));
		}

		static EntityObject Fill(EntityObject entity, Dictionary<string, object> row)
		{
			object value;
			foreach (PropertyInfo p in Mapped(entity.GetType()))
			{
				if (row.TryGetValue(Map(p).ColumnName, out value) && !(value is DBNull))
				{
					p.SetValue(entity, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
				}
			}
			entity.Verified = true;
			return entity;
		}

		List<Dictionary<string, object>> Run(string sql, Dictionary<string, object> values)
		{
			SqliteConnection connection = _Connection ?? Connect();
			try
			{
				using (SqliteCommand command = new SqliteCommand(sql, connection, _Transaction))
				{
					foreach (KeyValuePair<string, object> v in values) command.Parameters.AddWithValue(v.Key, v.Value);
					List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
					using (SqliteDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
							for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
							rows.Add(row);
						}
					}
					return rows;
				}
			}
			finally
			{
				if (connection != _Connection) connection.Dispose();
			}
		}

		/// <summary>Opens the file; a new database gets the schema shipped as the resource schema.sql.</summary>
		SqliteConnection Connect()
		{
			lock (_Lock)
			{
				bool isNew = !File.Exists(_Path);
				Directory.CreateDirectory(Path.GetDirectoryName(_Path));
				SqliteConnection connection = new SqliteConnection("Data Source=" + _Path + ";Default Timeout=30");
				connection.Open();
				if (isNew)
				{
					Assembly owner = AppDomain.CurrentDomain.GetAssemblies().First(a => !a.IsDynamic && a.GetManifestResourceInfo("schema.sql") != null);
					using (StreamReader schema = new StreamReader(owner.GetManifestResourceStream("schema.sql")))
					using (SqliteCommand command = new SqliteCommand(schema.ReadToEnd(), connection))
					{
						command.ExecuteNonQuery();
					}
				}
				return connection;
			}
		}
	}

	public class CriteriaRetrieve
	{
		public CriteriaRetrieve(Type entityType)
		{
			EntityType = entityType;
		}

		public Type EntityType { get; private set; }
		/// <summary>Most rows to read; 0 reads all.</summary>
		public int Top { get; set; }
		internal Condition Where = new Condition();
		internal List<string> Orders = new List<string>();

		public Condition NewCondition()
		{
			return Where;
		}

		public void OrderBy(string column, bool ascending)
		{
			Orders.Add(StreamContext.Quote(column) + (ascending ? " ASC" : " DESC"));
		}
	}

	/// <summary>
	/// Terms that are ANDed; the child conditions are ORed together and that group is ANDed with
	/// the terms. An empty column adds no term, and a child without terms is left out.
	/// </summary>
	public class Condition
	{
		List<string[]> _Terms = new List<string[]>();
		List<object> _Values = new List<object>();
		List<Condition> _Children = new List<Condition>();

		public void Equals(string column, object value) { Add(column, "=", value); }
		public void GreaterThan(string column, object value) { Add(column, ">", value); }
		public void LessThan(string column, object value) { Add(column, "<", value); }
		/// <summary>The column's value contains the text, whatever its case.</summary>
		public void Expression(string column, string text) { Add(column, "instr", text); }

		public Condition NewCondition()
		{
			Condition child = new Condition();
			_Children.Add(child);
			return child;
		}

		void Add(string column, string op, object value)
		{
			if (string.IsNullOrEmpty(column)) return;
			_Terms.Add(new string[] { column, op });
			_Values.Add(value);
		}

		internal string ToSql(StreamContext trans)
		{
			List<string> parts = new List<string>();
			for (int i = 0; i < _Terms.Count; i++)
			{
				string name = trans.Param(_Values[i]);
				parts.Add(_Terms[i][1] == "instr" ? StreamContext.Contains(_Terms[i][0], name) : StreamContext.Quote(_Terms[i][0]) + " " + _Terms[i][1] + " " + name);
			}
			List<string> group = _Children.Select(c => c.ToSql(trans)).Where(s => s != "").ToList();
			if (group.Count > 0) parts.Add("(" + string.Join(" OR ", group) + ")");
			return string.Join(" AND ", parts);
		}
	}

	public class QueryRows
	{
		StreamContext _Trans;
		List<Dictionary<string, object>> _Rows = new List<Dictionary<string, object>>();
		int _Index;

		public QueryRows(StreamContext trans)
		{
			_Trans = trans;
		}

		public string CommandText { get; set; }
		/// <summary>Most rows to read; 0 reads all.</summary>
		public int Top { get; set; }

		public void Open()
		{
			_Rows = _Trans.Query(CommandText);
			if (Top > 0 && _Rows.Count > Top) _Rows.RemoveRange(Top, _Rows.Count - Top);
			_Index = 0;
		}

		public bool EOF { get { return _Index >= _Rows.Count; } }

		public object this[int column] { get { return _Rows[_Index].Values.ElementAt(column); } }

		public void MoveNext() { _Index++; }

		public void Close() { _Rows.Clear(); }
	}
}
