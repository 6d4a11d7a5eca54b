/*
 * Stand-in for SQL Server (stubs/TdsServer): a small TDS 7.4 server on a loopback port for Mono's
 * System.Data.SqlClient. It answers PRELOGIN (encryption not supported), LOGIN7 (database,
 * collation and packet-size ENVCHANGEs, LOGINACK), SQL batches, RPC calls (sp_executesql and the
 * stored procedures made with CREATE PROCEDURE), transaction manager requests and attention. The
 * SQL itself runs on SQLite (Mono.Data.Sqlite), one SQLite connection per client connection; see
 * SqlEngine. Usable in-process (new TdsServer(dbPath, 0).Start(), then Port) and as an exe.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs.TdsServer
{
    public sealed class TdsServer : IDisposable
    {
        private readonly string _databasePath;
        private readonly IPAddress _address;
        private readonly int _requestedPort;
        private TcpListener _listener;
        private Thread _acceptThread;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private volatile bool _stopping;

        /// <summary>A server on 127.0.0.1; port 0 picks a free port (read it from Port after Start).</summary>
        public TdsServer(string databasePath, int port) : this(databasePath, IPAddress.Loopback, port) { }

        public TdsServer(string databasePath, IPAddress address, int port)
        {
            if (!IPAddress.IsLoopback(address))
                throw new ArgumentException("The stand-in listens on loopback addresses only.", "address");
            _databasePath = Path.GetFullPath(databasePath);
            _address = address;
            _requestedPort = port;
        }

        public int Port { get; private set; }
        public string DatabasePath { get { return _databasePath; } }
        /// <summary>Where errors and connections are reported; null for silence.</summary>
        public TextWriter Log { get; set; }

        /// <summary>A SqlClient connection string for this server (no pooling, so Stop leaves no stale connection).</summary>
        public string ConnectionString
        {
            get { return "Data Source=" + _address + "," + Port + ";Initial Catalog=Sample;User ID=sample;Password=sample;Pooling=false"; }
        }

        public TdsServer Start()
        {
            _listener = new TcpListener(_address, _requestedPort);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "TdsServer accept" };
            _acceptThread.Start();
            return this;
        }

        public void Stop()
        {
            _stopping = true;
            if (_listener != null) _listener.Stop();
            lock (_clients)
            {
                foreach (TcpClient c in _clients) c.Close();
                _clients.Clear();
            }
        }

        public void Dispose() { Stop(); }

        private void AcceptLoop()
        {
            while (!_stopping)
            {
                TcpClient client;
                try { client = _listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                lock (_clients) _clients.Add(client);
                Thread t = new Thread(() => Serve(client)) { IsBackground = true, Name = "TdsServer session" };
                t.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                using (TdsSession session = new TdsSession(client.GetStream(), _databasePath, Log))
                    session.Run();
            }
            catch (Exception ex)
            {
                if (!_stopping && Log != null && !(ex is IOException)) Log.WriteLine("session ended: " + ex.Message);
            }
            finally
            {
                lock (_clients) _clients.Remove(client);
                client.Close();
            }
        }
    }

    /// <summary>One client connection: reads TDS messages and writes the answers.</summary>
    internal sealed class TdsSession : IDisposable
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Attention = 0x06, TransactionManager = 0x0E,
            Login7 = 0x10, PreLogin = 0x12, Reply = 0x04;

        private readonly Stream _stream;
        private readonly string _databasePath;
        private readonly TextWriter _log;
        private SqlEngine _engine;
        private int _packetSize = 4096;

        public TdsSession(Stream stream, string databasePath, TextWriter log)
        {
            _stream = stream;
            _databasePath = databasePath;
            _log = log;
        }

        public void Run()
        {
            byte type;
            byte[] message;
            while ((message = ReadMessage(out type)) != null)
            {
                TokenWriter w = new TokenWriter();
                switch (type)
                {
                    case PreLogin: Send(PreLoginAnswer()); continue;
                    case Login7: Login(message, w); break;
                    case SqlBatch: _engine.Batch(SkipHeaders(message), w); break;
                    case Rpc: _engine.Rpc(SkipHeaders(message), w); break;
                    case TransactionManager: _engine.Transaction(SkipHeaders(message), w); break;
                    // Requests are handled one at a time, so an attention is read only after the
                    // earlier reply has been sent and nothing is cancelled here. SQL Server stops
                    // the running request before it acknowledges the attention.
                    case Attention: Tokens.Done(w, Tokens.DoneToken, Tokens.DoneAttention, 0, 0); break;
                    default: throw new InvalidDataException("Unknown TDS message type 0x" + type.ToString("X2"));
                }
                Send(w.ToArray());
            }
        }

        public void Dispose()
        {
            if (_engine != null) _engine.Dispose();
        }

        /// <summary>Joins the packets of one message; null when the client has gone.</summary>
        private byte[] ReadMessage(out byte type)
        {
            type = 0;
            MemoryStream ms = new MemoryStream();
            byte[] header = new byte[8];
            while (true)
            {
                if (!ReadExactly(header, 8)) return null;
                type = header[0];
                int length = (header[2] << 8) | header[3];
                byte[] body = new byte[length - 8];
                if (!ReadExactly(body, body.Length)) return null;
                ms.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return ms.ToArray();
            }
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _stream.Read(buffer, read, count - read);
                if (n <= 0) return false;
                read += n;
            }
            return true;
        }

        /// <summary>Splits a reply into packets of the negotiated size.</summary>
        private void Send(byte[] payload)
        {
            int chunk = _packetSize - 8, offset = 0;
            byte packetId = 1;
            do
            {
                int n = Math.Min(chunk, payload.Length - offset);
                bool last = offset + n >= payload.Length;
                byte[] packet = new byte[n + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                packet[6] = packetId++;
                Buffer.BlockCopy(payload, offset, packet, 8, n);
                _stream.Write(packet, 0, packet.Length);
                offset += n;
            } while (offset < payload.Length);
            _stream.Flush();
        }

        /// <summary>PRELOGIN answer: version, encryption not supported, no instance, no MARS.</summary>
        private static byte[] PreLoginAnswer()
        {
            byte[][] options = { new byte[] { 13, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] ids = { 0x00, 0x01, 0x02, 0x04 };
            MemoryStream ms = new MemoryStream();
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                ms.WriteByte(ids[i]);
                ms.WriteByte((byte)(offset >> 8)); ms.WriteByte((byte)offset);
                ms.WriteByte(0); ms.WriteByte((byte)options[i].Length);
                offset += options[i].Length;
            }
            ms.WriteByte(0xFF);
            foreach (byte[] o in options) ms.Write(o, 0, o.Length);
            return ms.ToArray();
        }

        /// <summary>Any login is accepted: the stand-in has no users. Opens this session's SQLite connection.</summary>
        private void Login(byte[] m, TokenWriter w)
        {
            int requested = BitConverter.ToInt32(m, 8);
            if (requested >= 512 && requested <= 32767) _packetSize = requested;
            int dbOffset = BitConverter.ToUInt16(m, 68), dbLength = BitConverter.ToUInt16(m, 70);
            string database = dbLength > 0 ? Encoding.Unicode.GetString(m, dbOffset, dbLength * 2) : "master";
            // The database name from the login is only echoed in the ENVCHANGE, and every name
            // opens the same SQLite file. SQL Server refuses a login to a database that does not
            // exist.
            _engine = new SqlEngine(_databasePath, _log);

            Tokens.EnvChange(w, 1, Tokens.BVarChar(database), Tokens.BVarChar("master"));
            Tokens.EnvChange(w, 7, Tokens.BVarByte(TdsType.DefaultCollation), new byte[] { 0 });
            Tokens.EnvChange(w, 4, Tokens.BVarChar(_packetSize.ToString()), Tokens.BVarChar("4096"));
            TokenWriter ack = new TokenWriter();
            ack.Byte(1);                                    // interface: T-SQL
            ack.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); // TDS 7.4
            ack.BVarChar("TdsServer stand-in");
            ack.Bytes(new byte[] { 13, 0, 0x07, 0xD0 });
            byte[] a = ack.ToArray();
            w.Byte(0xAD);
            w.UShort(a.Length);
            w.Bytes(a);
            Tokens.Done(w, Tokens.DoneToken, 0, 0, 0);
        }

        /// <summary>Skips ALL_HEADERS (SQL batch, RPC and transaction requests of TDS 7.2+).</summary>
        private static PayloadReader SkipHeaders(byte[] m)
        {
            int total = BitConverter.ToInt32(m, 0);
            return new PayloadReader(m, total >= 4 && total <= m.Length ? total : 0);
        }
    }

    /// <summary>Token writers shared by the session and the engine.</summary>
    internal static class Tokens
    {
        public const byte DoneToken = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const int DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;

        public static void Done(TokenWriter w, byte token, int status, int curCmd, long count)
        {
            w.Byte(token);
            w.UShort(status);
            w.UShort(curCmd);
            w.Long(count);
        }

        public static void EnvChange(TokenWriter w, int type, byte[] newValue, byte[] oldValue)
        {
            w.Byte(0xE3);
            w.UShort(1 + newValue.Length + oldValue.Length);
            w.Byte(type);
            w.Bytes(newValue);
            w.Bytes(oldValue);
        }

        public static byte[] BVarChar(string s)
        {
            TokenWriter w = new TokenWriter();
            w.BVarChar(s);
            return w.ToArray();
        }

        public static byte[] BVarByte(byte[] b)
        {
            byte[] r = new byte[b.Length + 1];
            r[0] = (byte)b.Length;
            Buffer.BlockCopy(b, 0, r, 1, b.Length);
            return r;
        }

        public static void Error(TokenWriter w, int number, string message)
        {
            TokenWriter e = new TokenWriter();
            e.Int(number);
            e.Byte(1);   // state
            e.Byte(16);  // class: a user error, SqlClient throws SqlException
            e.USVarChar(message);
            e.BVarChar("TdsServer");
            e.BVarChar("");
            e.Int(1);    // line
            byte[] b = e.ToArray();
            w.Byte(0xAA);
            w.UShort(b.Length);
            w.Bytes(b);
        }
    }
}
