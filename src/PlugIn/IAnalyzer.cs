using System.Data;

namespace SQLToNeo.PlugIn
{
	/// <summary>
	/// A database analyzer plug-in: holds the logon data and fills a data set with the schema.
	/// </summary>
	public interface IAnalyzer
	{
		string Catalog { get; set; }

		bool NTAuthentication { get; set; }

		string User { get; set; }

		string Password { get; set; }

		string Server { get; set; }

		/// <summary>
		/// returns the name of the implementing analyzer.
		/// </summary>
		string IAnalyzerName { get; set; }

		/// <summary>
		/// Fills the given data set with the tables, columns and keys of the catalog and returns it.
		/// </summary>
		DataSet AnalyzeAndFill(DataSet dataset);
	}
}
