/*
 * Exposes a COM object that forwards each call from a COM client to a WCF service channel. It
 * converts COM variants, such as DBNull or a plain object, into the object arrays the service
 * contract expects. Service faults and unexpected errors are rethrown as COMException.
 * Set_Appserver must run first to create the channel, and ProgramLogin saves its input so that
 * InicializaServer can later rebuild the channel and log in again. Some methods answer a lost
 * connection or timeout by reconnecting and retrying once, while others report a fixed inactivity
 * message. Dispose then closes or aborts the channel.
 */
namespace KNmPcompBD
{
    using System;
    using Midas;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using KNmPcompBD.ServiceReference;
    using KactusDiscovery;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmPcompBD.KNmPcomp")]
    [Guid("9F2A8A1F-4AB9-48D2-B170-2D5AFBA4862B")]
    [ComVisible(true)]
    public class KNmPcomp : IKNmPcomp, IAppServer, IDisposable
    {
        /// <summary>
        /// Channel to the service. It stays null until Set_Appserver runs, so every forwarding
        /// method depends on that call, and InicializaServer replaces it when reconnecting.
        /// </summary>
        IBridgeWcfService com;
        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror receive the outputs of that replayed login.
        /// </summary>
        object g_data_in;
        object g_data_out;

        string g_Txterror;
        /// <summary>
        /// Address and service name kept by Set_Appserver so InicializaServer can rebuild the
        /// channel with the same settings.
        /// </summary>
        string g_direccion;
        string g_servicio;

        /// <summary>
        /// Fixed user-facing text saying the inactivity time was exceeded and asking the user to
        /// log in again. Methods that do not retry append it to the exception type name when the
        /// connection is lost or times out.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        #region "IAppServer Members"

