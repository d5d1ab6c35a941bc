// Stand-in for Microsoft SQL Server: one TDS client connection. Pre-login (no encryption),
// login, SQL batches and RPC calls (sp_executesql and stored procedures by name) are answered
// with result sets, row counts and errors from PostgreSQL.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Npgsql;

namespace SqlServerStandIn
{
    class TdsSession
    {
        const int PacketSize = 4096;

        readonly Stream stream;
        readonly string postgres;
        NpgsqlConnection connection;

        public TdsSession(Stream stream, string postgres)
        {
            this.stream = stream;
            this.postgres = postgres;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while ((message = ReadMessage(out type)) != null)
                {
                    switch (type)
                    {
                        case 0x12: Send(PreLoginAnswer()); break;
                        case 0x10: Login(); break;
                        case 0x01: Batch(message); break;
                        case 0x03: Rpc(message); break;
                        case 0x06: Send(Done(0xFD, 0x20, 0)); break;
                        // Any other message type, such as a transaction manager request, gets only
                        // an empty DONE and nothing is carried out, whereas SQL Server would
                        // begin, commit or roll back as asked.
                        default: Send(Done(0xFD, 0, 0)); break;
                    }
                }
            }
            finally
            {
                if (connection != null)
                    connection.Dispose();
            }
        }

