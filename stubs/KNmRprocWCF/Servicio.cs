// Stand-in for the application server's service IKNmRprocWCF: one instance per session, answering
// every call from its input and the session's state (user, company and providers kept in memory).
using KNmRprocBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace KNmRprocWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class Servicio : IKNmRprocWCF
    {
        private string usuario;
        private Object empresa;
        private Dictionary<string, Object> registros = new Dictionary<string, Object>();
        private Dictionary<string, Object> parametros = new Dictionary<string, Object>();

        private void ValidaSesion()
        {
            if (this.usuario == null)
            {
                throw new FaultException("sesión no iniciada");
            }
        }

        public int ProgramLogin(Object[] pDataIN, out Object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || String.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Debe ingresar el usuario";
                return 1;
            }
            this.usuario = Convert.ToString(pDataIN[0]);
            pDataOUT = new Object[] { this.usuario };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(Object[] pDataIN)
        {
            this.ValidaSesion();
            this.empresa = pDataIN[0];
        }

        public int Generic(Object[] pDataIN, out Object[] pDataOUT)
        {
            this.ValidaSesion();
            List<Object> datos = new List<Object>();
            datos.Add(this.usuario);
            datos.Add(this.empresa);
            datos.AddRange(pDataIN);
            pDataOUT = datos.ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            this.ValidaSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.ValidaSesion();
            Console.WriteLine("ActualizarSalidas " + this.usuario + " " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(Object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object[] pDataOUT)
        {
            this.ValidaSesion();
            pDataOUT = new Object[pArrPrograma.Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pStParams + "/" + pArrPrograma[i] + ".exe";
            }
        }

        public int GenerarRMT(Object[] pDataIN)
        {
            this.ValidaSesion();
            return pDataIN.Length;
        }

        public int EjecutarSQL(Object[] pDataIN, out Object[] pDataOUT, out string pStError)
        {
            this.ValidaSesion();
            pDataOUT = null;
            if (String.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "La sentencia está vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            this.ValidaSesion();
            this.registros[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object[] Params, ref Object OwnerData)
        {
            this.ValidaSesion();
            Object datos;
            this.registros.TryGetValue(ProviderName, out datos);
            Object[] arreglo = datos as Object[];
            RecsOut = (arreglo != null) ? arreglo.Length : (datos == null ? 0 : 1);
            List<Object> recibido = new List<Object>();
            recibido.Add(CommandText);
            recibido.AddRange(Params);
            OwnerData = recibido.ToArray();
            return datos;
        }

        public Object AS_GetProviderNames()
        {
            this.ValidaSesion();
            return new List<Object>(this.registros.Keys).ToArray();
        }

        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            this.ValidaSesion();
            if (String.IsNullOrEmpty(CommandText))
            {
                throw new FaultException("El comando está vacío");
            }
            this.parametros[ProviderName] = Params;
        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            this.ValidaSesion();
            Object datos;
            this.parametros.TryGetValue(ProviderName, out datos);
            return datos;
        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {
            this.ValidaSesion();
            return Row;
        }

        public Object AS_DataRequest(string ProviderName, Object[] Data)
        {
            this.ValidaSesion();
            return Data;
        }
    }
}
