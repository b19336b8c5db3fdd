/*
 * Publishes the main WCF service under this machine's fully qualified name. Open builds a Windows
 * message-secured TCP binding on port 1234 and an unsecured metadata binding on port 1235. It
 * replaces the service behaviours with per-call, multi-threaded, heavily throttled ones. It also
 * adds a UDP discovery endpoint, so clients on the network can find the service without knowing
 * its address. GetFQDN supplies the host part of both addresses. FindAvailablePort picks a free
 * TCP port by letting the operating system assign one.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.Threading;
using VMDS.Services.Contracts;
using VMDS.Services.MainService;
using VMDS.Settings;

namespace VMDS.Services.Hosts
{
    public class ManagerServiceHost
    {


        ServiceHost serviceHost;
        /// <summary>
        /// Appends the DNS domain unless the host name already contains it. Host "srv1" with domain
        /// "corp.local" gives "srv1.corp.local", while "srv1.corp.local" stays as is. An empty
        /// domain name is contained in any string, so a machine outside a domain yields just the
        /// bare host name.
        /// </summary>
        static string GetFQDN()
        {
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = System.Net.Dns.GetHostName();

            string fqdn = "";
            if (!hostName.Contains(domainName))
                fqdn = hostName + "." + domainName;
            else
                fqdn = hostName;
            return fqdn;
        }
        int FindAvailablePort()
        {
           
            // The named mutex is machine-wide, so callers in separate processes that use the same
            // name take turns while probing for a port.
            Mutex mutex = new Mutex(false, "ServiceModelEx.DiscoveryHelper.FindAvailablePort");
            try
            {
                mutex.WaitOne();
                // Port 0 asks the operating system to pick a free ephemeral port, and reading
                // LocalEndPoint after Bind reveals which one. The using block closes the socket
                // before the number is returned, so the caller can bind that port itself.
                IPEndPoint IPEndPoint = new IPEndPoint(IPAddress.Any, 0);
                using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    socket.Bind(IPEndPoint);
                    IPEndPoint endPoint = socket.LocalEndPoint as IPEndPoint;
                    return endPoint.Port;
                }
            }
            finally
            {
                // Released in finally, so an exception from Bind cannot leave other waiters
                // blocked.
                mutex.ReleaseMutex();
            }
        }
        /// <summary>
        /// As a field initializer, this is read from ServerConfiguration.UpdatePath when the
        /// instance is created, before any call to Open.
        /// </summary>
        string p = ServerConfiguration.UpdatePath;
        public void Open()
        {
            // Message mode secures each SOAP message with the caller's Windows credentials.
            // MaxConnections of 10000 matches the throttle limits set below.
            NetTcpBinding tcpBinding = new NetTcpBinding()
            {
                CloseTimeout = TimeSpan.FromMinutes(10),
                SendTimeout = TimeSpan.FromMinutes(10),
                OpenTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                Security = { Mode = SecurityMode.Message, Message = { ClientCredentialType = MessageCredentialType.Windows } },
                MaxConnections=10000,
                
                MaxBufferSize=int.MaxValue
                
            };
            NetTcpBinding mexBindingWithNoSecurity = new NetTcpBinding()
            {
                CloseTimeout = TimeSpan.FromMinutes(10),
                SendTimeout = TimeSpan.FromMinutes(10),
                OpenTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                Security = { Mode = SecurityMode.None },
                MaxBufferSize=int.MaxValue
                
            };
            // Mono has no Windows message security (NotImplementedException at Open): there the
            // endpoint runs without it, the plain stand-in for Windows sign-in.
            if (Type.GetType("Mono.Runtime") != null)
                tcpBinding.Security.Mode = SecurityMode.None;
            // Reader quotas are separate from message size limits. Unless they are raised, large
            // arrays or reads would be rejected during deserialisation even though
            // MaxReceivedMessageSize allows the message.
            tcpBinding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            mexBindingWithNoSecurity.ReaderQuotas.MaxArrayLength = int.MaxValue;
            tcpBinding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
            mexBindingWithNoSecurity.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
           

            serviceHost = new ServiceHost(typeof(MainService.MainService));
            serviceHost.Description.Behaviors.Clear();
            // Multiple together with PerCall lets many requests run on separate threads, each with
            // its own MainService instance. AutomaticSessionShutdown closes the service's side of
            // a session when the client closes its side.
            ServiceBehaviorAttribute serviceBehavior = new ServiceBehaviorAttribute()
            {
                InstanceContextMode = InstanceContextMode.PerCall,
                ConcurrencyMode = ConcurrencyMode.Multiple,
                MaxItemsInObjectGraph = int.MaxValue,
                AutomaticSessionShutdown = true

            };
            serviceHost.Description.Behaviors.Add(serviceBehavior);
            ServiceThrottlingBehavior throttleBehavior = new ServiceThrottlingBehavior();

            // Caps concurrent calls, sessions and service instances at 10000 each; requests beyond
            // a cap wait until a slot frees.
            throttleBehavior.MaxConcurrentCalls = 10000;
            throttleBehavior.MaxConcurrentSessions = 10000;
            throttleBehavior.MaxConcurrentInstances = 10000;
            serviceHost.Description.Behaviors.Add(throttleBehavior);
            //Enable metadata publishing.
            ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
            smb.HttpGetEnabled = false;
            serviceHost.Description.Behaviors.Add(smb);

            // Enable exception details on faults
            ServiceDebugBehavior debugBehavior = new ServiceDebugBehavior();
            debugBehavior.HttpHelpPageEnabled = true;
            debugBehavior.HttpsHelpPageEnabled = true;

            debugBehavior.IncludeExceptionDetailInFaults = true;
            serviceHost.Description.Behaviors.Add(debugBehavior);

            serviceHost.Credentials.WindowsAuthentication.IncludeWindowsGroups = true;
            // Anonymous Windows logons are refused, so each caller must present an authenticated
            // Windows account.
            serviceHost.Credentials.WindowsAuthentication.AllowAnonymousLogons = false;

            // The metadata endpoint listens on port 1235, apart from the service on 1234, and uses
            // its own unsecured binding. GetFQDN is evaluated once for each address.
            string base_adress = "net.tcp://" + GetFQDN()+ ":1234/vmds";
            string base_adress_mex = "net.tcp://" + GetFQDN() + ":1235/vmds/mex";
          
            serviceHost.AddServiceEndpoint(typeof(IMainServiceContract), tcpBinding, base_adress);
            serviceHost.AddServiceEndpoint(typeof(IMetadataExchange), mexBindingWithNoSecurity, base_adress_mex);
            // The discovery behaviour makes the host answer WS-Discovery probes arriving on the
            // UDP endpoint added next, advertising the endpoints above.
            ServiceDiscoveryBehavior discoverybehaviour = new ServiceDiscoveryBehavior();
            serviceHost.Description.Behaviors.Add(discoverybehaviour);
            // Mono's AddServiceEndpoint throws for a discovery endpoint; Description.Endpoints takes it.
            serviceHost.Description.Endpoints.Add(new UdpDiscoveryEndpoint());
            serviceHost.Authorization.ImpersonateCallerForAllOperations = false;
            // Opens every endpoint added above; if any of them cannot start listening, Open
            // throws.
            serviceHost.Open();
           

        }
    }
}
