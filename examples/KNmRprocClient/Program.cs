/*
 * Command-line example that points the gateway at an application server given by args 0 and 1 and
 * logs in with args 2 and 3. It then prints the server date and, when a fifth argument is given,
 * runs it as SQL and prints the returned items or the error.
 */
using KNmRprocBD;
using System;

namespace KNmRprocClient
{
    public class Program
    {
        public static void Main(string[] args)
        {
            KNmRproc gateway = new KNmRproc();
            gateway.Set_Appserver(args[0], args[1]);
            Object datosSalida;
            string error;
            int i = gateway.ProgramLogin(new Object[] { args[2], args[3] }, out datosSalida, out error);
            // A result of 0 means the login worked; 1 comes with error text in the out string.
            Console.WriteLine("ProgramLogin: " + i + (i == 1 ? " " + error : ""));
            if (i == 0)
            {
                Console.WriteLine("Fecha del servidor: " + gateway.BuscarFechaServidor());
                if (args.Length > 4)
                {
                    i = gateway.EjecutarSQL(new Object[] { args[4] }, out datosSalida, out error);
                    Console.WriteLine("EjecutarSQL: " + i + " " + (i == 1 ? error : String.Join(", ", (Object[])datosSalida)));
                }
            }
            gateway.Dispose();
        }
    }
}
