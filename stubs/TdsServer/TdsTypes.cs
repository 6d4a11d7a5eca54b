/*
 * Stand-in for SQL Server (stubs/TdsServer): the TDS wire types the stand-in reads from SqlClient
 * (RPC parameters) and writes back (columns, rows, output parameters), and the byte readers and
 * writers for message payloads. Fixed-length types are read as sent and answered in their nullable
 * form; TEXT/NTEXT/IMAGE parameters are answered as the (MAX) types.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Stubs.TdsServer
{
    /// <summary>Little-endian reader over one message payload.</summary>
    internal sealed class PayloadReader
    {
        private readonly byte[] _data;
        public int Position;

        public PayloadReader(byte[] data, int position) { _data = data; Position = position; }

        public bool AtEnd { get { return Position >= _data.Length; } }
        public int Length { get { return _data.Length; } }
        public byte Byte() { return _data[Position++]; }
        public ushort UShort() { ushort v = BitConverter.ToUInt16(_data, Position); Position += 2; return v; }
        public int Int() { int v = BitConverter.ToInt32(_data, Position); Position += 4; return v; }
        public uint UInt() { uint v = BitConverter.ToUInt32(_data, Position); Position += 4; return v; }
        public long Long() { long v = BitConverter.ToInt64(_data, Position); Position += 8; return v; }
        public ulong ULong() { ulong v = BitConverter.ToUInt64(_data, Position); Position += 8; return v; }
        public byte[] Bytes(int n) { byte[] b = new byte[n]; Buffer.BlockCopy(_data, Position, b, 0, n); Position += n; return b; }
        public string Unicode(int chars) { string s = Encoding.Unicode.GetString(_data, Position, chars * 2); Position += chars * 2; return s; }
        public string BVarChar() { return Unicode(Byte()); }
    }

    /// <summary>Little-endian writer for a response's tokens.</summary>
    internal sealed class TokenWriter
    {
        private readonly MemoryStream _ms = new MemoryStream();

        public long Length { get { return _ms.Length; } }
        public byte[] ToArray() { return _ms.ToArray(); }
        public void Byte(int v) { _ms.WriteByte((byte)v); }
        public void Bytes(byte[] b) { _ms.Write(b, 0, b.Length); }
        public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void UInt(uint v) { Bytes(BitConverter.GetBytes(v)); }
        public void Long(long v) { Bytes(BitConverter.GetBytes(v)); }
        public void ULong(ulong v) { Bytes(BitConverter.GetBytes(v)); }
        public void BVarChar(string s) { s = s ?? ""; Byte(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void USVarChar(string s) { s = s ?? ""; UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    }

    /// <summary>A TDS TYPE_INFO: type id, length, precision/scale and collation.</summary>
    internal sealed class TdsType
    {
        public const byte Guid = 0x24, IntN = 0x26, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C, FltN = 0x6D,
            MoneyN = 0x6E, DateTimeN = 0x6F, BigVarBinary = 0xA5, BigVarChar = 0xA7, BigBinary = 0xAD, BigChar = 0xAF,
            NVarChar = 0xE7, NChar = 0xEF, Text = 0x23, Image = 0x22, NText = 0x63, Variant = 0x62;
        public const int Max = 0xFFFF;

        /// <summary>Latin1_General_CI_AS (code page 1252), also sent in the login's collation ENVCHANGE.</summary>
        public static readonly byte[] DefaultCollation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Encoding Ansi = GetAnsi();
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        public byte Id;
        public int MaxLen;
        public byte Precision, Scale;
        /// <summary>Read from a fixed-length type: the value has no length prefix.</summary>
        public bool Fixed;

        public TdsType(byte id, int maxLen) { Id = id; MaxLen = maxLen; }

        public bool IsPlp
        {
            get { return MaxLen == Max && (Id == NVarChar || Id == BigVarChar || Id == BigVarBinary || Id == NChar || Id == BigChar || Id == BigBinary); }
        }

        private bool IsChar { get { return Id == BigVarChar || Id == BigChar; } }
        private bool IsNChar { get { return Id == NVarChar || Id == NChar; } }
        private bool IsBinary { get { return Id == BigVarBinary || Id == BigBinary; } }
        private bool IsLong { get { return Id == Text || Id == NText || Id == Image; } }

        public static TdsType Read(PayloadReader r)
        {
            byte id = r.Byte();
            switch (id)
            {
                case 0x30: return FixedOf(IntN, 1);
                case 0x34: return FixedOf(IntN, 2);
                case 0x38: return FixedOf(IntN, 4);
                case 0x7F: return FixedOf(IntN, 8);
                case 0x32: return FixedOf(BitN, 1);
                case 0x3B: return FixedOf(FltN, 4);
                case 0x3E: return FixedOf(FltN, 8);
                case 0x7A: return FixedOf(MoneyN, 4);
                case 0x3C: return FixedOf(MoneyN, 8);
                case 0x3A: return FixedOf(DateTimeN, 4);
                case 0x3D: return FixedOf(DateTimeN, 8);
                case Guid: case IntN: case BitN: case FltN: case MoneyN: case DateTimeN:
                    return new TdsType(id, r.Byte());
                case DecimalN: case NumericN:
                    TdsType d = new TdsType(id, r.Byte());
                    d.Precision = r.Byte();
                    d.Scale = r.Byte();
                    return d;
                case BigVarBinary: case BigBinary:
                    return new TdsType(id, r.UShort());
                case BigVarChar: case BigChar: case NVarChar: case NChar:
                    TdsType s = new TdsType(id, r.UShort());
                    r.Bytes(5);
                    return s;
                case Variant:
                    return new TdsType(id, r.Int());
                case Text: case NText: case Image:
                    TdsType l = new TdsType(id, r.Int());
                    if (id != Image) r.Bytes(5);
                    return l;
                default:
                    throw new NotSupportedException("TDS type 0x" + id.ToString("X2") + " is not supported by the stand-in.");
            }
        }

        private static TdsType FixedOf(byte id, int len)
        {
            TdsType t = new TdsType(id, len);
            t.Fixed = true;
            return t;
        }

        /// <summary>The type as sent back to the client: long types become their (MAX) forms.</summary>
        public TdsType Answer()
        {
            if (Id == Text) return new TdsType(BigVarChar, Max);
            if (Id == NText) return new TdsType(NVarChar, Max);
            if (Id == Image) return new TdsType(BigVarBinary, Max);
            // A sql_variant value is answered as nvarchar(max), unlike SQL Server, which keeps the
            // sql_variant type for it.
            if (Id == Variant) return new TdsType(NVarChar, Max);
            return this;
        }

        public void Write(TokenWriter w)
        {
            w.Byte(Id);
            switch (Id)
            {
                case DecimalN: case NumericN:
                    w.Byte(17); w.Byte(Precision); w.Byte(Scale);
                    break;
                case BigVarBinary: case BigBinary:
                    w.UShort(MaxLen);
                    break;
                case BigVarChar: case BigChar: case NVarChar: case NChar:
                    w.UShort(MaxLen);
                    w.Bytes(DefaultCollation);
                    break;
                default:
                    w.Byte(MaxLen);
                    break;
            }
        }

        public object ReadValue(PayloadReader r)
        {
            if (Id == Variant)
                return ReadVariant(r);
            if (IsLong)
            {
                int n = r.Int();
                if (n == -1) return DBNull.Value;
                return Decode(r.Bytes(n));
            }
            if (IsPlp)
            {
                ulong total = r.ULong();
                if (total == ulong.MaxValue) return DBNull.Value;
                MemoryStream ms = new MemoryStream();
                for (int chunk = r.Int(); chunk > 0; chunk = r.Int())
                    ms.Write(r.Bytes(chunk), 0, chunk);
                return Decode(ms.ToArray());
            }
            if (IsChar || IsNChar || IsBinary)
            {
                int n = r.UShort();
                return n == 0xFFFF ? (object)DBNull.Value : Decode(r.Bytes(n));
            }
            int len = Fixed ? MaxLen : r.Byte();
            if (len == 0) return DBNull.Value;
            byte[] b = r.Bytes(len);
            switch (Id)
            {
                case IntN:
                    if (len == 1) return b[0];
                    if (len == 2) return BitConverter.ToInt16(b, 0);
                    if (len == 4) return BitConverter.ToInt32(b, 0);
                    return BitConverter.ToInt64(b, 0);
                case BitN: return b[0] != 0;
                case FltN: return len == 4 ? (object)BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0);
                case MoneyN:
                    if (len == 4) return BitConverter.ToInt32(b, 0) / 10000m;
                    return (((long)BitConverter.ToInt32(b, 0) << 32) | BitConverter.ToUInt32(b, 4)) / 10000m;
                case DateTimeN:
                    if (len == 4) return BaseDate.AddDays(BitConverter.ToUInt16(b, 0)).AddMinutes(BitConverter.ToUInt16(b, 2));
                    return BaseDate.AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
                case Guid: return new Guid(b);
                case DecimalN: case NumericN:
                    // Only the low 96 bits fit a System.Decimal, so any value needing more throws
                    // here. SQL Server decimals hold up to 38 digits across all 128 bits.
                    for (int i = 13; i < len; i++)
                        if (b[i] != 0) throw new OverflowException("Decimal value too large for the stand-in.");
                    int lo = len > 1 ? BitConverter.ToInt32(Pad(b, 1), 0) : 0;
                    int mid = len > 5 ? BitConverter.ToInt32(Pad(b, 5), 0) : 0;
                    int hi = len > 9 ? BitConverter.ToInt32(Pad(b, 9), 0) : 0;
                    return new decimal(lo, mid, hi, b[0] == 0, Scale);
            }
            throw new NotSupportedException("TDS type 0x" + Id.ToString("X2"));
        }

        /// <summary>
        /// sql_variant: total length, base type, property bytes, data. The base type's TYPE_INFO
        /// and length prefix are rebuilt around the data, then read as that type.
        /// </summary>
        private static object ReadVariant(PayloadReader r)
        {
            int total = r.Int();
            if (total == 0) return DBNull.Value;
            byte baseType = r.Byte();
            byte[] props = r.Bytes(r.Byte());
            byte[] data = r.Bytes(total - 2 - props.Length);
            TokenWriter w = new TokenWriter();
            w.Byte(baseType);
            if (baseType == Guid) w.Byte(16);
            else if (baseType == DecimalN || baseType == NumericN) w.Byte(17);
            w.Bytes(props);
            if (props.Length >= 2 && baseType != DecimalN && baseType != NumericN) w.UShort(data.Length);
            else if (baseType == Guid || baseType == DecimalN || baseType == NumericN) w.Byte(data.Length);
            w.Bytes(data);
            PayloadReader inner = new PayloadReader(w.ToArray(), 0);
            return Read(inner).ReadValue(inner);
        }

        private static byte[] Pad(byte[] b, int from)
        {
            byte[] p = new byte[4];
            Buffer.BlockCopy(b, from, p, 0, Math.Min(4, b.Length - from));
            return p;
        }

        private object Decode(byte[] b)
        {
            if (IsNChar || Id == NText) return Encoding.Unicode.GetString(b);
            if (IsChar || Id == Text) return Ansi.GetString(b);
            return b;
        }

        /// <summary>Writes one value of this type (as in ROW and RETURNVALUE), converting it first.</summary>
        public void WriteValue(TokenWriter w, object value)
        {
            bool isNull = value == null || value is DBNull;
            if (IsChar || IsNChar || IsBinary)
            {
                byte[] b = isNull ? null : Encode(value);
                if (IsPlp)
                {
                    if (b == null) { w.ULong(ulong.MaxValue); return; }
                    w.ULong((ulong)b.Length);
                    if (b.Length > 0) { w.Int(b.Length); w.Bytes(b); }
                    w.Int(0);
                }
                else if (b == null)
                    w.UShort(0xFFFF);
                else
                {
                    if (b.Length > MaxLen) throw new InvalidOperationException("Value longer than its column (" + MaxLen + " bytes).");
                    w.UShort(b.Length);
                    w.Bytes(b);
                }
                return;
            }
            if (isNull) { w.Byte(0); return; }
            CultureInfo inv = CultureInfo.InvariantCulture;
            switch (Id)
            {
                case IntN:
                    long l = Convert.ToInt64(value, inv);
                    w.Byte(MaxLen);
                    if (MaxLen == 1) w.Byte(checked((byte)l));
                    else if (MaxLen == 2) w.UShort((ushort)checked((short)l));
                    else if (MaxLen == 4) w.Int(checked((int)l));
                    else w.Long(l);
                    break;
                case BitN:
                    w.Byte(1); w.Byte(Convert.ToBoolean(value, inv) ? 1 : 0);
                    break;
                case FltN:
                    w.Byte(MaxLen);
                    if (MaxLen == 4) w.Bytes(BitConverter.GetBytes(Convert.ToSingle(value, inv)));
                    else w.Bytes(BitConverter.GetBytes(Convert.ToDouble(value, inv)));
                    break;
                case MoneyN:
                    long m = (long)decimal.Round(Convert.ToDecimal(value, inv) * 10000m);
                    w.Byte(MaxLen);
                    if (MaxLen == 4) w.Int(checked((int)m));
                    else { w.Int((int)(m >> 32)); w.UInt((uint)m); }
                    break;
                case DateTimeN:
                    DateTime dt = ToDateTime(value);
                    int days = (dt.Date - BaseDate).Days;
                    long ticks = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                    if (ticks >= 300L * 86400) { days++; ticks = 0; }
                    w.Byte(MaxLen);
                    if (MaxLen == 4) { w.UShort(days); w.UShort((int)(dt.TimeOfDay.TotalMinutes)); }
                    else { w.Int(days); w.UInt((uint)ticks); }
                    break;
                case Guid:
                    w.Byte(16); w.Bytes(ToGuid(value).ToByteArray());
                    break;
                case DecimalN: case NumericN:
                    decimal d = Math.Round(Convert.ToDecimal(value, inv), Scale);
                    decimal whole = decimal.Truncate(Math.Abs(d) * Pow10(Scale));
                    int[] bits = decimal.GetBits(whole);
                    w.Byte(17); w.Byte(d < 0 ? 0 : 1);
                    w.Int(bits[0]); w.Int(bits[1]); w.Int(bits[2]); w.Int(0);
                    break;
                default:
                    throw new NotSupportedException("TDS type 0x" + Id.ToString("X2"));
            }
        }

        private byte[] Encode(object value)
        {
            if (IsBinary)
            {
                byte[] b = value as byte[];
                if (b != null) return b;
                if (value is Guid) return ((Guid)value).ToByteArray();
                return Encoding.UTF8.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            string s = value as string;
            if (s == null)
            {
                if (value is byte[]) s = Encoding.UTF8.GetString((byte[])value);
                else if (value is DateTime) s = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                else s = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return IsNChar ? Encoding.Unicode.GetBytes(s) : Ansi.GetBytes(s);
        }

        private static decimal Pow10(int n)
        {
            decimal p = 1m;
            for (int i = 0; i < n; i++) p *= 10m;
            return p;
        }

        private static DateTime ToDateTime(object value)
        {
            if (value is DateTime) return (DateTime)value;
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        private static System.Guid ToGuid(object value)
        {
            if (value is System.Guid) return (System.Guid)value;
            byte[] b = value as byte[];
            if (b != null && b.Length == 16) return new System.Guid(b);
            return new System.Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        private static Encoding GetAnsi()
        {
            try { return Encoding.GetEncoding(1252); }
            catch (Exception) { return Encoding.GetEncoding(28591); }
        }

        /// <summary>
        /// The TDS type for a column declared as declType (SQL Server type names; SQLite keeps
        /// them as written), or, for an expression, for the .NET type of its first value.
        /// </summary>
        public static TdsType ForColumn(string declType, object sample)
        {
            string name = (declType ?? "").Trim().ToUpperInvariant();
            int size = -1, scale = 0;
            int paren = name.IndexOf('(');
            if (paren >= 0)
            {
                string[] args = name.Substring(paren + 1).TrimEnd(')', ' ').Split(',');
                int.TryParse(args[0].Trim(), out size);
                if (args.Length > 1) int.TryParse(args[1].Trim(), out scale);
                name = name.Substring(0, paren).Trim();
            }
            switch (name)
            {
                case "INT": case "INTEGER": return new TdsType(IntN, 4);
                case "BIGINT": return new TdsType(IntN, 8);
                case "SMALLINT": return new TdsType(IntN, 2);
                case "TINYINT": return new TdsType(IntN, 1);
                case "BIT": case "BOOLEAN": return new TdsType(BitN, 1);
                case "FLOAT": case "DOUBLE": return new TdsType(FltN, 8);
                case "REAL": return new TdsType(FltN, 4);
                // SMALLMONEY columns are sent as 8-byte money, unlike SQL Server, which sends
                // smallmoney in 4 bytes.
                case "MONEY": case "SMALLMONEY": return new TdsType(MoneyN, 8);
                case "DECIMAL": case "NUMERIC":
                    TdsType d = new TdsType(DecimalN, 17);
                    d.Precision = (byte)(size > 0 ? size : 18);
                    d.Scale = (byte)scale;
                    return d;
                // DATE, DATETIME2, SMALLDATETIME and TIMESTAMP columns all come back as 8-byte
                // datetime. SQL Server sends date and datetime2 as their own types with their
                // wider range, smalldatetime in 4 bytes, and timestamp as an 8-byte binary row
                // version.
                case "DATETIME": case "SMALLDATETIME": case "DATE": case "DATETIME2": case "TIMESTAMP":
                    return new TdsType(DateTimeN, 8);
                case "UNIQUEIDENTIFIER": case "GUID": return new TdsType(Guid, 16);
                case "BINARY": case "VARBINARY": case "IMAGE": case "BLOB":
                    return new TdsType(BigVarBinary, size > 0 && size <= 8000 ? size : Max);
                // CHAR, VARCHAR and TEXT columns come back as nvarchar, and CHAR values are not
                // padded to their size. SQL Server sends these as single-byte character types with
                // their collation and pads char(n).
                case "CHAR": case "VARCHAR": case "NCHAR": case "NVARCHAR": case "TEXT": case "NTEXT":
                    return new TdsType(NVarChar, size > 0 && size <= 4000 ? size * 2 : Max);
                case "": case "SQL_VARIANT":
                    break;
                default:
                    return new TdsType(NVarChar, Max);
            }
            // With no declared type, the column takes its type from its first value, so every
            // integer becomes bigint and a null first value gives nvarchar(max). SQL Server types
            // an expression from its operands, not from the data.
            if (sample is long || sample is int || sample is short || sample is byte) return new TdsType(IntN, 8);
            if (sample is double || sample is float) return new TdsType(FltN, 8);
            if (sample is decimal) { TdsType d = new TdsType(DecimalN, 17); d.Precision = 38; d.Scale = 10; return d; }
            if (sample is bool) return new TdsType(BitN, 1);
            if (sample is DateTime) return new TdsType(DateTimeN, 8);
            if (sample is System.Guid) return new TdsType(Guid, 16);
            if (sample is byte[]) return new TdsType(BigVarBinary, Max);
            return new TdsType(NVarChar, Max);
        }
    }
}
