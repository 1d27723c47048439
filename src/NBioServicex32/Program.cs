/*
 * Hosts one shared NBioSrvx32 object, with no endpoints added in code, prints the first endpoint's
 * address and then sleeps forever.
 */
using System;
using System.ServiceModel;
using System.Threading;

namespace NBioServicex32
{
    class Program
    {
        static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(new NBioSrvx32());
            host.Open();
            Console.WriteLine(host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
