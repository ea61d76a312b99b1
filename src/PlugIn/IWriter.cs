using System.Data;

namespace SQLToNeo.PlugIn
{
	/// <summary>
	/// A model writer plug-in: turns the model data set into a mapping model file.
	/// </summary>
	public interface IWriter
	{
		/// <summary>
		/// Get or set the writer name.
		/// </summary>
		string WriterName { get; set; }

		/// <summary>
		/// Writes the model; returns false when it could not be written.
		/// </summary>
		bool Write(DataSet currentdataset);
	}
}
