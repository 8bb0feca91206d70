/*
 * COM-visible contract, under a fixed interface GUID, for the gateway calls that KNmRproc passes
 * on to a remote service. Its members take loosely typed object arguments, which the
 * implementation casts to object arrays.
 */
using System.Runtime.InteropServices;

namespace KNmRprocBD
{

        [Guid("6B50B00F-B811-4968-BA23-E6F3F907C7DD")]
        [ComVisible(true)]
        public interface IRemoteGateway
        {
        /// <summary>
        /// Must run first: it builds the channel that every other member of KNmRproc calls through.
        /// </summary>
        void Set_Appserver(string servidor, string puerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        }
    }
