// Starts the enrollment service stand-in on net.pipe://localhost/NBioEnrollService.
using System;
using System.ServiceModel;
using System.Threading;
using NBioServicex32.NBio32Enroll;

namespace NBioEnrollSrv
{
    class Program
    {
        static void Main(string[] args)
        {
            ServiceHost host = new ServiceHost(typeof(NBioEnrollSrv));
            host.AddServiceEndpoint(typeof(INBio32Enroll), new NetNamedPipeBinding(NetNamedPipeSecurityMode.None), "net.pipe://localhost/NBioEnrollService");
            host.Open();
            Console.WriteLine(host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
