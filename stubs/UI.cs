// Stand-in for the outside web framework Ixlelin.Framework.UI: event dispatch, the page's state,
// the form fields, toolbar, quick search and record list, written out as one plain HTML form.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.UI
{
	/// <summary>
	/// A screen's controller. Process runs the handler that ZZEventArgs ("ACTION;CODE") names.
	/// </summary>
	public class BaseAction
	{
		public StreamContext Trans { get; set; }
		public string DbName { get; set; }
		public string ZZEventArgs { get; set; }
		public string ZZVIEW_STATUS_CODE { get; set; }

		public virtual void OnInit(HttpContext objHttpContext) { }
		public virtual void Render(HtmlTextWriter objTextWriter) { }
		public virtual void OnRetrieve(string cDefined_Code) { }
		public virtual void OnAddNew() { }
		public virtual void OnUpdate() { }
		public virtual void OnDelete() { }
		public virtual void OnDefault() { }
		public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }

		public virtual void Process()
		{
			string[] args = (ZZEventArgs ?? "").Split(new[] { ';' }, 2);
			string code = args.Length > 1 ? args[1] : "";
			switch (args[0])
			{
				case "": break;
				case "RETRIEVE": OnRetrieve(code); break;
				case "ADDNEW": OnAddNew(); break;
				case "UPDATE": OnUpdate(); break;
				case "DELETE": OnDelete(); break;
				case "DEFAULT": OnDefault(); break;
				default: OnUserDef(args[0], code); break;
			}
		}
	}

	/// <summary>The page's state: a name not set here reads the request's value, else "".</summary>
	public class XStatus
	{
		HttpRequest _Request;
		Dictionary<string, string> _Values = new Dictionary<string, string>();

		public void OnInit(HttpContext objHttpContext) { _Request = objHttpContext.Request; }

		public string this[string name]
		{
			get
			{
				string value;
				return _Values.TryGetValue(name, out value) ? value : _Request == null ? "" : _Request[name] ?? "";
			}
			set { _Values[name] = value ?? ""; }
		}
	}

	/// <summary>Values kept for a screen's tab; they travel with the page as hidden fields.</summary>
	public class WebPanels
	{
		internal Dictionary<string, string> Values = new Dictionary<string, string>();

		public string this[string uid, string key]
		{
			get { string value; return Values.TryGetValue(uid + "$" + key, out value) ? value : ""; }
			set { Values[uid + "$" + key] = value ?? ""; }
		}

		public void setValue(string uid, string key, VContexts values) { this[uid, key] = values.ToString(); }
		public VContexts getVContexts(string uid, string key) { return VContexts.Parse(this[uid, key]); }
	}

	/// <summary>A screen's tab: Create reads back the panels that the last page saved.</summary>
	public class dbTab : BLogic
	{
		public string UID_CODE { get; set; }
		public WebPanels Panels { get; private set; }

		public void Create()
		{
			Panels = new WebPanels();
			HttpRequest request = HttpContext.Current.Request;
			foreach (string name in request.Form.AllKeys.Concat(request.QueryString.AllKeys))
			{
				if (name != null && name.StartsWith("ZZPNL$")) Panels.Values[name.Substring(6)] = request[name];
			}
		}
	}

	public class XOption : BLogic
	{
		public string UID_CODE { get; set; }
	}

	/// <summary>Dependencies between fields; none are configured.</summary>
	public class XDepend : BLogic
	{
		public string UID_CODE { get; set; }
		public List<string> Depends = new List<string>();
		public void Process() { }
	}

	/// <summary>The custom fields stored in ZZCDF for the screen.</summary>
	public class ZZCDF : BLogic
	{
		public string UID_CODE { get; set; }
		public List<VContexts> ZZCDFS = new List<VContexts>();

		public void Process()
		{
			ZZCDFS = Trans.Query("SELECT * FROM ZZCDF WHERE UID_CODE = " + Trans.Param(UID_CODE)).Select(VContexts.FromRow).ToList();
		}
	}

	public class XForm
	{
		internal List<AComponent> Objects = new List<AComponent>();
		internal List<AComponent> AuthObjects = new List<AComponent>();

		public string UID_CODE { get; set; }
		public string DbName { get; set; }
		public void AddObject(AComponent component) { Objects.Add(component); }
		/// <summary>A caption shown below the fields, added for the user's rights.</summary>
		public void AuthObject(AComponent component) { AuthObjects.Add(component); }
		public void AddXDepend(List<string> depends) { }
	}

	/// <summary>
	/// A form field. STATUS_CODE lists the view statuses in which it can be edited ("HIDDEN": a
	/// hidden field); elsewhere it is shown read-only.
	/// </summary>
	public class AComponent
	{
		public string Name { get; set; }
		public string Text { get; set; }
		public string Caption { get; set; }
		public string STATUS_CODE { get; set; }
		public string OnBlurEvents { get; set; }
		public int Length { get; set; }
		public int Height { get; set; }
		public int Decimal_Point { get; set; }
		public bool Compulsory { get; set; }
		public int COLSPAN { get; set; }
		public int ROWSPAN { get; set; }
		public int Index { get; set; }
		public bool NEW_LINE { get; set; }
		public bool NEW_CELL { get; set; }
		public bool LINE_REVEAL { get; set; }
		/// <summary>Offers values to pick from.</summary>
		public WebBrowser Browser { get; set; }

		internal virtual string Input(string viewStatus)
		{
			if (STATUS_CODE == "HIDDEN") return Tag("hidden", "");
			bool editable = viewStatus != "" && (STATUS_CODE ?? "").Split(',').Contains(viewStatus);
			return Tag(this is WebDateBox ? "date" : "text", (editable ? "" : " readonly") + (Length > 0 ? " maxlength=\"" + Length + "\"" : ""));
		}

		protected string Tag(string type, string extra)
		{
			return "<input type=\"" + type + "\" class=\"zzf\" name=\"" + E(Name) + "\" value=\"" + E(Text) + "\"" + extra
				+ (Browser == null ? "" : " list=\"" + E(Name) + "_list\"")
				+ (string.IsNullOrEmpty(OnBlurEvents) ? "" : " onblur=\"" + E(OnBlurEvents) + "\"") + ">";
		}

		internal static string E(string text) { return HttpUtility.HtmlAttributeEncode(text ?? ""); }
	}

	public class WebTextBox : AComponent
	{
		public string UGET_CODE { get; set; }
	}

	public class WebFloatBox : AComponent { }
	public class WebDateBox : AComponent { }
	public class WebCheckBox : AComponent { }
	public class WebHideBox : AComponent { }

	public class WebCaption : AComponent
	{
		internal override string Input(string viewStatus) { return "<span>" + E(Text) + "</span>"; }
	}

	/// <summary>Offers the values of ACTIVE_FIELD (TABLE.COLUMN) to pick from.</summary>
	public class WebBrowser
	{
		public string UGET_CODE { get; set; }
		public string Data_Viewer { get; set; }
		public string ACTIVE_FIELD { get; set; }
	}

	/// <summary>The quick search box.</summary>
	public class WebLookup : BLogic
	{
		public string UGET_CODE { get; set; }
		public string DbName { get; set; }
		public WebOption XWebOption { get; set; }
		public string Text { get; set; }
	}

	/// <summary>The quick search's column choice; an option never posted reads as its first key.</summary>
	public class WebOption
	{
		internal List<string[]> Options = new List<string[]>();

		public string Name { get; set; }
		public string STATUS_CODE { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public string Text { get; set; }
		public void Add(string key, string caption) { Options.Add(new[] { key, caption }); }
	}

	/// <summary>
	/// The record list: the rows of query USQL_CODE under the filters, PageSize to a page; the row
	/// equal to Pointer_Value is marked, and picking a row posts RETRIEVE;PICKUP with its PK_DATA.
	/// </summary>
	public class WebCellsPanel : BLogic
	{
		List<string[]> _Filters = new List<string[]>();
		Wxf _Wxf = new Wxf();

		public string ZZMUKI_EDITION { get; set; }
		public string Name { get; set; }
		public string UID_CODE { get; set; }
		public string USQL_CODE { get; set; }
		public string STATUS_CODE { get; set; }
		public bool IsRender { get; set; }
		public string DbName { get; set; }
		public int PageSize { get; set; }
		public bool WxfLook_Up { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public string ZZEventArgs { get; set; }
		public string Pointer_Value { get; set; }
		/// <summary>The list's state: PAGE, the page shown.</summary>
		public VContexts VIEW_STATUS { get; set; }

		public WebCellsPanel()
		{
			VIEW_STATUS = new VContexts();
		}

		public void OnInit(HttpContext objHttpContext)
		{
			string page = objHttpContext.Request[Name + "_PAGE"];
			if (page != null) VIEW_STATUS["PAGE"] = page;
		}

		public void AddXWhereClause(string kind, string columns, string text)
		{
			_Filters.Add(new[] { kind, columns, text });
		}

		public void Process()
		{
			ZZSQLStatement statement = new ZZSQLStatement();
			statement.Trans = Trans;
			statement.UID_CODE = UID_CODE;
			statement.Process(USQL_CODE);
			ZZQLite query = statement.oZZQLite;
			foreach (string[] filter in _Filters) query.AddXWhereClause(filter[0], filter[1], filter[2]);
			query.Make();

			QueryRows rows = new QueryRows(Trans);
			rows.CommandText = query.SQLStatement;
			rows.Open();
			ZZCOLUMN column = new ZZCOLUMN();
			column.Trans = Trans;
			List<bool> keys = query.AttributeMappings.Select(a => { column.getDefault(a.TableName, a.ColumnName); return column.PK_COLUMN_BIT; }).ToList();

			_Wxf.XDeclareStart();
			query.AttributeMappings.ForEach(_Wxf.XDeclare);
			for (; !rows.EOF; rows.MoveNext())
			{
				_Wxf.AddNew();
				List<string> primary = new List<string>();
				for (int i = 0; i < keys.Count; i++)
				{
					_Wxf[query.AttributeMappings[i].Name] = rows[i];
					if (keys[i]) primary.Add(ZZGeneral.Base64Encoder(query.AttributeMappings[i].ColumnName + "=" + rows[i]));
				}
				_Wxf.PK_DATA = string.Join("|", primary);
				_Wxf.Update();
			}
			int pages = Math.Max(1, (_Wxf.Rows.Count + PageSize - 1) / PageSize);
			VIEW_STATUS["PAGE"] = Math.Min(Math.Max(VIEW_STATUS.getInteger("PAGE"), 1), pages).ToString();
			VIEW_STATUS["PAGES"] = pages.ToString();
		}

		internal void Render(HtmlTextWriter writer, ZZCaptions captions)
		{
			int page = VIEW_STATUS.getInteger("PAGE"), pages = VIEW_STATUS.getInteger("PAGES");
			writer.Write("<table class=\"list\"><tr>");
			foreach (AttributeMapping column in _Wxf.Columns) writer.Write("<th>" + AComponent.E(captions.Caption(UID_CODE, "lbl_" + column.Name)) + "</th>");
			writer.Write("</tr>");
			foreach (VContexts row in _Wxf.Rows.Skip((page - 1) * PageSize).Take(PageSize))
			{
				string pk = row["PK_DATA"];
				writer.Write("<tr" + (pk == Pointer_Value ? " class=\"current\"" : "") + " data-pk=\"" + AComponent.E(pk) + "\" onclick=\"ZZPost('RETRIEVE;PICKUP','VIEW','',this.dataset.pk)\">");
				foreach (AttributeMapping column in _Wxf.Columns) writer.Write("<td>" + AComponent.E(row[column.Name]) + "</td>");
				writer.Write("</tr>");
			}
			writer.Write("</table><p class=\"pages\"><input type=\"hidden\" name=\"" + Name + "_PAGE\" value=\"" + page + "\">");
			if (page > 1) writer.Write("<a href=\"#\" onclick=\"return ZZPage('" + Name + "'," + (page - 1) + ")\">&laquo; Previous page</a> ");
			writer.Write("Page " + page + " of " + pages);
			if (page < pages) writer.Write(" <a href=\"#\" onclick=\"return ZZPage('" + Name + "'," + (page + 1) + ")\">Next page &raquo;</a>");
			writer.Write("</p>");
		}
	}

	/// <summary>Toolbar buttons: caption, event, status after success, and V (viewing) or E (editing).</summary>
	public class WebBTNS
	{
		internal List<string[]> Buttons = new List<string[]>();
		public void Add(string caption, string events, string status, string mode) { Buttons.Add(new[] { caption, events, status, mode }); }
	}

	public class dbToolbar : BLogic
	{
		public string BTNS_CODE { get; set; }
		public string UID_CODE { get; set; }
		public string DATA_STATUS_CODE { get; set; }
		public WebBTNS XWebBTNS { get; private set; }

		/// <summary>The basic buttons; Save posts the view status (ADDNEW or UPDATE) as its event.</summary>
		public void Process()
		{
			XWebBTNS = new WebBTNS();
			XWebBTNS.Add("First", "RETRIEVE;FIRST", "VIEW", "V");
			XWebBTNS.Add("Prev", "RETRIEVE;PREV", "VIEW", "V");
			XWebBTNS.Add("Next", "RETRIEVE;NEXT", "VIEW", "V");
			XWebBTNS.Add("Last", "RETRIEVE;LAST", "VIEW", "V");
			XWebBTNS.Add("New", "DEFAULT", "ADDNEW", "V");
			XWebBTNS.Add("Edit", "RETRIEVE;EDIT", "UPDATE", "V");
			XWebBTNS.Add("Delete", "DELETE", "VIEW", "V");
			XWebBTNS.Add("Save", "", "VIEW", "E");
			XWebBTNS.Add("Cancel", "RETRIEVE;CANCEL", "VIEW", "E");
		}
	}

	/// <summary>Extra buttons of a class; none are configured, so BTNS stays null.</summary>
	public class ZZBTNS : BLogic
	{
		public string BTNS_CODE { get; set; }
		public string UID_CODE { get; set; }
		public string BTN_CLASS_CODE { get; set; }
		public string DATA_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public WebBTNS BTNS { get; private set; }
		public void Process() { }
	}

	/// <summary>The page: one HTML form with the state, the tab, the errors, the toolbar, the quick
	/// search, the fields and the record list.</summary>
	public class Window : BLogic
	{
		WebPanels _Panels = new WebPanels();
		WebLookup _LookUp;
		List<XForm> _Forms = new List<XForm>();
		WebCellsPanel _WxfPanel;
		WebBTNS _ToolBar = new WebBTNS();
		string _Action = "";
		static readonly string[] States = { "ZZLiveBlock", "LOGON_LANG", "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "ZZXUID_CODE", "ZZUSQL_CODE" };

		public string LOGON_LANG { get; set; }
		public string DbName { get; set; }
		public string UID_CODE { get; set; }
		public string Template { get; set; }
		public string VIEW_STATUS_CODE { get; set; }
		public string VIEW_STAGEU_CODE { get; set; }
		public XStatus WindowsStatus { get; set; }
		public List<LogisticException> Exceptions { get; set; }

		public void AddPanels(WebPanels panels) { _Panels = panels; }
		public void AddLookUp(WebLookup lookup) { _LookUp = lookup; }
		public void AddWebForm(XForm form) { _Forms.Add(form); }
		public void AddWxfPanel(WebCellsPanel panel) { _WxfPanel = panel; }
		public void AddToolBar(WebBTNS buttons) { _ToolBar = buttons; }

		/// <summary>Fills each field, the search box and its option from the posted values.</summary>
		public void OnInit(HttpContext objHttpContext)
		{
			HttpRequest request = objHttpContext.Request;
			_Action = request.Path;
			foreach (AComponent field in _Forms.SelectMany(f => f.Objects)) field.Text = request[field.Name] ?? field.Text ?? "";
			if (_LookUp == null) return;
			_LookUp.Text = request["ZZLookup"] ?? "";
			WebOption option = _LookUp.XWebOption;
			option.Text = request[option.Name] ?? (option.Options.Count > 0 ? option.Options[0][0] : "");
		}

		public void Render(HtmlTextWriter objTextWriter)
		{
			HtmlTextWriter w = objTextWriter;
			ZZCaptions captions = new ZZCaptions();
			captions.DbName = DbName;
			captions.LoadCaption();
			string status = VIEW_STATUS_CODE ?? "";
			bool editing = status == "ADDNEW" || status == "UPDATE";

			w.Write("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + AComponent.E(captions.Caption(UID_CODE, UID_CODE)) + "</title>"
				+ "<style>body{font-family:sans-serif}.tab{font-weight:bold;border-bottom:2px solid #36c;margin-bottom:8px}.errors{color:#b00}"
				+ "input[readonly]{background:#eee}.list{border-collapse:collapse;margin-top:12px}.list td,.list th{border:1px solid #ccc;padding:2px 8px}"
				+ ".list tr[data-pk]{cursor:pointer}.list .current{background:#cde}</style>"
				+ "<script>function ZZPost(a,s,g,o,c){var f=document.forms[0];if(c)f.querySelectorAll('.zzf').forEach(function(e){e.value=''});"
				+ "f.ZZEventArgs.value=a;f.ZZEventStatus.value=s;f.ZZEventStage.value=g;f.ZZEventOpts.value=o;f.submit();return false}"
				+ "function ZZPage(n,p){var f=document.forms[0];f[n+'_PAGE'].value=p;f.submit();return false}</script></head><body><form method=\"post\" action=\"" + AComponent.E(_Action) + "\">");
			foreach (string name in States) Hidden(w, name, WindowsStatus[name]);
			foreach (string name in new[] { "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts" }) Hidden(w, name, "");
			Hidden(w, "IsPostBack", "1");
			foreach (KeyValuePair<string, string> panel in _Panels.Values) Hidden(w, "ZZPNL$" + panel.Key, panel.Value);

			w.Write("<div class=\"tab\"><a href=\"#\" onclick=\"return ZZPost('RETRIEVE;ACTIVETAB','VIEW','','')\">" + AComponent.E(captions.Caption(UID_CODE, UID_CODE)) + "</a></div>");
			if (Exceptions != null && Exceptions.Count > 0)
			{
				w.Write("<ul class=\"errors\">");
				foreach (LogisticException ex in Exceptions) w.Write("<li>" + AComponent.E(ex.Name) + ": " + AComponent.E(ex.Logistic) + " " + AComponent.E(ex.Refx) + "</li>");
				w.Write("</ul>");
			}

			w.Write("<div class=\"toolbar\">");
			foreach (string[] b in _ToolBar.Buttons.Where(b => (b[3] == "E") == editing))
			{
				w.Write("<button type=\"button\" onclick=\"return ZZPost('" + (b[1] == "" ? status : b[1]) + "','" + b[2] + "','" + AComponent.E(VIEW_STAGEU_CODE) + "',''," + (b[1] == "DEFAULT" ? "1" : "0") + ")\">" + b[0] + "</button> ");
			}
			w.Write("</div>");

			if (_LookUp != null)
			{
				WebOption option = _LookUp.XWebOption;
				w.Write("<p class=\"lookup\"><input name=\"ZZLookup\" value=\"" + AComponent.E(_LookUp.Text) + "\">");
				if (option.STATUS_CODE != "HIDDEN")
				{
					w.Write(" <select name=\"" + AComponent.E(option.Name) + "\">");
					foreach (string[] o in option.Options) w.Write("<option value=\"" + AComponent.E(o[0]) + "\"" + (o[0] == option.Text ? " selected" : "") + ">" + AComponent.E(o[1]) + "</option>");
					w.Write("</select>");
				}
				w.Write(" <button type=\"button\" onclick=\"return ZZPost('RETRIEVE;LOOKUP','VIEW','','')\">Search</button></p>");
			}

			w.Write("<table class=\"form\">");
			foreach (XForm form in _Forms)
			{
				foreach (AComponent field in form.Objects.OrderBy(f => f.Index).Concat(form.AuthObjects))
				{
					if (field.STATUS_CODE == "HIDDEN") w.Write(field.Input(status));
					else w.Write("<tr><th>" + AComponent.E(field.Caption) + "</th><td>" + field.Input(status) + (field.Browser != null ? Picker(field) : "") + "</td></tr>");
				}
			}
			w.Write("</table>");
			if (_WxfPanel != null) _WxfPanel.Render(w, captions);
			w.Write("</form></body></html>");
		}

		static void Hidden(HtmlTextWriter w, string name, string value)
		{
			w.Write("<input type=\"hidden\" name=\"" + AComponent.E(name) + "\" value=\"" + AComponent.E(value) + "\">");
		}

		/// <summary>The values of the browser's ACTIVE_FIELD, offered to the box.</summary>
		string Picker(AComponent box)
		{
			string[] field = box.Browser.ACTIVE_FIELD.Split('.');
			return "<datalist id=\"" + AComponent.E(box.Name) + "_list\">" + string.Concat(Trans.Query("SELECT DISTINCT " + StreamContext.Quote(field[1]) + " AS V FROM " + StreamContext.Quote(field[0]) + " ORDER BY 1")
				.Select(row => "<option value=\"" + AComponent.E(Convert.ToString(row["V"])) + "\">")) + "</datalist>";
		}
	}
}
