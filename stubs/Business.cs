// Stand-in for the outside framework Ixlelin.Framework and Ixlelin.Framework.Business: settings,
// defaults, captions and stored queries read from the database, and a plain stand-in of the sign-in
// service (XLiveManagement, ZZDocsPermission, ZZDataPermission).
using System;
using System.Collections.Generic;
using System.Linq;
using Dot.StreamObject;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.Business
{
	public class BLogic
	{
		public StreamContext Trans { get; set; }
		public string ZZLiveBlock { get; set; }
		public string ZZLOGON_ID { get; set; }
	}

	public class XEventArgs
	{
		public string UDEF_CODE { get; set; }
		public string Events { get; set; }
		public string STATUS_CODE { get; set; }
		public string Sender { get; set; }
		public int Top { get; set; }
		public VContexts Data = new VContexts();
	}

	/// <summary>The defaults stored in ZZDEFAULT for a screen's columns.</summary>
	public class ZZDefault : BLogic
	{
		public string UID_CODE { get; set; }

		/// <summary>An empty value takes the column's default; an entered value stays.</summary>
		public string getDefault(string column, string value)
		{
			if (!string.IsNullOrEmpty(value)) return value;
			return Trans.Value("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = " + Trans.Param(UID_CODE) + " AND COLUMN_NAME = " + Trans.Param(column)) ?? value;
		}

		public decimal getDefault(string column, decimal value)
		{
			return value != 0 ? value : new XConvert().ToDecimal(getDefault(column, ""));
		}
	}

	/// <summary>Stand-in of the sign-in service's row rights: restricts no rows.</summary>
	public class ZZDataPermission : BLogic
	{
		public string TABLE_NAME { get; set; }
		public VContexts ACCESS_AUTH = new VContexts();
		public void DataAccessRight() { }
		public void AccessCondition(Condition condition) { }
		public void UpdateCondition(Condition condition) { }
		public void DeleteCondition(Condition condition) { }
	}

	/// <summary>Stand-in of the sign-in service's screen rights: any signed-in user has every right.</summary>
	public class ZZDocsPermission : BLogic
	{
		public bool AccessRight(string uid, string logonId, string right)
		{
			return !string.IsNullOrEmpty(logonId);
		}
	}
}

namespace Ixlelin.Framework
{
	using Ixlelin.Framework.Business;

	/// <summary>The settings stored in ZZSETTING.</summary>
	public class ZZSetting : BLogic
	{
		/// <summary>True when the stored value, else the default, is YES.</summary>
		public bool getBoolean(string name, string value)
		{
			value = Trans.Value("SELECT SET_VALUE FROM ZZSETTING WHERE SET_CODE = " + Trans.Param(name)) ?? value;
			return value.ToUpperInvariant() == "YES";
		}
	}

	/// <summary>The captions stored in ZZCAPTION; a label without one shows its id.</summary>
	public class ZZCaptions
	{
		Dictionary<string, string> _Captions = new Dictionary<string, string>();

		public string DbName { get; set; }

		public void LoadCaption()
		{
			foreach (Dictionary<string, object> row in new StreamContext(DbName).Query("SELECT UID_CODE, LABEL_ID, CAPTION FROM ZZCAPTION"))
			{
				_Captions[row["UID_CODE"] + "|" + row["LABEL_ID"]] = Convert.ToString(row["CAPTION"]);
			}
		}

		public string Caption(string uid, string labelId)
		{
			string caption;
			return _Captions.TryGetValue(uid + "|" + labelId, out caption) ? caption : labelId;
		}
	}

	/// <summary>Loads a query stored in ZZQUERY (a table and its columns) as oZZQLite.</summary>
	public class ZZSQLStatement : BLogic
	{
		public string UID_CODE { get; set; }
		/// <summary>Most rows; 0: no cap.</summary>
		public int Restrict { get; set; }
		public ZZQLite oZZQLite { get; private set; }

		public void Process(string queryCode)
		{
			Dictionary<string, object> query = Trans.Query("SELECT TABLE_NAME, COLUMN_LIST FROM ZZQUERY WHERE QUERY_CODE = " + Trans.Param(queryCode)).FirstOrDefault();
			if (query == null) throw new LogisticException(queryCode, "DataNotFd", queryCode);
			oZZQLite = new ZZQLite(Trans, (string)query["TABLE_NAME"], ((string)query["COLUMN_LIST"]).Split(';'), Restrict);
		}
	}

	public class ZZQLite
	{
		StreamContext _Trans;
		string _Table;
		int _Restrict;
		List<string> _Where = new List<string>();

		public ZZQLite(StreamContext trans, string table, string[] columns, int restrict)
		{
			_Trans = trans;
			_Table = table;
			_Restrict = restrict;
			AttributeMappings = columns.Select(c => new AttributeMapping { TableName = table, ColumnName = c, Name = c }).ToList();
		}

		public List<AttributeMapping> AttributeMappings { get; private set; }
		public string SQLStatement { get; private set; }

		/// <summary>
		/// Keeps the rows whose column contains text. Columns is one column, or for the kind
		/// ZZLOOKUP_ANY_COLUMN a ";"-separated list that is ORed; each is COLUMN or TABLE.COLUMN of
		/// this query, and other names are passed over. Empty columns or text add nothing.
		/// </summary>
		public void AddXWhereClause(string kind, string columns, string text)
		{
			if (string.IsNullOrEmpty(columns) || string.IsNullOrEmpty(text)) return;
			IEnumerable<string> names = kind == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(';') : new[] { columns };
			List<string> terms = AttributeMappings.Where(a => names.Contains(a.ColumnName) || names.Contains(a.TableName + "." + a.ColumnName))
				.Select(a => StreamContext.Contains(a.ColumnName, _Trans.Param(text))).ToList();
			if (terms.Count > 0) _Where.Add("(" + string.Join(" OR ", terms) + ")");
		}

		public void Make()
		{
			string columns = string.Join(", ", AttributeMappings.Select(a => StreamContext.Quote(a.ColumnName)));
			SQLStatement = "SELECT " + columns + " FROM " + StreamContext.Quote(_Table)
				+ (_Where.Count > 0 ? " WHERE " + string.Join(" AND ", _Where) : "")
				+ " ORDER BY " + columns + (_Restrict > 0 ? " LIMIT " + _Restrict : "");
		}
	}

	public class ZZCOLUMN : BLogic
	{
		public bool PK_COLUMN_BIT { get; private set; }

		/// <summary>Sets PK_COLUMN_BIT when the column is part of the table's primary key.</summary>
		public void getDefault(string table, string column)
		{
			PK_COLUMN_BIT = Trans.KeyColumns(table).Contains(column, StringComparer.OrdinalIgnoreCase);
		}
	}

	public class ZZHDKeyLib : BLogic
	{
	}

	/// <summary>Stand-in of the sign-in service: a live block names its signed-in user.</summary>
	public class XLiveManagement
	{
		static XLiveManagement _Instance = new XLiveManagement();

		public static XLiveManagement getInstance() { return _Instance; }

		public string DbName { get; set; }

		public VContexts this[string liveBlock]
		{
			get
			{
				VContexts live = new VContexts();
				if (!string.IsNullOrEmpty(liveBlock)) live["LOGON_ID"] = liveBlock;
				return live;
			}
		}
	}
}
