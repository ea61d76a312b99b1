// Stand-in for SQL Server (see README): listens on this machine on SQL Server's port, 1433, and
// answers the part of TDS that SqlClient uses for the program: pre-login, login (checked by
// opening a PostgreSQL connection with the same user, password and database) and the sp_fkeys
// call, computed from PostgreSQL's catalogs. Anything else gets an error. The PostgreSQL host
// is the app setting pghost.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Npgsql;

namespace SQLToNeo.Stubs.SqlServerStandIn
{
	/// <summary>
	/// Accepts connections and serves each on a thread of its own.
	/// </summary>
	public class Program
	{
		static void Main()
		{
			TcpListener listener = new TcpListener(IPAddress.IPv6Any, 1433);
			listener.Server.DualMode = true;
			listener.Start();
			Console.WriteLine("SQL Server stand-in listening on port 1433");
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread thread = new Thread(new TdsSession(client).Serve);
				thread.IsBackground = true;
				thread.Start();
			}
		}
	}

	/// <summary>
	/// One client connection: reads its messages and answers them.
	/// </summary>
	public class TdsSession
	{
		private const byte PreLogin = 0x12, Login7 = 0x10, Rpc = 0x03, Response = 0x04;
		private const ushort NVarCharMax = 256;

		/// <summary>
		/// Latin1_General_CI_AS, which SqlClient copies into the NVarChar parameters it sends.
		/// </summary>
		private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

		private TcpClient _client;
		private NetworkStream _stream;
		private NpgsqlConnection _pg;

		public TdsSession(TcpClient client)
		{
			_client = client;
			_stream = client.GetStream();
		}

		public void Serve()
		{
			try
			{
				byte type;
				byte[] message;
				while ((message = ReadMessage(out type)) != null)
				{
					if (type == PreLogin)
						Send(PreLoginAnswer());
					else if (type == Login7)
					{
						if (!LogIn(message))
							break;
					}
					else if (type == Rpc && _pg != null)
						Send(Call(message));
					else
						Send(Error(0x02, 2812, "The SQL Server stand-in answers only pre-login, login and sp_fkeys."));
				}
			}
			catch (IOException)
			{
			}
			finally
			{
				if (_pg != null)
					_pg.Close();
				_client.Close();
			}
		}

		#region Messages

		/// <summary>
		/// Reads the packets of one message; null when the client has gone.
		/// </summary>
		private byte[] ReadMessage(out byte type)
		{
			MemoryStream message = new MemoryStream();
			byte[] header = new byte[8];
			type = 0;
			do
			{
				if (!ReadFully(header, 8))
					return null;
				type = header[0];
				byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
				if (!ReadFully(payload, payload.Length))
					return null;
				message.Write(payload, 0, payload.Length);
			}
			while ((header[1] & 0x01) == 0);
			return message.ToArray();
		}

		private bool ReadFully(byte[] buffer, int count)
		{
			int read = 0;
			while (read < count)
			{
				int n = _stream.Read(buffer, read, count - read);
				if (n == 0)
					return false;
				read += n;
			}
			return true;
		}

		/// <summary>
		/// Sends an answer in packets of at most 4096 bytes.
		/// </summary>
		private void Send(byte[] payload)
		{
			byte packetid = 1;
			int offset = 0;
			do
			{
				int length = Math.Min(4096 - 8, payload.Length - offset);
				bool last = offset + length == payload.Length;
				byte[] header = { Response, (byte)(last ? 0x01 : 0x00), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetid++, 0 };
				_stream.Write(header, 0, 8);
				_stream.Write(payload, offset, length);
				offset += length;
			}
			while (offset < payload.Length);
		}

		private byte[] PreLoginAnswer()
		{
			// VERSION, ENCRYPTION (not supported: no TLS), INSTOPT, THREADID, MARS
			byte[][] options = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
			TdsWriter table = new TdsWriter();
			TdsWriter data = new TdsWriter();
			int offset = options.Length * 5 + 1;
			for (int i = 0; i < options.Length; i++)
			{
				table.Byte((byte)i).Byte((byte)((offset + data.Length) >> 8)).Byte((byte)(offset + data.Length));
				table.Byte((byte)(options[i].Length >> 8)).Byte((byte)options[i].Length);
				data.Bytes(options[i]);
			}
			return table.Byte(0xFF).Bytes(data.ToArray()).ToArray();
		}

		#endregion

		#region Login

		/// <summary>
		/// Checks the login against PostgreSQL; answers it, and returns false when it is refused.
		/// </summary>
		private bool LogIn(byte[] login)
		{
			string user = LoginField(login, 40, false);
			string password = LoginField(login, 44, true);
			string database = LoginField(login, 68, false);
			NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
			pg.Host = ConfigurationManager.AppSettings["pghost"];
			pg.Username = user;
			pg.Password = password;
			pg.Database = database.Length > 0 ? database : "postgres";
			try
			{
				_pg = new NpgsqlConnection(pg.ConnectionString);
				_pg.Open();
			}
			catch (Exception e)
			{
				_pg = null;
				Send(Error(0x02, 18456, "Login failed for user '" + user + "'. " + e.Message));
				return false;
			}

			TdsWriter answer = new TdsWriter();
			TdsWriter change = new TdsWriter().Byte(1).BVarChar(pg.Database).BVarChar("master");
			answer.Byte(0xE3).UShort((ushort)change.Length).Bytes(change.ToArray());
			change = new TdsWriter().Byte(7).Byte((byte)Collation.Length).Bytes(Collation).Byte(0);
			answer.Byte(0xE3).UShort((ushort)change.Length).Bytes(change.ToArray());
			change = new TdsWriter().Byte(4).BVarChar("4096").BVarChar("4096");
			answer.Byte(0xE3).UShort((ushort)change.Length).Bytes(change.ToArray());
			TdsWriter ack = new TdsWriter().Byte(1).Bytes(new byte[] { 0x74, 0, 0, 0x04 }).BVarChar("SQL Server stand-in").Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
			answer.Byte(0xAD).UShort((ushort)ack.Length).Bytes(ack.ToArray());
			Send(Done(answer, 0xFD, 0, 0).ToArray());
			return true;
		}

		/// <summary>
		/// A LOGIN7 string field from its offset and length at the given position; a password is
		/// decoded: each byte XOR 0xA5, then its two nibbles swapped.
		/// </summary>
		private static string LoginField(byte[] login, int position, bool password)
		{
			int offset = BitConverter.ToUInt16(login, position);
			int length = BitConverter.ToUInt16(login, position + 2) * 2;
			byte[] text = new byte[length];
			Array.Copy(login, offset, text, 0, length);
			if (password)
				for (int i = 0; i < length; i++)
				{
					int b = text[i] ^ 0xA5;
					text[i] = (byte)(((b & 0x0F) << 4) | (b >> 4));
				}
			return Encoding.Unicode.GetString(text);
		}

		#endregion

		#region sp_fkeys

		/// <summary>
		/// Answers an RPC: sp_fkeys with @fktable_name gives one row a column of each foreign key
		/// declared on that table, its rules as numbers.
		/// </summary>
		private byte[] Call(byte[] rpc)
		{
			int position = (int)BitConverter.ToUInt32(rpc, 0);
			string procedure = UsVarChar(rpc, ref position);
			position += 2;
			Dictionary<string, string> parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			while (position < rpc.Length)
			{
				string name = Encoding.Unicode.GetString(rpc, position + 1, rpc[position] * 2);
				position += 1 + rpc[position] * 2 + 1;
				if (rpc[position] != 0xE7)
					return Error(0x02, 8016, "The SQL Server stand-in takes nvarchar parameters only.");
				position += 1 + 2 + Collation.Length;
				int length = BitConverter.ToUInt16(rpc, position);
				position += 2;
				parameters[name] = length == 0xFFFF ? null : Encoding.Unicode.GetString(rpc, position, length);
				position += length == 0xFFFF ? 0 : length;
			}
			string table;
			if (!procedure.Equals("sp_fkeys", StringComparison.OrdinalIgnoreCase) || !parameters.TryGetValue("@fktable_name", out table))
				return Error(0x02, 2812, "Could not find stored procedure '" + procedure + "'.");

			string[] names = { "PKTABLE_NAME", "PKCOLUMN_NAME", "FKCOLUMN_NAME", "UPDATE_RULE", "DELETE_RULE" };
			TdsWriter answer = new TdsWriter().Byte(0x81).UShort((ushort)names.Length);
			for (int i = 0; i < names.Length; i++)
			{
				answer.Bytes(new byte[] { 0, 0, 0, 0 }).UShort(0x0001);
				if (i < 3)
					answer.Byte(0xE7).UShort(NVarCharMax).Bytes(Collation);
				else
					answer.Byte(0x26).Byte(2);
				answer.BVarChar(names[i]);
			}

			NpgsqlCommand command = new NpgsqlCommand("SELECT \"PK_TABLE_NAME\", \"PK_COLUMN_NAME\", \"FK_COLUMN_NAME\", \"UPDATE_RULE\", \"DELETE_RULE\" FROM (" +
				PgForeignKeys.Query + ") k WHERE lower(\"FK_TABLE_NAME\") = lower(@table) ORDER BY \"PK_TABLE_NAME\", \"ORDINAL\"", _pg);
			command.Parameters.AddWithValue("table", (object)table ?? DBNull.Value);
			long rows = 0;
			using (NpgsqlDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					answer.Byte(0xD1);
					for (int i = 0; i < 3; i++)
					{
						byte[] text = Encoding.Unicode.GetBytes(reader.GetString(i));
						answer.UShort((ushort)text.Length).Bytes(text);
					}
					answer.Byte(2).UShort(Rule(reader.GetString(3))).Byte(2).UShort(Rule(reader.GetString(4)));
					rows++;
				}
			}
			Done(answer, 0xFF, 0x0010, rows);
			answer.Byte(0x79).Bytes(new byte[] { 0, 0, 0, 0 });
			return Done(answer, 0xFE, 0, 0).ToArray();
		}

		/// <summary>
		/// The number sp_fkeys gives for a rule: 0 CASCADE, 1 NO ACTION, 2 SET NULL, 3 SET DEFAULT.
		/// </summary>
		private static ushort Rule(string rule)
		{
			return (ushort)Array.IndexOf(new string[] { "CASCADE", "NO ACTION", "SET NULL", "SET DEFAULT" }, rule);
		}

		private static string UsVarChar(byte[] data, ref int position)
		{
			int length = BitConverter.ToUInt16(data, position) * 2;
			string text = Encoding.Unicode.GetString(data, position + 2, length);
			position += 2 + length;
			return text;
		}

		#endregion

		#region Tokens

		private static TdsWriter Done(TdsWriter answer, byte token, ushort status, long rows)
		{
			return answer.Byte(token).UShort(status).UShort(0).Bytes(BitConverter.GetBytes(rows));
		}

		/// <summary>
		/// An ERROR token followed by DONE with its error bit.
		/// </summary>
		private static byte[] Error(byte state, int number, string message)
		{
			byte[] text = Encoding.Unicode.GetBytes(message);
			TdsWriter error = new TdsWriter().Bytes(BitConverter.GetBytes(number)).Byte(state).Byte(14);
			error.UShort((ushort)message.Length).Bytes(text).BVarChar("localhost").BVarChar("").Bytes(new byte[4]);
			TdsWriter answer = new TdsWriter().Byte(0xAA).UShort((ushort)error.Length).Bytes(error.ToArray());
			return Done(answer, 0xFD, 0x0002, 0).ToArray();
		}

		#endregion
	}

	/// <summary>
	/// Builds a TDS payload, numbers little-endian.
	/// </summary>
	public class TdsWriter
	{
		private MemoryStream _data = new MemoryStream();

		public int Length
		{
			get { return (int)_data.Length; }
		}

		public TdsWriter Byte(byte value)
		{
			_data.WriteByte(value);
			return this;
		}

		public TdsWriter Bytes(byte[] value)
		{
			_data.Write(value, 0, value.Length);
			return this;
		}

		public TdsWriter UShort(ushort value)
		{
			return Bytes(BitConverter.GetBytes(value));
		}

		/// <summary>
		/// A character count in one byte, then the text in UTF-16LE.
		/// </summary>
		public TdsWriter BVarChar(string value)
		{
			return Byte((byte)value.Length).Bytes(Encoding.Unicode.GetBytes(value));
		}

		public byte[] ToArray()
		{
			return _data.ToArray();
		}
	}
}
