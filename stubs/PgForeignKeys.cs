// Part of the SQL Server stand-ins (see README), compiled into SQLToNeo.exe and into the
// SQL Server stand-in: the foreign keys of a PostgreSQL database, read from its catalogs.
namespace SQLToNeo.Stubs
{
	/// <summary>
	/// One row a key column: PK_TABLE_CATALOG, PK_TABLE_SCHEMA, PK_TABLE_NAME, PK_COLUMN_NAME,
	/// FK_TABLE_CATALOG, FK_TABLE_SCHEMA, FK_TABLE_NAME, FK_COLUMN_NAME, ORDINAL, UPDATE_RULE and
	/// DELETE_RULE, the rules as SQL Server names them.
	/// </summary>
	public static class PgForeignKeys
	{
		public const string Query = @"SELECT current_database()::text AS ""PK_TABLE_CATALOG"", pn.nspname::text AS ""PK_TABLE_SCHEMA"",
	pt.relname::text AS ""PK_TABLE_NAME"", pa.attname::text AS ""PK_COLUMN_NAME"",
	current_database()::text AS ""FK_TABLE_CATALOG"", fn.nspname::text AS ""FK_TABLE_SCHEMA"",
	ft.relname::text AS ""FK_TABLE_NAME"", fa.attname::text AS ""FK_COLUMN_NAME"", k.seq::int AS ""ORDINAL"",
	CASE c.confupdtype WHEN 'c' THEN 'CASCADE' WHEN 'n' THEN 'SET NULL' WHEN 'd' THEN 'SET DEFAULT' ELSE 'NO ACTION' END AS ""UPDATE_RULE"",
	CASE c.confdeltype WHEN 'c' THEN 'CASCADE' WHEN 'n' THEN 'SET NULL' WHEN 'd' THEN 'SET DEFAULT' ELSE 'NO ACTION' END AS ""DELETE_RULE""
FROM pg_constraint c
	JOIN pg_class ft ON ft.oid = c.conrelid JOIN pg_namespace fn ON fn.oid = ft.relnamespace
	JOIN pg_class pt ON pt.oid = c.confrelid JOIN pg_namespace pn ON pn.oid = pt.relnamespace
	CROSS JOIN LATERAL unnest(c.conkey, c.confkey) WITH ORDINALITY AS k(fkcol, pkcol, seq)
	JOIN pg_attribute fa ON fa.attrelid = c.conrelid AND fa.attnum = k.fkcol
	JOIN pg_attribute pa ON pa.attrelid = c.confrelid AND pa.attnum = k.pkcol
WHERE c.contype = 'f'";
	}
}