        byte[] ReadMessage(out byte type)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = 0;
            while (true)
            {
                if (!ReadFully(header))
                    return null;
                type = header[0];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(body))
                    return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0)
                    return message.ToArray();
            }
        }

        bool ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                    return false;
                read += n;
            }
            return true;
        }

        void Send(byte[] data)
        {
            byte packetId = 1;
            int offset = 0;
            do
            {
                int chunk = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + chunk == data.Length;
                var packet = new byte[chunk + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[6] = packetId++;
                Buffer.BlockCopy(data, offset, packet, 8, chunk);
                stream.Write(packet, 0, packet.Length);
                offset += chunk;
            } while (offset < data.Length);
            stream.Flush();
        }

        static byte[] PreLoginAnswer()
        {
            // Options: version, encryption (2 = not supported), instance, thread id, MARS.
            var data = new byte[][] { new byte[] { 10, 50, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var answer = new MemoryStream();
            int offset = data.Length * 5 + 1;
            for (int i = 0; i < data.Length; i++)
            {
                answer.WriteByte((byte)i);
                answer.WriteByte((byte)(offset >> 8));
                answer.WriteByte((byte)offset);
                answer.WriteByte(0);
                answer.WriteByte((byte)data[i].Length);
                offset += data[i].Length;
            }
            answer.WriteByte(0xFF);
            foreach (var d in data)
                answer.Write(d, 0, d.Length);
            return answer.ToArray();
        }

        void Login()
        {
            var w = new TdsWriter();
            try
            {
                // The login message is never read: its user name, password and database are
                // ignored, and every client gets the one PostgreSQL connection string, whereas SQL
                // Server checks the credentials it is sent.
                connection = new NpgsqlConnection(postgres);
                connection.Open();
            }
            catch (Exception e)
            {
                w.Error(18456, "Login failed: " + e.Message);
                w.Done(0xFD, 0x02, 0);
                Send(w.ToArray());
                return;
            }
            w.EnvChange(1, w.BVarChar(connection.Database), w.BVarChar(""));
            w.EnvChange(7, new byte[] { 5, 0x09, 0x04, 0xD0, 0x00, 0x34 }, new byte[] { 0 });
            w.EnvChange(4, w.BVarChar(PacketSize.ToString()), w.BVarChar(PacketSize.ToString()));
            var name = w.BVarChar("EllaBex SQL Server stand-in");
            w.Byte(0xAD);
            w.UShort(1 + 4 + name.Length + 4);
            w.Byte(1);
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            w.Bytes(name);
            w.Bytes(new byte[] { 10, 50, 0, 0 });
            w.Done(0xFD, 0, 0);
            Send(w.ToArray());
        }

        static byte[] Done(byte token, int status, long count)
        {
            var w = new TdsWriter();
            w.Done(token, status, count);
            return w.ToArray();
        }

        static int SkipAllHeaders(byte[] message)
        {
            return BitConverter.ToInt32(message, 0);
        }

        void Batch(byte[] message)
        {
            int start = SkipAllHeaders(message);
            string sql = Encoding.Unicode.GetString(message, start, message.Length - start);
            var w = new TdsWriter();
            Execute(w, SqlTranslator.Translate(sql), new List<NpgsqlParameter>(), 0xFD);
            Send(w.ToArray());
        }

        void Rpc(byte[] message)
        {
            var r = new TdsReader(message, SkipAllHeaders(message));
            int nameLength = r.UShort();
            string procedure = nameLength == 0xFFFF ? "#" + r.UShort() : r.Chars(nameLength);
            r.UShort();
            var parameters = new List<RpcParameter>();
            while (r.Position < message.Length)
                parameters.Add(r.Parameter());

            var w = new TdsWriter();
            string sql;
            var values = new List<NpgsqlParameter>();
            if (procedure == "#10" || procedure.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                // The second sp_executesql argument, the parameter declarations, is skipped, so
                // PostgreSQL infers each parameter's type from the value Npgsql sends, whereas SQL
                // Server uses the declared types.
                sql = SqlTranslator.Translate((string)parameters[0].Value);
                foreach (var p in parameters.Skip(2))
                    values.Add(new NpgsqlParameter(p.Name.TrimStart('@'), p.Value ?? DBNull.Value));
            }
            else
            {
                var args = new List<string>();
                foreach (var p in parameters.Where(p => !p.IsDefault))
                {
                    string name = p.Name.TrimStart('@');
                    args.Add(name.ToLowerInvariant() + " => @" + name);
                    values.Add(new NpgsqlParameter(name, p.Value ?? DBNull.Value));
                }
                // A stored procedure runs as a PostgreSQL function with named arguments, so @Id
                // becomes id => @Id. Its rows come back as a result set, but no output parameter
                // values are sent back, unlike SQL Server.
                sql = "SELECT * FROM " + SqlTranslator.Translate(procedure) + "(" + string.Join(", ", args) + ")";
            }
            bool ok = Execute(w, sql, values, 0xFF);
            w.Byte(0x79);
            w.Int(0);
            w.Done(0xFE, ok ? 0 : 0x02, 0);
            Send(w.ToArray());
        }

        /// <summary>Runs the statement and writes its result sets and counts; false on an error.</summary>
        bool Execute(TdsWriter w, string sql, List<NpgsqlParameter> parameters, byte doneToken)
        {
            int more = doneToken == 0xFF ? 0x01 : 0;
            try
            {
                using (var command = new NpgsqlCommand(sql, connection))
                {
                    command.Parameters.AddRange(parameters.ToArray());
                    using (var reader = command.ExecuteReader())
                    {
                        bool results = false;
                        do
                        {
                            if (reader.FieldCount == 0)
                                continue;
                            results = true;
                            var kinds = w.Columns(reader);
                            long rows = 0;
                            while (reader.Read())
                            {
                                w.Row(reader, kinds);
                                rows++;
                            }
                            w.Done(doneToken, 0x10 | 0x01, rows);
                        } while (reader.NextResult());
                        if (reader.RecordsAffected >= 0)
                            w.Done(doneToken, 0x10 | more, reader.RecordsAffected);
                        else if (!results || doneToken == 0xFD)
                            w.Done(doneToken, more, 0);
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(sql + "\n" + e.Message);
                // Every PostgreSQL error is reported as number 50000 with PostgreSQL's message,
                // whereas SQL Server gives each error its own number, such as 2627 for a duplicate
                // key.
                w.Error(50000, e.Message);
                w.Done(doneToken, 0x02 | more, 0);
                return false;
            }
        }
    }

    class RpcParameter
    {
        public string Name;
        public bool IsDefault;
        public object Value;
    }

    /// <summary>Reads the RPC parameters that SqlClient sends.</summary>
    class TdsReader
    {
        static readonly DateTime SqlEpoch = new DateTime(1900, 1, 1);
        readonly byte[] data;
        public int Position;

        public TdsReader(byte[] data, int position)
        {
            this.data = data;
            Position = position;
        }

        public byte Byte() { return data[Position++]; }

        public int UShort() { Position += 2; return BitConverter.ToUInt16(data, Position - 2); }

        public byte[] Bytes(int n)
        {
            var b = new byte[n];
            Buffer.BlockCopy(data, Position, b, 0, n);
            Position += n;
            return b;
        }

        public string Chars(int n) { return Encoding.Unicode.GetString(Bytes(n * 2)); }

        public RpcParameter Parameter()
        {
            var p = new RpcParameter();
            p.Name = Chars(Byte());
            p.IsDefault = (Byte() & 0x02) != 0;
            byte type = Byte();
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    {
                        Byte();
                        int length = Byte();
                        p.Value = length == 0 ? null : Fixed(type, Bytes(length));
                        break;
                    }
                case 0xE7: case 0xEF:
                    {
                        int max = UShort();
                        Bytes(5);
                        byte[] raw = max == 0xFFFF ? Plp() : VarLength();
                        p.Value = raw == null ? null : Encoding.Unicode.GetString(raw);
                        break;
                    }
                default:
                    // Only integer, bit, float, datetime and Unicode string parameters are read.
                    // Any other type throws, which ends Run and closes the client's connection,
                    // whereas SQL Server accepts every type.
                    throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2"));
            }
            return p;
        }

        byte[] VarLength()
        {
            int length = UShort();
            return length == 0xFFFF ? null : Bytes(length);
        }

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(Bytes(8), 0);
            if (total == ulong.MaxValue)
                return null;
            var all = new MemoryStream();
            while (true)
            {
                int chunk = BitConverter.ToInt32(Bytes(4), 0);
                if (chunk == 0)
                    return all.ToArray();
                all.Write(Bytes(chunk), 0, chunk);
            }
        }

        static object Fixed(byte type, byte[] b)
        {
            switch (type)
            {
                case 0x26:
                    return b.Length == 1 ? (object)(int)b[0] : b.Length == 2 ? (object)(int)BitConverter.ToInt16(b, 0)
                        : b.Length == 4 ? (object)BitConverter.ToInt32(b, 0) : BitConverter.ToInt64(b, 0);
                case 0x68:
                    return b[0] != 0;
                case 0x6D:
                    return b.Length == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                default:
                    if (b.Length == 4)
                        return SqlEpoch.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return SqlEpoch.AddDays(BitConverter.ToInt32(b, 0))
                        .AddTicks((long)Math.Round(BitConverter.ToUInt32(b, 4) * (TimeSpan.TicksPerSecond / 300.0)));
            }
        }
    }

    /// <summary>Writes the server's tokens.</summary>
    class TdsWriter
    {
        public enum Kind { Int, Long, Bit, Float, DateTime, Text }

        readonly MemoryStream output = new MemoryStream();

        public byte[] ToArray() { return output.ToArray(); }

        public void Byte(int b) { output.WriteByte((byte)b); }

        public void Bytes(byte[] b) { output.Write(b, 0, b.Length); }

        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }

        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }

        public byte[] BVarChar(string s)
        {
            var text = Encoding.Unicode.GetBytes(s);
            return new[] { (byte)s.Length }.Concat(text).ToArray();
        }

        void UsVarChar(string s)
        {
            UShort(s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UShort(1 + newValue.Length + oldValue.Length);
            Byte(type);
            Bytes(newValue);
            Bytes(oldValue);
        }

        public void Done(byte token, int status, long count)
        {
            Byte(token);
            UShort(status);
            UShort(0xC1);
            Bytes(BitConverter.GetBytes(count));
        }

        public void Error(int number, string message)
        {
            var server = BVarChar("stand-in");
            Byte(0xAA);
            int length = 4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4;
            UShort(length);
            Int(number);
            Byte(1);
            Byte(16);
            UsVarChar(message);
            Bytes(server);
            Byte(0);
            Int(1);
        }

        public Kind[] Columns(NpgsqlDataReader reader)
        {
            var kinds = new Kind[reader.FieldCount];
            Byte(0x81);
            UShort(reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var type = reader.GetFieldType(i);
                // Decimal columns go out as 8-byte floats, so values past double precision are
                // rounded, whereas SQL Server sends them as decimal. DateTimeOffset values also
                // lose their offset in Row.
                kinds[i] = type == typeof(int) || type == typeof(short) ? Kind.Int
                    : type == typeof(long) ? Kind.Long
                    : type == typeof(bool) ? Kind.Bit
                    : type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? Kind.Float
                    : type == typeof(DateTime) || type == typeof(DateTimeOffset) ? Kind.DateTime
                    : Kind.Text;
                Int(0);
                UShort(0x0001);
                switch (kinds[i])
                {
                    case Kind.Int: Byte(0x26); Byte(4); break;
                    case Kind.Long: Byte(0x26); Byte(8); break;
                    case Kind.Bit: Byte(0x68); Byte(1); break;
                    case Kind.Float: Byte(0x6D); Byte(8); break;
                    case Kind.DateTime: Byte(0x6F); Byte(8); break;
                    default: Byte(0xE7); UShort(8000); Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
                }
                Bytes(BVarChar(reader.GetName(i)));
            }
            return kinds;
        }

        public void Row(NpgsqlDataReader reader, Kind[] kinds)
        {
            Byte(0xD1);
            for (int i = 0; i < kinds.Length; i++)
            {
                object value = reader.IsDBNull(i) ? null : reader.GetValue(i);
                if (value == null)
                {
                    if (kinds[i] == Kind.Text)
                        UShort(0xFFFF);
                    else
                        Byte(0);
                    continue;
                }
                switch (kinds[i])
                {
                    case Kind.Int: Byte(4); Int(Convert.ToInt32(value)); break;
                    case Kind.Long: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToInt64(value))); break;
                    case Kind.Bit: Byte(1); Byte((bool)value ? 1 : 0); break;
                    case Kind.Float: Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); break;
                    case Kind.DateTime:
                        {
                            var time = value is DateTimeOffset ? ((DateTimeOffset)value).LocalDateTime : (DateTime)value;
                            Byte(8);
                            Int((time.Date - new DateTime(1900, 1, 1)).Days);
                            Bytes(BitConverter.GetBytes((uint)Math.Round(time.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0))));
                            break;
                        }
                    default:
                        {
                            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                            // Text longer than 4000 characters is cut to its first 4000, because
                            // each text column is announced as nvarchar(4000); SQL Server sends an
                            // nvarchar(max) value whole.
                            if (text.Length > 4000)
                                text = text.Substring(0, 4000);
                            UShort(text.Length * 2);
                            Bytes(Encoding.Unicode.GetBytes(text));
                            break;
                        }
                }
            }
        }
    }
}
