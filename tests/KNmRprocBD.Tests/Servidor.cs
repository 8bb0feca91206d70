using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace KNmRprocBD.Tests
{
    public class Servidor : IDisposable
    {
        private Process proceso;
        private StringBuilder salida = new StringBuilder();

        public string Puerto { get; private set; }

        public Servidor()
        {
            // Binding port 0 lets the OS pick a free port; the listener is stopped so the stub can
            // bind it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            this.Puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            this.Iniciar();
        }

        public string Salida
        {
            get { lock (this.salida) { return this.salida.ToString(); } }
        }

        public KNmRproc Conectar(string usuario)
        {
            KNmRproc gateway = new KNmRproc();
            gateway.Set_Appserver("127.0.0.1", this.Puerto);
            Object datosSalida;
            string error;
            // The login result is not checked.
            gateway.ProgramLogin(new Object[] { usuario, "clave" }, out datosSalida, out error);
            return gateway;
        }

        public void Pausar()
        {
            // SIGSTOP freezes the process without ending it, so calls go unanswered until Dispose
            // kills it.
            Process.Start("kill", "-STOP " + this.proceso.Id).WaitForExit();
        }

        public void Reiniciar()
        {
            this.Dispose();
            this.Iniciar();
        }

        private void Iniciar()
        {
            // From a BaseDirectory like .../bin/Debug/net48/, two GetDirectoryName steps give
            // .../bin/Debug, so this is Debug; the five .. steps below climb to the folder holding
            // tests and stubs.
            string configuracion = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(AppContext.BaseDirectory)));
            string exe = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "stubs", "KNmRprocWCF", "bin", configuracion, "net48", "KNmRprocWCF.exe");
            ProcessStartInfo inicio = new ProcessStartInfo("mono", exe + " " + this.Puerto);
            inicio.RedirectStandardOutput = true;
            this.proceso = Process.Start(inicio);
            ManualResetEventSlim escuchando = new ManualResetEventSlim();
            this.proceso.OutputDataReceived += (sender, e) =>
            {
                // Lines arrive on another thread, hence the lock; the buffer is never cleared, so
                // it keeps lines across restarts.
                lock (this.salida) { this.salida.AppendLine(e.Data); }
                if (e.Data != null && e.Data.Contains("escuchando"))
                {
                    escuchando.Set();
                }
            };
            this.proceso.BeginOutputReadLine();
            // Waits up to 30 seconds for the stub's escuchando line, printed after its host opens.
            if (!escuchando.Wait(30000))
            {
                throw new InvalidOperationException("KNmRprocWCF no inició: " + this.Salida);
            }
        }

        public void Dispose()
        {
            this.proceso.Kill();
            this.proceso.WaitForExit();
        }
    }
}
