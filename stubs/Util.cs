// Stand-in for the outside framework Ixlelin.Framework.Util: errors, conversions, the request,
// named values and the trace.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using Dot.StreamObject;
using Ixlelin.Framework.Business;

namespace Ixlelin.Framework.Util
{
	/// <summary>A business error: the field's name, the error code and a reference value.</summary>
	public class LogisticException : Exception
	{
		public LogisticException(string name, string logistic) : this(name, logistic, "") { }

		public LogisticException(string name, string logistic, string refx) : base(name + ": " + logistic + " " + refx)
		{
			Name = name;
			Logistic = logistic;
			Refx = refx;
		}

		public string Name { get; private set; }
		public string Logistic { get; private set; }
		public string Refx { get; private set; }
	}

	public static class Util
	{
		public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
		public static bool IsNullOrEmpty(decimal value) { return value == 0; }
	}

	public static class ZZGeneral
	{
		public static string Base64Encoder(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		/// <summary>The current request's value of name, "" when absent.</summary>
		public static string XRequest(string name)
		{
			return HttpContext.Current == null ? "" : HttpContext.Current.Request[name] ?? "";
		}

		/// <summary>The configured database name (appSettings ZZDbName), IXLELIN by default.</summary>
		public static string DbName()
		{
			return Setting("ZZDbName") ?? "IXLELIN";
		}

		/// <summary>A web.config appSetting; null outside the web host.</summary>
		internal static string Setting(string name)
		{
			return HostingEnvironment.IsHosted ? WebConfigurationManager.AppSettings[name] : null;
		}
	}

	public static class ZZTrace
	{
		/// <summary>Debug writes to the error output only while this is true.</summary>
		public static bool IXLELIN_DEBUG_LOG;

		public static void Debug(string file, string text)
		{
			if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine(file + " " + text);
		}

		public static void Error(string file, string text)
		{
			Console.Error.WriteLine(file + " ERROR " + text);
		}

		public static void Error(string file, Exception ex)
		{
			Error(file, ex.ToString());
		}
	}

	public class XConvert : BLogic
	{
		public string ToString(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
		}

		/// <summary>The number in text, or 0 when the text is not a clean number.</summary>
		public decimal ToDecimal(string text)
		{
			decimal value;
			return decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
		}

		/// <summary>"" for a date never set.</summary>
		public string ToDateTimeString(DateTime value)
		{
			return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Splits text such as UID02131AE.PK_DATA back into its named values.</summary>
	public class Spliter
	{
		string _Text;
		VContexts _Values = new VContexts();

		public Spliter(string text)
		{
			_Text = text ?? "";
		}

		public char Separator { get; set; }
		public char Separatorb { get; set; }
		public bool DecodeBase64 { get; set; }

		public void Split()
		{
			foreach (string part in _Text.Split(Separator))
			{
				string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(part)) : part;
				int at = pair.IndexOf(Separatorb);
				if (at > 0) _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
			}
		}

		public string this[string name] { get { return _Values[name]; } }
	}

	/// <summary>The rows of a result (in this namespace, which the model and the record both see), each with its PK_DATA; the list panel reads them back.</summary>
	public class Wxf
	{
		VContexts _Row = new VContexts();
		public List<AttributeMapping> Columns = new List<AttributeMapping>();
		public List<VContexts> Rows = new List<VContexts>();

		public void XDeclareStart() { Columns.Clear(); Rows.Clear(); }
		public void XDeclare(AttributeMapping column) { Columns.Add(column); }
		public void XDeclareFinal() { }
		public void AddNew() { _Row = new VContexts(); }
		public object this[string name] { get { return _Row[name]; } set { _Row.setValue(name, value); } }
		public string PK_DATA { get { return _Row["PK_DATA"]; } set { _Row["PK_DATA"] = value; } }
		public void Update() { Rows.Add(_Row); }
	}

	/// <summary>A set of named values; a missing name reads as "".</summary>
	public class VContexts
	{
		Dictionary<string, object> _Values = new Dictionary<string, object>();

		public string this[string name]
		{
			get { return getValue(name); }
			set { _Values[name] = value; }
		}

		public int Count { get { return _Values.Count; } }

		public void setValue(string name, object value)
		{
			_Values[name] = value;
		}

		public string getValue(string name)
		{
			object value;
			return _Values.TryGetValue(name, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : "";
		}

		public int getInteger(string name)
		{
			int value;
			int.TryParse(getValue(name), out value);
			return value;
		}

		public bool getBoolean(string name)
		{
			return new[] { "YES", "Y", "TRUE", "1" }.Contains(getValue(name).ToUpperInvariant());
		}

		/// <summary>The values as a query string, read back by Parse.</summary>
		public override string ToString()
		{
			return string.Join("&", _Values.Keys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(getValue(k))));
		}

		public static VContexts Parse(string text)
		{
			VContexts values = new VContexts();
			var query = HttpUtility.ParseQueryString(text);
			foreach (string name in query.AllKeys) if (name != null) values[name] = query[name];
			return values;
		}

		internal static VContexts FromRow(Dictionary<string, object> row)
		{
			VContexts values = new VContexts();
			foreach (KeyValuePair<string, object> v in row) values.setValue(v.Key, v.Value is DBNull ? null : v.Value);
			return values;
		}
	}
}
