/*
 * Declares two record types for the data layer. Each public property carries an AttributeMapping
 * that names the table and column it stands for. Each property reads and writes a private field
 * with the same name and a leading underscore, so those fields hold the record's whole state.
 * Every property of UNITSYMEntity maps onto UNITSYM, and the single property of UOMTBLMEntity maps
 * onto UOMTBLM.
 */
using System;
using Dot.StreamObject;

namespace Ixlelin.Entity
{
	/// <summary>
	/// A row of UNITSYM: the conversion factor UOM_EXG from UOM_FM to UOM_TO, with its audit and
	/// security columns. UOM_FM and UOM_TO are the key.
	/// </summary>
	public class UNITSYMEntity : EntityObject
	{
		/// <summary>
		/// The ColumnName of each mapping here equals its property's name. A new UNITSYM column
		/// would take a property, an AttributeMapping with this same TableName, and a backing field
		/// declared below.
		/// </summary>
		[AttributeMapping(TableName="UNITSYM", ColumnName="UOM_FM")]
		public string UOM_FM { get { return _UOM_FM; } set { _UOM_FM = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="UOM_TO")]
		public string UOM_TO { get { return _UOM_TO; } set { _UOM_TO = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="UOM_EXG")]
		public decimal UOM_EXG { get { return _UOM_EXG; } set { _UOM_EXG = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZADD_DATE")]
		public DateTime ZADD_DATE { get { return _ZADD_DATE; } set { _ZADD_DATE = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZADD_USER")]
		public string ZADD_USER { get { return _ZADD_USER; } set { _ZADD_USER = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZCHG_DATE")]
		public DateTime ZCHG_DATE { get { return _ZCHG_DATE; } set { _ZCHG_DATE = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZCHG_USER")]
		public string ZCHG_USER { get { return _ZCHG_USER; } set { _ZCHG_USER = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_CODE1")]
		public string ZSECURITY_CODE1 { get { return _ZSECURITY_CODE1; } set { _ZSECURITY_CODE1 = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_CODE2")]
		public string ZSECURITY_CODE2 { get { return _ZSECURITY_CODE2; } set { _ZSECURITY_CODE2 = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_CODE3")]
		public string ZSECURITY_CODE3 { get { return _ZSECURITY_CODE3; } set { _ZSECURITY_CODE3 = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_CODE4")]
		public string ZSECURITY_CODE4 { get { return _ZSECURITY_CODE4; } set { _ZSECURITY_CODE4 = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_CODE5")]
		public string ZSECURITY_CODE5 { get { return _ZSECURITY_CODE5; } set { _ZSECURITY_CODE5 = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_CODE6")]
		public string ZSECURITY_CODE6 { get { return _ZSECURITY_CODE6; } set { _ZSECURITY_CODE6 = value; } }
		[AttributeMapping(TableName="UNITSYM", ColumnName="ZSECURITY_RIGHT")]
		public int ZSECURITY_RIGHT { get { return _ZSECURITY_RIGHT; } set { _ZSECURITY_RIGHT = value; } }

		/// <summary>
		/// Text fields start as empty strings, so a new record reads "" rather than null for them
		/// until they are set.
		/// </summary>
		private string _UOM_FM = "";
		private string _UOM_TO = "";
		/// <summary>
		/// Starts at 0, so a new record has no conversion factor until one is set.
		/// </summary>
		private decimal _UOM_EXG = 0;
		/// <summary>
		/// Has no initializer, so this field and _ZCHG_DATE hold DateTime.MinValue, the default of
		/// DateTime, until a value is set.
		/// </summary>
		private DateTime _ZADD_DATE;
		private string _ZADD_USER = "";
		private DateTime _ZCHG_DATE;
		private string _ZCHG_USER = "";
		private string _ZSECURITY_CODE1 = "";
		private string _ZSECURITY_CODE2 = "";
		private string _ZSECURITY_CODE3 = "";
		private string _ZSECURITY_CODE4 = "";
		private string _ZSECURITY_CODE5 = "";
		private string _ZSECURITY_CODE6 = "";
		/// <summary>
		/// Starts at 0, the default of int.
		/// </summary>
		private int _ZSECURITY_RIGHT = 0;
	}

	/// <summary>A row of UOMTBLM, the unit master: UOM_CODE is the key.</summary>
	public class UOMTBLMEntity : EntityObject
	{
		[AttributeMapping(TableName="UOMTBLM", ColumnName="UOM_CODE")]
		public string UOM_CODE { get { return _UOM_CODE; } set { _UOM_CODE = value; } }

		/// <summary>
		/// Starts empty, like the text fields of UNITSYMEntity.
		/// </summary>
		private string _UOM_CODE = "";
	}
}
