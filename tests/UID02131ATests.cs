/*
 * Drives the unit-pair screen the way a browser would: each request gets a new HttpContext, goes
 * through OnInit, Process and Render, and its HTML is returned. Run builds the query from name and
 * value pairs, Post adds IsPostBack and the ADMIN user, and Add and Browse are short forms of the
 * usual posts. Form reads back the values the page would post, so a test can check them or replay
 * them as the next request. Sql reads or seeds the database directly. All tests share
 * HttpContext.Current and one database file, which is why parallel runs are off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Ixlelin.Framework.Business;
using Ixlelin.UserPanel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs requests through UID02131AUI as web/index.ashx does (OnInit, Process, Render),
/// on a new database.
/// </summary>
public class UID02131ATests
{
	public UID02131ATests()
	{
		// xUnit creates a new instance for each test, so deleting the file here gives every test
		// an empty database; File.Delete does nothing when the file is absent.
		File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IXLELIN.db"));
	}

	/// <summary>
	/// pairs alternates name and value, so it must hold an even count.
	/// </summary>
	static string Run(string user, params string[] pairs)
	{
		// RightsFollowTheSignedInUser passes "" as user, and every action is refused.
		string query = "ZZLiveBlock=" + user;
		// Only values are URL-encoded, names go in as given; Run("ADMIN", "ZZLookup", "a b") gives
		// ZZLiveBlock=ADMIN&ZZLookup=a+b.
		for (int i = 0; i < pairs.Length; i += 2) query += "&" + pairs[i] + "=" + HttpUtility.UrlEncode(pairs[i + 1]);
		// Request values are read through HttpContext.Current, as ZZGeneral.XRequest does, so each
		// call replaces it; the response writer is discarded and only Render's output is kept.
		HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/index.ashx", query), new HttpResponse(new StringWriter()));
		UID02131AUI screen = new UID02131AUI();
		screen.OnInit(HttpContext.Current);
		screen.Process();
		StringWriter page = new StringWriter();
		screen.Render(new HtmlTextWriter(page));
		return page.ToString();
	}

	static string Post(params string[] pairs)
	{
		// IsPostBack=1 is what makes the screen ignore lnk_ values, as
		// LinkFillsTheFormOnlyOnTheFirstRequest shows.
		return Run("ADMIN", new[] { "IsPostBack", "1" }.Concat(pairs).ToArray());
	}

	static string Add(string from, string to, string factor)
	{
		return Post("ZZEventArgs", "ADDNEW", "ZZEventStatus", "VIEW", "Txt_UNITSYM_UOM_FM", from, "Txt_UNITSYM_UOM_TO", to, "Txt_UNITSYM_UOM_EXG", factor);
	}

	static string Browse(string code, string from, string to)
	{
		// from and to name the pair shown now, which NEXT and PREV move away from.
		return Post("ZZEventArgs", "RETRIEVE;" + code, "ZZEventStatus", "VIEW", "Txt_UNITSYM_UOM_FM", from, "Txt_UNITSYM_UOM_TO", to);
	}

	/// <summary>The named values that the page posts back.</summary>
	static Dictionary<string, string> Form(string page)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		// Only inputs whose name is directly followed by value are caught, so a select is missed;
		// a repeated name keeps its last value, and values are HTML-decoded so they can be posted
		// again as is.
		foreach (Match m in Regex.Matches(page, "name=\"([^\"]*)\" value=\"([^\"]*)\"")) form[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value);
		return form;
	}

	static string Pair(string page)
	{
		Dictionary<string, string> form = Form(page);
		// Throws KeyNotFoundException when either unit field is missing from the page; a KG to G
		// pair reads "KG>G".
		return form["Txt_UNITSYM_UOM_FM"] + ">" + form["Txt_UNITSYM_UOM_TO"];
	}

	/// <summary>Runs sql on the database, each {n} taking values[n] as a parameter; the first value read.</summary>
	static string Sql(string sql, params object[] values)
	{
		StreamContext trans = new StreamContext("IXLELIN");
		// string.Format reads sql, so literal braces in it must be written {{ and }}.
		return trans.Value(string.Format(sql, values.Select(v => (object)trans.Param(v)).ToArray()));
	}

	[Fact]
	public void OpenShowsFieldsSearchToolbarTabAndPagedList()
	{
		string[] units = { "CM", "FT", "G", "IN", "KG", "L", "LB", "M" };
		// Unit i/2 goes to the one 1 or 2 places after it, wrapping at 8: i=0 gives CM>FT, i=15
		// gives M>FT, 16 distinct pairs and none to itself.
		for (int i = 0; i < 16; i++) Add(units[i / 2], units[(i / 2 + 1 + i % 2) % 8], "2");
		string page = Run("ADMIN");
		foreach (string part in new[] { "Source unit", "Target unit", "Factor", "name=\"ZZLookup\"", ">First<", "RETRIEVE;ACTIVETAB", "Page 1 of 2" }) Assert.Contains(part, page);
		// 16 rows show as 15 on page 1 and one on page 2.
		Assert.Equal(15, Regex.Matches(page, "RETRIEVE;PICKUP").Count);
		Assert.Single(Regex.Matches(Post("Wxf_PAGE", "2"), "RETRIEVE;PICKUP"));
	}

	[Fact]
	public void AddStoresPairWithAddDateAndUser()
	{
		// The leading space is dropped: the row and the form both hold KG.
		string page = Add(" KG", "G", "1000");
		Assert.Equal("1000|ADMIN", Sql("SELECT UOM_EXG || '|' || ZADD_USER FROM UNITSYM WHERE UOM_FM = {0} AND UOM_TO = {1} AND ZADD_DATE IS NOT NULL", "KG", "G"));
		Assert.Equal("KG>G", Pair(page));
		Assert.Equal("VIEW", Form(page)["ZZVIEW_STATUS_CODE"]);
	}

	[Fact]
	public void AddRefusesMissingUnknownAndExistingAndStoresNothing()
	{
		string page = Add("", "", "0");
		// Empty units and a zero factor each count as missing, matching
		// Util.IsNullOrEmpty(decimal), which takes 0 as empty.
		Assert.Equal(3, Regex.Matches(page, "DataMiss").Count);
		// The text follows LogisticException's message: name, ": ", code, a space, reference.
		Assert.Contains("UOM_TO: DataNotFd XX", Add("KG", "XX", "1"));
		Assert.Equal("0", Sql("SELECT COUNT(*) FROM UNITSYM"));
		Add("KG", "G", "1000");
		Assert.Contains("UOM_FM: DataExist KG", Add("KG", "G", "5"));
		// Lower-case units find the same pair, so units are compared without case.
		Assert.Contains("UOM_FM: DataExist KG", Add("kg", "g", "5"));
		Assert.Equal("1000", Sql("SELECT UOM_EXG FROM UNITSYM"));
	}

	[Fact]
	public void EditLetsOnlyTheFactorChangeAndUpdateStoresIt()
	{
		Add("KG", "G", "1000");
		// In UPDATE status the key fields render readonly while the factor stays editable.
		string edit = Post("ZZEventArgs", "RETRIEVE;EDIT", "ZZEventStatus", "UPDATE", "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "G");
		Assert.Matches("name=\"Txt_UNITSYM_UOM_FM\" value=\"KG\" readonly", edit);
		Assert.Matches("name=\"Txt_UNITSYM_UOM_EXG\" value=\"1000\" maxlength", edit);
		Post("ZZEventArgs", "UPDATE", "ZZEventStatus", "VIEW", "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "G", "Txt_UNITSYM_UOM_EXG", "999.5");
		// (ZCHG_DATE > ZADD_DATE) reads back as 1 when the change stamp is later than the add
		// stamp.
		Assert.Equal("999.5|ADMIN|1", Sql("SELECT UOM_EXG || '|' || ZCHG_USER || '|' || (ZCHG_DATE > ZADD_DATE) FROM UNITSYM"));
		// Updating a pair that does not exist reports DataNotFd on UOM_FM.
		Assert.Contains("UOM_FM: DataNotFd", Post("ZZEventArgs", "UPDATE", "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "LB", "Txt_UNITSYM_UOM_EXG", "2"));
	}

	[Fact]
	public void DeleteRemovesPairAndShowsTheNext()
	{
		Add("KG", "G", "1000");
		Add("LB", "OZ", "16");
		string page = Post("ZZEventArgs", "DELETE", "ZZEventStatus", "VIEW", "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "G");
		Assert.Equal("LB", Sql("SELECT group_concat(UOM_FM) FROM UNITSYM"));
		// After a delete the screen moves on to the next pair.
		Assert.Equal("LB>OZ", Pair(page));
		Assert.Contains("UOM_FM: DataNotFd", Post("ZZEventArgs", "DELETE", "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "G"));
	}

	[Fact]
	public void BrowseWalksThePairsInOrderAndStopsAtTheEnds()
	{
		Assert.Contains("DataBlank", Browse("FIRST", "", ""));
		Add("KG", "G", "1000");
		Add("LB", "OZ", "16");
		Add("FT", "IN", "12");
		// Pairs come in ascending order of source unit: FT, KG, LB.
		Assert.Equal("FT>IN", Pair(Browse("FIRST", "", "")));
		Assert.Equal("LB>OZ", Pair(Browse("NEXT", "KG", "G")));
		Assert.Equal("KG>G", Pair(Browse("PREV", "LB", "OZ")));
		Assert.Equal("LB>OZ", Pair(Browse("LAST", "", "")));
		// CANCEL from LB>OZ goes back to the first pair.
		Assert.Equal("FT>IN", Pair(Browse("CANCEL", "LB", "OZ")));
		string end = Browse("NEXT", "LB", "OZ");
		Assert.Contains("DataEOF", end);
		// Past the last pair the screen reports DataEOF and keeps showing LB>OZ.
		Assert.Equal("LB>OZ", Pair(end));
		Assert.Contains("DataBOF", Browse("PREV", "FT", "IN"));
		// ZZOrderByAsc set to NO reverses the walk: FIRST is now LB>OZ and NEXT from KG>G reaches
		// FT>IN.
		Sql("INSERT INTO ZZSETTING VALUES ({0}, {1})", "ZZOrderByAsc", "NO");
		Assert.Equal("LB>OZ", Pair(Browse("FIRST", "", "")));
		Assert.Equal("FT>IN", Pair(Browse("NEXT", "KG", "G")));
	}

	[Fact]
	public void QuickSearchFindsAcrossBothUnitsOrInTheChosenColumn()
	{
		Add("KG", "G", "1000");
		Add("LB", "OZ", "16");
		Add("OZ", "G", "28.35");
		// "oz" matches OZ as a target in LB>OZ and as a source in OZ>G, two rows, and the first is
		// shown.
		string page = Post("ZZEventArgs", "RETRIEVE;LOOKUP", "ZZEventStatus", "VIEW", "ZZLookup", "oz");
		Assert.Equal("LB>OZ", Pair(page));
		Assert.Equal(2, Regex.Matches(page, "RETRIEVE;PICKUP").Count);
		Assert.DoesNotContain("Txt_Quick_Field", page);

		// With ZZLOOKUP_ANY_COLUMN set to NO a column selector is rendered and the search stays in
		// that column, so only OZ>G is found.
		Sql("INSERT INTO ZZSETTING VALUES ({0}, {1})", "ZZLOOKUP_ANY_COLUMN", "NO");
		page = Post("ZZEventArgs", "RETRIEVE;LOOKUP", "ZZEventStatus", "VIEW", "ZZLookup", "OZ", "Txt_Quick_Field", "UNITSYM.UOM_FM");
		Assert.Equal("OZ>G", Pair(page));
		Assert.Single(Regex.Matches(page, "RETRIEVE;PICKUP"));
		Assert.Contains("<select name=\"Txt_Quick_Field\">", page);
	}

	[Fact]
	public void PickingARowShowsIt()
	{
		Add("KG", "G", "1000");
		Add("KG", "LB", "2.2");
		// The key comes from an entity holding the same two units, so the test never depends on
		// its text form.
		string pk = new UID02131AE { UOM_FM = "KG", UOM_TO = "LB" }.PK_DATA;
		string page = Post("ZZEventArgs", "RETRIEVE;PICKUP", "ZZEventStatus", "VIEW", "ZZEventOpts", pk);
		Assert.Equal("KG>LB", Pair(page));
		Assert.Contains("class=\"current\" data-pk=\"" + HttpUtility.HtmlAttributeEncode(pk), page);
	}

	[Fact]
	public void ActiveTabRestoresWhatThePageSaved()
	{
		Add("KG", "G", "1000");
		Add("LB", "OZ", "16");
		// The search text and stage S1 come back in the page's hidden fields.
		Dictionary<string, string> form = Form(Post("ZZEventArgs", "RETRIEVE;LOOKUP", "ZZEventStatus", "VIEW", "ZZEventStage", "S1", "ZZLookup", "oz"));
		form["ZZEventArgs"] = "RETRIEVE;ACTIVETAB";
		form["ZZLookup"] = "";
		form["Txt_UNITSYM_UOM_FM"] = "KG";
		// Run adds its own ZZLiveBlock, and a second one would give the request two values for it.
		form.Remove("ZZLiveBlock");
		string page = Run("ADMIN", form.SelectMany(f => new[] { f.Key, f.Value }).ToArray());
		// The posted KG is overridden: the pair comes from the saved "oz" search, not from the
		// form.
		Assert.Equal("LB>OZ", Pair(page));
		Assert.Contains("name=\"ZZLookup\" value=\"oz\"", page);
		Assert.Equal("S1", Form(page)["ZZVIEW_STAGEU_CODE"]);
		// A search with no column chosen looks in UOM_FM; the tab brings the list back filtered the same way.
		form = Form(Post("ZZEventArgs", "RETRIEVE;LOOKUP", "ZZEventStatus", "VIEW", "ZZLookup", "LB", "Txt_Quick_Field", ""));
		form["ZZEventArgs"] = "RETRIEVE;ACTIVETAB";
		form.Remove("ZZLiveBlock");
		Assert.Single(Regex.Matches(Run("ADMIN", form.SelectMany(f => new[] { f.Key, f.Value }).ToArray()), "RETRIEVE;PICKUP"));
	}

	[Fact]
	public void DefaultFillsOnlyEmptyColumns()
	{
		// With no ZZDEFAULT row the factor defaults to 1.
		Assert.Equal("1", Form(Post("ZZEventArgs", "DEFAULT", "ZZEventStatus", "ADDNEW"))["Txt_UNITSYM_UOM_EXG"]);
		Sql("INSERT INTO ZZDEFAULT VALUES ({0}, {1}, {2})", "UID02131A", "UOM_TO", "G");
		// Posted LB and 3 survive the UOM_TO default G, and the status stays ADDNEW.
		string page = Post("ZZEventArgs", "DEFAULT", "ZZEventStatus", "ADDNEW", "Txt_UNITSYM_UOM_TO", "LB", "Txt_UNITSYM_UOM_EXG", "3");
		Assert.Equal("LB|3|ADDNEW", Form(page)["Txt_UNITSYM_UOM_TO"] + "|" + Form(page)["Txt_UNITSYM_UOM_EXG"] + "|" + Form(page)["ZZVIEW_STATUS_CODE"]);
		Assert.Equal("G", Form(Post("ZZEventArgs", "DEFAULT", "ZZEventStatus", "ADDNEW"))["Txt_UNITSYM_UOM_TO"]);
	}

	[Fact]
	public void CustomActionTakesTheStatusItNames()
	{
		Add("KG", "G", "1000");
		// PRINT;ALL is no built-in action, yet the screen takes the status PRINTED and keeps the
		// pair.
		string page = Post("ZZEventArgs", "PRINT;ALL", "ZZEventStatus", "PRINTED", "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "G");
		Assert.Equal("PRINTED", Form(page)["ZZVIEW_STATUS_CODE"]);
		Assert.Equal("KG>G", Pair(page));
	}

	[Fact]
	public void LinkFillsTheFormOnlyOnTheFirstRequest()
	{
		Assert.Equal("KG>G", Pair(Run("ADMIN", "lnk_UNITSYM_UOM_FM", "KG", "lnk_UNITSYM_UOM_TO", "G")));
		// On a postback lnk_ values are ignored and the posted Txt_ units are shown.
		Assert.Equal("LB>OZ", Pair(Post("lnk_UNITSYM_UOM_FM", "KG", "lnk_UNITSYM_UOM_TO", "G", "Txt_UNITSYM_UOM_FM", "LB", "Txt_UNITSYM_UOM_TO", "OZ")));
	}

	[Fact]
	public void SearchReturnsTheFilteredRowsWithTheirKeys()
	{
		Add("KG", "G", "1000");
		Add("KG", "LB", "2.2");
		Add("LB", "OZ", "16");
		// The model runs without the screen: a transaction on the same database and the user are
		// set before Initialize.
		UID02131AM model = new UID02131AM();
		model.Trans = new StreamContext("IXLELIN");
		model.ZZLOGON_ID = "ADMIN";
		model.Initialize();
		XEventArgs args = new XEventArgs();
		args.Top = 10;
		// Tn names a column, bare or table-qualified, and Vn its value; filters combine, and "B"
		// matches part of LB, leaving only KG>LB.
		args.Data["T1"] = "UOM_FM";
		args.Data["V1"] = "KG";
		args.Data["T2"] = "UNITSYM.UOM_TO";
		args.Data["V2"] = "B";
		UID02131AE found = model.Search(args, new UID02131AE());
		Assert.Equal(new UID02131AE { UOM_FM = "KG", UOM_TO = "LB" }.PK_DATA, found.Wxf.Rows.Single().getValue("PK_DATA"));
		Assert.Equal("2.2", found.Wxf.Rows[0].getValue("UOM_EXG"));
		// Quoted text is matched as a value, so nothing is found.
		args.Data["V1"] = "K' OR '1'='1";
		Assert.Empty(model.Search(args, new UID02131AE()).Wxf.Rows);
		string[] units = { "CM", "FT", "G", "IN", "L", "M", "ML", "OZ", "KG" };
		// Eight more pairs, CM>FT through OZ>KG, make 11 rows, all within Top 20 once empty values
		// filter nothing.
		for (int i = 0; i < 8; i++) Add(units[i], units[i + 1], "2");
		args.Top = 20;
		args.Data["V1"] = args.Data["V2"] = "";
		Assert.Equal(11, model.Search(args, new UID02131AE()).Wxf.Rows.Count);
	}

	[Fact]
	public void RightsFollowTheSignedInUser()
	{
		Add("KG", "G", "1000");
		foreach (string[] action in new[] { new[] { "RETRIEVE;FIRST", "NotAccessRight" }, new[] { "ADDNEW", "NotAddnewRight" }, new[] { "UPDATE", "NotUpdateRight" }, new[] { "DELETE", "NotDeleteRight" } })
		{
			string page = Run("", "ZZEventArgs", action[0], "Txt_UNITSYM_UOM_FM", "KG", "Txt_UNITSYM_UOM_TO", "G", "Txt_UNITSYM_UOM_EXG", "5");
			// Each refusal names the screen and the missing right, and the audit text stays
			// hidden.
			Assert.Contains("UID02131A: " + action[1], page);
			Assert.DoesNotContain("Added by", page);
		}
		Assert.Equal("1000", Sql("SELECT group_concat(UOM_EXG) FROM UNITSYM"));
		Assert.Contains("Added by", Run("ADMIN"));
	}

	[Fact]
	public void CustomFieldTakesItsOrdinalPlace()
	{
		Sql("INSERT INTO ZZCDF (UID_CODE, CDF_CODE, CDF_NAME01, STATUS_CODE, ORDINAL) VALUES ({0}, {1}, {2}, {3}, {4})", "UID02131A", "GRADE", "Grade", "ADDNEW", 102500);
		string page = Run("ADMIN");
		int grade = page.IndexOf("name=\"Txt_CDF_GRADE\"");
		Assert.Contains(">Grade<", page);
		// The custom field's ORDINAL places it between the source and target unit fields in the
		// HTML.
		Assert.InRange(grade, page.IndexOf("name=\"Txt_UNITSYM_UOM_FM\""), page.IndexOf("name=\"Txt_UNITSYM_UOM_TO\""));
	}
}
