/*
 * Runs KNmPcomp against the Servidor hosted in the test process on localhost:8732 and checks what
 * each call returns or throws. xUnit builds a new instance for every test, so the field
 * initializer opens the host before the constructor points the component at it, and Dispose closes
 * both. Server failures are expected to surface as COMException. A dropped session is simulated by
 * closing and reopening the host, which discards per-session server state but keeps the server's
 * static provider table.
 */
namespace KNmPcompBD.Tests
{
    using System;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using AppServer;
    using Xunit;

    // Drives KNmPcomp as the Delphi client does, against the stand-in server opened in this process.
    public class KNmPcompTests : IDisposable
    {
        const string Direccion = "localhost:8732";
        const string Servicio = "KNmPcompPruebas";
        ServiceHost host = Servidor.Abrir(Direccion, Servicio);
        readonly KNmPcomp comp = new KNmPcomp();
        object datos;
        string error;

        public KNmPcompTests()
        {
            comp.Set_Appserver(Direccion, Servicio);
        }

        public void Dispose()
        {
            comp.Dispose();
            host.Close();
        }

        int Login(string clave)
        {
            return comp.ProgramLogin(new object[] { "ana", clave }, out datos, out error);
        }

        /// <summary>
        /// Closing the host drops the client's session. The reopened host serves the next call with
        /// a fresh Servidor instance that has no user or company until ProgramLogin runs again.
        /// </summary>
        void CaeLaSesion()
        {
            host.Close();
            host = Servidor.Abrir(Direccion, Servicio);
        }

        [Fact]
        public void ProgramLogin()
        {
            Assert.Equal(0, Login("secreto"));
            Assert.Equal(new object[] { "ana" }, datos);
        }

        [Fact]
        public void ProveedorMidas()
        {
            Login("secreto");
            object owner = "cliente", parametros = DBNull.Value;
            int errores, registros;
            // The server returns null here, and the test expects it to arrive as DBNull.Value.
            Assert.Equal(DBNull.Value, comp.AS_ApplyUpdates("dspNomina", "1001;Ana", -1, out errores, ref owner));
            Assert.Equal(0, errores);
            // The stored delta comes back as the records, and registros is 1 because a string is
            // not an object[].
            Assert.Equal("1001;Ana", comp.AS_GetRecords("dspNomina", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            // Contains rather than Equal: the provider table is static, so providers added by
            // other tests in the same process are listed too.
            Assert.Contains("dspNomina", (string)comp.AS_GetProviderNames());
            Assert.Equal("cliente", comp.AS_GetParams("dspNomina", ref owner));
            Assert.Equal("1001", comp.AS_RowRequest("dspNomina", "1001", 1, ref owner));
            // The server hands back a one-item array as its only item.
            Assert.Equal("consulta", comp.AS_DataRequest("dspNomina", new object[] { "consulta" }));
            parametros = "1001";
            comp.AS_Execute("dspNomina", "DELETE FROM nomina", ref parametros, ref owner);
        }

        [Fact]
        public void Generic()
        {
            Login("secreto");
            Assert.Equal(2, comp.Generic(new object[] { "accion", 7 }, out datos));
            Assert.Equal(new object[] { "accion", 7 }, datos);
        }

        [Fact]
        public void BuscarFechaServidor()
        {
            Login("secreto");
            // Server and test share a clock in this process, so a minute either way is ample.
            Assert.InRange(comp.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas()
        {
            Login("secreto");
            comp.ActualizarSalidas("NM001,NM002");
        }

        [Fact]
        public void BuscarPathProgramaArreglo()
        {
            Login("secreto");
            comp.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "C:/Kactus", "A", "ana", out datos);
            Assert.Equal(new object[] { "C:/Kactus/NM001", "C:/Kactus/NM002" }, datos);
        }

        [Fact]
        public void GenerarRMT()
        {
            Login("secreto");
            Assert.Equal(3, comp.GenerarRMT(new object[] { "2026", "12", "EMP01" }));
        }

        [Fact]
        public void AsignaEmpresaYEjecutarSQL()
        {
            Login("secreto");
            Assert.Equal(0, comp.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            // The company is per-session server state and stays null until AsignaEmpresa runs in
            // the same session.
            Assert.Equal(new object[] { "SELECT 1", "ana", null }, datos);
            comp.AsignaEmpresa(new object[] { "EMP01" });
            comp.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error);
            Assert.Equal(new object[] { "SELECT 1", "ana", "EMP01" }, datos);
        }

        [Fact]
        public void ErroresDelServidor()
        {
            // An empty password makes the server return 1 and fill in this message.
            Assert.Equal(1, Login(""));
            Assert.Equal("Usuario o clave vacios", error);
            Login("secreto");
            object owner = null, parametros = "";
            // The server's FaultException message is expected to reach the caller unchanged as the
            // COMException message.
            var e = Assert.Throws<COMException>(() => comp.AS_Execute("dspNomina", "", ref parametros, ref owner));
            Assert.Equal("AS_Execute sin CommandText en dspNomina", e.Message);
        }

        [Fact]
        public void SesionCaidaReconectaYEntraDeNuevo()
        {
            Login("secreto");
            object owner = null, parametros = DBNull.Value;
            int errores, registros;
            comp.AS_ApplyUpdates("dspSesion", "7", -1, out errores, ref owner);
            CaeLaSesion();
            // The new session only knows a user after a ProgramLogin, so getting ana back means
            // the component logged in again on its own before running the SQL.
            Assert.Equal(0, comp.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
            Assert.Equal(new object[] { "SELECT 1", "ana", null }, datos);
            CaeLaSesion();
            // The delta stored before the first drop is still there, because the provider table is
            // static.
            Assert.Equal("7", comp.AS_GetRecords("dspSesion", -1, out registros, 0, "", ref parametros, ref owner));
            CaeLaSesion();
            // After the third drop the call is expected to fail with this message rather than
            // recover.
            var e = Assert.Throws<COMException>(() => comp.Generic(new object[] { "x" }, out datos));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void DBNullLlegaComoUnTextoVacio()
        {
            Login("secreto");
            // DBNull given as input is expected to reach the server as a one-element array holding
            // an empty string, so the echo has length 1.
            Assert.Equal(1, comp.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, datos);
            Assert.Equal("", comp.AS_DataRequest("dspNomina", DBNull.Value));
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            Login("secreto");
            comp.Dispose();
            // After Dispose, a call is expected to fail with a COMException whose message names
            // ObjectDisposedException.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => comp.BuscarFechaServidor()).Message);
        }
    }
}
