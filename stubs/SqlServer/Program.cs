// A stand-in for SQL Server, not SQL Server: it speaks the part of the TDS 7.4 wire protocol that
// Mono's SqlClient uses (pre-login without TLS, login, SQL batch, sp_executesql with NVARCHAR
// parameters, results as NVARCHAR) and runs the SQL on one in-memory SQLite database.
// Usage: SqlServer PORT [FILE.sql ...] — runs the files' statements (split on ';'), then serves 127.0.0.1:PORT.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // Latin1, case-insensitive
var database = new SqliteConnection("Data Source=:memory:");
database.Open();
foreach (var file in args.Skip(1))
	foreach (var statement in File.ReadAllText(file).Split(';'))
		if (statement.Trim() != "")
			Execute(statement, new Dictionary<string, string?>(), new BinaryWriter(Stream.Null));

var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{args[0]}");
while (true)
{
	var client = listener.AcceptTcpClient();
	new Thread(() => Serve(client)) { IsBackground = true }.Start();
}

void Serve(TcpClient client)
{
	using var stream = client.GetStream();
	while (Receive(stream) is var (type, message))
	{
		var reply = new MemoryStream();
		var w = new BinaryWriter(reply);
		if (type == 0x12)
			Prelogin(w);
		else if (type == 0x10)
		{
			w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); // ENVCHANGE: SQL collation
			w.Write((byte)5); w.Write(Collation); w.Write((byte)0);
			var name = Encoding.Unicode.GetBytes("SQLite stand-in");
			w.Write((byte)0xAD); w.Write((ushort)(10 + name.Length)); // LOGINACK
			w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 });
			w.Write((byte)(name.Length / 2)); w.Write(name); w.Write(new byte[] { 11, 0, 0, 0 });
			Done(w, 0, 0);
		}
		else if (type == 0x01)
			Execute(Encoding.Unicode.GetString(message, Headers(message), message.Length - Headers(message)), new(), w);
		else if (type == 0x03)
		{
			int at = Headers(message) + 6; // 0xFFFF, proc id 10 (sp_executesql), option flags
			var values = new List<(string Name, string? Value)>();
			while (at < message.Length)
			{
				var name = Encoding.Unicode.GetString(message, at + 1, message[at] * 2);
				at += 1 + message[at] * 2 + 1 + 8; // name, status, NVARCHAR type, max length, collation
				int length = BitConverter.ToUInt16(message, at);
				at += 2;
				values.Add((name, length == 0xFFFF ? null : Encoding.Unicode.GetString(message, at, length)));
				if (length != 0xFFFF) at += length;
			}
			// The first value is taken as the statement and the second, the parameter declaration
			// list, is dropped, so declared types are never applied; SQL Server parses that list
			// and types the parameters by it.
			Execute(values[0].Value!, values.Skip(2).ToDictionary(v => v.Name, v => v.Value), w);
		}
		Send(stream, reply.ToArray());
	}
}

static int Headers(byte[] message) => BitConverter.ToInt32(message, 0);

static (byte, byte[])? Receive(Stream stream)
{
	var message = new MemoryStream();
	var header = new byte[8];
	do
	{
		if (!Fill(stream, header)) return null;
		var body = new byte[(header[2] << 8 | header[3]) - 8];
		if (!Fill(stream, body)) return null;
		message.Write(body);
	} while ((header[1] & 1) == 0);
	return (header[0], message.ToArray());
}

static bool Fill(Stream stream, byte[] buffer)
{
	for (int read = 0, n; read < buffer.Length; read += n)
		if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) return false;
	return true;
}

static void Send(Stream stream, byte[] reply)
{
	const int Room = 4096 - 8; // the client's packet size until it is told another
	byte id = 1;
	for (int at = 0; at == 0 || at < reply.Length; at += Room)
	{
		int length = Math.Min(Room, reply.Length - at);
		byte last = (byte)(at + length == reply.Length ? 1 : 0);
		stream.Write(new byte[] { 0x04, last, (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, id++, 0 });
		stream.Write(reply, at, length);
	}
}

static void Prelogin(BinaryWriter w)
{
	// VERSION, ENCRYPTION = not supported, INSTOPT, THREADID, MARS = off
	var options = new (byte Token, byte[] Value)[] { (0, new byte[] { 11, 0, 0, 0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[4]), (4, new byte[] { 0 }) };
	int offset = options.Length * 5 + 1;
	foreach (var (token, value) in options)
	{
		w.Write(new byte[] { token, (byte)(offset >> 8), (byte)offset, 0, (byte)value.Length });
		offset += value.Length;
	}
	w.Write((byte)0xFF);
	foreach (var option in options) w.Write(option.Value);
}

static void Done(BinaryWriter w, ushort status, long count)
{
	w.Write((byte)0xFD); w.Write(status); w.Write((ushort)0xC1); w.Write(count);
}

static void Text(BinaryWriter w, string? value)
{
	if (value == null) { w.Write((ushort)0xFFFF); return; }
	var bytes = Encoding.Unicode.GetBytes(value);
	w.Write((ushort)bytes.Length); w.Write(bytes);
}

void Execute(string sql, Dictionary<string, string?> parameters, BinaryWriter w)
{
	lock (database)
	{
		try
		{
			using var command = database.CreateCommand();
			// CREATE SCHEMA name becomes a new attached in-memory database, so tables under that
			// schema are kept apart from the main one; SQL Server adds a schema inside the current
			// database.
			command.CommandText = Regex.Replace(sql, @"^\s*CREATE\s+SCHEMA\s+(\w+)\s*$", "ATTACH ':memory:' AS $1", RegexOptions.IgnoreCase);
			foreach (var (name, value) in parameters)
				command.Parameters.AddWithValue(name, (object?)value ?? DBNull.Value);
			using var reader = command.ExecuteReader();
			if (reader.FieldCount == 0) { Done(w, 0x10, reader.RecordsAffected); return; }
			w.Write((byte)0x81); w.Write((ushort)reader.FieldCount); // COLMETADATA
			for (int i = 0; i < reader.FieldCount; i++)
			{
				w.Write(0); w.Write((ushort)1); w.Write((byte)0xE7); w.Write((ushort)8000); w.Write(Collation);
				w.Write((byte)reader.GetName(i).Length); w.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
			}
			long rows = 0;
			for (; reader.Read(); rows++)
			{
				w.Write((byte)0xD1);
				for (int i = 0; i < reader.FieldCount; i++)
					Text(w, reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
			}
			Done(w, 0x10, rows);
		}
		catch (SqliteException e)
		{
			Console.Error.WriteLine(e.Message);
			var text = Encoding.Unicode.GetBytes(e.Message);
			w.Write((byte)0xAA); w.Write((ushort)(14 + text.Length)); // ERROR: number, state, class 16, message
			// Every SQLite error goes out with number 50000 and class 16, where SQL Server reports
			// the number and severity of the error it met.
			w.Write(50000); w.Write((byte)1); w.Write((byte)16);
			w.Write((ushort)(text.Length / 2)); w.Write(text);
			w.Write((byte)0); w.Write((byte)0); w.Write(1);
			Done(w, 0x02, 0);
		}
	}
}
