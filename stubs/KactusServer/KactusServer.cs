// Stand-in for the Kactus application server, a whole host program that is not rebuilt here. It hosts the
// project's own IKNmTarifWCF over net.tcp, one service object a session, and keeps each provider as a text
// file NAME.txt in the data folder, one record a line; a record's key is its text before the first ';'.
// Run: mono KactusServer.exe PORT DATAFOLDER
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using KNmTarifBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KactusServer : IKNmTarifWCF
    {
        private static string folder;
        private string user;
        private object company;

        public static void Main(string[] args)
        {
            folder = args[1];
            ServiceHost host = new ServiceHost(typeof(KactusServer));
            host.AddServiceEndpoint(typeof(IKNmTarifWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + args[0] + "/IKNmTarifWCF");
            host.Open();
            Console.WriteLine("KactusServer listening on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        private void LoggedIn()
        {
            if (user == null)
                throw new FaultException("The session has not logged in");
        }

        private static string FileOf(string provider)
        {
            return Path.Combine(folder, provider + ".txt");
        }

        private string[] Records(string provider, bool create = false)
        {
            LoggedIn();
            if (File.Exists(FileOf(provider)))
                return File.ReadAllLines(FileOf(provider));
            if (create)
                return new string[0];
            throw new FaultException("Provider " + provider + " does not exist");
        }

        private static int Save(string provider, IEnumerable<string> records)
        {
            string[] lines = records.ToArray();
            File.WriteAllLines(FileOf(provider), lines);
            return lines.Length;
        }

        private static string Key(string record)
        {
            return record.Split(';')[0];
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            string[] delta = Encoding.UTF8.GetString((byte[])Delta).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Save(ProviderName, Records(ProviderName, true).Concat(delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string[] records = Records(ProviderName);
            if (Count >= 0)
                records = records.Take(Count).ToArray();
            RecsOut = records.Length;
            return Encoding.UTF8.GetBytes(string.Concat(records.Select(r => r + "\n")));
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Records(ProviderName);
            return string.Join(";", Data);
        }

        public object AS_GetProviderNames()
        {
            LoggedIn();
            return string.Join(";", Directory.GetFiles(folder, "*.txt").Select(Path.GetFileNameWithoutExtension).OrderBy(n => n));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Records(ProviderName).FirstOrDefault();
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Records(ProviderName).FirstOrDefault(r => Key(r) == (string)Row);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Save(ProviderName, Records(ProviderName).Where(r => Key(r) != CommandText));
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = pDataIN.ElementAtOrDefault(0) as string, password = pDataIN.ElementAtOrDefault(1) as string;
            pDataOUT = new object[0];
            if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
            {
                pStError = "User and password are required";
                return 1;
            }
            user = login;
            pDataOUT = new object[] { user, DateTime.Now };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = new[] { company, user }.Concat(pDataIN).ToArray();
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            LoggedIn();
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            LoggedIn();
            pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(folder, p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return Save("RMT", Records("RMT", true).Concat(new[] { string.Join(";", pDataIN) }));
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            LoggedIn();
            company = pDataIN[0];
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            LoggedIn();
            Match select = Regex.Match(pDataIN[0] as string ?? "", @"^\s*SELECT\s.+\sFROM\s+(\w+)\s*$", RegexOptions.IgnoreCase);
            pStError = "";
            if (select.Success)
            {
                pDataOUT = Records(select.Groups[1].Value).ToArray<object>();
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Sentence not allowed: " + pDataIN[0];
            return 1;
        }
    }
}
