// Stand-in for SQL Server: a small TDS server on 127.0.0.1 that hands each statement to SQLite
// (Mono.Data.Sqlite), one SQLite file per database in the data folder, named by the login's
// Initial Catalog. It speaks only what System.Data.SqlClient needs here:
// PRELOGIN (no encryption), LOGIN7 (any user and password), SQL batches and sp_executesql calls with
// text parameters, answered with NVARCHAR columns, rows and DONE, or an ERROR token when SQLite refuses
// the statement.
//
// Usage: mono SqlServerStandIn.exe PORT DATAFOLDER [SCHEMA.sql ...]
// Each schema file creates the database named by its file name, when that database is new.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        private const byte PacketPrelogin = 0x12, PacketLogin = 0x10, PacketBatch = 0x01, PacketRpc = 0x03, PacketReply = 0x04;
        private static string dataFolder;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0], CultureInfo.InvariantCulture);
            dataFolder = args[1];
            Directory.CreateDirectory(dataFolder);
            for (int i = 2; i < args.Length; i++)
            {
                string database = DatabaseFile(Path.GetFileNameWithoutExtension(args[i]));
                if (File.Exists(database))
                    continue;
                using (SqliteConnection connection = Open(database))
                using (SqliteCommand command = new SqliteCommand(File.ReadAllText(args[i]), connection))
                    command.ExecuteNonQuery();
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + ", data in " + Path.GetFullPath(dataFolder));
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static string DatabaseFile(string name)
        {
            return Path.Combine(dataFolder, name + ".db");
        }

        private static SqliteConnection Open(string file)
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + file);
            connection.Open();
            return connection;
        }

        private static void Serve(TcpClient client)
        {
            SqliteConnection database = null;
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    while (ReadMessage(stream, out byte type, out byte[] message))
                    {
                        TokenWriter reply = new TokenWriter();
                        if (type == PacketPrelogin)
                            reply.PreloginReply();
                        else if (type == PacketLogin)
                        {
                            string name = LoginDatabase(message);
                            if (!File.Exists(DatabaseFile(name)))
                            {
                                reply.Error(4060, "Cannot open database \"" + name + "\" requested by the login. The login failed.");
                                reply.Done(0x0002, 0);
                                Send(stream, reply.ToArray());
                                return;
                            }
                            database = Open(DatabaseFile(name));
                            reply.CollationChange();
                            reply.LoginAck();
                            reply.Done(0, 0);
                        }
                        else if (type == PacketBatch)
                            Execute(database, BatchText(message), reply, new Dictionary<string, string>());
                        else if (type == PacketRpc)
                        {
                            // Whatever procedure the call names is skipped unchecked, and its
                            // first parameter is run as the statement. A parameter of any type but
                            // NVARCHAR throws an IOException, which Serve swallows, so the
                            // connection just drops; SQL Server accepts any procedure and
                            // parameter type.
                            Dictionary<string, string> parameters = RpcParameters(message, out string sql);
                            Execute(database, sql, reply, parameters);
                        }
                        else
                            return;
                        Send(stream, reply.ToArray());
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                database?.Dispose();
            }
        }

        /// <summary>Runs one statement: a query gives its columns and rows, any statement a DONE with its row count.</summary>
        private static void Execute(SqliteConnection database, string sql, TokenWriter reply, Dictionary<string, string> parameters)
        {
            try
            {
                using (SqliteCommand command = new SqliteCommand(sql, database))
                {
                    foreach (KeyValuePair<string, string> parameter in parameters)
                        command.Parameters.AddWithValue(parameter.Key, parameter.Value);
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            reply.Done(0x0010, Math.Max(reader.RecordsAffected, 0));
                            return;
                        }
                        string[] names = new string[reader.FieldCount];
                        for (int i = 0; i < names.Length; i++)
                            names[i] = reader.GetName(i);
                        reply.ColumnMetadata(names);
                        int rows = 0;
                        while (reader.Read())
                        {
                            string[] values = new string[names.Length];
                            for (int i = 0; i < values.Length; i++)
                                values[i] = reader.IsDBNull(i) ? null : Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture);
                            reply.Row(values);
                            rows++;
                        }
                        reply.Done(0x0010, rows);
                    }
                }
            }
            catch (SqliteException e)
            {
                // Every SQLite failure is reported as number 50000, so a caller that tells SQL
                // Server errors apart by number, such as 2627 for a duplicate key, only ever sees
                // this one.
                reply.Error(50000, e.Message);
                reply.Done(0x0002, 0);
            }
        }

        /// <summary>Reads packets up to the one marked end of message; false when the client has gone.</summary>
        private static bool ReadMessage(Stream stream, out byte type, out byte[] message)
        {
            MemoryStream body = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            message = null;
            do
            {
                if (!ReadExactly(stream, header))
                    return false;
                type = header[0];
                byte[] data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(stream, data))
                    return false;
                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);
            message = body.ToArray();
            return true;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                n = stream.Read(buffer, read, buffer.Length - read);
                if (n == 0)
                    return false;
            }
            return true;
        }

        /// <summary>Sends a reply as tabular-result packets of at most 4096 bytes.</summary>
        private static void Send(Stream stream, byte[] reply)
        {
            // Packets here are at most 4096 bytes whatever packet size the client asked for in
            // LOGIN7, whereas SQL Server sends packets of the negotiated size.
            const int size = 4096 - 8;
            byte packetId = 1;
            for (int offset = 0; offset == 0 || offset < reply.Length; offset += size)
            {
                int length = Math.Min(size, reply.Length - offset);
                bool last = offset + length >= reply.Length;
                byte[] header = { PacketReply, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 };
                stream.Write(header, 0, 8);
                stream.Write(reply, offset, length);
            }
        }

        /// <summary>The Initial Catalog of a LOGIN7 message: offset and length at byte 68.</summary>
        private static string LoginDatabase(byte[] login)
        {
            int offset = BitConverter.ToUInt16(login, 68), length = BitConverter.ToUInt16(login, 70);
            return Encoding.Unicode.GetString(login, offset, length * 2);
        }

        /// <summary>The SQL text of a batch follows the ALL_HEADERS block, whose first four bytes give its length.</summary>
        private static string BatchText(byte[] batch)
        {
            int headers = BitConverter.ToInt32(batch, 0);
            return Encoding.Unicode.GetString(batch, headers, batch.Length - headers);
        }

        /// <summary>
        /// An sp_executesql call: after ALL_HEADERS, the procedure (by id or name) and option flags, then the
        /// parameters, each a name, status flags, type and value. The first is the statement, the second its
        /// parameter declarations, the rest the values by name. Values are NVARCHAR, as SqlClient sends text.
        /// </summary>
        private static Dictionary<string, string> RpcParameters(byte[] rpc, out string sql)
        {
            int at = BitConverter.ToInt32(rpc, 0);
            ushort procedure = BitConverter.ToUInt16(rpc, at);
            at += (procedure == 0xFFFF ? 4 : 2 + 2 * procedure) + 2;
            List<KeyValuePair<string, string>> values = new List<KeyValuePair<string, string>>();
            while (at < rpc.Length)
            {
                string name = Encoding.Unicode.GetString(rpc, at + 1, rpc[at] * 2);
                at += 1 + rpc[at] * 2 + 1;
                if (rpc[at] != 0xE7)
                    throw new IOException("Only NVARCHAR parameters are understood, not type 0x" + rpc[at].ToString("X2"));
                bool partlyLength = BitConverter.ToUInt16(rpc, at + 1) == 0xFFFF;
                at += 1 + 2 + 5;
                MemoryStream text = new MemoryStream();
                bool isNull;
                if (partlyLength)
                {
                    isNull = BitConverter.ToUInt64(rpc, at) == ulong.MaxValue;
                    at += 8;
                    for (int chunk; !isNull && (chunk = BitConverter.ToInt32(rpc, at)) > 0; at += chunk)
                        text.Write(rpc, at += 4, chunk);
                    at += isNull ? 0 : 4;
                }
                else
                {
                    ushort length = BitConverter.ToUInt16(rpc, at);
                    isNull = length == 0xFFFF;
                    text.Write(rpc, at + 2, isNull ? 0 : length);
                    at += 2 + (isNull ? 0 : length);
                }
                values.Add(new KeyValuePair<string, string>(name, isNull ? null : Encoding.Unicode.GetString(text.ToArray())));
            }
            sql = values[0].Value;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            for (int i = 2; i < values.Count; i++)
                parameters[values[i].Key] = values[i].Value;
            return parameters;
        }
    }

    /// <summary>Builds a reply's token stream.</summary>
    internal class TokenWriter
    {
        private readonly MemoryStream buffer = new MemoryStream();
        private readonly BinaryWriter writer;

        public TokenWriter()
        {
            writer = new BinaryWriter(buffer, Encoding.Unicode);
        }

        public byte[] ToArray()
        {
            writer.Flush();
            return buffer.ToArray();
        }

        /// <summary>Options VERSION and ENCRYPTION (not supported), then the terminator.</summary>
        public void PreloginReply()
        {
            writer.Write(new byte[] { 0x00, 0, 11, 0, 6, 0x01, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 0x02 });
        }

        /// <summary>ENVCHANGE of the collation, which SqlClient writes with each text parameter.</summary>
        public void CollationChange()
        {
            writer.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
        }

        /// <summary>LOGINACK for TDS 7.4.</summary>
        public void LoginAck()
        {
            byte[] name = Encoding.Unicode.GetBytes("SqlServerStandIn");
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + name.Length + 4));
            writer.Write((byte)1);
            // The reply always names TDS 7.4, whatever version the client offered, whereas SQL
            // Server negotiates the version with the client.
            writer.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar("SqlServerStandIn");
            writer.Write(new byte[] { 16, 0, 0, 0 });
        }

        /// <summary>COLMETADATA: every column NVARCHAR(4000), nullable.</summary>
        public void ColumnMetadata(string[] names)
        {
            writer.Write((byte)0x81);
            writer.Write((ushort)names.Length);
            foreach (string name in names)
            {
                writer.Write(0u);
                writer.Write((ushort)0x0001);
                writer.Write((byte)0xE7);
                writer.Write((ushort)8000);
                writer.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 });
                BVarChar(name);
            }
        }

        public void Row(string[] values)
        {
            writer.Write((byte)0xD1);
            foreach (string value in values)
            {
                if (value == null)
                {
                    writer.Write((ushort)0xFFFF);
                    continue;
                }
                byte[] text = Encoding.Unicode.GetBytes(value);
                writer.Write((ushort)text.Length);
                writer.Write(text);
            }
        }

        public void Done(ushort status, long rows)
        {
            writer.Write((byte)0xFD);
            writer.Write(status);
            writer.Write((ushort)0);
            writer.Write(rows);
        }

        /// <summary>ERROR with severity 16, so the client raises a SqlException.</summary>
        public void Error(int number, string message)
        {
            byte[] text = Encoding.Unicode.GetBytes(message);
            byte[] server = Encoding.Unicode.GetBytes("SqlServerStandIn");
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + text.Length + 1 + server.Length + 1 + 4));
            writer.Write(number);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(text);
            BVarChar("SqlServerStandIn");
            BVarChar("");
            writer.Write(1);
        }

        private void BVarChar(string value)
        {
            writer.Write((byte)value.Length);
            writer.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
