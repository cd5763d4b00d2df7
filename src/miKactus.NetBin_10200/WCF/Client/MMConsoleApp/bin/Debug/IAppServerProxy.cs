/*
 * COM-visible contract through which a COM client points the proxy at a server, logs in and calls
 * server operations. Array arguments and results are typed as plain object so COM variants can
 * cross it; KNmMcsop implements it.
 */
namespace KNmMcsopBD
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("1CF2F6C7-3F2D-4CD3-AB05-B35DD8F8E28E"), ComVisible(true)]
    public interface IAppServerProxy
    {
        /// <summary>
        /// Must be called before any other member, because KNmMcsop builds its service channel from
        /// these two values.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
