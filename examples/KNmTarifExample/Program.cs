// Does the Kactus Delphi client's part: mono KNmTarifExample.exe HOST PORT USER PASSWORD PROVIDER
using System;
using System.Text;
using KNmTarifBD;

class Program
{
    static void Main(string[] args)
    {
        KNmTarif server = new KNmTarif();
        server.Set_Appserver(args[0], args[1]);
        object loginData, owner = null, parameters = DBNull.Value;
        string error;
        // ProgramLogin takes user and password as a two-item array; a result of 0 means the
        // session is logged in, and the calls below need that.
        int result = server.ProgramLogin(new object[] { args[2], args[3] }, out loginData, out error);
        Console.WriteLine("ProgramLogin: " + result + " " + error);
        if (result == 0)
        {
            Console.WriteLine("Providers: " + server.AS_GetProviderNames());
            int recsOut;
            // A count of -1 asks for every record, which come back as UTF-8 bytes with each line
            // already ending in a newline, hence Write.
            object records = server.AS_GetRecords(args[4], -1, out recsOut, 0, "", ref parameters, ref owner);
            Console.Write(args[4] + " (" + recsOut + " records):\n" + Encoding.UTF8.GetString((byte[])records));
            Console.WriteLine("Server date: " + server.BuscarFechaServidor());
        }
        server.Dispose();
    }
}
