/*
 * Runs a demonstration client against the server named on the command line, with defaults for the
 * address, the service name and the user. It sets the server on one KSlCareq and logs in. It then
 * sends every call through Run, so a COMException from one call is printed and the next call still
 * runs. Show prints the values that come back, and the client is disposed once every call has run.
 */
using System;
using System.Runtime.InteropServices;
using KSlCareqBD;

namespace Example
{
    /// <summary>
    /// Does the COM caller's part: Example.exe [address] [name] [user] logs in to the server and
    /// calls each member of KSlCareq once, printing what comes back or the COMException's text.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // These defaults are the same address and service name that CareService.Main listens
            // on when it is given no arguments.
            string address = args.Length > 0 ? args[0] : "localhost:8523";
            string name = args.Length > 1 ? args[1] : "KSlCareqWCF";
            string user = args.Length > 2 ? args[2] : "demo";
            KSlCareq client = new KSlCareq();
            // The server is set before the first call, in the same order that ServerTest uses.
            client.Set_Appserver(address, name);

            object data;
            string text;
            // The code is only printed and never checked, so the calls below run even when the
            // login was refused.
            int code = client.ProgramLogin(new object[] { user }, out data, out text);
            Console.WriteLine("ProgramLogin: " + code + " " + Show(data) + " '" + text + "'");

            object owner = null, parameters = DBNull.Value;
            int count;
            // The call sits inside a lambda so that Run can catch its exception. owner is read
            // only after the call has written it back.
            Run("AS_GetRecords", () => client.AS_GetRecords("dspEmpleados", 10, out count, 0, "select", ref parameters, ref owner) + " owner " + owner);
            Run("AS_ApplyUpdates", () => Show(client.AS_ApplyUpdates("dspEmpleados", "delta", 5, out count, ref owner)) + " errors " + count);
            Run("AS_DataRequest", () => client.AS_DataRequest("dspEmpleados", DBNull.Value));
            Run("AS_GetParams", () => client.AS_GetParams("dspEmpleados", ref owner));
            Run("AS_RowRequest", () => client.AS_RowRequest("dspEmpleados", "row1", 2, ref owner));
            // parameters is reset to a plain string here, so AS_Execute does not get whatever
            // AS_GetRecords wrote back through the ref.
            parameters = "p1";
            // AS_Execute returns nothing, so the lambda returns parameters, which holds the result
            // that came back by ref.
            Run("AS_Execute", () => { client.AS_Execute("dspEmpleados", "update", ref parameters, ref owner); return parameters; });
            Run("AS_GetProviderNames", () => client.AS_GetProviderNames());
            Run("Generic", () => client.Generic(new object[] { "a", 1 }, out data) + " " + Show(data));
            Run("BuscarFechaServidor", () => client.BuscarFechaServidor());
            Run("ActualizarSalidas", () => { client.ActualizarSalidas("NOM001"); return "done"; });
            Run("BuscarPathProgramaArreglo", () => { client.BuscarPathProgramaArreglo(new object[] { "NOM001", "NOM002" }, "-x", "A", user, out data); return Show(data); });
            Run("GenerarRMT", () => client.GenerarRMT(new object[] { "2026", "12" }));
            Run("AsignaEmpresa", () => { client.AsignaEmpresa(new object[] { "EMP01" }); return "done"; });
            Run("EjecutarSQL", () => client.EjecutarSQL(new object[] { "select * from empleados where id = @p1", 7 }, out data, out text) + " " + Show(data) + " '" + text + "'");
            client.Dispose();
        }

        /// <summary>
        /// Only COMException is caught; any other exception ends Main.
        /// </summary>
        private static void Run(string call, Func<object> body)
        {
            try
            {
                Console.WriteLine(call + ": " + body());
            }
            catch (COMException ex)
            {
                Console.WriteLine(call + " failed: " + ex.Message);
            }
        }

        /// <summary>
        /// An object[] is printed as its items in braces, such as {a, 1}. Any other value goes
        /// through Convert.ToString, which turns null into an empty string.
        /// </summary>
        private static string Show(object value)
        {
            object[] items = value as object[];
            return items == null ? Convert.ToString(value) : "{" + string.Join(", ", items) + "}";
        }
    }
}
