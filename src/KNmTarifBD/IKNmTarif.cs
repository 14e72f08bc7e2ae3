/*
 * Declares the COM-visible operations that the wrapper class forwards to the remote service.
 * Arguments and results are loosely typed Object values, so COM variants and arrays can pass
 * through them.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmTarifBD
{
    [Guid("F6BFEFD0-8A6F-4A4C-B000-6F5D9FB00E9F"),
   ComVisible(true)]
    public interface IKNmTarif
    {
        /// <summary>
        /// Sets the endpoint that every other member uses, so it must be called before any of them.
        /// </summary>
        void Set_Appserver(string host, string port);
        #region FUNCION

        /// <summary>
        /// Its input is kept for logging in again after the connection is rebuilt.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(String pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError);
        #endregion

    
    }
}
