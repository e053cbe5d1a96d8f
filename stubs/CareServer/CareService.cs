// Stand-in for the application server behind ServiceReference.ICareServiceContract: no database; each answer is made from the call's own input.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KSlCareqBD.ServiceReference;

namespace CareServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class CareService : ICareServiceContract
    {
        private string user;
        private readonly List<string> providers = new List<string>();

        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "localhost:8523";
            string name = args.Length > 1 ? args[1] : "KSlCareqWCF";
            Start(address, name);
            Console.WriteLine("Listening on net.tcp://" + address + "/" + name);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Hosts the service at net.tcp://address/name on the binding that ServiceWrapper makes.
        /// </summary>
        public static ServiceHost Start(string address, string name)
        {
            ServiceHost host = new ServiceHost(typeof(CareService));
            host.AddServiceEndpoint(typeof(ICareServiceContract), new NetTcpBinding(SecurityMode.None),
                "net.tcp://" + address + "/" + name);
            host.Open();
            return host;
        }

        private void CheckLogin()
        {
            if (this.user == null)
            {
                throw new FaultException("The session has not logged in");
            }
        }

        private static string Required(object value, string what)
        {
            string text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                throw new FaultException("Missing " + what);
            }
            return text;
        }

        private static object[] Items(object[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new FaultException("No data was sent");
            }
            return data;
        }

        /// <summary>
        /// Checks the login and the provider's name, and keeps the name for AS_GetProviderNames.
        /// </summary>
        private string Provider(string name)
        {
            this.CheckLogin();
            Required(name, "provider name");
            if (!this.providers.Contains(name))
            {
                this.providers.Add(name);
            }
            return name;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(login))
            {
                pDataOUT = new object[0];
                pStError = "No user was given";
                return 1;
            }
            this.user = login;
            pDataOUT = new object[] { login };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = Items(pDataIN);
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.CheckLogin();
            string sql = Required(Items(pDataIN)[0], "SQL text");
            pDataOUT = new object[] { this.user, sql };
            pStError = "";
            return pDataIN.Length - 1;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.CheckLogin();
            return Items(pDataIN).Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.CheckLogin();
            pDataOUT = new object[Items(pArrPrograma).Length];
            for (int i = 0; i < pArrPrograma.Length; i++)
            {
                pDataOUT[i] = pStTipUsua + "/" + pStCodUsua + "/" + Required(pArrPrograma[i], "program code") + ".exe " + pStParams;
            }
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.CheckLogin();
            Console.WriteLine("Company " + Required(Items(pDataIN)[0], "company") + " assigned to " + this.user);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.CheckLogin();
            Console.WriteLine("Exit of program " + Required(pStCodProg, "program code") + " recorded for " + this.user);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            OwnerData = this.Provider(ProviderName) + ":" + OwnerData;
            ErrorCount = Delta == null || "".Equals(Delta) ? 1 : 0;
            return ErrorCount == 0 ? null : "Nothing to apply to " + ProviderName;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            OwnerData = this.Provider(ProviderName) + ":" + OwnerData;
            RecsOut = Count;
            string records = Count + " records of " + CommandText + " with [" + string.Join(",", Params) + "]";
            Params = new object[] { Params.Length };
            return records;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return this.Provider(ProviderName) + " got " + Data.Length + " items [" + string.Join(",", Data) + "]";
        }

        public object AS_GetProviderNames()
        {
            this.CheckLogin();
            return string.Join(",", this.providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            OwnerData = this.Provider(ProviderName) + ":" + OwnerData;
            return "Params of " + ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            OwnerData = this.Provider(ProviderName) + ":" + OwnerData;
            return "Row " + Row + " of type " + RequestType;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = this.Provider(ProviderName) + ":" + OwnerData;
            Params = "Executed " + Required(CommandText, "command text") + " with " + Params;
        }
    }
}
