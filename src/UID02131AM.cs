/*
 * Holds the business rules for UNITSYM rows, each keyed by a UOM_FM and UOM_TO pair and carrying a
 * UOM_EXG value. Verify checks that both unit codes exist in UOMTBLM, and Default fills fields
 * from configured defaults. Search runs the stored query QID02131A into a Wxf grid, and Retrieves
 * handles record navigation and lookup. AddNew, Update and Delete write changes through the shared
 * Trans. Initialize must run before any other call because it wires the shared block, transaction
 * and logon id into every helper. Problems are reported by adding LogisticException entries to the
 * entity's Exceptions list, and the entity is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixlelin.Entity;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.Business;
using Dot.StreamObject;
namespace Ixlelin.UserPanel
{
	public class UID02131AM:BLogic
	{
		/// <summary>
		/// Used as the trace tag for the debug output in Retrieves.
		/// </summary>
		const string ZFILE_NAME = "UID02131AM";
		const string IXLELIN_EDITION = "MIN";
		
		/// <summary>
		/// These query-building fields are replaced at the start of each lookup in Verify,
		/// Retrieves, Update and Delete, so their contents only matter within the method that last
		/// assigned them.
		/// </summary>
		private CriteriaRetrieve objRetrieveEntity ;
		private List<EntityObject> objEntityContainer ;
		private Condition objCondition ;
		
		/// <summary>
		/// These helpers are constructed here but hold no transaction or logon id until Initialize
		/// copies them in.
		/// </summary>
		ZZDefault 			objDefault = new ZZDefault();
		ZZDataPermission 	_DataPermission = new ZZDataPermission();
		ZZDocsPermission 	_DocsPermission = new ZZDocsPermission();
		ZZSetting 			_Setting = new ZZSetting();
		
		XConvert			_Convert = new XConvert();
		
		
		public UID02131AM() {
			// The screen code set here is the same UID02131A that the access-right checks below
			// pass to _DocsPermission.
			objDefault.UID_CODE = "UID02131A";
		}
		
		
		/// <summary>
		/// Copies ZZLiveBlock, Trans and ZZLOGON_ID from the base class into each helper.
		/// DataAccessRight is run once for UNITSYM. _Setting receives only the logon id and the
		/// transaction.
		/// </summary>
		public void Initialize() {
			objDefault.ZZLiveBlock = ZZLiveBlock;
			objDefault.Trans = Trans;
			objDefault.ZZLOGON_ID = ZZLOGON_ID ;
			
			_Convert.ZZLiveBlock = ZZLiveBlock;
			_Convert.Trans = Trans;
			
			_DataPermission.ZZLiveBlock = ZZLiveBlock;
			_DataPermission.Trans = Trans;
			_DataPermission.TABLE_NAME = "UNITSYM";
			_DataPermission.ZZLOGON_ID = ZZLOGON_ID ;
			_DataPermission.DataAccessRight();
			
			_DocsPermission.ZZLiveBlock = ZZLiveBlock;
			_DocsPermission.Trans = Trans;
			
			_Setting.ZZLOGON_ID = ZZLOGON_ID ;
			_Setting.Trans = Trans;
		}
		
		
	    /// <summary>
	    /// Every check runs before returning, so the caller gets all missing or unknown fields at
	    /// once rather than only the first. UOM_EXG is only checked for presence. The two unit
	    /// codes are also looked up in the unit master table.
	    /// </summary>
	    public UID02131AE Verify(UID02131AE _Entity) {

			_Entity.UOM_FM = _Entity.UOM_FM.Trim();
			_Entity.UOM_TO = _Entity.UOM_TO.Trim();
			
			if (Util.IsNullOrEmpty(_Entity.UOM_FM)) {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataMiss"));
			}
			
			if (Util.IsNullOrEmpty(_Entity.UOM_TO)) {
				_Entity.Exceptions.Add(new LogisticException("UOM_TO","DataMiss"));
			}
			
			if (Util.IsNullOrEmpty(_Entity.UOM_EXG)) {
				_Entity.Exceptions.Add(new LogisticException("UOM_EXG","DataMiss"));
			}
			
			// Looks up one UOMTBLM row by code under the data-access filter for that table. This
			// leaves _DataPermission.TABLE_NAME set to UOMTBLM after Verify returns, which is why
			// AddNew sets it back to UNITSYM.
			if (!Util.IsNullOrEmpty(_Entity.UOM_FM)) {
				objRetrieveEntity=new CriteriaRetrieve(typeof(UOMTBLMEntity));
				objRetrieveEntity.Top=1;
				objCondition=objRetrieveEntity.NewCondition();
				objCondition.Equals("UOM_CODE", _Entity.UOM_FM);
				_DataPermission.TABLE_NAME="UOMTBLM";
				_DataPermission.AccessCondition(objCondition);
				objEntityContainer=Trans.RetrieveEntitys(objRetrieveEntity);
				if (objEntityContainer.Count==0) {
					_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataNotFd", _Entity.UOM_FM));
				}else{
					UOMTBLMEntity _Data = (UOMTBLMEntity)objEntityContainer[0];
					// Only a Verified row counts, so a row that exists but is not Verified gives
					// the same DataNotFd as no row at all. On success the stored UOM_CODE
					// overwrites the input, so the entity carries the master's own form of the
					// code.
					if (_Data.Verified) {
						_Entity.UOM_FM = _Data.UOM_CODE;
					} else {
						_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataNotFd", _Entity.UOM_FM));
					}
				}
			}
			
			// Same master lookup as above, applied to the target unit code.
			if (!Util.IsNullOrEmpty(_Entity.UOM_TO)) {
				objRetrieveEntity=new CriteriaRetrieve(typeof(UOMTBLMEntity));
				objRetrieveEntity.Top=1;
				objCondition=objRetrieveEntity.NewCondition();
				objCondition.Equals("UOM_CODE", _Entity.UOM_TO);
				_DataPermission.TABLE_NAME="UOMTBLM";
				_DataPermission.AccessCondition(objCondition);
				objEntityContainer=Trans.RetrieveEntitys(objRetrieveEntity);
				if (objEntityContainer.Count==0) {
					_Entity.Exceptions.Add(new LogisticException("UOM_TO","DataNotFd", _Entity.UOM_TO));
				}else{
					UOMTBLMEntity _Data = (UOMTBLMEntity)objEntityContainer[0];
					if (_Data.Verified) {
						_Entity.UOM_TO = _Data.UOM_CODE;
					} else {
						_Entity.Exceptions.Add(new LogisticException("UOM_TO","DataNotFd", _Entity.UOM_TO));
					}
				}
			}
		
            return _Entity ;
		}
		
		
		/// <summary>
		/// Each element is passed to the single-entity Verify, which changes and returns the same
		/// object. The returned list therefore holds the caller's own entities, now carrying any
		/// exceptions. An empty input gives an empty list.
		/// </summary>
		public List<UID02131AE> Verify(List<UID02131AE> _Entitys) {
			List<UID02131AE> _NewEntitys = new List<UID02131AE>() ;
			
			foreach(UID02131AE _Entity in _Entitys) {
				_NewEntitys.Add( Verify(_Entity)) ;
			}
			return _NewEntitys ;
		}



	    /// <summary>
	    /// Each of the three fields passes its current value to getDefault under its field name,
	    /// and the result replaces the field.
	    /// </summary>
	    public UID02131AE Default(UID02131AE _Entity) {
			
	        _Entity.UOM_FM = objDefault.getDefault("UOM_FM", _Entity.UOM_FM);
			
	        _Entity.UOM_TO = objDefault.getDefault("UOM_TO", _Entity.UOM_TO);
			
	        _Entity.UOM_EXG = objDefault.getDefault("UOM_EXG", _Entity.UOM_EXG);
			

            return _Entity ;
		}
		
		
		/// <summary>
		/// Applies the single-entity Default to each element in order, returning the same objects
		/// in a new list.
		/// </summary>
		public List<UID02131AE> Default(List<UID02131AE> _Entitys) {
			List<UID02131AE> _NewEntitys = new List<UID02131AE>() ;
			foreach(UID02131AE _Entity in _Entitys) {
				_NewEntitys.Add( Default(_Entity)) ;
			}
			return _NewEntitys ;
		}
		
		/// <summary>
		/// Requires the ACCESS right on UID02131A. The statement is built from the stored query
		/// QID02131A, with up to three extra where clauses taken from the T1/V1, T2/V2 and T3/V3
		/// pairs in Data. Restrict is one more than Top while the reader's Top is Top itself: for
		/// Top 50, the statement gets Restrict 51 and QueryRows gets Top 50.
		/// </summary>
		public UID02131AE Search(XEventArgs objEventArgs, UID02131AE _Entity) {
			if (!_DocsPermission.AccessRight("UID02131A", ZZLOGON_ID, "ACCESS")) {
				_Entity.Exceptions.Add(new LogisticException("UID02131A", "NotAccessRight"));
				return _Entity ;
			}
			
			ZZSQLStatement _SQLCommand = new ZZSQLStatement();
			_SQLCommand.Trans = Trans ;
			_SQLCommand.UID_CODE = "UID02131A" ;
			_SQLCommand.ZZLiveBlock = ZZLiveBlock;
			_SQLCommand.Restrict = objEventArgs.Top + 1 ;
			_SQLCommand.Process("QID02131A");
			
			ZZQLite _QLite = _SQLCommand.oZZQLite;
			_QLite.AddXWhereClause("", objEventArgs.Data["T1"],objEventArgs.Data["V1"]);
			_QLite.AddXWhereClause("", objEventArgs.Data["T2"],objEventArgs.Data["V2"]);
			_QLite.AddXWhereClause("", objEventArgs.Data["T3"],objEventArgs.Data["V3"]);
			_QLite.Make();
			
			QueryRows _Qd = new QueryRows(Trans);
			_Qd.CommandText = _QLite.SQLStatement;
			_Qd.Top = objEventArgs.Top;
			_Qd.Open();
			
			// Every attribute mapping is declared as a grid column, and XDeclareFinal closes the
			// declaration before the first AddNew adds a row.
			Wxf		_Wxf = new Wxf();
			_Wxf.XDeclareStart();
			foreach(AttributeMapping _AttributeMapping in _QLite.AttributeMappings) {
				_Wxf.XDeclare(_AttributeMapping);
			}
			_Wxf.XDeclareFinal();
			
			ZZCOLUMN _ZZCOLUMN = new ZZCOLUMN();
			_ZZCOLUMN.Trans = Trans ;
			string _Primary = "" ;
			object _GetDATA ;
			int _A=0;
			// Row values are read by position, so the order of AttributeMappings must match the
			// column order of the generated SQL. For each primary-key column, "COLUMN=value" is
			// Base64-encoded, and the pieces are joined with "|". For example, two key columns
			// UOM_FM=KG and UOM_TO=G give Base64("UOM_FM=KG")|Base64("UOM_TO=G").
			while(!_Qd.EOF) {
				_Primary = "" ;
				_Wxf.AddNew();
				_A=0;
				foreach(AttributeMapping _AttributeMapping in _QLite.AttributeMappings) {
					_GetDATA = _Qd[_A];
					_Wxf[_AttributeMapping.Name] = _GetDATA ;
					_ZZCOLUMN.getDefault(_AttributeMapping.TableName,_AttributeMapping.ColumnName);
					if (_ZZCOLUMN.PK_COLUMN_BIT) {
						if (_Primary!="") _Primary +="|";
						_Primary += Ixlelin.Framework.Util.ZZGeneral.Base64Encoder(_AttributeMapping.ColumnName + "=" + _GetDATA);
					}
					_A++;
				}
				// The key string is set on the current row before Update stores it, and it is
				// cleared again at the top of the next row.
				_Wxf.PK_DATA = _Primary ;
				_Wxf.Update();

				_Qd.MoveNext();
			}
			_Qd.Close();
			
			_Entity.Wxf = _Wxf ;

			return _Entity ;
		}
		
		
		
		/// <summary>
		/// Requires the ACCESS right. The sort direction comes from the ZZOrderByAsc setting, with
		/// "YES" as the fallback. All modes order by UOM_FM alone and use only the first row
		/// returned. LAST and PREV reverse the order so that the wanted row comes first. For
		/// example, when ascending with UOM_FM "KG" and an empty P_DATA, NEXT asks for UOM_FM &gt;
		/// "KG" in ascending order.
		/// </summary>
		public UID02131AE Retrieves(XEventArgs objEventArgs, UID02131AE _Entity) {
			if (!_DocsPermission.AccessRight("UID02131A", ZZLOGON_ID, "ACCESS")) {
				_Entity.Exceptions.Add(new LogisticException("UID02131A", "NotAccessRight"));
				return _Entity ;
			}
			List<UID02131AE> _Entitys = new List<UID02131AE>();
			
			objRetrieveEntity=new CriteriaRetrieve(typeof(UNITSYMEntity));
		    objRetrieveEntity.Top = objEventArgs.Top ;
			objCondition=objRetrieveEntity.NewCondition();
	
			bool _Asc = _Setting.getBoolean("ZZOrderByAsc", "YES");
			switch(objEventArgs.UDEF_CODE){
			case "FIRST":
				objRetrieveEntity.OrderBy("UOM_FM",_Asc);
				break;
			case "LAST":
				objRetrieveEntity.OrderBy("UOM_FM",!_Asc);
				break;
			case "NEXT":
				// A non-empty P_DATA replaces UOM_FM as the starting point for NEXT. PREV always
				// starts from UOM_FM.
				if (_Entity.P_DATA == "") {
					if (_Asc) {
						objCondition.GreaterThan("UOM_FM", _Entity.UOM_FM);
					} else {
						objCondition.LessThan("UOM_FM", _Entity.UOM_FM);
					}
				} else {
					if (_Asc) {
						objCondition.GreaterThan("UOM_FM", _Entity.P_DATA);
					} else {
						objCondition.LessThan("UOM_FM", _Entity.P_DATA);
					}
				}
				objRetrieveEntity.OrderBy("UOM_FM",_Asc);
				break;
			case "PREV":
				if (_Asc) {
					objCondition.LessThan("UOM_FM", _Entity.UOM_FM);
				} else {
					objCondition.GreaterThan("UOM_FM", _Entity.UOM_FM);
				}
				objRetrieveEntity.OrderBy("UOM_FM",!_Asc);
				break;
			case "CANCEL":
				objRetrieveEntity.OrderBy("UOM_FM",_Asc);
				break;
			// LOOKUP_COLUMN_NAME may name several columns separated by ';', each matched against
			// the same LOOKUP_DATA. When Data holds more than one entry, each column gets its own
			// sub-condition from NewCondition. Otherwise, the expressions go onto the main
			// condition.
			case "LOOKUP":
				ZZTrace.Debug(ZFILE_NAME,"...LOOKUP_COLUMN_NAME...[" + objEventArgs.Data["LOOKUP_COLUMN_NAME"]);
				ZZTrace.Debug(ZFILE_NAME,"...LOOKUP_DATA...[" + objEventArgs.Data["LOOKUP_DATA"]);
				String _COLUMN_NAME = objEventArgs.Data["LOOKUP_COLUMN_NAME"];
				String _DATA = objEventArgs.Data["LOOKUP_DATA"];
				_COLUMN_NAME += ";";
				String[] _AA = _COLUMN_NAME.Split(';');
				for(int _A=0;_A<_AA.Length;_A++) {
					String _BB = _AA[_A];
					if (objEventArgs.Data.Count>1) {
						Condition _OR = objCondition.NewCondition();
						_OR.Expression(_BB, _DATA);
					} else {
						objCondition.Expression(_BB, _DATA);
					}
				}
				objRetrieveEntity.OrderBy("UOM_FM",_Asc);
				break;
			// Filters by exact value on whichever key fields are non-empty. With both empty there
			// is no key filter, and the first row in UOM_FM order is returned.
			case "ACTIVETAB":
				if (_Entity.UOM_FM != "") {
					objCondition.Equals("UOM_FM", _Entity.UOM_FM) ;
				}
				if (_Entity.UOM_TO != "") {
					objCondition.Equals("UOM_TO", _Entity.UOM_TO) ;
				}
				objRetrieveEntity.OrderBy("UOM_FM",_Asc);
				break;
			default:
				if (_Entity.UOM_FM != "") {
					objCondition.Equals("UOM_FM", _Entity.UOM_FM) ;
				}
				if (_Entity.UOM_TO != "") {
					objCondition.Equals("UOM_TO", _Entity.UOM_TO) ;
				}
				objRetrieveEntity.OrderBy("UOM_FM",_Asc);
				break;
			}

			// Added after the switch so that the data-access filter applies to every mode,
			// including LOOKUP.
			_DataPermission.AccessCondition(objCondition);

			List<UNITSYMEntity> _DataRetrieve = Trans.RetrieveEntitys<UNITSYMEntity>(objRetrieveEntity);
ZZTrace.Debug(ZFILE_NAME,"...123456...[" + _DataRetrieve.Count);

			// An empty result for NEXT, PREV, FIRST or LAST adds DataEOF, DataBOF or DataBlank and
			// returns at once. LOOKUP and ACTIVETAB leave the entity as it was. Any other mode
			// also leaves it as it was, except that CANCEL marks it Verified.
			if (_DataRetrieve.Count == 0 && objEventArgs.UDEF_CODE == "NEXT" ) {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataEOF","DataEOF"));
				return _Entity ;
				
			} else if (_DataRetrieve.Count == 0 && objEventArgs.UDEF_CODE == "PREV"){
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataBOF","DataBOF"));
				return _Entity ;
				
			} else if (_DataRetrieve.Count == 0 && (objEventArgs.UDEF_CODE == "FIRST" || objEventArgs.UDEF_CODE == "LAST")) {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataBlank","DataBlank"));
				return _Entity ;
				
			} else if (_DataRetrieve.Count == 0 && objEventArgs.UDEF_CODE == "LOOKUP"){
				
			} else if (_DataRetrieve.Count == 0 && objEventArgs.UDEF_CODE == "ACTIVETAB"){
				
			} else if (_DataRetrieve.Count == 0) {
				
				if (objEventArgs.UDEF_CODE == "CANCEL") _Entity.DATA_STATUS_CODE = "Verified";
				
			} else {
			
				// Copies the key, UOM_EXG, the audit stamps converted to strings, and the six
				// security codes from the first row, then marks the entity Verified.
				UNITSYMEntity _Data=_DataRetrieve[0];

				_Entity.UOM_FM = _Data.UOM_FM ;
				_Entity.UOM_TO = _Data.UOM_TO ;
				
				_Entity.UOM_EXG = _Data.UOM_EXG;
				
				_Entity.UZADD_DATE 		= _Convert.ToDateTimeString(_Data.ZADD_DATE);
				_Entity.UZADD_USER 		= _Data.ZADD_USER ;
				
				_Entity.UZCHG_DATE 		= _Convert.ToDateTimeString(_Data.ZCHG_DATE);
				_Entity.UZCHG_USER 		= _Data.ZCHG_USER ;
				
				_Entity.USECURITY_CODE1 = _Data.ZSECURITY_CODE1;
				_Entity.USECURITY_CODE2 = _Data.ZSECURITY_CODE2;
				_Entity.USECURITY_CODE3 = _Data.ZSECURITY_CODE3;
				_Entity.USECURITY_CODE4 = _Data.ZSECURITY_CODE4;
				_Entity.USECURITY_CODE5 = _Data.ZSECURITY_CODE5;
				_Entity.USECURITY_CODE6 = _Data.ZSECURITY_CODE6;
				
				_Entity.DATA_STATUS_CODE = "Verified";

			}
			return _Entity ;
		}
		
		
		
		/// <summary>
		/// Requires the ADDNEW right. Verify runs first, and any exception stops the insert before
		/// the database is touched. The duplicate check fills the key fields on a fresh
		/// UNITSYMEntity and asks Trans to load it. A Verified result means the pair already
		/// exists, and DataExist is reported.
		/// </summary>
		public UID02131AE AddNew(UID02131AE _Entity) {
			if (!_DocsPermission.AccessRight("UID02131A", ZZLOGON_ID, "ADDNEW")) {
				_Entity.Exceptions.Add(new LogisticException("UID02131A", "NotAddnewRight"));
				return _Entity ;
			}
			
			_Entity.ATVT_CODE = "ADDNEW";
			
			
			_Entity = Verify(_Entity);
			
			
			if (_Entity.Exceptions.Count > 0) {
				return _Entity ;
			}
		
			UNITSYMEntity _Data = new UNITSYMEntity();
			ZZHDKeyLib klib= new ZZHDKeyLib();
			klib.Trans = Trans ;
			
			_Data.UOM_FM = _Entity.UOM_FM;
			_Data.UOM_TO = _Entity.UOM_TO;
			
			Trans.RetrieveEntity(_Data) ;
			if (_Data.Verified) {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataExist",_Entity.UOM_FM) );
				return _Entity ;
			}
			
			// The row is stamped with the current time and logon id. Its security codes come from
			// DataAccessRight on UNITSYM, the table set again here because Verify switched it to
			// UOMTBLM.
			_Data.ZADD_DATE = System.DateTime.Now ;
			_Data.ZADD_USER = ZZLOGON_ID ;
			
			_DataPermission.TABLE_NAME="UNITSYM";
			_DataPermission.DataAccessRight() ;
			_Data.ZSECURITY_CODE1 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE1");
			_Data.ZSECURITY_CODE2 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE2");
			_Data.ZSECURITY_CODE3 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE3");
			_Data.ZSECURITY_CODE4 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE4");
			_Data.ZSECURITY_CODE5 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE5");
			_Data.ZSECURITY_CODE6 = _DataPermission.ACCESS_AUTH.getValue("SECURITY_CODE6");
			_Data.ZSECURITY_RIGHT = _DataPermission.ACCESS_AUTH.getInteger("SECURITY_RIGHT");
			
			// Echoes the stored audit and security values back onto the entity so the caller sees
			// what was saved.
			_Entity.UZADD_DATE 		= _Convert.ToDateTimeString(_Data.ZADD_DATE);
			_Entity.UZADD_USER 		= _Data.ZADD_USER ;
					
			_Entity.UZCHG_DATE 		= _Convert.ToDateTimeString(_Data.ZCHG_DATE);
			_Entity.UZCHG_USER 		= _Data.ZCHG_USER ;
			
			_Entity.USECURITY_CODE1 = _Data.ZSECURITY_CODE1;
			_Entity.USECURITY_CODE2 = _Data.ZSECURITY_CODE2;
			_Entity.USECURITY_CODE3 = _Data.ZSECURITY_CODE3;
			_Entity.USECURITY_CODE4 = _Data.ZSECURITY_CODE4;
			_Entity.USECURITY_CODE5 = _Data.ZSECURITY_CODE5;
			_Entity.USECURITY_CODE6 = _Data.ZSECURITY_CODE6;
			
			_Data.UOM_FM = _Entity.UOM_FM;
			_Data.UOM_TO = _Entity.UOM_TO;
			_Data.UOM_EXG = _Entity.UOM_EXG;
			
			Trans.SaveChanges(_Data) ;
			
			_Entity.DATA_STATUS_CODE = "Verified";

			return _Entity ;
		}
		
	    
	    
		/// <summary>
		/// Requires the UPDATE right. The row is found by the UOM_FM and UOM_TO pair, and those
		/// same values are written back, so only UOM_EXG and the change stamp actually change.
		/// UpdateCondition limits the match to rows this user may update. No row, or a row that is
		/// not Verified, gives DataNotFd.
		/// </summary>
		public UID02131AE Update(UID02131AE _Entity) {
			if (!_DocsPermission.AccessRight("UID02131A", ZZLOGON_ID, "UPDATE")) {
				_Entity.Exceptions.Add(new LogisticException("UID02131A", "NotUpdateRight"));
				return _Entity ;
			}
			
			_Entity.ATVT_CODE = "UPDATE";
			
			if (_Entity.UOM_FM == "") {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataMiss"));
			}
			if (_Entity.UOM_TO == "") {
				_Entity.Exceptions.Add(new LogisticException("UOM_TO","DataMiss"));
			}

			
			_Entity = Verify(_Entity);
			
		
			if (_Entity.Exceptions.Count > 0 ) {
				return _Entity ;
			}
			
			objRetrieveEntity=new CriteriaRetrieve(typeof(UNITSYMEntity));
			objCondition=objRetrieveEntity.NewCondition();
			objCondition.Equals("UOM_FM", _Entity.UOM_FM);
			objCondition.Equals("UOM_TO", _Entity.UOM_TO);

			_DataPermission.UpdateCondition(objCondition) ;
		
			EntityObject _RetrieveData = Trans.RetrieveEntity(objRetrieveEntity) ;
		
			if (_RetrieveData != null ) {
				UNITSYMEntity _Data = (UNITSYMEntity)_RetrieveData;
				
				if (_Data.Verified) {
					// Only the change date and change user are stamped. The add stamp stays as
					// stored and is echoed back below.
					_Data.ZCHG_DATE = System.DateTime.Now ;
					_Data.ZCHG_USER = ZZLOGON_ID ;
					
					_Data.UOM_FM = _Entity.UOM_FM;
					_Data.UOM_TO = _Entity.UOM_TO;
					_Data.UOM_EXG = _Entity.UOM_EXG;
					
					Trans.SaveChanges(_Data);
					
					_Entity.UZADD_DATE 	= _Convert.ToDateTimeString(_Data.ZADD_DATE);
					_Entity.UZADD_USER 	= _Data.ZADD_USER;
					_Entity.UZCHG_DATE 	= _Convert.ToDateTimeString(_Data.ZCHG_DATE);
					_Entity.UZCHG_USER 	= _Data.ZCHG_USER;
					
					_Entity.USECURITY_CODE1 = _Data.ZSECURITY_CODE1;
					_Entity.USECURITY_CODE2 = _Data.ZSECURITY_CODE2;
					_Entity.USECURITY_CODE3 = _Data.ZSECURITY_CODE3;
					_Entity.USECURITY_CODE4 = _Data.ZSECURITY_CODE4;
					_Entity.USECURITY_CODE5 = _Data.ZSECURITY_CODE5;
					_Entity.USECURITY_CODE6 = _Data.ZSECURITY_CODE6;
					
					_Entity.DATA_STATUS_CODE = "Verified";
				} else {
					_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataNotFd"));
				}
				
			} else {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataNotFd"));
			}
			
			
			return _Entity ;
		}
	    
	    
	    
		/// <summary>
		/// Requires the DELETE right and stops at the first missing key field. Verify is not
		/// called, so the codes are matched exactly as given, without trimming or a master lookup.
		/// DeleteCondition limits the match to rows this user may delete.
		/// </summary>
		public UID02131AE Delete(UID02131AE _Entity) {
			if (!_DocsPermission.AccessRight("UID02131A", ZZLOGON_ID, "DELETE")) {
				_Entity.Exceptions.Add(new LogisticException("UID02131A", "NotDeleteRight"));
				return _Entity ;
			}
			
			_Entity.ATVT_CODE = "DELETE";

			if (_Entity.UOM_FM == "") {
				_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataMiss"));
				return _Entity ;
			}
			
			if (_Entity.UOM_TO == "") {
				_Entity.Exceptions.Add(new LogisticException("UOM_TO","DataMiss"));
				return _Entity ;
			}
			
			
			
			objRetrieveEntity=new CriteriaRetrieve(typeof(UNITSYMEntity));
			objCondition=objRetrieveEntity.NewCondition();
			
			objCondition.Equals("UOM_FM", _Entity.UOM_FM);
			objCondition.Equals("UOM_TO", _Entity.UOM_TO);
			

			_DataPermission.DeleteCondition(objCondition) ;

			EntityObject _RetrieveData = Trans.RetrieveEntity(objRetrieveEntity) ;
		
			if (_RetrieveData != null ) {

				if (_RetrieveData.Verified) {
					Trans.DeleteEntity(_RetrieveData) ;
				} else {
					_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataNotFd"));
					return _Entity ;
				}
			} else {
					_Entity.Exceptions.Add(new LogisticException("UOM_FM","DataNotFd"));
			}
			
			return _Entity ;
		}
		
		
		/// <summary>
		/// Returns the entity unchanged, whatever cMethod holds.
		/// </summary>
		public UID02131AE UserDefine(Ixlelin.Framework.Business.XEventArgs cMethod, UID02131AE _Entity)
		{
			return _Entity ;
		}
		

	}
}
