/*
 * Exposes a WCF session service to COM clients through IKSlCareq and the IAppServer provider
 * protocol, converting variant arguments (mostly DBNull or boxed object arrays) into the object[]
 * shapes the contract expects and forwarding them over one shared channel. Exceptions raised by
 * each forwarded call are mostly rethrown as COMException. Set_Appserver must run first to build
 * the channel, and ProgramLogin then records the login payload. InicializaServer uses those stored
 * endpoint values and that payload to rebuild the channel and log in again, which several methods
 * do before a single retry after a transport failure. Dispose closes or aborts the current
 * channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;

namespace KSlCareqBD
{
    /// <summary>
    /// The Guid fixes this interface's COM identity, and the declaration order of its members sets
    /// the COM vtable layout, so adding or reordering members changes what clients compiled against
    /// it call.
    /// </summary>
    [ComVisible(true)]
    [Guid("FCDF90C4-0A19-4B2B-8938-BADFA0DB38A8")]
    public interface IKSlCareq
    {
        /// <summary>
        /// Must be the first call on a new instance, because every other member uses the channel it
        /// builds.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// Its payload is kept by the implementing class and replayed whenever that class
        /// reconnects.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual exposes every public member, Set_Appserver and the IAppServer methods included, to
    /// early- and late-bound clients. The ProgId lets scripts create the object by name through the
    /// public parameterless constructor.
    /// </summary>
    [Guid("ED01A8BE-B5F0-4C67-94CF-D1AF1BAE5B6E")]
    [ProgId("KSlCareqBD.KSlCareq")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KSlCareq : IKSlCareq, IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, and replaced rather than repaired on each reconnect. It
        /// is cast to IClientChannel to abort or close it.
        /// </summary>
        private ServiceReference.ICareServiceContract com;
        /// <summary>
        /// The last payload handed to ProgramLogin, which InicializaServer replays on reconnect.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Together with g_Txterror, this receives the outputs of a replayed login. Only g_Txterror
        /// is read afterwards, as the COMException message when the replay returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        private string g_address;
        private string g_service;
        /// <summary>
        /// Appended directly after the exception type name in the IAppServer methods and Generic,
        /// and after two spaces in the other IKSlCareq methods. The COM caller sees, for example,
        /// System.TimeoutException followed by this text.
        /// </summary>
        private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Leaves com null. Calling a forwarding method before Set_Appserver makes the channel call
        /// throw NullReferenceException, which that method's general catch rethrows as a
        /// COMException.
        /// </summary>
        public KSlCareq()
        {

        }

        /// <summary>
        /// Reconnects by rebuilding the channel from the stored endpoint values and replaying the
        /// last login payload. It therefore needs Set_Appserver and ProgramLogin to have run
        /// successfully once; before that g_address, g_service and g_data_in are still null.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_address, this.g_service);
            // ProgramLogin returns 0 instead of throwing on transport or timeout errors. A replay
            // that cannot reach the server therefore passes this check, and the caller's retry
            // then runs against the new channel.
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new COMException(this.g_Txterror);
            }
        }

        #region IAppServer Members

        /// <summary>
        /// This is a pass-through to the service for the legacy provider protocol. A FaultException
        /// carries a server-side error and is passed on as its message alone. A transport failure
        /// triggers one reconnect and a single retry. A timeout reconnects but is not retried, as
        /// the server may already have applied the delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object res = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value, so the COM caller receives a null variant
                // rather than an empty one.
                if (res == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return res;
                }
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch has to stay
                // ahead of the next one; placed after it, the compiler rejects it as unreachable.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // An exception from the retry is thrown inside a catch block, so it leaves the
                // method unwrapped instead of reaching the general catch below.
                object res = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return res;
                }
            }
            catch (TimeoutException ex)
            {
                this.InicializaServer();
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);

            }
        }

        /// <summary>
        /// Unlike the other provider methods, this one reconnects and retries once on a timeout as
        /// well as on a transport failure.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes the empty string, so the service receives { "" }. A single
            // value such as 5 is sent as { 5 }, and an object array is sent as it is.
            if (Params is DBNull)
            {
                Params = "";
            }
            object[] pParamsIN;
            // Any non-array value, including the empty string set above, is wrapped as a single
            // element.
            if (Params is object[])
            {
                pParamsIN = (object[])Params;
            }
            else
            {
                pParamsIN = new object[] { Params };
            }
            try
            {
                object retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParamsIN, ref OwnerData);
                // Params is reset to an empty string after the call, so whatever the service wrote
                // back into pParamsIN never reaches the caller.
                Params = "";
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                object retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParamsIN, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                // The same request is sent again on the rebuilt channel, so the caller gets
                // records instead of the inactivity error.
                object retorno = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pParamsIN, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] pDataIN;
            if (!(Data is DBNull))
            {
                // This cast runs outside the try, so a Data value that is neither DBNull nor an
                // object array raises InvalidCastException without being wrapped. A null Data
                // passes through as a null array.
                pDataIN = (object[])Data;
            }
            else
            {
                pDataIN = new object[1] { "" };
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, pDataIN);
            }
            catch (TimeoutException ex)
            {
                // Unlike AS_ApplyUpdates, a timeout here does not reconnect, so the next call
                // still uses the current channel.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        /// <summary>
        /// Follows the AS_DataRequest pattern: one reconnect and retry on a transport failure, and
        /// no reconnect on a timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by reference to both the first call and the retry, so the
                // caller gets the value written by whichever call succeeds.
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded as the variant it arrived as, without the DBNull mapping used
                // by AS_DataRequest.
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        /// <summary>
        /// Has no reconnect or retry. A transport failure is reported with its message alone, and
        /// the same channel is kept for later calls.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params goes back to the caller as the service returns it, unlike AS_GetRecords,
                // which resets it.
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        #endregion

        /// <summary>
        /// Every call aborts the previous channel and replaces it with a new one. The two values are
        /// kept so InicializaServer can rebuild the same endpoint after a disconnect.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_address = valueA;
            this.g_service = valueB;
            // On the first call com is null and there is nothing to abort.
            if (this.com != null)
            {
                ((IClientChannel)this.com).Abort();
            }
            // Only the channel is kept; the wrapper object itself goes out of scope when this
            // method returns.
            KactusDiscovery.ServiceWrapper<ServiceReference.ICareServiceContract> wrap =
                new KactusDiscovery.ServiceWrapper<ServiceReference.ICareServiceContract>(valueA, valueB);
            this.com = wrap.Channel;
        }

        #region IKSlCareq Members
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so even a payload that fails the cast below is kept for
                // replay.
                this.g_data_in = p_data_in;
                // An InvalidCastException from this cast reaches the general catch, which, unlike
                // most methods here, reports only the message without the type name.
                object[] vdatain = (object[])p_data_in;
                object[] vdataout;
                int respuesta = this.com.ProgramLogin(vdatain, out vdataout, out p_txtError);
                p_data_out = vdataout;
                return respuesta;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException exc)
            {
                // On a transport failure or timeout, p_data_out is the boxed integer 0 rather than
                // an array. The method returns 0 with the exception text in p_txtError, so no
                // exception reaches the COM caller.
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (TimeoutException exc)
            {
                p_data_out = 0;
                p_txtError = exc.Message;
                return 0;
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as { "" }. The cast for any other input runs outside the try, so a
        /// non-array value throws InvalidCastException unwrapped.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] lArrayIN;
            if (pDataIN is DBNull)
            {
                lArrayIN = new object[1] { "" };
            }
            else
            {
                lArrayIN = (object[])pDataIN;
            }
            try
            {
                object[] lArrayOUT;
                int res = this.com.Generic(lArrayIN, out lArrayOUT);
                pDataOUT = lArrayOUT;
                return res;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A transport failure is reported with the inactivity text and, unlike
                // EjecutarSQL, does not reconnect.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + exGEN.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the DateTime exactly as the service sends it. Failures surface only as
                // COMException, with two spaces between the type name and the text.
                return this.com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + "  " + exGEN.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Nothing is returned, so a thrown COMException is the caller's only sign of
                // failure.
                this.com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + "  " + exGEN.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a bad pArrPrograma surfaces as a COMException
                // beginning with System.InvalidCastException. A DBNull argument fails the same
                // way, because it is not mapped to { "" } as in Generic.
                object[] lArrayIN = (object[])pArrPrograma;
                object[] lArrayOUT;
                this.com.BuscarPathProgramaArreglo(lArrayIN, pStParams, pStTipUsua, pStCodUsua, out lArrayOUT);
                pDataOUT = lArrayOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + "  " + exGEN.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // Follows the same cast rule as BuscarPathProgramaArreglo. The int result comes
                // from the service and is returned unchanged.
                object[] lArrayIN = (object[])pDataIN;
                return this.com.GenerarRMT(lArrayIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + "  " + exGEN.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] lArrayIN = (object[])pDataIN;
                // Nothing is returned, so the caller learns of a failure only through a
                // COMException.
                this.com.AsignaEmpresa(lArrayIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + "  " + exGEN.Message);
            }
        }

        /// <summary>
        /// EjecutarSQL is the only method in this interface that reconnects and retries once on
        /// CommunicationException. A second failure escapes without being wrapped. A
        /// TimeoutException reconnects but is not retried, as the server may already have run
        /// the statement.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] lArrayIN;
            try
            {
                lArrayIN = (object[])pDataIN;
                object[] lArrayOUT;
                int res = this.com.EjecutarSQL(lArrayIN, out lArrayOUT, out pStError);
                pDataOUT = lArrayOUT;
                return res;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                // The cast is repeated because the compiler does not treat lArrayIN as definitely
                // assigned inside a catch block; without it the code does not compile.
                lArrayIN = (object[])pDataIN;
                object[] lArrayOUT;
                int res = this.com.EjecutarSQL(lArrayIN, out lArrayOUT, out pStError);
                pDataOUT = lArrayOUT;
                return res; 
            }
            catch (TimeoutException ex)
            {
                this.InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception exGEN)
            {
                throw new COMException(exGEN.GetType().FullName + "  " + exGEN.Message);
            }
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// A faulted WCF channel throws if you call Close on it, so it has to be aborted. Close can
        /// itself still throw, for example on a timeout; the channel is then aborted and that
        /// exception reaches the caller. Earlier channels were aborted by Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            // com is null when Set_Appserver never ran, and Dispose then does nothing. com is not
            // cleared afterwards.
            if (this.com != null)
            {
                IClientChannel channel = (IClientChannel)this.com;
                if (channel.State == CommunicationState.Faulted)
                {
                    channel.Abort();
                    return;
                }

                try
                {
                    channel.Close();
                }
                catch
                {
                    channel.Abort();
                    throw;
                }
            }
        }

        #endregion
    }
}
