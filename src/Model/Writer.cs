using SQLToNeo.PlugIn;


namespace SQLToNeo.Model
{
	/// <summary>
	/// A generic XSLWriter Model which wraps all IWriter Objects
	/// </summary>
	public class Writer
	{
		/// <summary>
		/// Holds the wrapped writer; the constructor and setter accept any value, including null.
		/// </summary>
		private IWriter _instance;

        #region Properties

        public IWriter Instance
		{
			get{return _instance;}
			set{_instance = value;}
		}

		#endregion

		public Writer(IWriter instance)
		{
			_instance = instance;
		}
	}
}
