using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace KNmTarifBD.Tests
{
    public class KNmTarifTests : IDisposable
    {
        private readonly StandInServer server = new StandInServer();
        private object owner;

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// Whatever goes in as parameters, DBNull.Value or a filter string, the client must hand
        /// back an empty string, and the records arrive as UTF-8 bytes.
        /// </summary>
        private string GetRecords(KNmTarif kactus, string provider, int count, object parameters, out int recsOut)
        {
            object records = kactus.AS_GetRecords(provider, count, out recsOut, 0, null, ref parameters, ref owner);
            Assert.Equal("", parameters);
            return Encoding.UTF8.GetString((byte[])records);
        }

        [Fact]
        public void ConnectAndLogIn()
        {
            int result;
            object data;
            string error;
            // Logs in as ana; the login data starts with the user name that the server echoes.
            server.Connect("secreto", out result, out data, out error);
            Assert.Equal(0, result);
            Assert.Equal("ana", ((object[])data)[0]);

            // An empty password gives result 1 and the server's message unchanged.
            server.Connect("", out result, out data, out error);
            Assert.Equal(1, result);
            Assert.Equal("User and password are required", error);
        }

        [Fact]
        public void ReadsThroughAppServer()
        {
            KNmTarif kactus = server.Connect();
            int recsOut;
            // Count -1 returns all of EMPLEADOS.txt, and count 1 returns only its first line.
            Assert.Equal("1;Ana\n2;Luis\n", GetRecords(kactus, "EMPLEADOS", -1, DBNull.Value, out recsOut));
            Assert.Equal(2, recsOut);
            Assert.Equal("1;Ana\n", GetRecords(kactus, "EMPLEADOS", 1, "filtro", out recsOut));
            Assert.Equal(1, recsOut);

            Assert.Equal("CENTROS;EMPLEADOS", kactus.AS_GetProviderNames());
            Assert.Equal("1;Ana", kactus.AS_GetParams("EMPLEADOS", ref owner));
            // RowRequest matches the row against each record's text before the first ';'.
            Assert.Equal("2;Luis", kactus.AS_RowRequest("EMPLEADOS", "2", 0, ref owner));
            Assert.Equal("", kactus.AS_DataRequest("EMPLEADOS", DBNull.Value));
            Assert.Equal("a;b", kactus.AS_DataRequest("EMPLEADOS", new object[] { "a", "b" }));
        }

        [Fact]
        public void WritesThroughAppServer()
        {
            KNmTarif kactus = server.Connect();
            int errorCount, recsOut;
            object parameters = null;
            // The delta is appended to the file; the server's null reply must come back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("EMPLEADOS", Encoding.UTF8.GetBytes("3;Eva\n"), -1, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
            Assert.Equal("3;Eva", kactus.AS_RowRequest("EMPLEADOS", "3", 0, ref owner));

            // Execute deletes the records whose key equals the command text.
            kactus.AS_Execute("EMPLEADOS", "1", ref parameters, ref owner);
            Assert.Equal("2;Luis\n3;Eva\n", GetRecords(kactus, "EMPLEADOS", -1, DBNull.Value, out recsOut));
        }

        [Fact]
        public void ServerFunctions()
        {
            KNmTarif kactus = server.Connect();
            object output;
            string error;
            kactus.AsignaEmpresa(new object[] { "EMP01" });
            // DBNull.Value reaches the server as one empty item, so it counts 1 and echoes
            // company, user and that item.
            Assert.Equal(1, kactus.Generic(DBNull.Value, out output));
            Assert.Equal(new object[] { "EMP01", "ana", "" }, output);

            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            kactus.BuscarPathProgramaArreglo(new object[] { "NOMINA" }, "", "", "", out output);
            Assert.EndsWith("NOMINA.exe", (string)((object[])output)[0]);
            // RMT.txt starts absent, so one line is saved.
            Assert.Equal(1, kactus.GenerarRMT(new object[] { "A", "B" }));

            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT * FROM CENTROS" }, out output, out error));
            Assert.Equal(new object[] { "C1;Centro" }, output);
            // Any sentence other than a bare SELECT ... FROM gives result 1.
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "DROP TABLE CENTROS" }, out output, out error));
            Assert.Contains("DROP TABLE CENTROS", error);

            kactus.ActualizarSalidas("NOMINA");
            // The server's output reaches the test through an asynchronous pipe, so it may come after the reply.
            Assert.True(SpinWait.SpinUntil(() => { lock (server.Output) return server.Output.ToString().Contains("ActualizarSalidas NOMINA"); }, 10000));
        }

        [Fact]
        public void ServerFaultsBecomeComExceptions()
        {
            // There is no login here, so the server faults and the client must raise COMException
            // with the fault's text.
            KNmTarif kactus = new KNmTarif();
            kactus.Set_Appserver("localhost", server.Port.ToString());
            Assert.Contains("not logged in", Assert.Throws<COMException>(() => kactus.AS_GetProviderNames()).Message);

            kactus = server.Connect();
            int recsOut;
            Assert.Contains("NOMINAS", Assert.Throws<COMException>(() => GetRecords(kactus, "NOMINAS", -1, DBNull.Value, out recsOut)).Message);
        }

        [Fact]
        public void ReconnectsAndLogsInAgainAfterLostSession()
        {
            KNmTarif kactus = server.Connect();
            int recsOut;
            object output;
            string error;
            // The restart drops the server's session, so both calls pass only if the client
            // reconnects and logs in again by itself.
            server.Stop();
            server.Start();
            Assert.Equal("1;Ana\n2;Luis\n", GetRecords(kactus, "EMPLEADOS", -1, DBNull.Value, out recsOut));

            server.Stop();
            server.Start();
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "SELECT * FROM CENTROS" }, out output, out error));
            Assert.Equal(new object[] { "C1;Centro" }, output);
        }

        [Fact]
        public void DisposeReleasesTheChannel()
        {
            KNmTarif kactus = server.Connect();
            kactus.Dispose();
            // Even a call that needs no login fails after Dispose, so the channel stays closed.
            Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
        }
    }
}
