/*
 * Runs one web screen for the UNITSYM entity, with the view object _UID02131AV on one side and the
 * model _UID02131AM on the other. OnInit must run first, because it loads request state into the
 * view and copies DbName, which Process needs to open a writable StreamContext that is then shared
 * with the model. Each handler passes the view's entity to the model, takes back the returned
 * entity, and copies its exception list to the view. Where a handler commits, it does so only when
 * that list is empty. Process rolls back on any exception and always closes the transaction, and
 * Render pulls values back out of the view before writing it.
 */
using System;
using System.Xml.Serialization;
using Dot.StreamObject;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;
using Ixlelin.Framework.Business;
using System.Web;
using System.Web.UI;
using Ixlelin.Framework;


namespace Ixlelin.UserPanel
{
	public class UID02131AUI : BaseAction
	{
		
		/// <summary>
		/// Tags every trace line written by this class.
		/// </summary>
		private const string ZFILE_NAME = "UID02131AC";
		private const string IXLELIN_EDITION = "MIN";		
		/// <summary>
		/// Shared by OnRetrieve and OnUserDef, and each of them sets UDEF_CODE before calling the
		/// model. Data entries added in a LOOKUP remain on this instance.
		/// </summary>
		private XEventArgs _XEventArgs = new XEventArgs();
		private UID02131AM _UID02131AM = new UID02131AM();
		private WebLookup objWebLookup = new WebLookup();
		private WebOption objWebOption = new WebOption();
		private WebCellsPanel oWebWxfPanel = new WebCellsPanel();
		private ZZCaptions _Captions = new ZZCaptions();
		private UID02131AV _UID02131AV = new UID02131AV();
		
		public UID02131AUI()
		{
		}
		
		/// <summary>
		/// cDefined_Code chooses how the entity is prepared before Retrieves runs. LOOKUP sets the
		/// lookup text and column, PICKUP decodes a key from ZZEventOpts, and ACTIVETAB restores
		/// saved panel state. Any other code, such as "NEXT", goes straight to Retrieves with the
		/// view's current entity.
		/// </summary>
		public override void OnRetrieve(string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			UID02131AE oEntity = _UID02131AV.Entity;
			if (cDefined_Code == "LOOKUP") 
			{
				if (_UID02131AV.ZZWebOption != "") 
				{
					// A named column is passed through and is also saved in ZZPanels so that
					// ACTIVETAB can restore it.
					if (_UID02131AV.ZZWebOption != "ZZLOOKUP_ANY_COLUMN")
					{
					_XEventArgs.Data["LOOKUP_DATA"] = _UID02131AV.ZZLookup;
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = _UID02131AV.ZZWebOption;
					_UID02131AV.ZZPanels["UID02131A","lookup"] = _UID02131AV.ZZLookup;
					_UID02131AV.ZZPanels["UID02131A","column"] = _UID02131AV.ZZWebOption;
					}
					else
					{
					// The model receives ";UNITSYM.UOM_FM;UNITSYM.UOM_TO", while the panel stores
					// the ZZLOOKUP_ANY_COLUMN marker itself so that a later tab switch restores
					// the same mode.
					string zWebOptions = "";
					zWebOptions += ";UNITSYM.UOM_FM";
					zWebOptions += ";UNITSYM.UOM_TO";
					
					_XEventArgs.Data["LOOKUP_DATA"] = _UID02131AV.ZZLookup;
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = zWebOptions;
					_UID02131AV.ZZPanels["UID02131A","lookup"] = _UID02131AV.ZZLookup;
					_UID02131AV.ZZPanels["UID02131A","column"] = "ZZLOOKUP_ANY_COLUMN";
						
					}

					
				} 
				else 
				{
					// An empty option falls back to searching on UOM_FM.
					_XEventArgs.Data["LOOKUP_DATA"] = _UID02131AV.ZZLookup;
					_XEventArgs.Data["LOOKUP_COLUMN_NAME"] = "UOM_FM";
					_UID02131AV.ZZPanels["UID02131A","lookup"] = _UID02131AV.ZZLookup;
					_UID02131AV.ZZPanels["UID02131A","column"] = "UOM_FM";
				}
			} 
			else if (cDefined_Code == "PICKUP") 
			{
				// Expects ZZEventOpts in the PK_DATA shape: pairs split on '|', each pair split
				// into key and value on '=', with Base64 decoding turned on.
				Spliter oPK = new Spliter(_UID02131AV.ZZEventOpts);
				oPK.Separator = '|';
				oPK.Separatorb = '=';
				oPK.DecodeBase64 = true;
				oPK.Split();
				
				oEntity.UOM_FM = oPK["UOM_FM"];
				oEntity.UOM_TO = oPK["UOM_TO"];
				
			}
			
			else if (cDefined_Code == "ACTIVETAB") 
			{
				// Reads back the lookup, column and stage saved under "UID02131A", then fills the
				// key from the XUOM_FM and XUOM_TO panel entries.
				_UID02131AV.ZZLookup = _UID02131AV.ZZPanels["UID02131A","lookup"];
				_UID02131AV.ZZWebOption = _UID02131AV.ZZPanels["UID02131A","column"];
				_UID02131AV.ZZEventStage = _UID02131AV.ZZPanels["UID02131A","stage"];
				
				oWebWxfPanel.VIEW_STATUS = _UID02131AV.ZZPanels.getVContexts("UID02131A", "view_status");
				

				
				oEntity.UOM_FM = _UID02131AV.ZZPanels["UID02131A","XUOM_FM"];
				oEntity.UOM_TO = _UID02131AV.ZZPanels["UID02131A","XUOM_TO"];

			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE1 ");
			
			// The model's returned entity replaces the local one, and everything below reads from
			// it.
			oEntity = _UID02131AM.Retrieves(_XEventArgs, oEntity);
			
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
			
			foreach (LogisticException m in oEntity.Exceptions)
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + m.Name + " - " + m.Logistic + " - " + m.Refx);
			}
			
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);
			ZZTrace.Debug(ZFILE_NAME,oEntity.UOM_FM);
			ZZTrace.Debug(ZFILE_NAME,oEntity.UOM_TO);
			
