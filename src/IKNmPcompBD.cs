/*
 * Declares the COM-visible interface that COM clients program against. Each member takes loose
 * object parameters that the implementation converts to the object arrays the service contract
 * uses. Set_Appserver creates the connection that the other members rely on.
 */
namespace KNmPcompBD
{
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("72880B94-6DEE-4F02-8586-4CD566843AB1")]
    public interface IKNmPcomp
    {

        void Set_Appserver(string direccion, string servicio);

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
