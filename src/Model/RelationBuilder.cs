using System.Data;

namespace SQLToNeo.Model
{
	/// <summary>
	/// Summary description for RelationBuilder.
	/// </summary>
	public class RelationBuilder
	{
		/// <summary>
		/// Links each table row to its columns by table id; the final true also creates the parent
		/// key and child foreign key constraints.
		/// </summary>
		public static DataRelation ColumnRelation()
		{
			return new DataRelation("cols", "table","column", new string[] { "id" }, new string[] { "tableid" }, true);
		}
		
		/// <summary>
		/// Links each table row to its outgoing foreign key rows by table id, as the cols relation does.
		/// </summary>
		public static DataRelation ForeignKeyRelation()
		{
			return new DataRelation("foreignkeys", "table", "foreignkey", new string[] { "id" }, new string[] { "tableid" }, true);
		}

		/// <summary>
		/// Same link as ForeignKeyRelation but for the iforeignkey table.
		/// </summary>
		public static DataRelation IForeignKeyRelation()
		{
			return new DataRelation("iforeignkeys", "table", "iforeignkey", new string[] { "id" }, new string[] { "tableid" }, true);
		}
	}
}
