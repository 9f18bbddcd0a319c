// Stand-in for the Kactus application server: serves IBridgeWcfService over net.tcp so that KNmPcomp
// can run here. It answers each call from what it was given and prints one line for each call.
namespace AppServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using KNmPcompBD.ServiceReference;

    // Mono's WCF hands a plain FaultException's message to the client only with exception detail on.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class Servidor : IBridgeWcfService
    {
        static readonly Dictionary<string, object> proveedores = new Dictionary<string, object>();
        static int logins;
        string usuario;
        object empresa;
        string salidas;

        public static ServiceHost Abrir(string direccion, string servicio)
        {
            var host = new ServiceHost(typeof(Servidor));
            host.AddServiceEndpoint(typeof(IBridgeWcfService), new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + direccion + "/" + servicio);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Abrir(args.Length > 0 ? args[0] : "localhost:8731", args.Length > 1 ? args[1] : "KNmPcompWCF");
            Console.WriteLine("Servidor de aplicaciones (stand-in) escuchando");
            Thread.Sleep(Timeout.Infinite);
        }

        static void Registrar(string operacion, params object[] datos)
        {
            Console.WriteLine(operacion + " " + string.Join(" | ", datos.Select(Texto)));
        }

        static string Texto(object dato)
        {
            var arreglo = dato as object[];
            return arreglo == null ? Convert.ToString(dato) : "[" + string.Join(", ", arreglo.Select(Texto)) + "]";
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Registrar("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            lock (proveedores) proveedores[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Registrar("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
            object registros;
            lock (proveedores)
                if (!proveedores.TryGetValue(ProviderName, out registros))
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
            var arreglo = registros as object[];
            RecsOut = arreglo == null ? 1 : arreglo.Length;
            return registros;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Registrar("AS_DataRequest", ProviderName, Data);
            // One item comes back as itself: Mono's WCF carries no object[] in an object slot.
            return Data.Length == 1 ? Data[0] : Data;
        }

        public object AS_GetProviderNames()
        {
            Registrar("AS_GetProviderNames");
            lock (proveedores) return string.Join(",", proveedores.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Registrar("AS_GetParams", ProviderName, OwnerData);
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Registrar("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Registrar("AS_Execute", ProviderName, CommandText, Params);
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("AS_Execute sin CommandText en " + ProviderName);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("ProgramLogin", pDataIN[0]);
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pStError = "Usuario o clave vacios";
                return 1;
            }
            usuario = Convert.ToString(pDataIN[0]);
            Console.WriteLine("login " + Interlocked.Increment(ref logins) + ": " + usuario);
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Registrar("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Registrar("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Registrar("ActualizarSalidas", pStCodProg, "antes: " + salidas);
            salidas = pStCodProg;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Registrar("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(codigo => (object)(pStParams + "/" + codigo)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Registrar("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Registrar("AsignaEmpresa", pDataIN);
            empresa = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Registrar("EjecutarSQL", pDataIN);
            pDataOUT = new object[0];
            pStError = "";
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], usuario, empresa };
            return 0;
        }
    }
}
