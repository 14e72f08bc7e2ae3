/*
 * Exposes a remote WCF service's operations to COM clients by forwarding each call to a channel
 * proxy and turning most .NET exceptions into COMException. Set_Appserver must run first to build
 * the proxy in com. ProgramLogin should run next, because its input is kept in g_data_in for later
 * reconnects. Some calls recover from a CommunicationException or TimeoutException through
 * InicializaServer, which rebuilds the channel from the stored host and port and replays that
 * login; the call is then repeated once. Dispose releases whichever channel com holds at that
 * moment.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

using Midas;
using KactusDiscovery;

namespace KNmTarifBD
{   
    /// <summary>   
    /// The main interface that this COM wrapper will expose
    /// </summary>
    [ComVisible(true), Guid("7F7B097F-3A30-49A1-B6FA-837F8E179D79"), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmTarifBD.KNmTarif")]
    public class KNmTarif :IKNmTarif, IAppServer, IDisposable
    {
        /// <summary>
        /// Current proxy. It stays null until Set_Appserver runs and is replaced on every
        /// Set_Appserver call, including the calls made by InicializaServer.
        /// </summary>
        private ServiceReference.IKNmTarifWCF com;
        /// <summary>
        /// Login input kept by ProgramLogin so InicializaServer can log in again on a fresh
        /// channel; g_data_out and g_Txterror only receive that replayed login's outputs.
        /// </summary>
        private Object g_data_in;
        private Object g_data_out;
        private String g_Txterror;

        /// <summary>
        /// Endpoint kept from Set_Appserver so InicializaServer can rebuild the channel without the
        /// COM caller.
        /// </summary>
        private String g_host;
        private String g_port;

        /// <summary>
        /// Fixed inactivity-timeout text that is appended to the exception type name when a call
        /// fails by timeout or communication error and is not repeated.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region IAppServer Members

        /// <summary>
        /// Forwards a provider update. On a communication or timeout failure it reconnects and
        /// repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object loReturn;
            try
            {
                loReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as VT_NULL
                // rather than an empty variant.
                if (loReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return loReturn;
                }
            }
            catch (FaultException fault)
            {
                // FaultException derives from CommunicationException, so this handler has to come
                // before that one. A fault sent by the service becomes a COMException with the
                // service's text instead of starting a reconnect.
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The repeat runs inside a catch block, so an exception from it leaves the method
                // as its own type, not as a COMException.
                loReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (loReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return loReturn;
                }
            }
            catch (TimeoutException)
            {
                InicializaServer();
                loReturn = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (loReturn == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return loReturn;
                }
            }
            catch (Exception ex)
            {
                // The type name and the message are joined with no separator, e.g.
                // "System.InvalidCastException" followed directly by "Specified cast is not
                // valid.".
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Puts the COM arguments into the shapes the contract expects before forwarding: a null
        /// CommandText becomes "" and Params is always sent as an object array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // DBNull becomes "" and is wrapped below, so the service receives { "" }; any other
            // non-array value, e.g. 5, is sent as { 5 }.
            if (Params is System.DBNull)
            {
                Params = "";
            }
            object[] lParams;
            if (Params is Object[] && !(Params is System.DBNull))
                lParams = (object[])Params;
            else
            {
                lParams = new object[1];
                lParams[0] = Params;
            }

            object loReturn;
            try
            {
                loReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                // The caller's Params is set to "" after each successful call, so values the
                // service writes back into lParams are not returned through it.
                Params = "";
                return loReturn;

            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                loReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return loReturn;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                loReturn = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref lParams, ref OwnerData);
                Params = "";
                return loReturn;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Data must be DBNull, which is sent as { "" }, or an object array. The cast sits before
        /// the try, so an InvalidCastException for any other value reaches the caller without being
        /// wrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lData;
            if (!(Data is DBNull))
            {
                lData = (Object[])Data;
            }
            else
            {
                lData = new object[1];
                lData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, lData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures are retried here; a timeout is reported with the
                // fixed inactivity text instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, lData);
            }
            catch (TimeoutException timeo)
            {
                // The timeout's own message is replaced, so callers see the type name followed by
                // Message.
                throw new COMException(timeo.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Follows the same failure handling as AS_DataRequest: it reconnects once for
        /// communication errors and reports timeouts with the inactivity text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other provider calls, this one never reconnects: a communication failure
        /// becomes a COMException that carries the failure's own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region Funciones

        /// <summary>
        /// Logs in through the service and returns its integer result. A communication or timeout
        /// failure does not throw; the method returns 0, sets p_data_out to the boxed integer 0 and
        /// puts the exception message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call so the input survives even a failed login and can still
                // be replayed by InicializaServer.
                g_data_in = p_data_in;
                Object[] pDataOUT;
                // p_data_in must be an object array; a null value passes through the cast as null.
                int liResult = com.ProgramLogin((Object[])p_data_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return liResult;
                
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                p_data_out = 0;
                p_txtError = comm.Message;
                return 0;
            }
            catch (TimeoutException timeo)
            {
                p_data_out = 0;
                p_txtError = timeo.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// pDataIN must be DBNull, which is sent as { "" }, or an object array. No failure here
        /// reconnects: communication and timeout errors both become the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] lsDatain;
            if (pDataIN is DBNull)
            {
                lsDatain = new Object[1];
                lsDatain[0] = "";
            }
            else
            {
                lsDatain = (Object[])(pDataIN);
            }
            try
            {
                Object[] lResult;
                int liResult = com.Generic(lsDatain, out lResult);
                pDataOUT = lResult;
                return liResult;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.GetType().FullName + Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Every failure becomes a COMException with two spaces between the type name and the text,
        /// e.g. "System.TimeoutException" + "  " + Message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(String pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The cast of pArrPrograma sits inside the try, so a value of the wrong type surfaces as a
        /// COMException naming System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                Object[] lpSalida;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lpSalida);
                pDataOUT = lpSalida;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same handling as BuscarFechaServidor, with no retry; pDataIN must be an object array.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                
                return com.GenerarRMT((Object[])pDataIN);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same handling as GenerarRMT; the service result is void, so success is known only by the
        /// absence of an exception.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((Object[])pDataIN);
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException comm)
            {
                throw new COMException(comm.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeo)
            {
                throw new COMException(timeo.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Like AS_ApplyUpdates, this reconnects and repeats the request once on a communication or
        /// timeout failure. pDataIN is cast again in the repeat, and an exception from the repeat
        /// is not wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            try
            {
                Object[] pDataOuta;
                int result = com.EjecutarSQL((Object[])pDataIN, out pDataOuta, out pStError);
                pDataOUT = pDataOuta;
                return result;
            }
            catch (FaultException fault)
            {
                throw new COMException(fault.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                Object[] pDataOuta;
                int result = com.EjecutarSQL((Object[])pDataIN, out pDataOuta, out pStError);
                pDataOUT = pDataOuta;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                Object[] pDataOuta;
                int result = com.EjecutarSQL((Object[])pDataIN, out pDataOuta, out pStError);
                pDataOUT = pDataOuta;
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// COM creates instances through the ProgId with this parameterless constructor, and no
        /// channel exists until Set_Appserver is called.
        /// </summary>
        public KNmTarif()
        {
        }

        /// <summary>
        /// Rebuilds the channel and logs in again with the saved input. Only a result of 1 raises a
        /// COMException with the login's error text. Any other result, including the 0 that
        /// ProgramLogin returns when it cannot reach the server, lets the caller go on to repeat
        /// its request.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            { throw new COMException(g_Txterror); }
        }

        /// <summary>
        /// Keeps host and port for InicializaServer and replaces com with the Channel of a new
        /// ServiceWrapper built for that endpoint.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {

            g_host = host;
            g_port = port;
            com = new ServiceWrapper<ServiceReference.IKNmTarifWCF>(host, port).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #region IDisposable Members

        /// <summary>
        /// Releases only the channel that com currently holds. A faulted channel is aborted because
        /// Close on a faulted WCF channel throws; any other state is closed normally so its session
        /// can end.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }
        }

        #endregion
    }
}
