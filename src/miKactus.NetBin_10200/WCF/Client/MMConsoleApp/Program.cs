// The example: plays the COM client (a Delphi program of the Kactus suite) that creates KNmMcsopBD.KNmMcsop.
// Usage: MMConsoleApp.exe host:port service user password "sql"
namespace MMConsoleApp
{
    using System;
    using KNmMcsopBD;

    /// <summary>
    /// Needs five arguments; fewer throw IndexOutOfRangeException.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            KNmMcsop server = new KNmMcsop();
            server.Set_Appserver(args[0], args[1]);
            object data;
            string error;
            int code = server.ProgramLogin(new object[] { args[2], args[3] }, out data, out error);
            Console.WriteLine("ProgramLogin: " + code + " " + error);
            // A refused login answers 1; the session is released before exiting with 1.
            if (code == 1)
            {
                server.Dispose();
                return 1;
            }
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            code = server.EjecutarSQL(new object[] { args[4] }, out data, out error);
            // Fails unless EjecutarSQL left an object array in data.
            Console.WriteLine("EjecutarSQL: " + code + " [" + string.Join(", ", (object[])data) + "] " + error);
            server.Dispose();
            return 0;
        }
    }
}
