/*
 * WCF service contract for the client side of the server's operations. It pairs the methods the
 * COM interface exposes with a set of AS_-prefixed provider operations that KNmMcsop also
 * forwards. Parameters here are object[] where the COM side uses object, so the proxy casts or
 * wraps each argument before calling through this contract.
 */
namespace KNmMcsopBD.ServiceReference
{
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;

    /// <summary>
    /// With SessionMode.Required the binding must support sessions, and every call made through one
    /// channel belongs to the same session. A channel rebuilt after a failure therefore starts a
    /// new session, and the proxy logs in again on it.
    /// </summary>
    [ServiceContract(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmMcsopWCF", SessionMode=SessionMode.Required), GeneratedCode("System.ServiceModel", "4.0.0.0")]
    public interface IKNmMcsopWCF
    {
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmMcsopWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        /// <summary>
        /// ServiceKnownType(typeof(object[])) lets object[] values be serialized where a parameter
        /// or result is declared as object or as an array of objects.
        /// </summary>
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmMcsopWCF/AsignaEmpresaResponse"), ServiceKnownType(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmMcsopWCF/BuscarFechaServidorResponse")]
        DateTime BuscarFechaServidor();
        /// <summary>
        /// The program array goes out, and the matching result comes back as a separate out array.
        /// The three string parameters are passed through unchanged.
        /// </summary>
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmMcsopWCF/BuscarPathProgramaArregloResponse"), ServiceKnownType(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmMcsopWCF/EjecutarSQLResponse"), ServiceKnownType(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/Generic", ReplyAction="http://kactus/IKNmMcsopWCF/GenericResponse"), ServiceKnownType(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/GenerarRMT", ReplyAction="http://kactus/IKNmMcsopWCF/GenerarRMTResponse"), ServiceKnownType(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        /// <summary>
        /// The ref parameters are sent with the request and replaced by the reply's values.
        /// OwnerData therefore round-trips through the server and may come back changed.
        /// </summary>
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmMcsopWCF/AS_ApplyUpdatesResponse"), ServiceKnownType(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        /// <summary>
        /// Params is declared here as ref object[], while the COM-facing method takes it as ref
        /// object. KNmMcsop wraps a single value into a one-element array before calling this.
        /// </summary>
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmMcsopWCF/AS_GetRecordsResponse"), ServiceKnownType(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmMcsopWCF/AS_DataRequestResponse"), ServiceKnownType(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        /// <summary>
        /// This is the only AS_ operation declared without the object[] known type. It takes no
        /// parameters.
        /// </summary>
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmMcsopWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_GetParams", ReplyAction="http://kactus/IKNmMcsopWCF/AS_GetParamsResponse"), ServiceKnownType(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmMcsopWCF/AS_RowRequestResponse"), ServiceKnownType(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/AS_Execute", ReplyAction="http://kactus/IKNmMcsopWCF/AS_ExecuteResponse"), ServiceKnownType(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        /// <summary>
        /// Its result code is read by the proxy, and a value of 1 is treated as a failed login when
        /// reconnecting.
        /// </summary>
        [OperationContract(Action="http://kactus/IKNmMcsopWCF/ProgramLogin", ReplyAction="http://kactus/IKNmMcsopWCF/ProgramLoginResponse"), ServiceKnownType(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