        /// <summary>
        /// Forwards the change set as is. On a communication error or timeout it reconnects and
        /// retries once; an exception raised by that retry propagates unchanged, since sibling
        /// catch clauses do not handle it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                var results = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // instead of an empty reference.
                return (results == null) ? DBNull.Value : results;
            }
            catch (FaultException f)
            {
                // Service faults pass on only their message, while the final handler prefixes the
                // exception type name.
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var results = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (results == null) ? DBNull.Value : results;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var results = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (results == null) ? DBNull.Value : results;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalises Params into an object array before forwarding. For example, Params = 5 is
        /// sent as [5], DBNull is sent as [""], and an existing object[] is sent unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent as an empty string.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] P;
            if (Params is object[] && !(Params is DBNull))
            {
                P = (object[])Params;
            }
            else
            {
                P = new object[1];
                P[0] = Params;
            }

            try
            {
                var results = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                // Params is reset to "" after each call, so the caller's ref argument never
                // receives the array the service may have written back into P.
                Params = "";
                return results;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                var results = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                Params = "";
                return results;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                var results = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref P, ref OwnerData);
                Params = "";
                return results;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// A DBNull payload becomes a one-element array holding "". Any other value must already be
        /// an object[], because the cast runs before the try block and its failure is not wrapped.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] lData;
            if (!(Data is DBNull))
            {
                lData = (object[])Data;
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
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection is retried here; a timeout is reported with the
                // inactivity message instead.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, lData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// Uses the same error handling as AS_DataRequest: reconnect and retry once on a lost
        /// connection, and the inactivity message on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by ref, so whatever the service returns in it flows back to the COM
        /// caller. Retry behaviour matches AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Row and RequestType are forwarded untouched; unlike AS_GetRecords, no DBNull conversion
        /// is applied.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {

            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Never reconnects: a lost connection surfaces as a COMException that carries the
        /// communication error's message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.Message);
            }
            catch (TimeoutException te)
            {
                throw new COMException(te.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region "Implementacion de funciones KNmPcomp"

        /// <summary>
        /// Leaves the channel unset; the COM client is expected to call Set_Appserver next.
        /// </summary>
        public KNmPcomp()
        {

        }

        /// <summary>
        /// Rebuilds the channel from the saved address and service, then repeats the last login
        /// with its saved input. A login result of 1 is raised as a COMException with the error
        /// text the service returned. The retrying catch blocks call it so that the failed
        /// operation runs again on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_direccion, g_servicio);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        public void Set_Appserver(string direccion, string servicio)
        {
            g_direccion = direccion;
            g_servicio = servicio;
            // Each call replaces the current channel with a fresh one built by ServiceWrapper from
            // the given address and service name.
            com = new ServiceWrapper<IBridgeWcfService>(direccion, servicio).Channel;
        }

        /// <summary>
        /// Saves the input before calling, so InicializaServer can replay it later. The input must
        /// be an object[], because it is cast directly.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError)
        {

            try
            {
                g_data_in = p_data_in;
                Object[] lData;
                var results = com.ProgramLogin((Object[])p_data_in, out lData, out p_txtError);
                p_data_out = lData;
                return results;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                // A lost connection or timeout does not throw. It returns 0, sets p_data_out to 0
                // and puts the exception text in p_txtError. InicializaServer, which checks only
                // for 1, then continues to its retry.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        /// <summary>
        /// As in AS_DataRequest, DBNull input becomes [""] and any other input must be an object[].
        /// No reconnect is attempted, and connection or timeout errors report the inactivity
        /// message.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] pData;
            if (pDataIN is DBNull)
            {
                pData = new object[1];
                pData[0] = "";
            }
            else
            {
                pData = (Object[])pDataIN;
            }
            try
            {
                Object[] lData;
                var results = com.Generic(pData, out lData);
                pDataOUT = lData;
                return results;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// Returns the service's date and time. Error messages join the exception type name and the
        /// text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        /// <summary>
        /// Forwards the program code unchanged, with the same error mapping as BuscarFechaServidor.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {

                com.ActualizarSalidas(pStCodProg);

            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// pArrPrograma must be an object[]. The cast sits inside the try, so a wrong type becomes
        /// a COMException whose text starts with System.InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT)
        {
            try
            {
                Object[] lData;
                com.BuscarPathProgramaArreglo((Object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out lData);
                // The service's output array is handed back to the COM caller as a single object.
                pDataOUT = lData;

            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result directly. As in BuscarPathProgramaArreglo, a bad
        /// input type is wrapped as a COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((Object[])pDataIN);

            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The input cast to object[] happens inside the try, so a wrong type is reported
                // as a COMException like other errors.
                com.AsignaEmpresa((Object[])pDataIN);

            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Reconnects on both a lost connection and a timeout: it logs in again through
        /// InicializaServer and repeats the call once with the same input. A failure in that second
        /// call is not wrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT,out string pStError )
        {
            try
            {
                Object[] lDataOut;

                // pStError is an out parameter, so the service's error text reaches the caller
                // alongside the integer result.
                var resultado = com.EjecutarSQL((Object[])pDataIN, out lDataOut,out pStError);
                pDataOUT = lDataOut;

                return resultado;
            }
            catch (FaultException f)
            {
                throw new COMException(f.Message);
            }
            catch (CommunicationException)
            {
                //Cada vez que se publica el servicio caduca la sesión toca reconectar
                InicializaServer();
                Object[] lDataOutNew;
                var resultadoNew = com.EjecutarSQL((Object[])pDataIN, out lDataOutNew, out pStError);
                pDataOUT = lDataOutNew;
                return resultadoNew;
            }
            catch (TimeoutException)
            {
                //Si está inactivo por mucho rato  la sesión expira toca reconectar
                InicializaServer();
                Object[] lDataOutNew;
                // A fresh output array is used for the retry, and only its contents are returned
                // to the caller.
                var resultadoNew = com.EjecutarSQL((Object[])pDataIN, out lDataOutNew, out pStError);
                pDataOUT = lDataOutNew;
                return resultadoNew;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {


        }

        /// <summary>
        /// Does nothing when Set_Appserver never ran. A faulted channel is aborted because closing
        /// a faulted WCF channel throws; any other channel is closed normally.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
        #endregion

    }
}
