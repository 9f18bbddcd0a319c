// Does the Delphi client's part: Example.exe host:puerto servicio usuario clave
namespace Example
{
    using System;
    using KNmPcompBD;

    class Program
    {
        /// <summary>
        /// Formats a value for the console. Nested object[] values are walked recursively, so {
        /// "a", { 1, 2 } } prints as [a, [1, 2]]. Any other value, including null, goes through
        /// Convert.ToString, which turns null into an empty string.
        /// </summary>
        static string Texto(object dato)
        {
            var arreglo = dato as object[];
            return arreglo == null ? Convert.ToString(dato) : "[" + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + "]";
        }

        /// <summary>
        /// Needs four arguments and throws IndexOutOfRangeException with fewer. It makes one call
        /// of each kind and prints each result, and every call after ProgramLogin runs only when
        /// the login returned 0.
        /// </summary>
        static void Main(string[] args)
        {
            var comp = new KNmPcomp();
            comp.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            var login = comp.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + Texto(datos) + " " + error);
            if (login != 0)
            {
                comp.Dispose();
                return;
            }

            // Both are passed by ref, so after a call they hold whatever the component wrote back,
            // and that value is what the next call sends.
            object owner = "cliente", parametros = DBNull.Value;
            int errores, registros;
            Console.WriteLine("AS_ApplyUpdates: " + comp.AS_ApplyUpdates("dspEmpleados", "1001;Ana", -1, out errores, ref owner) + " errores " + errores);
            Console.WriteLine("AS_GetRecords: " + Texto(comp.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref owner)) + " registros " + registros);
            Console.WriteLine("AS_GetProviderNames: " + comp.AS_GetProviderNames());
            Console.WriteLine("AS_GetParams: " + comp.AS_GetParams("dspEmpleados", ref owner));
            Console.WriteLine("AS_RowRequest: " + Texto(comp.AS_RowRequest("dspEmpleados", "1001", 1, ref owner)));
            Console.WriteLine("AS_DataRequest: " + Texto(comp.AS_DataRequest("dspEmpleados", new object[] { "consulta" })));
            parametros = "1001";
            comp.AS_Execute("dspEmpleados", "DELETE FROM empleados WHERE id = :id", ref parametros, ref owner);
            Console.WriteLine("AS_Execute: hecho");

            Console.WriteLine("Generic: " + comp.Generic(new object[] { "accion", 7 }, out datos) + " " + Texto(datos));
            Console.WriteLine("BuscarFechaServidor: " + comp.BuscarFechaServidor());
            comp.ActualizarSalidas("NM001,NM002");
            Console.WriteLine("ActualizarSalidas: hecho");
            // The login user from the command line is sent as the user code, and the built paths
            // come back through datos.
            comp.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "C:/Kactus", "A", args[2], out datos);
            Console.WriteLine("BuscarPathProgramaArreglo: " + Texto(datos));
            Console.WriteLine("GenerarRMT: " + comp.GenerarRMT(new object[] { "2026", "12" }));
            comp.AsignaEmpresa(new object[] { "EMP01" });
            Console.WriteLine("AsignaEmpresa: hecho");
            Console.WriteLine("EjecutarSQL: " + comp.EjecutarSQL(new object[] { "SELECT * FROM empleados" }, out datos, out error) + " " + Texto(datos) + " " + error);
            comp.Dispose();
        }
    }
}
