/*
 * Maps a .NET or database type name to a SQL Server column type. Convert lower-cases the name and
 * looks it up in a table the constructor fills, so "Guid" gives UNIQUEIDENTIFIER and any unlisted
 * name, such as "String", gives VARCHAR.
 */
using System;
using System.Collections;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Converts .NETDataTypes to SQL Types of SQLServer
	/// Recommended:
	/// Guid -> UNIQUEIDENTIFEIR
	/// TimeStamp -> DATE
	/// </summary>
	public class SQLDbTypeConverter : IDBTypeConverter
	{
		//Stores alls type for this class
		private Hashtable _dbtypes;
		private string _name;

		public SQLDbTypeConverter()
		{
			_dbtypes = new Hashtable();
			_name = "SQL Datatype Converter";
			InitTypes();
		}

		private void InitTypes()
		{
			DBTypes.Add("guid","UNIQUEIDENTIFIER");
			DBTypes.Add("dbtimestamp","DATE");
			DBTypes.Add("char","VARCHAR");
			DBTypes.Add("integer","INTEGER");
			DBTypes.Add("boolean","BIT");
			DBTypes.Add("numeric","REAL");
			DBTypes.Add("single","REAL");
			DBTypes.Add("double","REAL");
			DBTypes.Add("binary","BINARY");
		}

		public Hashtable DBTypes
		{
			get{return _dbtypes;}
			// A replacement table must use lower-case keys, since Convert lower-cases its input
			// before the lookup.
			set{_dbtypes = value;}
		}

		public string ConvertName
		{
			get{return _name;}
			// Assigned values are dropped; the name stays the one the constructor set.
			set{}
		}

		public string Convert(string dbtype)
		{
			if(DBTypes.ContainsKey(dbtype.ToLower()))
				return DBTypes[dbtype.ToLower()].ToString();

			return "VARCHAR";
		}
	}
}
