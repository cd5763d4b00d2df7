/*
 * Tests drive KNmMcsop the way a COM client does, against a KNmMcsopWCF service that each test
 * opens in-process on its own port. The constructor opens the host, then points the client at it,
 * and Dispose closes the client before aborting the host. Every call except ProgramLogin faults
 * with "Sesión no iniciada" until a login succeeds in the current session, so most tests log in
 * first. Drop ends that session on the server side while the client keeps its settings, which lets
 * the tests check how KNmMcsop recovers and how server faults reach the caller as COMException.
 */
namespace KNmMcsopBD.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Threading;
    using Xunit;

    // Each test talks through KNmMcsop, as a COM client does, to the stand-in server hosted on a port of its own.
    public class KNmMcsopTests : IDisposable
    {
        /// <summary>
        /// Tests compare only the end of the message with EndsWith, so other text may come before
        /// it.
        /// </summary>
        private const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private static int lastPort = 18600;
        /// <summary>
        /// Each instance takes the next number, so the first test listens on 18601, the next on
        /// 18602, and no two hosts in one run share a port.
        /// </summary>
        private readonly int port = Interlocked.Increment(ref lastPort);
        private readonly KNmMcsop server = new KNmMcsop();
        /// <summary>
        /// Not readonly because Drop replaces the host.
        /// </summary>
        private ServiceHost host;
        /// <summary>
        /// These two fields receive the out values of the last call, for the asserts that follow
        /// it.
        /// </summary>
        private object data;
        private string error;

        public KNmMcsopTests()
        {
            // The host is opened first, and the service name given next matches the path that Open
            // puts in its address.
            this.host = KNmMcsopWCF.KNmMcsopWCF.Open(this.port);
            this.server.Set_Appserver("localhost:" + this.port, "KNmMcsopWCF");
        }

        public void Dispose()
        {
            this.server.Dispose();
            // Abort shuts the host at once, without waiting for open sessions to close.
            this.host.Abort();
        }

        private int Login(string user)
        {
            // The server only checks that both values are non-empty, so an empty user is the way
            // to get a refusal.
            return this.server.ProgramLogin(new object[] { user, "clave" }, out this.data, out this.error);
        }

        // The server drops the session: the host is aborted and opened anew on the same port.
        private void Drop()
        {
            // Aborting discards the per-session user, company and provider list, and the new host
            // starts with no logged-in user.
            this.host.Abort();
            this.host = KNmMcsopWCF.KNmMcsopWCF.Open(this.port);
        }

        [Fact]
        public void ConnectsAndLogsIn()
        {
            Assert.Equal(0, this.Login("ana"));
            Assert.Equal(new object[] { "ana" }, this.data);
        }

        [Fact]
        public void RefusedLoginAnswersOneAndTheServersText()
        {
            // The test expects the client to pass the server's code and text through unchanged.
            Assert.Equal(1, this.Login(""));
            Assert.Equal("Usuario o clave inválidos", this.error);
        }

        [Fact]
        public void ReadsTheServerDate()
        {
            this.Login("ana");
            // The server returns its own clock on the same machine, so one minute either way is
            // enough slack.
            Assert.InRange(this.server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void RunsSqlForTheUserAndCompany()
        {
            this.Login("ana");
            this.server.AsignaEmpresa(new object[] { "E01" });
            Assert.Equal(0, this.server.EjecutarSQL(new object[] { "select 1" }, out this.data, out this.error));
            // EjecutarSQL echoes the statement, the session's user and the company set by
            // AsignaEmpresa.
            Assert.Equal(new object[] { "select 1", "ana", "E01" }, this.data);
            Assert.Equal(1, this.server.EjecutarSQL(new object[] { "" }, out this.data, out this.error));
            Assert.Equal("Sentencia vacía", this.error);
        }

        [Fact]
        public void FindsProgramPathsAndUpdatesOutputs()
        {
            this.Login("ana");
            this.server.BuscarPathProgramaArreglo(new object[] { "KNm", "KGe" }, "-p", "U", "ana", out this.data);
            // The server appends ".exe " and the parameters to each name: "KNm" becomes "KNm.exe
            // -p".
            Assert.Equal(new object[] { "KNm.exe -p", "KGe.exe -p" }, this.data);
            this.server.ActualizarSalidas("KNm");
        }

        [Fact]
        public void GenericAndGenerarRmtReachTheServer()
        {
            this.Login("ana");
            Assert.Equal(2, this.server.Generic(new object[] { "a", "b" }, out this.data));
            Assert.Equal(new object[] { "b", "a" }, this.data);
            // The expected count of 1 and result {""} mean DBNull must reach the server as an
            // array with one element.
            Assert.Equal(1, this.server.Generic(DBNull.Value, out this.data));
            Assert.Equal(new object[] { "" }, this.data);
            Assert.Equal(3, this.server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void DataSnapReads()
        {
            this.Login("ana");
            object parameters = DBNull.Value;
            object owner = "o";
            int recsOut;
            // The fields are provider, count, options, command text, params and owner data joined
            // by "|", so the null command text and DBNull params give the two empty fields.
            Assert.Equal("Prov|5|0|||o", this.server.AS_GetRecords("Prov", 5, out recsOut, 0, null, ref parameters, ref owner));
            Assert.Equal(5, recsOut);
            Assert.Equal("", parameters);
            parameters = "x";
            Assert.Equal("Prov|5|0|cmd|x|o", this.server.AS_GetRecords("Prov", 5, out recsOut, 0, "cmd", ref parameters, ref owner));
            Assert.Equal("Prov|o", this.server.AS_GetParams("Prov", ref owner));
            // Every call so far named "Prov", and the server records each provider name only once.
            Assert.Equal("Prov", this.server.AS_GetProviderNames());
        }

        [Fact]
        public void DataSnapWrites()
        {
            this.Login("ana");
            object owner = "o";
            object parameters = "p";
            int errorCount;
            // The server returns null here; the test expects the client to hand it back as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, this.server.AS_ApplyUpdates("Prov", new byte[] { 1, 2 }, 0, out errorCount, ref owner));
            Assert.Equal(0, errorCount);
            this.server.AS_Execute("Prov", "cmd", ref parameters, ref owner);
            // AS_Execute returns its result through the ref Params argument.
            Assert.Equal("Prov|cmd|p|o", parameters);
            Assert.Equal("Prov|r|1|o", this.server.AS_RowRequest("Prov", "r", 1, ref owner));
            Assert.Equal("Prov|", this.server.AS_DataRequest("Prov", DBNull.Value));
        }

        [Fact]
        public void ServerFaultBecomesComException()
        {
            // Without a login the server throws a FaultException, which is expected to arrive as a
            // COMException with the same text.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => this.server.BuscarFechaServidor()).Message);
        }

        [Fact]
        public void ReconnectsAndLogsInAgain()
        {
            this.Login("ana");
            this.Drop();
            object parameters = "x";
            object owner = "o";
            int recsOut;
            // This read is expected to succeed on the new session, so the client must log in again
            // and resend it.
            Assert.Equal("Prov|5|0|cmd|x|o", this.server.AS_GetRecords("Prov", 5, out recsOut, 0, "cmd", ref parameters, ref owner));
        }

        // A write that timed out may have been done by the server: it is not sent again, but the session is renewed.
        [Fact]
        public void TimedOutWritesReconnectWithoutBeingSentAgain()
        {
            this.Login("ana");
            this.Drop();
            // The first call fails with the inactivity message and the second succeeds, which
            // shows that the session was renewed in between.
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.server.EjecutarSQL(new object[] { "select 1" }, out this.data, out this.error)).Message);
            Assert.Equal(0, this.server.EjecutarSQL(new object[] { "select 1" }, out this.data, out this.error));
            // The company is null because none was assigned in this session.
            Assert.Equal(new object[] { "select 1", "ana", null }, this.data);
            this.Drop();
            object owner = "o";
            int errorCount;
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.server.AS_ApplyUpdates("Prov", new byte[] { 1 }, 0, out errorCount, ref owner)).Message);
        }

        [Fact]
        public void RefusedReloginThrowsTheServersText()
        {
            this.Login("");
            this.Drop();
            // This text can only come from ProgramLogin, so the client is expected to log in again
            // with the refused credentials and report the refusal.
            Assert.Equal("Usuario o clave inválidos", Assert.Throws<COMException>(() => this.server.EjecutarSQL(new object[] { "select 1" }, out this.data, out this.error)).Message);
        }

        [Fact]
        public void DroppedSessionAnswersTheInactivityMessage()
        {
            this.Login("ana");
            this.Drop();
            // Unlike AS_GetRecords after a drop, this call is expected to fail with the inactivity
            // message.
            Assert.EndsWith(Inactivity, Assert.Throws<COMException>(() => this.server.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void LoginAfterADroppedSessionAnswersOneAndTheError()
        {
            this.Login("ana");
            this.Drop();
            // After a drop, ProgramLogin itself is expected to return 1 with an error text rather
            // than throw.
            Assert.Equal(1, this.Login("ana"));
            Assert.NotEmpty(this.error);
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            this.Login("ana");
            this.server.Dispose();
            // Once the client is disposed, any further call is expected to fail as a COMException.
            Assert.Throws<COMException>(() => this.server.BuscarFechaServidor());
        }
    }
}
