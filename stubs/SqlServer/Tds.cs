// Stand-in for ZallaZa's SQL Server (appSettings strCnxApp, servidor): speaks just enough TDS on
// 127.0.0.1:$ZZ_SQL_PORT (default 1433) for the SqlConnection of Mono: PRELOGIN (no encryption),
// LOGIN7 (any user), SQL batches. Each batch is one "exec Proc p0, p1, ..." that clsStoredProcedure
// writes; Procedimientos.cs answers it from the rows kept in memory, as one result set or an error.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub
{
    /// <summary>A result set: column names and rows of int, decimal, DateTime, string or null.</summary>
    public class Resultado
    {
        public string[] Columnas;
        public List<object[]> Filas = new();

        public Resultado(params string[] columnas) { Columnas = columnas; }

        public Resultado Fila(params object[] valores) { Filas.Add(valores); return this; }
    }

    /// <summary>An error that goes back to the client as an ERROR token (SqlException there).</summary>
    public class ErrorSql : Exception
    {
        public ErrorSql(string mensaje) : base(mensaje) { }
    }

    public static class Tds
    {
        public static void Main()
        {
            int puerto = int.Parse(Environment.GetEnvironmentVariable("ZZ_SQL_PORT") ?? "1433");
            var servidor = new TcpListener(IPAddress.Loopback, puerto);
            servidor.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + puerto);
            while (true)
            {
                TcpClient cliente = servidor.AcceptTcpClient();
                new Thread(() => Atender(cliente)) { IsBackground = true }.Start();
            }
        }

        private static void Atender(TcpClient cliente)
        {
            using (cliente)
            using (NetworkStream red = cliente.GetStream())
            {
                try
                {
                    while (true)
                    {
                        (byte tipo, byte[] datos) = Leer(red);
                        if (datos == null) return;
                        // A LOGIN7 message gets a successful login reply whatever user name and
                        // password it carries, unlike SQL Server, which checks the credentials and
                        // answers a bad login with an error.
                        if (tipo == 0x12) Enviar(red, 4, Prelogin());
                        else if (tipo == 0x10) Enviar(red, 4, Login());
                        else if (tipo == 0x01) Enviar(red, 4, Lote(datos));
                        else if (tipo == 0x06) Enviar(red, 4, Done(0x20, 0, 0));
                    }
                }
                catch (IOException) { }
            }
        }

        /// <summary>One message: the packets up to the one with status "end of message".</summary>
        private static (byte, byte[]) Leer(NetworkStream red)
        {
            var mensaje = new MemoryStream();
            byte tipo = 0;
            while (true)
            {
                byte[] cab = Exactos(red, 8);
                if (cab == null) return (0, null);
                tipo = cab[0];
                byte[] cuerpo = Exactos(red, (cab[2] << 8 | cab[3]) - 8);
                if (cuerpo == null) return (0, null);
                mensaje.Write(cuerpo);
                if ((cab[1] & 1) == 1) return (tipo, mensaje.ToArray());
            }
        }

        private static byte[] Exactos(NetworkStream red, int n)
        {
            byte[] b = new byte[n];
            for (int leidos = 0; leidos < n;)
            {
                int r = red.Read(b, leidos, n - leidos);
                if (r == 0) return null;
                leidos += r;
            }
            return b;
        }

        private static void Enviar(NetworkStream red, byte tipo, byte[] datos)
        {
            const int max = 4096 - 8;
            byte id = 1;
            for (int i = 0; i == 0 || i < datos.Length; i += max)
            {
                int n = Math.Min(max, datos.Length - i);
                bool ultimo = i + n >= datos.Length;
                byte[] p = new byte[n + 8];
                p[0] = tipo; p[1] = (byte)(ultimo ? 1 : 0);
                p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8);
                p[6] = id++;
                Array.Copy(datos, i, p, 8, n);
                red.Write(p);
            }
        }

        private static byte[] Prelogin()
        {
            // options VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS, then their data
            byte[][] datos = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
            var s = new MemoryStream();
            int desp = datos.Length * 5 + 1;
            for (int i = 0; i < datos.Length; i++)
            {
                s.Write(new byte[] { (byte)i, (byte)(desp >> 8), (byte)desp, 0, (byte)datos[i].Length });
                desp += datos[i].Length;
            }
            s.WriteByte(0xFF);
            foreach (byte[] d in datos) s.Write(d);
            return s.ToArray();
        }

        private static byte[] Login()
        {
            var s = new BinaryWriter(new MemoryStream());
            // ENVCHANGE database
            byte[] bd = Encoding.Unicode.GetBytes("zallaza");
            s.Write((byte)0xE3); s.Write((ushort)(3 + bd.Length)); s.Write((byte)1); s.Write((byte)7); s.Write(bd); s.Write((byte)0);
            // LOGINACK: interface, TDS 7.4, program name, version
            byte[] prog = Encoding.Unicode.GetBytes("ZallaZa");
            s.Write((byte)0xAD); s.Write((ushort)(1 + 4 + 1 + prog.Length + 4));
            s.Write((byte)1); s.Write(new byte[] { 0x74, 0, 0, 4 }); s.Write((byte)7); s.Write(prog); s.Write(new byte[] { 15, 0, 0x07, 0xD0 });
            s.Write(Done(0, 0, 0));
            return ((MemoryStream)s.BaseStream).ToArray();
        }

        /// <summary>A SQL batch: ALL_HEADERS, then the text in UTF-16.</summary>
        private static byte[] Lote(byte[] datos)
        {
            int cabeceras = BitConverter.ToInt32(datos, 0);
            string texto = Encoding.Unicode.GetString(datos, cabeceras, datos.Length - cabeceras);
            try
            {
                Resultado r = Procedimientos.Ejecutar(texto);
                return r == null ? Done(0, 0xE0, 0) : Tabla(r);
            }
            catch (ErrorSql e)
            {
                return Error(e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine(texto + "\n" + e);
                return Error(e.Message);
            }
        }

        private static byte[] Done(ushort estado, ushort comando, long filas)
        {
            var s = new BinaryWriter(new MemoryStream());
            s.Write((byte)0xFD); s.Write(estado); s.Write(comando); s.Write(filas);
            return ((MemoryStream)s.BaseStream).ToArray();
        }

        private static byte[] Error(string mensaje)
        {
            var s = new BinaryWriter(new MemoryStream());
            byte[] texto = Encoding.Unicode.GetBytes(mensaje);
            byte[] srv = Encoding.Unicode.GetBytes("zallaza");
            s.Write((byte)0xAA);
            s.Write((ushort)(4 + 1 + 1 + 2 + texto.Length + 1 + srv.Length + 1 + 4));
            // Every error goes out with number 50000, state 1 and severity 16, whereas SQL Server
            // reports each kind of error under its own number and severity.
            s.Write(50000); s.Write((byte)1); s.Write((byte)16);
            s.Write((ushort)mensaje.Length); s.Write(texto);
            s.Write((byte)7); s.Write(srv);
            s.Write((byte)0);
            s.Write(1);
            s.Write(Done(2, 0xE0, 0));
            return ((MemoryStream)s.BaseStream).ToArray();
        }

        /// <summary>COLMETADATA, a ROW per row, DONE. A column's type is taken from its first value.</summary>
        private static byte[] Tabla(Resultado r)
        {
            var s = new BinaryWriter(new MemoryStream());
            s.Write((byte)0x81); s.Write((ushort)r.Columnas.Length);
            Type[] tipos = new Type[r.Columnas.Length];
            for (int c = 0; c < r.Columnas.Length; c++)
            {
                object v = r.Filas.Select(f => f[c]).FirstOrDefault(x => x != null);
                // A column's type is guessed from its first non-null value, and a column with no
                // non-null value is declared as nvarchar, where SQL Server would declare each
                // column with the type it has in its table or query.
                tipos[c] = v is int || v is decimal || v is DateTime ? v.GetType() : typeof(string);
                s.Write(0); s.Write((ushort)1); // user type; flags: nullable
                if (tipos[c] == typeof(int)) { s.Write((byte)0x26); s.Write((byte)4); }
                else if (tipos[c] == typeof(decimal)) { s.Write((byte)0x6A); s.Write((byte)9); s.Write((byte)18); s.Write((byte)2); }
                else if (tipos[c] == typeof(DateTime)) { s.Write((byte)0x6F); s.Write((byte)8); }
                else { s.Write((byte)0xE7); s.Write((ushort)8000); s.Write(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); }
                s.Write((byte)r.Columnas[c].Length); s.Write(Encoding.Unicode.GetBytes(r.Columnas[c]));
            }
            foreach (object[] f in r.Filas)
            {
                s.Write((byte)0xD1);
                for (int c = 0; c < f.Length; c++)
                {
                    object v = f[c];
                    if (tipos[c] == typeof(int))
                    {
                        if (v == null) s.Write((byte)0); else { s.Write((byte)4); s.Write(Convert.ToInt32(v)); }
                    }
                    else if (tipos[c] == typeof(decimal))
                    {
                        if (v == null) { s.Write((byte)0); continue; }
                        // Every decimal is sent as decimal(18,2) and rounded to hundredths, so
                        // 12.345 arrives as 12.35, where SQL Server would keep the precision and
                        // scale the column was declared with.
                        long centavos = (long)Math.Round(Convert.ToDecimal(v) * 100);
                        s.Write((byte)9); s.Write((byte)(centavos < 0 ? 0 : 1)); s.Write(Math.Abs(centavos));
                    }
                    else if (tipos[c] == typeof(DateTime))
                    {
                        if (v == null) { s.Write((byte)0); continue; }
                        DateTime d = (DateTime)v;
                        s.Write((byte)8); s.Write((d.Date - new DateTime(1900, 1, 1)).Days);
                        s.Write((uint)(d.TimeOfDay.TotalMilliseconds * 3 / 10));
                    }
                    else if (v == null) s.Write((ushort)0xFFFF);
                    else
                    {
                        byte[] b = Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        s.Write((ushort)b.Length); s.Write(b);
                    }
                }
            }
            s.Write(Done(0x10, 0xC1, r.Filas.Count));
            return ((MemoryStream)s.BaseStream).ToArray();
        }
    }
}
