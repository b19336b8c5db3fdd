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
        ServiceHost sampleServiceHost;
        public ClientServiceHost(string Address)
        {
            NetTcpBinding tcpBindingWithNoSecurity = new NetTcpBinding()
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
            sampleServiceHost = new ServiceHost(typeof(ClientService.ClientService), baseAddressTcp);

            sampleServiceHost.Description.Behaviors.Clear();
            ServiceBehaviorAttribute serviceBehavior = new ServiceBehaviorAttribute()
            {
                InstanceContextMode = InstanceContextMode.PerCall,
                 MaxItemsInObjectGraph = 100000,
                 ConcurrencyMode=ConcurrencyMode.Reentrant
                 
            };
            sampleServiceHost.Description.Behaviors.Add(serviceBehavior);
            //Enable metadata publishing.
            ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
            smb.HttpGetEnabled = false;
            sampleServiceHost.Description.Behaviors.Add(smb);

            // Enable exception details on faults
            ServiceDebugBehavior stp = new ServiceDebugBehavior();
            stp.HttpHelpPageEnabled = true;
            stp.HttpsHelpPageEnabled = true;

            stp.IncludeExceptionDetailInFaults = true;
            sampleServiceHost.Description.Behaviors.Add(stp);



            sampleServiceHost.Credentials.WindowsAuthentication.IncludeWindowsGroups = true;

            sampleServiceHost.AddServiceEndpoint(typeof(IClientServiceContract), tcpBindingWithNoSecurity, baseAddressTcp.ToString());
            // Mono cannot open a second binding on the same port ("Address already in use"), so there
            // the metadata endpoint shares the service's binding.
            sampleServiceHost.AddServiceEndpoint(typeof(IMetadataExchange), Type.GetType("Mono.Runtime") != null ? tcpBindingWithNoSecurity : mexBindingWithNoSecurity, mexTcpAddress.ToString());

            sampleServiceHost.Authorization.ImpersonateCallerForAllOperations = false;

            sampleServiceHost.Open();
            ClientServiceLogic.Test();

        }
        

    }
    
}
