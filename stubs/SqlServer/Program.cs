// Stand-in for Microsoft SQL Server: listens on 127.0.0.1 and serves each TDS client through
// its own PostgreSQL connection (Npgsql).
// Usage: SqlServer <port> <Npgsql connection string>
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SqlServerStandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            string postgres = args[1];
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + port);
            while (true)
            {
                var client = listener.AcceptTcpClient();
                Task.Run(() =>
                {
                    try
                    {
                        using (client)
                            new TdsSession(client.GetStream(), postgres).Run();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                    }
                });
            }
        }
    }
}
