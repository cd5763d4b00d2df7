// Stand-in for the Kactus application server: a plain service that lets KNmMcsopBD's code run. Every answer is
// computed from what it received and the session's user and company; there is no database behind it.
namespace KNmMcsopWCF
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using KNmMcsopBD.ServiceReference;

    // Mono sends a FaultException's own text only when exception details are included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmMcsopWCF : IKNmMcsopWCF
    {
        private string user;
        private object company;
        private readonly List<string> providers = new List<string>();

        public static ServiceHost Open(int port)
        {
            ServiceHost host = new ServiceHost(typeof(KNmMcsopWCF), new Uri("net.tcp://localhost:" + port + "/KNmMcsopWCF"));
            host.AddServiceEndpoint(typeof(IKNmMcsopWCF), new NetTcpBinding(SecurityMode.None), "");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Open(args.Length > 0 ? int.Parse(args[0]) : 8523);
            Console.WriteLine("KNmMcsopWCF listening at " + host.BaseAddresses[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private static string Join(params object[] inputs)
        {
            return string.Join("|", inputs.Select(i => i is Array a ? string.Join(",", a.Cast<object>()) : Convert.ToString(i)));
        }

        private void CheckSession(string provider = null)
        {
            if (this.user == null)
            {
                throw new FaultException("Sesión no iniciada");
            }
            if (provider != null && !this.providers.Contains(provider))
            {
                this.providers.Add(provider);
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])) || string.IsNullOrEmpty(Convert.ToString(pDataIN[1])))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave inválidos";
                return 1;
            }
            this.user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { this.user };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            this.CheckSession();
            return DateTime.Now;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            this.CheckSession();
            this.company = pDataIN[0];
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            this.CheckSession();
            Console.WriteLine("ActualizarSalidas " + pStCodProg + " " + this.user);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            this.CheckSession();
            pDataOUT = pArrPrograma.Select(p => (object)(p + ".exe " + pStParams)).ToArray();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            this.CheckSession();
            if (string.IsNullOrEmpty(Convert.ToString(pDataIN[0])))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0], this.user, this.company };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            this.CheckSession();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            this.CheckSession();
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            this.CheckSession(ProviderName);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            this.CheckSession(ProviderName);
            RecsOut = Count;
            return Join(ProviderName, Count, Options, CommandText, Params, OwnerData);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            this.CheckSession(ProviderName);
            return Join(ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            this.CheckSession();
            return string.Join(",", this.providers);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            this.CheckSession(ProviderName);
            return Join(ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            this.CheckSession(ProviderName);
            return Join(ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            this.CheckSession(ProviderName);
            Params = Join(ProviderName, CommandText, Params, OwnerData);
        }
    }
}
