using System;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace KNmRprocBD.Tests
{
    public class GatewayTests : IClassFixture<Servidor>
    {
        private Servidor servidor;

        public GatewayTests(Servidor servidor)
        {
            this.servidor = servidor;
        }

        [Fact]
        public void ProgramLoginDevuelveLosDatosOElError()
        {
            KNmRproc gateway = new KNmRproc();
            gateway.Set_Appserver("127.0.0.1", this.servidor.Puerto);
            Object datosSalida;
            string error;
            // The stub returns the user name as the only output item; a second login with an empty
            // name on the same gateway gives 1 and the stub's message.
            Assert.Equal(0, gateway.ProgramLogin(new Object[] { "ana", "clave" }, out datosSalida, out error));
            Assert.Equal(new Object[] { "ana" }, datosSalida);
            Assert.Equal(1, gateway.ProgramLogin(new Object[] { "", "clave" }, out datosSalida, out error));
            Assert.Equal("Debe ingresar el usuario", error);
        }

        [Fact]
        public void AS_GetRecordsDevuelveLoGuardadoPorAS_ApplyUpdates()
        {
            KNmRproc gateway = this.servidor.Conectar("ana");
            Object owner = null;
            int errores;
            // The stub's AS_ApplyUpdates returns null, which the test expects to arrive as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, gateway.AS_ApplyUpdates("clientes", new Object[] { "a", "b" }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
            int registros;
            Object parametros = DBNull.Value;
            // DBNull passed as Params is expected to reach the stub as one empty-string element,
            // so OwnerData holds the command text then "", and the ref Params comes back as "".
            // Two stored records give RecsOut 2.
            Assert.Equal(new Object[] { "a", "b" }, gateway.AS_GetRecords("clientes", -1, out registros, 0, "select", ref parametros, ref owner));
            Assert.Equal(2, registros);
            Assert.Equal(new Object[] { "select", "" }, owner);
            Assert.Equal("", parametros);
            parametros = 7;
            // A scalar 7 travels as a single element, so owner becomes {select, 7}.
            gateway.AS_GetRecords("clientes", -1, out registros, 0, "select", ref parametros, ref owner);
            Assert.Equal(new Object[] { "select", 7 }, owner);
            parametros = new Object[] { 1, "x" };
            // A null command text is expected back as "" in OwnerData, followed by the array's
            // items in order.
            gateway.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref owner);
            Assert.Equal(new Object[] { "", 1, "x" }, owner);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ProveedoresParametrosYPeticiones()
        {
            KNmRproc gateway = this.servidor.Conectar("ana");
            Object owner = null;
            int errores;
            gateway.AS_ApplyUpdates("empleados", new Object[] { 1 }, 0, out errores, ref owner);
            // Each Conectar opens a new session, and only empleados has been written in this one,
            // so the list holds just that name.
            Assert.Equal(new Object[] { "empleados" }, gateway.AS_GetProviderNames());
            Object parametros = new Object[] { "p1", 2 };
            gateway.AS_Execute("empleados", "update", ref parametros, ref owner);
            Assert.Equal(new Object[] { "p1", 2 }, gateway.AS_GetParams("empleados", ref owner));
            Assert.Equal("fila", gateway.AS_RowRequest("empleados", "fila", 0, ref owner));
            Assert.Equal(new Object[] { "" }, gateway.AS_DataRequest("empleados", DBNull.Value));
        }

        [Fact]
        public void OperacionesDelGateway()
        {
            KNmRproc gateway = this.servidor.Conectar("ana");
            Object datosSalida;
            string error;
            gateway.AsignaEmpresa(new Object[] { "E01" });
            // The stub returns the input length, 1 here because DBNull goes through as one
            // element, and puts the session's user and company before it.
            Assert.Equal(1, gateway.Generic(DBNull.Value, out datosSalida));
            Assert.Equal(new Object[] { "ana", "E01", "" }, datosSalida);
            Assert.InRange(gateway.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            gateway.ActualizarSalidas("NOM001");
            // The stub prints to its own console, which Servidor reads asynchronously, so the test
            // polls the collected output for up to five seconds.
            Assert.True(SpinWait.SpinUntil(() => this.servidor.Salida.Contains("ana NOM001"), 5000));
            gateway.BuscarPathProgramaArreglo(new Object[] { "NOM001", "NOM002" }, "/kactus", "A", "ana", out datosSalida);
            Assert.Equal(new Object[] { "/kactus/NOM001.exe", "/kactus/NOM002.exe" }, datosSalida);
            Assert.Equal(3, gateway.GenerarRMT(new Object[] { 1, 2, 3 }));
            Assert.Equal(0, gateway.EjecutarSQL(new Object[] { "select 1" }, out datosSalida, out error));
            Assert.Equal(new Object[] { "select 1" }, datosSalida);
            Assert.Equal(1, gateway.EjecutarSQL(new Object[] { "" }, out datosSalida, out error));
            Assert.Equal("La sentencia está vacía", error);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KNmRproc gateway = this.servidor.Conectar("ana");
            gateway.Dispose();
            // Once disposed, the gateway is expected to report any further call as a COMException.
            Assert.Throws<COMException>(() => gateway.BuscarFechaServidor());
        }
    }
}