			// Both branches behave alike. The view takes the retrieved entity only when it is
			// "Verified", otherwise it keeps its previous entity, but it still receives the
			// exceptions.
			if (cDefined_Code == "LOOKUP") 
			{
				if (oEntity.DATA_STATUS_CODE == "Verified") {
					_UID02131AV.Entity = oEntity;
					_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
					_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;
				}
			} 
			else 
			{				
			
				if (oEntity.DATA_STATUS_CODE == "Verified") 
				{
					_UID02131AV.Entity = oEntity;
					_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
					_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;
				}
			}
			
			_UID02131AV.Exceptions = oEntity.Exceptions;
		}
		
		public override void OnDefault()
		{
			// The same pattern follows in the handlers below it: commit and show the new entity
			// only when there are no exceptions, and always pass the exceptions to the view so
			// they can be displayed.
			UID02131AE oEntity = _UID02131AM.Default(_UID02131AV.Entity);
			
			if (oEntity.Exceptions.Count == 0) 
			{
				this.Trans.Commit();
				_UID02131AV.Entity = oEntity;
				_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
				_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;

			}
			_UID02131AV.Exceptions = oEntity.Exceptions;

		}
		
		public override void OnUpdate()
		{
			UID02131AE oEntity = _UID02131AM.Update(_UID02131AV.Entity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
			foreach (LogisticException m in oEntity.Exceptions)
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + m.Name + " - " + m.Logistic + " - " + m.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);
			
			if (oEntity.Exceptions.Count == 0) 
			{
				this.Trans.Commit();
				_UID02131AV.Entity = oEntity;
				_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
				_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;

			}
			_UID02131AV.Exceptions = oEntity.Exceptions;
		}
		
		public override void OnAddNew()
		{
			UID02131AE oEntity = _UID02131AM.AddNew(_UID02131AV.Entity);
			ZZTrace.Debug(ZFILE_NAME,"...123456...DATA_STATUS_CODE2 " + oEntity.DATA_STATUS_CODE);
			foreach (LogisticException m in oEntity.Exceptions)
			{
				ZZTrace.Debug(ZFILE_NAME,"...123456...Exceptions " + m.Name + " - " + m.Logistic + " - " + m.Refx);
			}
			ZZTrace.Debug(ZFILE_NAME,"...123456...Count " + oEntity.Exceptions.Count);
			
			if (oEntity.Exceptions.Count == 0) 
			{
				this.Trans.Commit();
				_UID02131AV.Entity = oEntity;
				_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
				_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;

			}
			_UID02131AV.Exceptions = oEntity.Exceptions;
		}
		
		public override void OnDelete()
		{
			UID02131AE oEntity = _UID02131AM.Delete(_UID02131AV.Entity);
			
			if (oEntity.Exceptions.Count == 0) 
			{
				this.Trans.Commit();
				// After a successful delete, the view is refilled by OnRetrieve instead of taking
				// the deleted entity. "NEXT" matches no named branch, so Retrieves gets the view's
				// current entity.
				this.OnRetrieve("NEXT");
				_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
				_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;
			}
			_UID02131AV.Exceptions = oEntity.Exceptions;
		}
		
		/// <summary>
		/// Never commits. The model receives the action, the defined code, the current view status
		/// and the fixed sender "UID02131A".
		/// </summary>
		public override void OnUserDef(string cAction_Code, string cDefined_Code)
		{
			_XEventArgs.UDEF_CODE = cDefined_Code;
			_XEventArgs.Events = cAction_Code;
			_XEventArgs.STATUS_CODE = _UID02131AV.ZZVIEW_STATUS_CODE;
			_XEventArgs.Sender = "UID02131A";
			
			UID02131AE oEntity = _UID02131AM.UserDefine(_XEventArgs, _UID02131AV.Entity);
			
			if (oEntity.Exceptions.Count == 0) 
			{
				_UID02131AV.Entity = oEntity;
				_UID02131AV.ZZVIEW_STATUS_CODE = _UID02131AV.ZZEventStatus;
				_UID02131AV.ZZVIEW_STAGEU_CODE = _UID02131AV.ZZEventStage;
				ZZTrace.Debug(ZFILE_NAME,cAction_Code + "," + cDefined_Code);
			
			}
			_UID02131AV.Exceptions = oEntity.Exceptions;
		}
		
		public override void Process()
		{
			try
			{
				// A new writable context is opened on each Process call, and the model shares it
				// so that its work and this class's Commit or RollBack act on one transaction.
				Trans = new StreamContext(this.DbName);
				Trans.Writeable = true;

				
				_UID02131AM.Trans = this.Trans;
				_UID02131AM.ZZLiveBlock  = _UID02131AV.ZZLiveBlock;
				
				_UID02131AM.Initialize();
				
				base.Process();
				ZZTrace.Debug(ZFILE_NAME,"Process");
			}
			catch (LogisticException Ex)
			{
				// Only a LogisticException is added to the view's list where the user can see it;
				// other exceptions are only traced.
				_UID02131AV.Exceptions.Add(Ex);
				ZZTrace.Error(ZFILE_NAME,Ex);
				
				try 
				{
					// A failed rollback is caught here so that the finally block still reaches
					// Close.
					this.Trans.RollBack();
				} 
				catch (Exception _Ex)
				{
					ZZTrace.Error(ZFILE_NAME,_Ex);
				}				
			}
			catch (Exception Ex)
			{
				ZZTrace.Error(ZFILE_NAME,Ex);
				try 
				{
					this.Trans.RollBack();
				} 
				catch (Exception)
				{
				
				}
			} 
			finally 
			{
				// Runs on every path, whether the work committed, rolled back or failed to roll
				// back.
				this.Trans.Close();
				ZZTrace.Debug(ZFILE_NAME,"Finally");
			}
			
			
		}
		
		public override void OnInit(HttpContext objHttpContext)
		{
			// The view must be initialised first, because every value copied below is read from
			// it, and setValue comes last.
			_UID02131AV.OnInit(objHttpContext);
			this.DbName = _UID02131AV.DbName;
			this.DbName = _UID02131AV.DbName;
			this.ZZEventArgs = _UID02131AV.ZZEventArgs;
			this.ZZVIEW_STATUS_CODE = _UID02131AV.ZZVIEW_STATUS_CODE;
			_UID02131AM.ZZLOGON_ID = _UID02131AV.ZZLOGON_ID;
			_UID02131AV.setValue();
		}
		
		public override void Render(HtmlTextWriter objTextWriter)
		{
			// getValue runs before Render so that the view writes out its current state.
			_UID02131AV.getValue();
			_UID02131AV.Render(objTextWriter);
		}
		
	}
}
