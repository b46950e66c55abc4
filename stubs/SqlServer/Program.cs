// Stand-in for SQL Server, made to run Bratevik.WebApi.DAL here; not a part of the product.
// It speaks just enough TDS for System.Data.SqlClient (pre-login, login, sp_executesql) and
// hands the SQL to SQLite: one SQLite file per database, in a fresh temporary folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public class Program
    {
        private const string ThreePartName = @"\[(\w+)\]\.\[dbo\]\.";
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private const int PacketSize = 4096;

        private readonly string _folder = Directory.CreateTempSubdirectory("sqlserver-").FullName;

        public static void Main(string[] args)
        {
            Start(1433, args);
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433; Ctrl+C stops it.");
            Thread.Sleep(Timeout.Infinite);
        }

        // Runs each script, then answers on 127.0.0.1:port until the listener is stopped.
        public static TcpListener Start(int port, params string[] scripts)
        {
            var tmp = new Program();
            foreach (var script in scripts)
            {
                tmp.RunScript(File.ReadAllText(script));
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => tmp.Serve(client));
                }
            });
            return listener;
        }

        #region ' Scripts and SQLite '
        // A "USE [Name];" line sends the statements after it to that database.
        private void RunScript(string script)
        {
            var parts = Regex.Split(script, @"^\s*USE \[(\w+)\];\s*$", RegexOptions.Multiline);
            for (var i = 1; i < parts.Length; i += 2)
            {
                using (var connection = Open(DatabaseFile(parts[i])))
                {
                    Execute(connection, parts[i + 1]);
                }
            }
        }

        private string DatabaseFile(string database)
        {
            return Path.Combine(_folder, database.ToLowerInvariant() + ".db");
        }

        private static SqliteConnection Open(string file)
        {
            var tmp = new SqliteConnection($"Data Source={file};Pooling=False");
            tmp.Open();
            return tmp;
        }

        private static void Execute(SqliteConnection connection, string sql)
        {
            using (var command = new SqliteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }
        #endregion

        #region ' TDS '
        /// <summary>
        /// Login requests are answered with success whatever user name and password they carry,
        /// unlike SQL Server, which authenticates the login. Message types other than the three in
        /// the switch get no reply at all, where SQL Server answers or reports an error.
        /// </summary>
        private void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                string database = null;
                byte[] message;
                while ((message = ReadMessage(stream, out var type)) != null)
                {
                    switch (type)
                    {
                        case 0x12:
                            Send(stream, PreLoginResponse());
                            break;
                        case 0x10:
                            // An initial database that does not exist is not refused here as SQL
                            // Server refuses it. SQLite's ATTACH in Answer later creates an empty
                            // file of that name.
                            database = Encoding.Unicode.GetString(message, BitConverter.ToUInt16(message, 68), 2 * BitConverter.ToUInt16(message, 70));
                            Send(stream, LoginResponse());
                            break;
                        case 0x03:
                            Send(stream, Answer(database, message));
                            break;
                    }
                }
            }
        }

        // Reads the packets of one message until the one with the last-packet bit; null when the client has gone.
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            var tmp = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!Fill(stream, header))
                {
                    return null;
                }
                type = header[0];
                var payload = new byte[(header[2] << 8 | header[3]) - 8];
                if (!Fill(stream, payload))
                {
                    return null;
                }
                tmp.Write(payload);
            }
            while ((header[1] & 0x01) == 0);
            return tmp.ToArray();
        }

        private static bool Fill(Stream stream, byte[] buffer)
        {
            var tmp = 0;
            while (tmp < buffer.Length)
            {
                var read = stream.Read(buffer, tmp, buffer.Length - tmp);
                if (read == 0)
                {
                    return false;
                }
                tmp += read;
            }
            return true;
        }

        private static void Send(Stream stream, byte[] message)
        {
            byte id = 1;
            var offset = 0;
            do
            {
                var length = Math.Min(PacketSize - 8, message.Length - offset);
                var total = length + 8;
                stream.Write(new byte[] { 0x04, (byte)(offset + length == message.Length ? 1 : 0), (byte)(total >> 8), (byte)total, 0, 0, id++, 0 });
                stream.Write(message, offset, length);
                offset += length;
            }
            while (offset < message.Length);
        }

        private static byte[] PreLoginResponse()
        {
            // VERSION, ENCRYPTION = not supported (no TLS at all), INSTOPT, MARS = off.
            return new byte[]
            {
                0x00, 0, 21, 0, 6, 0x01, 0, 27, 0, 1, 0x02, 0, 28, 0, 1, 0x04, 0, 29, 0, 1, 0xFF,
                16, 0, 0, 0, 0, 0, 0x02, 0, 0
            };
        }

        private static byte[] LoginResponse()
        {
            return Build(w =>
            {
                Token(w, 0xE3, t =>
                {
                    t.Write((byte)7);
                    t.Write((byte)Collation.Length);
                    t.Write(Collation);
                    t.Write((byte)0);
                });
                Token(w, 0xAD, t =>
                {
                    t.Write((byte)1);
                    t.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
                    WriteName(t, "SqlServer stand-in");
                    t.Write(new byte[] { 16, 0, 0, 0 });
                });
                WriteDone(w, 0, 0);
            });
        }

        // An RPC request: sp_executesql with the statement, its declaration and the named parameters.
        private byte[] Answer(string database, byte[] message)
        {
            try
            {
                var r = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
                r.BaseStream.Position = r.ReadInt32();
                r.ReadBytes(6);
                var parameters = new List<(string Name, object Value)>();
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    var name = ReadName(r);
                    r.ReadByte();
                    parameters.Add((name, ReadValue(r)));
                }
                // Whatever procedure the request names, its first parameter is run as the
                // statement, whereas SQL Server runs the procedure that is named.
                var sql = (string)parameters[0].Value;

                using (var connection = Open(":memory:"))
                using (var command = connection.CreateCommand())
                {
                    var names = new[] { database }.Concat(Regex.Matches(sql, ThreePartName).Select(m => m.Groups[1].Value));
                    foreach (var name in names.Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        Execute(connection, $"ATTACH DATABASE '{DatabaseFile(name)}' AS [{name}]");
                    }
                    // Only [Name].[dbo]. prefixes are rewritten, and the rest of the statement
                    // goes to SQLite as written. T-SQL that SQLite does not parse fails here,
                    // although SQL Server would run it.
                    command.CommandText = Regex.Replace(sql, ThreePartName, "[$1].");
                    foreach (var parameter in parameters.Skip(2))
                    {
                        command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? DBNull.Value);
                    }
                    using (var reader = command.ExecuteReader())
                    {
                        return Build(w => WriteResult(w, reader));
                    }
                }
            }
            catch (Exception e)
            {
                // Every exception comes back as one error with the same fixed number and the
                // exception's message, where SQL Server reports its own error number for each
                // failure. Such exceptions include a parameter type that ReadValue does not read
                // and an SQLite error.
                return Build(w =>
                {
                    Token(w, 0xAA, t =>
                    {
                        t.Write(50000);
                        t.Write((byte)1);
                        t.Write((byte)16);
                        t.Write((ushort)e.Message.Length);
                        t.Write(Encoding.Unicode.GetBytes(e.Message));
                        WriteName(t, "SqlServer");
                        WriteName(t, "");
                        t.Write(0);
                    });
                    WriteDone(w, 0x0002, 0);
                });
            }
        }

        private static object ReadValue(BinaryReader r)
        {
            var type = r.ReadByte();
            switch (type)
            {
                case 0x26:
                    r.ReadByte();
                    return r.ReadByte() == 0 ? null : (object)r.ReadInt32();
                case 0x24:
                    r.ReadByte();
                    return r.ReadByte() == 0 ? null : new Guid(r.ReadBytes(16)).ToString();
                case 0xE7:
                    r.ReadBytes(2 + Collation.Length);
                    var length = r.ReadUInt16();
                    return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
                case 0x63:
                    r.ReadBytes(4 + Collation.Length);
                    return Encoding.Unicode.GetString(r.ReadBytes(r.ReadInt32()));
                default:
                    throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported.");
            }
        }

        private static string ReadName(BinaryReader r)
        {
            return Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
        }

        // COLMETADATA, a ROW for each row, then DONE with the count.
        private static void WriteResult(BinaryWriter w, SqliteDataReader reader)
        {
            var count = reader.RecordsAffected;
            if (reader.FieldCount > 0)
            {
                var types = Enumerable.Range(0, reader.FieldCount).Select(i => TypeInfo(reader.GetDataTypeName(i))).ToArray();
                w.Write((byte)0x81);
                w.Write((ushort)types.Length);
                for (var i = 0; i < types.Length; i++)
                {
                    w.Write(0);
                    w.Write((ushort)0x0001);
                    w.Write(types[i]);
                    WriteName(w, reader.GetName(i));
                }
                for (count = 0; reader.Read(); count++)
                {
                    w.Write((byte)0xD1);
                    for (var i = 0; i < types.Length; i++)
                    {
                        var value = reader.IsDBNull(i) ? null : Value(types[i][0], reader, i);
                        if (types[i][0] == 0xE7)
                        {
                            w.Write((ushort)(value?.Length ?? 0xFFFF));
                        }
                        else
                        {
                            w.Write((byte)(value?.Length ?? 0));
                        }
                        w.Write(value ?? Array.Empty<byte>());
                    }
                }
            }
            WriteDone(w, 0x0010, count);
        }

        // TYPE_INFO for a column's declared type: int, bit, datetime, uniqueidentifier, else nvarchar.
        private static byte[] TypeInfo(string declared)
        {
            switch (declared.ToUpperInvariant())
            {
                case "INT":
                case "INTEGER":
                    return new byte[] { 0x26, 4 };
                case "BIT":
                    return new byte[] { 0x68, 1 };
                case "DATETIME":
                    return new byte[] { 0x6F, 8 };
                case "UNIQUEIDENTIFIER":
                    return new byte[] { 0x24, 16 };
                // Any other declared type, such as a decimal or bigint column, is sent as nvarchar
                // text. SQL Server describes each column with its real type.
                default:
                    return new byte[] { 0xE7, 0x40, 0x1F }.Concat(Collation).ToArray();
            }
        }

        private static byte[] Value(byte type, SqliteDataReader reader, int i)
        {
            switch (type)
            {
                case 0x26:
                    return BitConverter.GetBytes((int)reader.GetInt64(i));
                case 0x68:
                    return new[] { (byte)(reader.GetBoolean(i) ? 1 : 0) };
                case 0x6F:
                    var tmp = reader.GetDateTime(i) - new DateTime(1900, 1, 1);
                    var time = (uint)(tmp.Ticks % TimeSpan.TicksPerDay * 300 / TimeSpan.TicksPerSecond);
                    return BitConverter.GetBytes(tmp.Days).Concat(BitConverter.GetBytes(time)).ToArray();
                case 0x24:
                    return reader.GetGuid(i).ToByteArray();
                default:
                    return Encoding.Unicode.GetBytes(reader.GetString(i));
            }
        }

        private static byte[] Build(Action<BinaryWriter> write)
        {
            var tmp = new MemoryStream();
            write(new BinaryWriter(tmp));
            return tmp.ToArray();
        }

        // A token whose body follows a 2-byte length.
        private static void Token(BinaryWriter w, byte type, Action<BinaryWriter> body)
        {
            var tmp = Build(body);
            w.Write(type);
            w.Write((ushort)tmp.Length);
            w.Write(tmp);
        }

        private static void WriteName(BinaryWriter w, string name)
        {
            w.Write((byte)name.Length);
            w.Write(Encoding.Unicode.GetBytes(name));
        }

        private static void WriteDone(BinaryWriter w, ushort status, long count)
        {
            w.Write((byte)0xFD);
            w.Write(status);
            w.Write((ushort)0);
            w.Write(count);
        }
        #endregion
    }
}
