/*
 * KNmMcsop is a COM class that forwards every call to a WCF channel held in com. It converts
 * COM-style arguments such as DBNull and plain object into the object[] shapes the contract
 * expects, and turns WCF failures into COMException. Set_Appserver must run first to create the
 * channel, and ProgramLogin records its input so InicializaServer can rebuild the channel and log
 * in again. Some methods use that to retry once after a CommunicationException, while others only
 * rethrow. Dispose closes the channel, or aborts it when it is faulted.
 */
namespace KNmMcsopBD
{
    using System;
    using Midas;
    using System.Runtime.InteropServices;
    using KactusDiscovery;
    using System.ServiceModel;

    /// <summary>
    /// AutoDual exposes the class's public methods to COM through a dual interface, and the ProgId
    /// lets COM clients create the object by name.
    /// </summary>
    [Guid("4270739D-B4FC-41BD-975E-34CCE70AB913"), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ProgId("KNmMcsopBD.KNmMcsop")]
    public class KNmMcsop : IAppServerProxy, IAppServer, IDisposable
    {
        /// <summary>
        /// Stays null until Set_Appserver runs. Calls made before then fail inside the try blocks
        /// and surface as a wrapped COMException.
        /// </summary>
        private KNmMcsopBD.ServiceReference.IKNmMcsopWCF com;
        /// <summary>
        /// Last input passed to ProgramLogin, replayed by InicializaServer to log in again on a new
        /// channel.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login. Only g_Txterror is read afterwards, and only
        /// as the text of the COMException thrown when the replay returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, kept so InicializaServer can build an
        /// equivalent channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Spanish text, telling the user that the inactivity time was exceeded and to sign in
        /// again, appended to the exception type name for timeouts and some communication errors.
        /// Some methods join the two with two spaces and others with no separator.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// A null result is returned as DBNull.Value, so the COM caller receives a null variant
        /// rather than an empty reference.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries exactly once. Any exception from the retry leaves this
                // catch block as it is, without being wrapped in a COMException.
                this.InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (TimeoutException exception3)
            {
                // On a timeout the channel is rebuilt, but the call is not repeated. The caller
                // gets a COMException and must call again.
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            // A DBNull argument becomes { "" }, and anything else must already be an object[]. The
            // cast sits outside the try, so a wrong type raises InvalidCastException unwrapped.
            object[] objArray;
            if (!(Data is DBNull))
            {
                objArray = (object[]) Data;
            }
            else
            {
                objArray = new object[] { "" };
            }
            try
            {
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// Unlike most forwarding methods, this one does not reconnect on a CommunicationException;
        /// every failure ends in a COMException.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // Retries once after reconnecting; the same pattern is used in AS_GetProviderNames
                // and AS_RowRequest.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // Normalizes COM inputs before the call. A null CommandText becomes "", and DBNull
            // Params becomes "", which is then wrapped as { "" }. Any non-array value is wrapped
            // the same way, so Params = 5 is sent as { 5 }, while an object[] is sent as it is.
            if (CommandText == null)
            {
                CommandText = "";
            }
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] objArray = Params is object[] ? (object[]) Params : new object[] { Params };
            try
            {
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                // Whatever the server wrote back into objArray is dropped, and the caller's Params
                // is always set to "" after a successful call.
                Params = "";
                return result;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// No retry after any failure. The cast is inside the try, so a non-array argument ends up
        /// as a COMException carrying the InvalidCastException type name.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                this.com.AsignaEmpresa((object[]) pDataIN);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// The contract returns object[], which is assigned to the COM-facing out object. Failures
        /// are reported only as COMException, with no reconnect.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] objArray;
                this.com.BuscarPathProgramaArreglo((object[]) pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out objArray);
                pDataOUT = objArray;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            // Declared outside the try so the retry in the CommunicationException handler can
            // reuse it.
            object[] objArray = null;
            try
            {
                int num = this.com.EjecutarSQL((object[]) pDataIN, out objArray, out pStError);
                pDataOUT = objArray;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                int num = this.com.EjecutarSQL((object[]) pDataIN, out objArray, out pStError);
                pDataOUT = objArray;
                return num;
            }
            catch (TimeoutException exception3)
            {
                // Rebuilds the channel so the next call can succeed, but still reports this call
                // as failed.
                this.InicializaServer();
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] objArray;
            // Same DBNull-to-{ "" } conversion as AS_DataRequest, with the cast outside the try.
            // This method never reconnects.
            if (pDataIN is DBNull)
            {
                objArray = new object[] { "" };
            }
            else
            {
                objArray = (object[]) pDataIN;
            }
            try
            {
                object[] objArray2;
                int num = this.com.Generic(objArray, out objArray2);
                pDataOUT = objArray2;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + exception4.Message);
            }
        }

        /// <summary>
        /// The cast to object[] happens inside the try, so a wrong argument type becomes a
        /// COMException.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return this.com.GenerarRMT((object[]) pDataIN);
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                throw new COMException(exception2.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException exception3)
            {
                throw new COMException(exception3.GetType().FullName + "  " + this.Message);
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.GetType().FullName + "  " + exception4.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver values, then replays the stored
        /// login. Because ProgramLogin turns communication errors and timeouts into a return of 1,
        /// an unreachable server surfaces here as a COMException with that error text. The callers'
        /// retry only runs if this does not throw.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_valueA, this.g_valueB);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so the input is kept for replay even when this login
                // fails.
                this.g_data_in = p_data_in;
                object[] pDataOUT;
                int num = this.com.ProgramLogin((object[]) p_data_in, out pDataOUT, out p_txtError);
                p_data_out = pDataOUT;
                return num;
            }
            catch (FaultException exception)
            {
                throw new COMException(exception.Message);
            }
            catch (CommunicationException exception2)
            {
                // Communication errors and timeouts are returned rather than thrown: the code is
                // 1, the output is a boxed 0, and the message goes into p_txtError.
                // InicializaServer depends on this result code.
                p_data_out = 0;
                p_txtError = exception2.Message;
                return 1;
            }
            catch (TimeoutException exception3)
            {
                p_data_out = 0;
                p_txtError = exception3.Message;
                return 1;
            }
            catch (Exception exception4)
            {
                throw new COMException(exception4.Message);
            }
        }

        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;
            // Replaces the channel in com with the one produced by a ServiceWrapper built from the
            // two values. The previous channel is not closed here.
            this.com = new ServiceWrapper<KNmMcsopBD.ServiceReference.IKNmMcsopWCF>(valueA, valueB).Channel;
        }

        public void Dispose()
        {
            if (this.com != null)
            {
                // WCF channel proxies implement IClientChannel, which is what exposes State, Abort
                // and Close.
                IClientChannel channel = (IClientChannel) this.com;
                // A faulted channel cannot be closed gracefully, because Close would throw. It is
                // aborted instead.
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
    }
}
