/*
 * Holds one row of the UNITSYM table, made of a from unit, a to unit and a decimal exchange value,
 * together with the status, activity, security and audit fields that the screen action carries.
 * Only the three UOM properties carry AttributeMapping to table columns, and the rest are plain
 * holders. PK_DATA packs the two unit codes into the key string that the action's PICKUP branch
 * splits back with '|' and '='. Business calls report problems through the Exceptions list, and
 * the action tests it for emptiness before it commits.
 */
using System.Collections.Generic;
using Dot.StreamObject;
using Ixlelin.Framework.Util;
using Ixlelin.Framework.UI;

namespace Ixlelin.UserPanel
{
	public class UID02131AE : EntityObject
	{
		/// <summary>
		/// UOM_FM and UOM_TO together form the key that PK_DATA encodes and that PICKUP and
		/// ACTIVETAB restore.
		/// </summary>
		[AttributeMapping(TableName="UNITSYM", ColumnName="UOM_FM")]
		public string UOM_FM
		{
			get { return _UOM_FM;}
			set { _UOM_FM = value;}
		}
		[AttributeMapping(TableName="UNITSYM", ColumnName="UOM_TO")]
		public string UOM_TO
		{
			get { return _UOM_TO;}
			set { _UOM_TO = value;}
		}
		/// <summary>
		/// Starts at 0 until it is read from the table or set.
		/// </summary>
		[AttributeMapping(TableName="UNITSYM", ColumnName="UOM_EXG")]
		public decimal UOM_EXG
		{
			get { return _UOM_EXG;}
			set { _UOM_EXG = value;}
		}		

		public string DATA_STATUS_CODE
		{
			set { _DATA_STATUS_CODE = value;}
			get { return _DATA_STATUS_CODE;}	
		}
		
		public string DATA_ATVT_CODE
		{
			set { _DATA_ATVT_CODE = value;}
			get { return _DATA_ATVT_CODE;}	
		}
		
		public string ATVT_CODE
		{
			set { _ATVT_CODE = value;}       
			get { return _ATVT_CODE;}        
		}
		
		public string P_DATA {
			get { return _P_DATA; }
			set { _P_DATA = value; }
		}
		
		public Wxf Wxf
		{
			get {return _Wxf;}
			set {_Wxf = value;}
		}

		/// <summary>
		/// Read-only and rebuilt on every read from the current unit codes. With UOM_FM "KG" and
		/// UOM_TO "G", the result is Base64Encoder("UOM_FM=KG") + "|" + Base64Encoder("UOM_TO=G").
		/// </summary>
		public string PK_DATA {
			get { return ZZGeneral.Base64Encoder("UOM_FM=" + this.UOM_FM) + "|" + ZZGeneral.Base64Encoder("UOM_TO=" + this.UOM_TO); }

		}
		
		
		private string _UOM_FM = "";
		private string _UOM_TO = "";
		private decimal _UOM_EXG = 0;

		/// <summary>
		/// Public and empty on construction. The action commits only while Count is 0.
		/// </summary>
		public List<LogisticException> Exceptions = new List<LogisticException>();

		private string _DATA_ATVT_CODE = "";
		/// <summary>
		/// New entities start as "Unproven", and OnRetrieve hands an entity to the view only when
		/// this reads "Verified".
		/// </summary>
		private string _DATA_STATUS_CODE = "Unproven";
		private string _ATVT_CODE = "";
		private string _P_DATA = "";

		private Wxf _Wxf = new Wxf();
		

		public string USECURITY_CODE1
		{
			set { _USECURITY_CODE1 = value;}
			get { return _USECURITY_CODE1;}	
		}
		private string _USECURITY_CODE1 = "";
		
		public string USECURITY_CODE2
		{
			set { _USECURITY_CODE2 = value;}
			get { return _USECURITY_CODE2;}	
		}
		private string _USECURITY_CODE2 = "";
		
		public string USECURITY_CODE3
		{
			set { _USECURITY_CODE3 = value;}
			get { return _USECURITY_CODE3;}	
		}
		private string _USECURITY_CODE3 = "";
		
		public string USECURITY_CODE4
		{
			set { _USECURITY_CODE4 = value;}
			get { return _USECURITY_CODE4;}	
		}
		private string _USECURITY_CODE4 = "";
		
		public string USECURITY_CODE5
		{
			set { _USECURITY_CODE5 = value;}
			get { return _USECURITY_CODE5;}	
		}
		private string _USECURITY_CODE5 = "";
		
		public string USECURITY_CODE6
		{
			set { _USECURITY_CODE6 = value;}
			get { return _USECURITY_CODE6;}	
		}
		private string _USECURITY_CODE6 = "";
		
		public int USECURITY_RIGHT
		{
			set { _USECURITY_RIGHT = value;}
			get { return _USECURITY_RIGHT;}	
		}
		/// <summary>
		/// Defaults to 50, unlike the string fields, which default to "".
		/// </summary>
		private int _USECURITY_RIGHT = 50;
		
		public string UZADD_DATE
		{
			set { _UZADD_DATE = value;}
			get { return _UZADD_DATE;}	
		}
		private string _UZADD_DATE = "";
		
		public string UZADD_USER
		{
			set { _UZADD_USER = value;}
			get { return _UZADD_USER;}	
		}
		private string _UZADD_USER = "";
		
		public string UZCHG_DATE
		{
			set { _UZCHG_DATE = value;}
			get { return _UZCHG_DATE;}	
		}
		private string _UZCHG_DATE = "";
		
		public string UZCHG_USER
		{
			set { _UZCHG_USER = value;}
			get { return _UZCHG_USER;}	
		}
		private string _UZCHG_USER = "";
		

	}
}
