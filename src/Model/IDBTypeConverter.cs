using System;
using System.Data.SqlClient;
using System.Collections;


namespace SQLToNeo.Model {
	/// <summary>
	/// Interface IDBTypeConverter.
	/// Converts Database specific datatypes into
	/// java datatypes.
	/// </summary>
	public interface IDBTypeConverter {
		/// <summary>
		/// returns the descendants instance of a Hashtable object
		/// containing the db specific datatype mappings.
		/// </summary>
		Hashtable DBTypes { get; set; }

		/// <summary>
		/// returns the name of the implementing class.
		/// </summary>
		string ConvertName { get; set; }

		/// <summary>
		/// Method Convert.
		/// is used to get the java datatype represented by the database datatype
		/// from the hashtable dbtypes in the implementing class.
		/// </summary>
		string Convert(string dbtype);
	}
}
