/*
 * Builds and renders one web screen: a form with UOM_FM and UOM_TO code boxes, each with a lookup
 * browser, a decimal UOM_EXG box, user-defined fields, and security and audit captions, beside a
 * paged list with a search filter and toolbars. OnInit must run first, because it reads the
 * request status, creates the shared StreamContext, replaces the panels and wires every control
 * into oXForm and oWindow. setValue copies control text into the UID02131AE entity, and getValue
 * copies the entity back into the controls and panels. Render builds the toolbars, applies the
 * lookup filter to the list, writes the view codes back into the status data and renders oWindow.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Collections.Generic;
using System.IO;

using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Business;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Util;

namespace Ixlelin.UserPanel
{
    /// <summary>
    /// Controls are created by the field initializers but only named, captioned and attached in
    /// OnInit, so no other member should be called on a fresh instance before OnInit.
    /// </summary>
    public class UID02131AV
    {
        /// <summary>
        /// Passed as the source tag to every ZZTrace call in this class.
        /// </summary>
        const string ZFILE_NAME = "UID02131AV";
        /// <summary>
        /// Handed to the list panel as its ZZMUKI_EDITION in OnInit.
        /// </summary>
        const string IXLELIN_EDITION = "MIN";
        // ===================================================================== RTF / UI.
        WebPanels objWebPanels = new WebPanels();
        XEventArgs objXEventArgs = new XEventArgs();
        /// <summary>
        /// Gets Trans in OnInit; its AccessRight result decides whether the security and audit
        /// captions join the form.
        /// </summary>
        ZZDocsPermission _DocsPermission = new ZZDocsPermission();
        /// <summary>
        /// Stays null until OnInit, where every field control is added to it before it is handed to
        /// oWindow.
        /// </summary>
        XForm oXForm;

        /// <summary>
        /// Initialised from the HttpContext in OnInit. setValue treats an empty "IsPostBack" entry
        /// as the first request, and Render writes the view codes back into it before giving it to
        /// oWindow.
        /// </summary>
        XStatus _STATUS_DATA = new XStatus();
        /// <summary>
        /// The search text, exposed as ZZLookup; Render filters the list only when both this and
        /// _WebOption carry text.
        /// </summary>
        WebLookup _WebLookup = new WebLookup();
        /// <summary>
        /// Holds the chosen search column or columns, exposed as ZZWebOption; its Text decides
        /// which of the three where-clause forms Render uses.
        /// </summary>
        WebOption _WebOption = new WebOption();

        /// <summary>
        /// Created once in OnInit from DbName and passed to every component, so calling Render
        /// before OnInit would hand the toolbars and list a null context.
        /// </summary>
        Dot.StreamObject.StreamContext Trans;
        string _ATVT_CODE = "";

        // ===================================================================== Class.
        string UID_CODE = "UID02131A";
        /// <summary>
        /// Backing store for DbName; OnInit overwrites it with ZZGeneral.DbName().
        /// </summary>
        string _DbName = "";

        /// <summary>
        /// Backing store for the DATA_STATUS_CODE property; the toolbars in Render read the
        /// entity's own DATA_STATUS_CODE instead.
        /// </summary>
        string _DATA_STATUS_CODE = "NONE";

        string _LOGON_LANG = "";
        /// <summary>
        /// These backing strings are filled from _STATUS_DATA in OnInit; the two view codes are
        /// written back to it in Render.
        /// </summary>
        string _ZZLiveBlock = "";
        string _ZZEventOpts = "";
        string _ZZVIEW_STATUS_CODE = "";
        string _ZZVIEW_STAGEU_CODE = "";
        string _ZZEventStatus = "";
        string _ZZEventStage = "";
        string _ZZEventArgs = "";
        /// <summary>
        /// Read from the live block in OnInit and used as the user id in the SECURITY_CODE access
        /// check.
        /// </summary>
        string _ZZLOGON_ID = "";

        // ===================================================================== Framework.
        XConvert _Convert = new XConvert();
        /// <summary>
        /// OnInit replaces this with an instance bound to DbName and calls LoadCaption before any
        /// Caption lookup.
        /// </summary>
        ZZCaptions _Captions = new ZZCaptions();
        /// <summary>
        /// Collects panels, lookup, form, list panel and toolbar; OnInit calls its OnInit last, and
        /// Render calls its Render last.
        /// </summary>
        Window oWindow = new Window();
        /// <summary>
        /// Replaced in Render by the toolbar manager's buttons, which are then added to oWindow.
        /// </summary>
        WebBTNS objWebBTNS = new WebBTNS();

        // ===================================================================== Entity.
        UID02131AE _UID02131AEntity = new UID02131AE();
        /// <summary>
        /// The paged list over query QID02131A; it is added to oWindow only when its USQL_CODE is
        /// not empty, and Render feeds it the lookup filter and the entity's PK_DATA.
        /// </summary>
        WebCellsPanel _WebCellsPanel = new WebCellsPanel();

        // ===================================================================== WebField + WebBrowser.
        WebTextBox objUNITSYM_UOM_FM = new WebTextBox();
        /// <summary>
        /// Each code textbox gets its browser as Browser in OnInit; the browser reads
        /// UOMTBLM.UOM_CODE through UGET_CODE "UOM_CODE".
        /// </summary>
        WebBrowser objUNITSYM_UOM_FMBrw = new WebBrowser();
        WebTextBox objUNITSYM_UOM_TO = new WebTextBox();
        WebBrowser objUNITSYM_UOM_TOBrw = new WebBrowser();
        /// <summary>
        /// Holds the decimal UOM_EXG, configured with 5 decimal places.
        /// </summary>
        WebFloatBox objUNITSYM_UOM_EXG = new WebFloatBox();

        /// <summary>
        /// These captions are added to the form only when the access check passes, but getValue
        /// fills their text in every case.
        /// </summary>
        WebCaption objUNITSYM_USECURITY_CODE1 = new WebCaption();
        WebCaption objUNITSYM_USECURITY_CODE2 = new WebCaption();
        WebCaption objUNITSYM_USECURITY_CODE3 = new WebCaption();
        WebCaption objUNITSYM_USECURITY_CODE4 = new WebCaption();
        WebCaption objUNITSYM_USECURITY_CODE5 = new WebCaption();
        WebCaption objUNITSYM_USECURITY_CODE6 = new WebCaption();
        WebCaption objUNITSYM_UZADD_DATE = new WebCaption();
        WebCaption objUNITSYM_UZADD_USER = new WebCaption();
        WebCaption objUNITSYM_UZCHG_DATE = new WebCaption();
        WebCaption objUNITSYM_UZCHG_USER = new WebCaption();
        WebCaption objUNITSYM_USECURITY_RIGHT = new WebCaption();
        WebCaption objUNITSYM_USTAGE_CODE = new WebCaption();
        /// <summary>
        /// Hidden box whose Index 102002 falls between those of the UOM_FM (102000) and UOM_TO
        /// (103000) boxes.
        /// </summary>
        WebHideBox objDATA_VFS_UXDIR_CODE = new WebHideBox();
        /// <summary>
        /// Its caption text is fixed to "UID02131A" in OnInit.
        /// </summary>
        WebCaption objUNITSYM_XUID_CODE = new WebCaption();

        /// <summary>
        /// Receives each control built from a ZZCDF row in OnInit, in the order the rows arrive.
        /// </summary>
        List<AComponent> _ZZCDFElect = new List<AComponent>();
        /// <summary>
        /// Callers can add entries before Render, which assigns this list to oWindow.Exceptions.
        /// </summary>
        public List<LogisticException> Exceptions = new List<LogisticException>();

        /// <summary>
        /// Copies the three editable controls into the entity. On the first request only, a
        /// non-empty request value named lnk_UNITSYM_UOM_FM or lnk_UNITSYM_UOM_TO overrides the box
        /// text. For example, a first request carrying lnk_UNITSYM_UOM_FM=KG sets UOM_FM to KG even
        /// when the box is empty; on a postback, that value is ignored.
        /// </summary>
        public void setValue()
        {
            _UID02131AEntity.UOM_FM = _Convert.ToString(objUNITSYM_UOM_FM.Text);
            // An empty "IsPostBack" status entry marks the first request; only then can a link
            // value preset the field.
            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_" + "UNITSYM" + "_" + "UOM_FM") != "")
                {
                    _UID02131AEntity.UOM_FM = ZZGeneral.XRequest("lnk_" + "UNITSYM" + "_" + "UOM_FM");
                }
            }

            _UID02131AEntity.UOM_TO = _Convert.ToString(objUNITSYM_UOM_TO.Text);
            if (_STATUS_DATA["IsPostBack"] == "")
            {
                if (ZZGeneral.XRequest("lnk_" + "UNITSYM" + "_" + "UOM_TO") != "")
                {
                    _UID02131AEntity.UOM_TO = ZZGeneral.XRequest("lnk_" + "UNITSYM" + "_" + "UOM_TO");
                }
            }

            // The float box text goes through _Convert.ToDecimal, so the entity holds a number
            // here, not the raw string.
            _UID02131AEntity.UOM_EXG = _Convert.ToDecimal(objUNITSYM_UOM_EXG.Text);
        }

        /// <summary>
        /// Copies the entity into the controls for display. It also stores the two codes under
        /// XUOM_FM and XUOM_TO in the panels that OnInit took from dbTab, so it only reaches the
        /// rendered panels after OnInit.
        /// </summary>
        public void getValue()
        {
            objWebPanels["UID02131A", "XUOM_FM"] = _Convert.ToString(_UID02131AEntity.UOM_FM);
            objWebPanels["UID02131A", "XUOM_TO"] = _Convert.ToString(_UID02131AEntity.UOM_TO);

            objUNITSYM_UOM_FM.Text = _Convert.ToString(_UID02131AEntity.UOM_FM);
            objUNITSYM_UOM_TO.Text = _Convert.ToString(_UID02131AEntity.UOM_TO);
            objUNITSYM_UOM_EXG.Text = _Convert.ToString(_UID02131AEntity.UOM_EXG);
            objUNITSYM_USECURITY_CODE1.Text = _UID02131AEntity.USECURITY_CODE1;
            objUNITSYM_USECURITY_CODE2.Text = _UID02131AEntity.USECURITY_CODE2;
            objUNITSYM_USECURITY_CODE3.Text = _UID02131AEntity.USECURITY_CODE3;
            objUNITSYM_USECURITY_CODE4.Text = _UID02131AEntity.USECURITY_CODE4;
            objUNITSYM_USECURITY_CODE5.Text = _UID02131AEntity.USECURITY_CODE5;
            objUNITSYM_USECURITY_CODE6.Text = _UID02131AEntity.USECURITY_CODE6;

            // USECURITY_RIGHT goes through ToString, while the other caption texts are assigned as
            // strings directly.
            objUNITSYM_USECURITY_RIGHT.Text = _UID02131AEntity.USECURITY_RIGHT.ToString();
            objUNITSYM_UZADD_DATE.Text = _UID02131AEntity.UZADD_DATE;
            objUNITSYM_UZADD_USER.Text = _UID02131AEntity.UZADD_USER;
            objUNITSYM_UZCHG_DATE.Text = _UID02131AEntity.UZCHG_DATE;
            objUNITSYM_UZCHG_USER.Text = _UID02131AEntity.UZCHG_USER;
        }

        /// <summary>
        /// Order matters: status data is read first, because later steps depend on it. Trans is
        /// created before any component is given it, captions are loaded before the first Caption
        /// call, every control is added before XDepend runs, and oWindow.OnInit runs last, once
        /// everything is attached.
        /// </summary>
        public void OnInit(HttpContext objHttpContext)
        {
            UID_CODE = "UID02131A";
            DbName = ZZGeneral.DbName();

            _STATUS_DATA.OnInit(objHttpContext);

            // These two keys are stored before the other entries are read, so they are in the
            // status data by the time it is copied back and handed to oWindow.
            _STATUS_DATA["ZZXUID_CODE"] = UID_CODE;
            _STATUS_DATA["ZZUSQL_CODE"] = "QID02131A";

            ZZEventOpts = _STATUS_DATA["ZZEventOpts"];

            ZZLiveBlock = _STATUS_DATA["ZZLiveBlock"];
            LOGON_LANG = _STATUS_DATA["LOGON_LANG"];
            ZZEventStatus = _STATUS_DATA["ZZEventStatus"];
            ZZEventStage = _STATUS_DATA["ZZEventStage"];
            ZZEventArgs = _STATUS_DATA["ZZEventArgs"];
            ZZVIEW_STATUS_CODE = _STATUS_DATA["ZZVIEW_STATUS_CODE"];
            ZZVIEW_STAGEU_CODE = _STATUS_DATA["ZZVIEW_STAGEU_CODE"];

            //=======================================================================================>
            Trans = new StreamContext(DbName);

            // Logs the live block key taken from the status data.
            ZZTrace.Debug(ZFILE_NAME, "...123456...---" + ZZLiveBlock);

            // DbName is set on the instance returned by getInstance before the live block keyed by
            // ZZLiveBlock is asked for LOGON_ID.
            XLiveManagement _XLiveManagement = XLiveManagement.getInstance();
            _XLiveManagement.DbName = DbName;

            ZZLOGON_ID = _XLiveManagement[ZZLiveBlock].getValue("LOGON_ID");

            // The language falls back to the live block's LOGON_LANG only when the status data
            // gave none.
            if (LOGON_LANG == "")
            {
                LOGON_LANG = _XLiveManagement[ZZLiveBlock].getValue("LOGON_LANG");
            }

            // The converter needs the live block and the context before setValue or getValue use
            // it.
            _Convert.ZZLiveBlock = ZZLiveBlock;
            _Convert.Trans = Trans;

            _Captions = new ZZCaptions();
            _Captions.DbName = DbName;

            _DocsPermission.Trans = Trans;

            //================================================================= RTF
            dbTab _dbTabManager = new dbTab();
            // dbTab builds the panels for this UID; objWebPanels is then replaced with them, so
            // values written into the panels later land in dbTab's panels.
            _dbTabManager.UID_CODE = UID_CODE;
            _dbTabManager.Trans = Trans;


            _dbTabManager.Create();
            objWebPanels = _dbTabManager.Panels;

            //=======================================================================================>
            oWindow.AddPanels(objWebPanels);
            //=======================================================================================>
            oWindow.Trans = Trans;
            oWindow.ZZLiveBlock = ZZLiveBlock;
            oWindow.LOGON_LANG = LOGON_LANG;
            //=======================================================================================>

            ZZSetting _ZZSetting = new ZZSetting();
            _ZZSetting.Trans = Trans;

            _Captions.LoadCaption();

            _WebOption.Name = "Txt" + "_Quick" + "_Field";
            _WebOption.STATUS_CODE = "VIEW";
            _WebOption.VIEW_STATUS_CODE = "VIEW";

            // When the setting is true, the any-column option is added first and the option
            // selector's STATUS_CODE and VIEW_STAGEU_CODE are set to HIDDEN.
            bool ZZLookup_Any_Column = _ZZSetting.getBoolean("ZZLOOKUP_ANY_COLUMN", "YES");
            if (ZZLookup_Any_Column == true)
            {
                _WebOption.Add("ZZLOOKUP_ANY_COLUMN", _Captions.Caption(UID_CODE, "lbl" + "_" + "ZZLOOKUP_ANY_COLUMN"));
                _WebOption.STATUS_CODE = "HIDDEN";
                _WebOption.VIEW_STAGEU_CODE = "HIDDEN";
            }


            // The option keys "UNITSYM.UOM_FM" and "UNITSYM.UOM_TO" match the column names Render
            // puts into xFields for the any-column search.
            _WebOption.Add("UNITSYM" + "." + "UOM_FM", _Captions.Caption(UID_CODE, "lbl" + "_" + "UOM_FM"));
            _WebOption.Add("UNITSYM" + "." + "UOM_TO", _Captions.Caption(UID_CODE, "lbl" + "_" + "UOM_TO"));

            // The lookup runs query code QDD02131A with this class's context and database.
            _WebLookup.UGET_CODE = "QDD02131A";
            _WebLookup.Trans = Trans;
            _WebLookup.DbName = DbName;

            _WebLookup.XWebOption = _WebOption;

            oWindow.AddLookUp(_WebLookup);

            //==================================================== ZZCDF Plus.
            XOption _XOption = new XOption();
            _XOption.UID_CODE = UID_CODE;
            _XOption.Trans = Trans;

            //=======================================================================================>
            XDepend _XDepend = new XDepend();
            // XDepend is processed only after all form objects exist, so its dependencies are
            // added last.
            _XDepend.UID_CODE = UID_CODE;
            _XDepend.Trans = Trans;

            //=======================================================================================>
            ZZCDF _ZZCDF = new ZZCDF();
            // Process is called further down; it yields the ZZCDFS rows that become extra form
            // controls.
            _ZZCDF.UID_CODE = UID_CODE;
            _ZZCDF.Trans = Trans;

            //=======================================================================================>
            oXForm = new XForm();
            oXForm.UID_CODE = UID_CODE;

            oXForm.DbName = DbName;

            //=======================================================================================>

            objUNITSYM_UOM_FM.Name = "Txt" + "_" + "UNITSYM" + "_" + "UOM_FM";

            // OnBlurEvents is cleared here and assigned its final script only after the browser is
            // attached.
            objUNITSYM_UOM_FM.OnBlurEvents = "";
            // Four characters, no decimals, editable only in ADDNEW and compulsory; the caption
            // reuses the lbl_UOM_FM label also used by the search option.
            objUNITSYM_UOM_FM.Length = 4;
            objUNITSYM_UOM_FM.Height = 0;
            objUNITSYM_UOM_FM.Decimal_Point = 0;
            objUNITSYM_UOM_FM.STATUS_CODE = "ADDNEW";
            objUNITSYM_UOM_FM.Compulsory = true;
            objUNITSYM_UOM_FM.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UOM_FM");

            objUNITSYM_UOM_FM.COLSPAN = 1;
            objUNITSYM_UOM_FM.ROWSPAN = 1;
            objUNITSYM_UOM_FM.Index = 102000;

            objUNITSYM_UOM_FM.NEW_LINE = true;
            objUNITSYM_UOM_FM.NEW_CELL = true;
            objUNITSYM_UOM_FM.LINE_REVEAL = false;

            // The box is added to the form before its Browser is assigned; both setups refer to
            // the same objects.
            oXForm.AddObject(objUNITSYM_UOM_FM);
            objUNITSYM_UOM_FM.Browser = objUNITSYM_UOM_FMBrw;

            objUNITSYM_UOM_FMBrw.UGET_CODE = "UOM_CODE";
            objUNITSYM_UOM_FMBrw.Data_Viewer = "";
            objUNITSYM_UOM_FMBrw.ACTIVE_FIELD = "UOMTBLM.UOM_CODE";

            // The blur script calls RefreshData with the lookup code, 'XREF' and this box's own
            // Name, so a rename of the box must also be made in this string.
            objUNITSYM_UOM_FM.OnBlurEvents = "" + "R" + "e" + "f" + "r" + "e" + "s" + "h" + "D" + "a" + "t" + "a" + "(" + "'" + "UOM_CODE" + "'" + "," + "'" + "X" + "R" + "E" + "F" + "'" + "," + "'" + "Txt" + "_" + "UNITSYM" + "_" + "UOM_FM" + "'" + ")" + ";";
            objUNITSYM_UOM_FM.UGET_CODE = "UOM_CODE";


            //=======================================================================================>

            objUNITSYM_UOM_TO.Name = "Txt" + "_" + "UNITSYM" + "_" + "UOM_TO";

            objUNITSYM_UOM_TO.OnBlurEvents = "";
            // Same setup as UOM_FM: four characters, ADDNEW only, compulsory, with its own browser
            // and blur script.
            objUNITSYM_UOM_TO.Length = 4;
            objUNITSYM_UOM_TO.Height = 0;
            objUNITSYM_UOM_TO.Decimal_Point = 0;
            objUNITSYM_UOM_TO.STATUS_CODE = "ADDNEW";
            objUNITSYM_UOM_TO.Compulsory = true;
            objUNITSYM_UOM_TO.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UOM_TO");

            objUNITSYM_UOM_TO.COLSPAN = 1;
            objUNITSYM_UOM_TO.ROWSPAN = 1;
            objUNITSYM_UOM_TO.Index = 103000;

            objUNITSYM_UOM_TO.NEW_LINE = true;
            objUNITSYM_UOM_TO.NEW_CELL = true;
            objUNITSYM_UOM_TO.LINE_REVEAL = false;

            oXForm.AddObject(objUNITSYM_UOM_TO);
            objUNITSYM_UOM_TO.Browser = objUNITSYM_UOM_TOBrw;

            objUNITSYM_UOM_TOBrw.UGET_CODE = "UOM_CODE";
            objUNITSYM_UOM_TOBrw.Data_Viewer = "";
            objUNITSYM_UOM_TOBrw.ACTIVE_FIELD = "UOMTBLM.UOM_CODE";

            // The third argument must match the Name given to the UOM_TO box above.
            objUNITSYM_UOM_TO.OnBlurEvents = "" + "R" + "e" + "f" + "r" + "e" + "s" + "h" + "D" + "a" + "t" + "a" + "(" + "'" + "UOM_CODE" + "'" + "," + "'" + "X" + "R" + "E" + "F" + "'" + "," + "'" + "Txt" + "_" + "UNITSYM" + "_" + "UOM_TO" + "'" + ")" + ";";
            objUNITSYM_UOM_TO.UGET_CODE = "UOM_CODE";


            //=======================================================================================>

            objUNITSYM_UOM_EXG.Name = "Txt" + "_" + "UNITSYM" + "_" + "UOM_EXG";

            objUNITSYM_UOM_EXG.OnBlurEvents = "";
            // Fifteen characters with five decimals; unlike the two code boxes, it is also
            // editable in UPDATE.
            objUNITSYM_UOM_EXG.Length = 15;
            objUNITSYM_UOM_EXG.Height = 0;
            objUNITSYM_UOM_EXG.Decimal_Point = 5;
            objUNITSYM_UOM_EXG.STATUS_CODE = "ADDNEW,UPDATE";
            objUNITSYM_UOM_EXG.Compulsory = true;
            objUNITSYM_UOM_EXG.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UOM_EXG");

            objUNITSYM_UOM_EXG.COLSPAN = 1;
            objUNITSYM_UOM_EXG.ROWSPAN = 1;
            objUNITSYM_UOM_EXG.Index = 104000;

            objUNITSYM_UOM_EXG.NEW_LINE = true;
            objUNITSYM_UOM_EXG.NEW_CELL = true;
            objUNITSYM_UOM_EXG.LINE_REVEAL = false;

            oXForm.AddObject(objUNITSYM_UOM_EXG);


            // Each user-defined field row becomes one control. CDF_TP_CODE "D" gives a date box,
            // "L" a check box, "N" a float box, and any other value a text box.
            _ZZCDF.Process();
            //主檔.
            foreach (VContexts vContext in _ZZCDF.ZZCDFS)
            {
                AComponent _AComponent;

                if (vContext.getValue("CDF_TP_CODE") == "D")
                {
                    _AComponent = new WebDateBox();
                }
                else if (vContext.getValue("CDF_TP_CODE") == "L")
                {
                    _AComponent = new WebCheckBox();
                }
                else if (vContext.getValue("CDF_TP_CODE") == "N")
                {
                    _AComponent = new WebFloatBox();
                }
                else
                {
                    _AComponent = new WebTextBox();
                }

                // For example, a row with CDF_CODE "A1" and CDF_TP_CODE "N" yields a WebFloatBox
                // named Txt_CDF_A1, sized and placed by CDF_LENGTH, DECIMAL_POINT and ORDINAL.
                _AComponent.Name = "Txt" + "_" + "CDF" + "_" + vContext.getValue("CDF_CODE");
                _AComponent.Length = vContext.getInteger("CDF_LENGTH");
                _AComponent.Height = 1;

                _AComponent.Decimal_Point = vContext.getInteger("DECIMAL_POINT");
                _AComponent.STATUS_CODE = vContext.getValue("STATUS_CODE");
                // Compulsory is the inverse of COLUMN_NULLABLE: a non-nullable column makes the
                // field required.
                _AComponent.Compulsory = !vContext.getBoolean("COLUMN_NULLABLE");

                // A non-empty LABEL_ID is translated through the captions; otherwise the raw
                // CDF_NAME01 is shown.
                if (vContext.getValue("LABEL_ID") != "")
                {
                    _AComponent.Caption = _Captions.Caption(UID_CODE, vContext.getValue("LABEL_ID"));
                }
                else
                {
                    _AComponent.Caption = vContext.getValue("CDF_NAME01");
                }

                _AComponent.COLSPAN = 1;
                _AComponent.ROWSPAN = 1;
                _AComponent.Index = vContext.getInteger("ORDINAL");

                _AComponent.NEW_LINE = true;
                _AComponent.NEW_CELL = true;
                _AComponent.LINE_REVEAL = false;

                _ZZCDFElect.Add(_AComponent);
                oXForm.AddObject(_AComponent);
            }

            // These fields are attached with AuthObject rather than AddObject, and only when the
            // logon id has SECURITY_CODE access for this UID.
            if (_DocsPermission.AccessRight(UID_CODE, this.ZZLOGON_ID, "SECURITY_CODE") == true)
            {
                // Codes 1, 3 and 5 start a new line and codes 2, 4 and 6 leave NEW_LINE unset, so
                // they are laid out in pairs.
                objUNITSYM_USECURITY_CODE1.NEW_LINE = true;
                objUNITSYM_USECURITY_CODE1.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_CODE1";
                objUNITSYM_USECURITY_CODE1.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_CODE1");
                oXForm.AuthObject(objUNITSYM_USECURITY_CODE1);

                objUNITSYM_USECURITY_CODE2.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_CODE2";
                objUNITSYM_USECURITY_CODE2.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_CODE2");
                oXForm.AuthObject(objUNITSYM_USECURITY_CODE2);

                objUNITSYM_USECURITY_CODE3.NEW_LINE = true;
                objUNITSYM_USECURITY_CODE3.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_CODE3";
                objUNITSYM_USECURITY_CODE3.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_CODE3");
                oXForm.AuthObject(objUNITSYM_USECURITY_CODE3);

                objUNITSYM_USECURITY_CODE4.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_CODE4";
                objUNITSYM_USECURITY_CODE4.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_CODE4");
                oXForm.AuthObject(objUNITSYM_USECURITY_CODE4);

                objUNITSYM_USECURITY_CODE5.NEW_LINE = true;
                objUNITSYM_USECURITY_CODE5.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_CODE5";
                objUNITSYM_USECURITY_CODE5.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_CODE5");
                oXForm.AuthObject(objUNITSYM_USECURITY_CODE5);

                objUNITSYM_USECURITY_CODE6.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_CODE6";
                objUNITSYM_USECURITY_CODE6.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_CODE6");
                oXForm.AuthObject(objUNITSYM_USECURITY_CODE6);

                objUNITSYM_USECURITY_RIGHT.NEW_LINE = true;
                objUNITSYM_USECURITY_RIGHT.Name = "Txt" + "_" + "UNITSYM" + "_" + "USECURITY_RIGHT";
                objUNITSYM_USECURITY_RIGHT.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USECURITY_RIGHT");
                oXForm.AuthObject(objUNITSYM_USECURITY_RIGHT);

                // NEW_LINE false for the stage caption; Render fills its text from
                // ZZVIEW_STAGEU_CODE.
                objUNITSYM_USTAGE_CODE.NEW_LINE = false;
                objUNITSYM_USTAGE_CODE.Name = "Txt" + "_" + "UNITSYM" + "_" + "USTAGE_CODE";
                objUNITSYM_USTAGE_CODE.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "USTAGE_CODE");
                oXForm.AuthObject(objUNITSYM_USTAGE_CODE);

                objUNITSYM_UZADD_DATE.NEW_LINE = true;
                objUNITSYM_UZADD_DATE.Name = "Txt" + "_" + "UNITSYM" + "_" + "UZADD_DATE";
                objUNITSYM_UZADD_DATE.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UZADD_DATE");
                oXForm.AuthObject(objUNITSYM_UZADD_DATE);

                objUNITSYM_UZADD_USER.Name = "Txt" + "_" + "UNITSYM" + "_" + "UZADD_USER";
                objUNITSYM_UZADD_USER.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UZADD_USER");
                oXForm.AuthObject(objUNITSYM_UZADD_USER);

                objUNITSYM_UZCHG_DATE.NEW_LINE = true;
                objUNITSYM_UZCHG_DATE.Name = "Txt" + "_" + "UNITSYM" + "_" + "UZCHG_DATE";
                objUNITSYM_UZCHG_DATE.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UZCHG_DATE");
                oXForm.AuthObject(objUNITSYM_UZCHG_DATE);

                objUNITSYM_UZCHG_USER.Name = "Txt" + "_" + "UNITSYM" + "_" + "UZCHG_USER";
                objUNITSYM_UZCHG_USER.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UZCHG_USER");
                oXForm.AuthObject(objUNITSYM_UZCHG_USER);
            }

            // Unlike the captions above, this hidden box is added with AddObject whatever the
            // access check returned.
            objDATA_VFS_UXDIR_CODE.Name = "Txt" + "_" + "DATA_VFS" + "_" + "UXDIR_CODE";
            objDATA_VFS_UXDIR_CODE.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "UXDIR_CODE");

            objDATA_VFS_UXDIR_CODE.NEW_CELL = true;
            objDATA_VFS_UXDIR_CODE.NEW_LINE = true;
            objDATA_VFS_UXDIR_CODE.Index = 102002;
            objDATA_VFS_UXDIR_CODE.STATUS_CODE = "HIDDEN";

            oXForm.AddObject(objDATA_VFS_UXDIR_CODE);

            // The XUID_CODE caption is attached outside the access check.
            objUNITSYM_XUID_CODE.NEW_LINE = true;
            objUNITSYM_XUID_CODE.Name = "Txt" + "_" + "UNITSYM" + "_" + "XUID_CODE";
            objUNITSYM_XUID_CODE.Caption = _Captions.Caption(UID_CODE, "lbl" + "_" + "XUID_CODE");
            objUNITSYM_XUID_CODE.Text = "UID02131A";
            oXForm.AuthObject(objUNITSYM_XUID_CODE);

            _Captions.Caption(UID_CODE, "lbl" + "_" + "XUID_CODE");

            _XDepend.Process();
            oXForm.AddXDepend(_XDepend.Depends);
            //=======================================================================================>
            oWindow.AddWebForm(oXForm);

            //====================================================================================== 動作功能.
            _WebCellsPanel.ZZMUKI_EDITION = IXLELIN_EDITION;

            // Named "Wxf", working on query QID02131A, in VIEW status.
            _WebCellsPanel.Name = "Wxf";
            _WebCellsPanel.UID_CODE = UID_CODE;
            _WebCellsPanel.USQL_CODE = "QID02131A";

            _WebCellsPanel.STATUS_CODE = "VIEW";
            _WebCellsPanel.IsRender = true;

            _WebCellsPanel.DbName = DbName;

            // Fifteen rows per page; the panel's own OnInit runs before WxfLook_Up is set.
            _WebCellsPanel.PageSize = 15;
            _WebCellsPanel.OnInit(objHttpContext);
            //==                                                            //設置是否遮蔽 鼠標滑過.
            _WebCellsPanel.WxfLook_Up = true;
            //==                                                            //加入左邊的彈出列表.
            if (_WebCellsPanel.USQL_CODE != "")
            {
                oWindow.AddWxfPanel(_WebCellsPanel);
            }

            //==================================================================================
            oWindow.DbName = DbName;
            // Runs after the panels, lookup, form and list panel are attached.
            oWindow.OnInit(objHttpContext);
        }

        /// <summary>
        /// Render order: the panels get the list panel's view status and the stage, the toolbars
        /// are built from the entity's DATA_STATUS_CODE, the view codes are written back into the
        /// status data, the list panel gets its filter and pointer and is processed, and then
        /// oWindow renders.
        /// </summary>
        public void Render(HtmlTextWriter objTextWriter)
        {
            //== 要發生比對狀況代碼更新.
            objWebPanels.setValue("UID02131A", "view_status", _WebCellsPanel.VIEW_STATUS);
            // Both panel entries are set before any toolbar or list work.
            objWebPanels["UID02131A", "stage"] = ZZVIEW_STAGEU_CODE;

            //======================================================================
            dbToolbar Manager = new dbToolbar();
            // The BASIC button set depends on the entity's DATA_STATUS_CODE; its buttons replace
            // objWebBTNS and are added to oWindow below.
            Manager.BTNS_CODE = "BASIC;";
            Manager.UID_CODE = UID_CODE;
            Manager.Trans = Trans;
            Manager.DATA_STATUS_CODE = _UID02131AEntity.DATA_STATUS_CODE;
            Manager.Process();
            objWebBTNS = Manager.XWebBTNS;

            //======================================================================
            ZZBTNS _ZZBTNSFun = new ZZBTNS();
            _ZZBTNSFun.BTNS_CODE = "UID02131A_FUNS;Basic_VFS";
            _ZZBTNSFun.UID_CODE = UID_CODE;
            _ZZBTNSFun.BTN_CLASS_CODE = "FUNS";
            _ZZBTNSFun.Trans = Trans;
            _ZZBTNSFun.DATA_STATUS_CODE = _UID02131AEntity.DATA_STATUS_CODE;
            _ZZBTNSFun.Process();
            if (_ZZBTNSFun.BTNS != null)
            {
            }

            //======================================================================
            ZZBTNS _ZZBTNSPrint = new ZZBTNS();
            _ZZBTNSPrint.BTNS_CODE = "ADVANCE" + ";" + "UID02131A";
            _ZZBTNSPrint.UID_CODE = UID_CODE;
            _ZZBTNSPrint.BTN_CLASS_CODE = "PRINT";
            _ZZBTNSPrint.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _ZZBTNSPrint.Trans = Trans;
            _ZZBTNSPrint.DATA_STATUS_CODE = _UID02131AEntity.DATA_STATUS_CODE;
            _ZZBTNSPrint.Process();
            if (_ZZBTNSPrint.BTNS != null)
            {
            }

            //==================================================
            oWindow.AddToolBar(objWebBTNS);
            // The stage caption shows the current ZZVIEW_STAGEU_CODE.
            objUNITSYM_USTAGE_CODE.Text = ZZVIEW_STAGEU_CODE;
            //=============================================================

            _STATUS_DATA["ZZVIEW_STATUS_CODE"] = ZZVIEW_STATUS_CODE;
            // Writing both view codes back keeps them in the status data handed to oWindow below.
            _STATUS_DATA["ZZVIEW_STAGEU_CODE"] = ZZVIEW_STAGEU_CODE;

            oWindow.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            oWindow.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;

            _WebCellsPanel.Trans = Trans;
            _WebCellsPanel.VIEW_STATUS_CODE = ZZVIEW_STATUS_CODE;
            _WebCellsPanel.VIEW_STAGEU_CODE = ZZVIEW_STAGEU_CODE;
            _WebCellsPanel.ZZEventArgs = ZZEventArgs;
            // The list panel's pointer comes from the entity's PK_DATA.
            _WebCellsPanel.Pointer_Value = _UID02131AEntity.PK_DATA; // 情境治方式, 決定哪一種 Pointer_Value.
            //=============================================================
            if (_WebCellsPanel.USQL_CODE != "")
            {
                // The list is filtered only when both the option and the search text are
                // non-empty. Option text containing ";" is used as the column list for an
                // any-column search. Exactly "ZZLOOKUP_ANY_COLUMN" searches xFields. Any other
                // text is one column.
                if (_WebOption.Text != "" && _WebLookup.Text != "")
                {

                    // xFields ends up as ";UNITSYM.UOM_FM;UNITSYM.UOM_TO", with a leading
                    // semicolon before each column.
                    string xFields = "";

                    xFields += ";" + "UNITSYM.UOM_FM";
                    xFields += ";" + "UNITSYM.UOM_TO";


                    // Logs the option text at error level each time a lookup filter is applied.
                    ZZTrace.Error(ZFILE_NAME, "lookup_xxxxxx" + _WebOption.Text);

                    if (_WebOption.Text.IndexOf(";") >= 0)
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", _WebOption.Text, _WebLookup.Text);
                    }
                    else if (_WebOption.Text == "ZZLOOKUP_ANY_COLUMN")
                    {
                        _WebCellsPanel.AddXWhereClause("ZZLOOKUP_ANY_COLUMN", xFields, _WebLookup.Text);
                    }
                    else
                    {
                        _WebCellsPanel.AddXWhereClause("", _WebOption.Text, _WebLookup.Text);
                    }
                }
            }
            // Processed after the where clause is added, so the filter affects the rows it loads.
            _WebCellsPanel.Process();

            //=============================================================
            oWindow.WindowsStatus = _STATUS_DATA;

            //=============================================================
            oWindow.UID_CODE = "UID02131A";

            // An empty Template is passed to the window.
            oWindow.Template = "";

            oWindow.Trans = Trans;

            // The caller's exception list reaches the window just before it renders.
            oWindow.Exceptions = this.Exceptions;
            oWindow.Render(objTextWriter);
        }

        /// <summary>
        /// Replacing the entity before getValue or Render changes what is displayed and which
        /// DATA_STATUS_CODE and PK_DATA drive the toolbars and list.
        /// </summary>
        public UID02131AE Entity
        {
            get { return _UID02131AEntity; }
            set { _UID02131AEntity = value; }
        }

        /// <summary>
        /// Sets the search text that Render uses, together with ZZWebOption, to filter the list.
        /// </summary>
        public string ZZLookup
        {
            get
            {
                return _WebLookup.Text;
            }
            set
            {
                _WebLookup.Text = value;
            }
        }

        /// <summary>
        /// Sets the option text that picks the where-clause form in Render.
        /// </summary>
        public string ZZWebOption
        {
            get
            {
                return _WebOption.Text;
            }
            set
            {
                _WebOption.Text = value;
            }
        }

        /// <summary>
        /// OnInit replaces the panels with dbTab's, so a value set before OnInit is discarded.
        /// </summary>
        public WebPanels ZZPanels
        {
            get { return objWebPanels; }
            set { objWebPanels = value; }
        }

        /// <summary>
        /// Overwritten in OnInit with ZZGeneral.DbName().
        /// </summary>
        public string DbName
        {
            get { return _DbName; }
            set { _DbName = value; }
        }

        /// <summary>
        /// Overwritten in OnInit from the "ZZLiveBlock" status entry.
        /// </summary>
        public string ZZLiveBlock
        {
            get { return _ZZLiveBlock; }
            set { _ZZLiveBlock = value; }
        }

        /// <summary>
        /// Overwritten in OnInit from the live block's LOGON_ID.
        /// </summary>
        public string ZZLOGON_ID
        {
            get { return _ZZLOGON_ID; }
            set { _ZZLOGON_ID = value; }
        }

        public string ZZEventOpts
        {
            get { return _ZZEventOpts; }
            set { _ZZEventOpts = value; }
        }

        /// <summary>
        /// Read from the status data in OnInit and written back in Render, so a value set between
        /// the two is what gets stored.
        /// </summary>
        public string ZZVIEW_STATUS_CODE
        {
            get { return _ZZVIEW_STATUS_CODE; }
            set { _ZZVIEW_STATUS_CODE = value; }
        }

        public string ZZVIEW_STAGEU_CODE
        {
            get { return _ZZVIEW_STAGEU_CODE; }
            set { _ZZVIEW_STAGEU_CODE = value; }
        }

        public string ZZEventStatus
        {
            get { return _ZZEventStatus; }
            set { _ZZEventStatus = value; }
        }

        public string ZZEventStage
        {
            get { return _ZZEventStage; }
            set { _ZZEventStage = value; }
        }

        public string ZZEventArgs
        {
            get
            {
                return _ZZEventArgs;
            }
            set
            {
                _ZZEventArgs = value;
            }
        }

        public string LOGON_LANG
        {
            get { return _LOGON_LANG; }
            set { _LOGON_LANG = value; }
        }

        public string ATVT_CODE
        {
            get { return _ATVT_CODE; }
            set { _ATVT_CODE = value; }
        }

        /// <summary>
        /// Separate from the entity's DATA_STATUS_CODE, which is the one the toolbars read.
        /// </summary>
        public string DATA_STATUS_CODE
        {
            get { return _DATA_STATUS_CODE; }
            set { _DATA_STATUS_CODE = value; }
        }
    }
}
