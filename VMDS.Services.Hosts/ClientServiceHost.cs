/*
 * Hosts the client-facing WCF service at a net.tcp address given by the caller. The constructor
 * builds an encrypted, Windows-authenticated TCP binding and replaces the service behaviours. It
 * adds the contract endpoint and a metadata endpoint under "/mex", opens the host, and only then
 * starts ClientServiceLogic. The open host stays in a field, and nothing here closes it.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;
using VMDS.Services.Contracts;
using VMDS.Services.ClientService;
using System.Net.Security;

namespace VMDS.Services.Hosts
{
    public class ClientServiceHost
    {
        ServiceHost serviceHost;
        public ClientServiceHost(string Address)
        {
            // Ten-minute timeouts and int.MaxValue size limits let long calls and large messages
            // through. Transport mode with EncryptAndSign protects the TCP stream itself, using
            // the caller's Windows identity.
            NetTcpBinding tcpBinding = new NetTcpBinding()
            {
                CloseTimeout = TimeSpan.FromMinutes(10),
                SendTimeout = TimeSpan.FromMinutes(10),
                OpenTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                MaxBufferPoolSize = int.MaxValue,
                MaxReceivedMessageSize = int.MaxValue,
                Security = {
                                Mode = SecurityMode.Transport,
                                Message = {AlgorithmSuite=System.ServiceModel.Security.SecurityAlgorithmSuite.Basic256, ClientCredentialType = MessageCredentialType.Windows },
                                Transport = { ProtectionLevel = ProtectionLevel.EncryptAndSign, ClientCredentialType = TcpClientCredentialType.Windows} }
             

            };
            NetTcpBinding mexBindingWithNoSecurity = new NetTcpBinding()
            {
                CloseTimeout = TimeSpan.FromMinutes(10),
                SendTimeout = TimeSpan.FromMinutes(10),
                OpenTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                MaxBufferPoolSize = 1000000,
                MaxReceivedMessageSize = 1000000,
                Security = { Mode = SecurityMode.None },
            };
            Uri baseAddressTcp = new Uri(Address);
            Uri mexTcpAddress = new Uri(string.Format("{0}/mex", baseAddressTcp.ToString()));
            serviceHost = new ServiceHost(typeof(ClientService.ClientService), baseAddressTcp);

            // Clearing drops every behaviour the host collected from the service type and from
            // configuration, so only the ones added below apply.
            serviceHost.Description.Behaviors.Clear();
            // PerCall creates a fresh ClientService for each request. Reentrant lets that instance
            // accept calls back into it while it waits on an outgoing call.
            ServiceBehaviorAttribute serviceBehavior = new ServiceBehaviorAttribute()
            {
                InstanceContextMode = InstanceContextMode.PerCall,
                 MaxItemsInObjectGraph = 100000,
                 ConcurrencyMode=ConcurrencyMode.Reentrant
                 
            };
            serviceHost.Description.Behaviors.Add(serviceBehavior);
            //Enable metadata publishing.
            ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
            smb.HttpGetEnabled = false;
            serviceHost.Description.Behaviors.Add(smb);

            // Enable exception details on faults
            ServiceDebugBehavior debugBehavior = new ServiceDebugBehavior();
            debugBehavior.HttpHelpPageEnabled = true;
            debugBehavior.HttpsHelpPageEnabled = true;

            // Fault messages sent back to callers carry the server's exception details.
            debugBehavior.IncludeExceptionDetailInFaults = true;
            serviceHost.Description.Behaviors.Add(debugBehavior);



            // Windows group memberships are added to the caller's security context, so operations
            // can check roles by group.
            serviceHost.Credentials.WindowsAuthentication.IncludeWindowsGroups = true;

            serviceHost.AddServiceEndpoint(typeof(IClientServiceContract), tcpBinding, baseAddressTcp.ToString());
            // Mono cannot open a second binding on the same port ("Address already in use"), so there
            // the metadata endpoint shares the service's binding.
            serviceHost.AddServiceEndpoint(typeof(IMetadataExchange), Type.GetType("Mono.Runtime") != null ? tcpBinding : mexBindingWithNoSecurity, mexTcpAddress.ToString());

            serviceHost.Authorization.ImpersonateCallerForAllOperations = false;

            // Open must follow all endpoint and behaviour setup. ClientServiceLogic.Start runs
            // only if Open returned without throwing.
            serviceHost.Open();
            ClientServiceLogic.Start();

        }
        

    }
    
}
