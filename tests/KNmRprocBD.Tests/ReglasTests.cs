/*
 * xUnit tests of how the gateway reports server faults and copes with a restarted or suspended
 * server. Faults are expected as COMException carrying the fault text as message. The fixture's
 * process is shared by the class, so a test that restarts or pauses it must leave a running server
 * for the next test.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmRprocBD.Tests
{
    public class ReglasTests : IClassFixture<Servidor>
    {
        private Servidor servidor;

        public ReglasTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void UnaFallaDelServidorLlegaComoCOMException()
        {
            KNmRproc gateway = new KNmRproc();
            gateway.Set_Appserver("127.0.0.1", this.servidor.Puerto);
            // Without a login the stub's session check faults, and the test expects that fault's
            // text as the COMException message.
            Assert.Equal("sesión no iniciada", Assert.Throws<COMException>(() => gateway.BuscarFechaServidor()).Message);
            gateway = this.servidor.Conectar("ana");
            Object parametros = null;
            Object owner = null;
            Assert.Equal("El comando está vacío", Assert.Throws<COMException>(() => gateway.AS_Execute("clientes", "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void UnaSesionPerdidaSeReconectaConElPrimerLogin()
        {
            KNmRproc gateway = this.servidor.Conectar("ana");
            Object owner = null;
            Object parametros = DBNull.Value;
            int cantidad;
            // Each restart starts a new stub process with no sessions; the gateway is expected to
            // log in again as the user of its first login and still answer the call.
            this.servidor.Reiniciar();
            Assert.Equal(DBNull.Value, gateway.AS_ApplyUpdates("clientes", new Object[] { "a" }, 0, out cantidad, ref owner));
            Assert.Equal(new Object[] { "a" }, gateway.AS_GetRecords("clientes", -1, out cantidad, 0, "select", ref parametros, ref owner));
            this.servidor.Reiniciar();
            // Provider data died with the old process, so the call finds nothing and returns null,
            // while OwnerData still shows the new command.
            Assert.Null(gateway.AS_GetRecords("clientes", -1, out cantidad, 0, "select 2", ref parametros, ref owner));
            Assert.Equal(new Object[] { "select 2", "" }, owner);
            this.servidor.Reiniciar();
            Object datosSalida;
            string error;
            Assert.Equal(0, gateway.EjecutarSQL(new Object[] { "select 1" }, out datosSalida, out error));
            gateway.Generic(new Object[] { 1 }, out datosSalida);
            Assert.Equal("ana", ((Object[])datosSalida)[0]);
            this.servidor.Reiniciar();
            // Unlike the calls above, Generic as the first call after a restart is expected to
            // fail with the inactivity text.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => gateway.Generic(new Object[] { 1 }, out datosSalida)).Message);
        }

        [Fact]
        public void UnTiempoAgotadoNoReenviaLosCambios()
        {
            KNmRproc cambios = this.servidor.Conectar("ana");
            KNmRproc sentencias = this.servidor.Conectar("ana");
            // Reads the gateway's private field com to cut its operation timeout to one second.
            FieldInfo canal = typeof(KNmRproc).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance);
            ((IContextChannel)canal.GetValue(cambios)).OperationTimeout = TimeSpan.FromSeconds(1);
            ((IContextChannel)canal.GetValue(sentencias)).OperationTimeout = TimeSpan.FromSeconds(1);
            Object owner = null;
            int errores;
            Object datosSalida;
            string error;
            // Pausar suspends the stub, so both calls go unanswered until the timeout; finally
            // restarts it, since a stopped process would stall later tests in this class.
            this.servidor.Pausar();
            try
            {
                Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => cambios.AS_ApplyUpdates("clientes", new Object[] { "a" }, 0, out errores, ref owner)).Message);
                Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => sentencias.EjecutarSQL(new Object[] { "insert" }, out datosSalida, out error)).Message);
            }
            finally
            {
                this.servidor.Reiniciar();
            }
        }
    }
}
