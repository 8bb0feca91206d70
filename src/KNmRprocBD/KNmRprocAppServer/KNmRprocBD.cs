/*
 * Exposes a COM class that takes IAppServer calls from the Midas library and gateway calls, and
 * forwards each one to a WCF channel of type IKNmRprocWCF. Set_Appserver must run first to build
 * the channel from a server and port, and ProgramLogin should follow so that its input is kept for
 * later reconnects. When a transport failure hits some of the calls, InicializaServer rebuilds the
 * channel, replays the stored login, and the call is retried once. Other failures become
 * COMException, with the exception type name joined to either the service message or the fixed
 * inactivity text in Message. Dispose closes the channel, or aborts it if it is faulted.
 */
using KNmRprocBD.ServiceReference;
using Midas;
using System;
using System.Runtime.InteropServices;
namespace KNmRprocBD
{

/// <summary>
/// AutoDual makes COM interop generate a dual class interface, so COM clients can bind to these
/// members either early or late through the ProgId.
/// </summary>
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.AutoDual)]
[Guid("FC3C7549-7263-4BB8-BB9E-F51206945927")]
[ProgId("KNmRprocBD.KNmRproc")]
  public class KNmRproc : IRemoteGateway,IAppServer,System.IDisposable 
   {

       /// <summary>
       /// Added after the exception type name for timeouts and for some communication failures. The
       /// AS_ methods and Generic add it with no separator, while the other gateway methods put two
       /// spaces first.
       /// </summary>
       private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
       
    /// <summary>
    /// Stays null until Set_Appserver runs. A call made before that throws NullReferenceException
    /// inside the try, and the general catch turns it into a COMException.
    /// </summary>
    private IKNmRprocWCF com;

    /// <summary>
    /// Holds the login input from the last ProgramLogin call, so that InicializaServer can replay
    /// the same login after the channel is rebuilt.
    /// </summary>
    private Object g_data_in;
    /// <summary>
    /// Takes the output of a replayed login, which is not read anywhere else here.
    /// </summary>
    private Object g_data_out;
    /// <summary>
    /// Takes the error text of a replayed login. It becomes the COMException message when that
    /// login returns 1.
    /// </summary>
    private String g_Txterror;
    /// <summary>
    /// Server and port from the last Set_Appserver call, which InicializaServer reuses to rebuild
    /// the channel.
    /// </summary>
    private String g_servidor;
    private String g_puerto;


    public KNmRproc()
    {}

    /// <summary>
    /// Treats only a return value of 1 as a failed login. ProgramLogin returns 0 on communication
    /// or timeout failures, so a failed reconnect does not throw here, and the retried call that
    /// follows raises its own exception instead.
    /// </summary>
    private void InicializaServer()
    {
        this.Set_Appserver(this.g_servidor, this.g_puerto);
        int i = ProgramLogin(this.g_data_in,out this.g_data_out, out this.g_Txterror);
        if (i == 1)
        {
            throw new System.Runtime.InteropServices.COMException(this.g_Txterror);
        }
    }

    #region IAppServer Members

    public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,out int ErrorCount, ref object OwnerData)
    {
        // FaultException derives from CommunicationException, so its catch must stay above the
        // CommunicationException one. That order reports service-side faults as they are and saves
        // the reconnect and retry for transport failures. An exception raised inside a catch block
        // is not handled by the catch clauses next to it, so a failed retry leaves the method
        // without being wrapped.
        try
        {
            Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

            // A null result is returned as DBNull.Value, which COM interop marshals as a Null
            // variant rather than an Empty one.
            if (obj == null)
            {
                return System.DBNull.Value;
            }
            else
            {
                return obj;
            }
     }
     catch (System.ServiceModel.FaultException faultEx)
     {
        throw new System.Runtime.InteropServices.COMException(faultEx.Message);
     }
     catch (System.ServiceModel.CommunicationException commException)
     {
        // Reconnects and replays the login, then tries once more with the same arguments.
        // ErrorCount and OwnerData take their values from this second call.
        this.InicializaServer();
        Object obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

        if (obj == null)
        {
            return System.DBNull.Value;
        }
        else
        {
            return obj;
        }
     }
     catch (System.TimeoutException TimeoutEx)
     {
        // A timeout is not retried here, unlike in AS_GetRecords.
        throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
     }
     catch (System.Exception ex)
     {
         throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
     }
    }

    /// <summary>
    /// Adjusts the inputs before sending them. A null CommandText becomes "". Params is wrapped in
    /// a one-element array unless it is already an object array. For example, DBNull gives {""}, 5
    /// gives {5}, and an array {a, b} is passed unchanged.
    /// </summary>
    public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
    {
        if (CommandText== null){
            CommandText = "";
        }
        if (Params is System.DBNull)
        {
            Params = "";
        }
        Object[] arrayParams;
    	if (Params is Object[] && !(Params is System.DBNull)) 
	    {
            arrayParams = (Object[])Params;
        }
        else 
        {
            arrayParams = new Object[1]; 
            arrayParams[0]=Params;
        }
        try
        {
            Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrayParams, ref OwnerData);
            // After every successful call, Params is set to "". The caller therefore never gets
            // back the array that the service may have changed.
            Params = "";
            return obj;
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            this.InicializaServer();
            Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrayParams, ref OwnerData);
            Params = "";
            return obj;
        }
        catch (System.TimeoutException TimeoutEx)
        {
            // In this method a timeout is handled the same way as a transport failure: reconnect,
            // then one retry.
            this.InicializaServer();
            Object obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arrayParams, ref OwnerData);
            Params = "";
            return obj;
        }
        catch (System.Exception ex)
	    {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
	    }
    }

    /// <summary>
    /// DBNull becomes the array {""}. Any other value is cast to an object array outside the try,
    /// so a value that is not an array throws InvalidCastException directly instead of a
    /// COMException.
    /// </summary>
    public object AS_DataRequest(string ProviderName, object Data)
     {
         Object[] arrayData;
         if (!(Data is System.DBNull))
         {
             arrayData = (Object[])Data;
         }
         else 
         {
             arrayData =new Object[1];
             arrayData[0]="";
         }
        try
        {
            return com.AS_DataRequest(ProviderName, arrayData);
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            // Reconnects and retries once. A timeout is reported without a retry.
            this.InicializaServer();
            return com.AS_DataRequest(ProviderName, arrayData);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
     }

    /// <summary>
    /// Uses the same pattern as AS_DataRequest: faults keep their service message, transport
    /// failures lead to a reconnect and one retry, and timeouts are reported with Message.
    /// </summary>
    public object AS_GetProviderNames()
    {
        try
        {
            return com.AS_GetProviderNames();
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            this.InicializaServer();
            return com.AS_GetProviderNames();
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// OwnerData is passed by reference. A retry after reconnecting overwrites whatever the failed
    /// call may have written to it.
    /// </summary>
    public object AS_GetParams(string ProviderName, ref object OwnerData)
    {
        try
        {
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            this.InicializaServer();
            return com.AS_GetParams(ProviderName, ref OwnerData);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Row is passed on unchanged, without the array conversion that AS_GetRecords and
    /// AS_DataRequest apply.
    /// </summary>
    public object AS_RowRequest(string ProviderName, object Row, int RequestType,ref object OwnerData)
    {
        try
        {
            return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            this.InicializaServer();
            return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// Transport failures are not retried here. The communication error message is passed on as the
    /// COMException text.
    /// </summary>
    public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
    {
        try
         {
           com.AS_Execute(ProviderName,CommandText,ref Params, ref OwnerData);
                         
        }
             catch (System.ServiceModel.FaultException faultEx)
         {
             throw new System.Runtime.InteropServices.COMException(faultEx.Message);
         }
         catch (System.ServiceModel.CommunicationException commException)
         {
             throw new System.Runtime.InteropServices.COMException(commException.Message);
         }
         catch (System.TimeoutException TimeoutEx)
         {
             throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
         }
         catch (System.Exception ex)
         {
             throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
         }
    }
    #endregion

    #region IRemoteGateway Members

    /// <summary>
    /// Stores the endpoint so that InicializaServer can rebuild the channel later. It then replaces
    /// com with the channel obtained from the ServiceWrapper for that server and port.
    /// </summary>
    public void Set_Appserver(string servidor, string puerto)
    {
        this.g_servidor = servidor;
        this.g_puerto = puerto;
        this.com = new KactusDiscovery.ServiceWrapper<IKNmRprocWCF>(servidor, puerto).Channel;
    }

    /// <summary>
    /// Stores the input before casting it, so the value kept for replay is the raw object even if
    /// the cast fails. A failed cast goes to the general catch, whose COMException carries only the
    /// message and no type name.
    /// </summary>
    public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
    {
        Object[] arrayDataIn;
        Object[] arrayDataOut;
        try
        {
            this.g_data_in = p_data_in;
            arrayDataIn = (Object[]) p_data_in;
            int i = com.ProgramLogin(arrayDataIn, out arrayDataOut, out p_txtError);
            p_data_out = arrayDataOut;
            return i;
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {

            // Transport and timeout failures do not throw. They return 0, put the failure message
            // in p_txtError, and set p_data_out to a boxed 0 instead of an array.
            p_data_out = 0;
            p_txtError = commException.Message;
            return 0;
        }
        catch (System.TimeoutException TimeoutEx)
        {
            p_data_out = 0;
            p_txtError = TimeoutEx.Message;
            return 0;
           
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.Message);
        }
    }

    /// <summary>
    /// DBNull becomes {""}, as in AS_DataRequest. Transport failures are not retried, and every
    /// failure becomes a COMException.
    /// </summary>
    public int Generic(object pDataIN, out object pDataOUT)
    {
        Object[] arrayDataIn;
        Object[] arrayDataOut;
        if (pDataIN is System.DBNull)
        {
            arrayDataIn = new Object[1];
            arrayDataIn[0] = "";
        }
        else 
        {
            arrayDataIn = (Object[])pDataIN;
        }
        try
        {
            int i = com.Generic(arrayDataIn, out arrayDataOut);
            pDataOUT = arrayDataOut;
            return i;
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            throw new System.Runtime.InteropServices.COMException(commException.GetType().FullName + Message);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
        }
    }

    /// <summary>
    /// The messages built here put two spaces between the type name and the text.
    /// </summary>
    public DateTime BuscarFechaServidor()
    {
        try
        {
            return com.BuscarFechaServidor();
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            throw new System.Runtime.InteropServices.COMException(commException.GetType().FullName + "  " + Message);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + "  " + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    /// <summary>
    /// No reconnect happens here. Any failure is passed to the COM caller as a COMException.
    /// </summary>
    public void ActualizarSalidas(string pStCodProg)
    {
        try
        {
            com.ActualizarSalidas(pStCodProg);
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            throw new System.Runtime.InteropServices.COMException(commException.GetType().FullName + "  " + Message);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + "  " + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    /// <summary>
    /// pArrPrograma must be an object array. Otherwise the cast fails and the general catch reports
    /// InvalidCastException.
    /// </summary>
    public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
    {
        Object[] arrayPrograma;
        Object[] arrayDataOut;
        try
        {
            arrayPrograma = (Object[]) pArrPrograma;
            com.BuscarPathProgramaArreglo(arrayPrograma, pStParams, pStTipUsua, pStCodUsua, out arrayDataOut);
            pDataOUT = arrayDataOut;
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            throw new System.Runtime.InteropServices.COMException(commException.GetType().FullName + "  " + Message);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + "  " + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    /// <summary>
    /// Returns the service's integer result unchanged, with no retry.
    /// </summary>
    public Int32 GenerarRMT(object pDataIN)
    {
        Object[] arrayDataIn;
        try
        {
            arrayDataIn = (Object[]) pDataIN;
            return com.GenerarRMT(arrayDataIn);
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            throw new System.Runtime.InteropServices.COMException(commException.GetType().FullName + "  " + Message);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + "  " + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    /// <summary>
    /// Sends the array and has no result. Failures are reported only as COMException.
    /// </summary>
    public void AsignaEmpresa(object pDataIN)
    {
        Object[] arrayDataIn;
        try
        {
            arrayDataIn = (Object[]) pDataIN;
            com.AsignaEmpresa(arrayDataIn);
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            throw new System.Runtime.InteropServices.COMException(commException.GetType().FullName + "  " + Message);
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + "  " + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }

    /// <summary>
    /// On a transport failure, it reconnects, casts the input again and runs the statement once
    /// more. pDataOUT and pStError then come from that second call.
    /// </summary>
    public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
    {
        Object[] arrayDataIn;
        Object[] arrayDataOut;
        try
        {
            arrayDataIn = (Object[]) pDataIN;
            int i = com.EjecutarSQL(arrayDataIn, out arrayDataOut, out pStError);
            pDataOUT = arrayDataOut;
            return i;
        }
        catch (System.ServiceModel.FaultException faultEx)
        {
            throw new System.Runtime.InteropServices.COMException(faultEx.Message);
        }
        catch (System.ServiceModel.CommunicationException commException)
        {
            this.InicializaServer();
            arrayDataIn = (Object[]) pDataIN;
            int s = com.EjecutarSQL(arrayDataIn, out arrayDataOut, out pStError);
            pDataOUT = arrayDataOut;
            return s;
        }
        catch (System.TimeoutException TimeoutEx)
        {
            throw new System.Runtime.InteropServices.COMException(TimeoutEx.GetType().FullName + "  " + Message);
        }
        catch (System.Exception ex)
        {
            throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
        }
    }
    #endregion

    #region Eventos

     private void OnChannelFaulted(object sender, EventArgs e)
    {
     }
    #endregion

    #region IDisposable Members
    /// <summary>
    /// A faulted WCF channel cannot be closed cleanly, because Close would throw, so it is aborted.
    /// A healthy channel gets an orderly Close. Nothing happens if Set_Appserver never ran.
    /// </summary>
    public void Dispose()
        {
       if (this.com != null)
        {
           if (((System.ServiceModel.IClientChannel)(this.com)).State == System.ServiceModel.CommunicationState.Faulted)
            {
                ((System.ServiceModel.IClientChannel)(this.com)).Abort();
            }
            else
            {
                ((System.ServiceModel.IClientChannel)(this.com)).Close();
            }
        }
        }
    #endregion
 }
}
