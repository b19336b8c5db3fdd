/*
 * Gives process-wide access to the two WCF services. The static constructor reads both addresses
 * once from a fixed configuration file, before any member is used. MainService keeps one cached
 * client, while ClientService builds a new duplex client on every access around a single shared
 * callback object. Check reports whether the cached main client is open or can be opened.
 */
using System.ServiceModel;
using VMDS.GUIClient.MainServiceReference;
using VMDS.GUIClient.ServiceReference;
using VMDS.Settings;

namespace VMDS.GUIClient.Model
{
    public class ServiceLocator
    {
        public static string MsAddress { get; private set; }
        public static string CsAddress { get; private set; }
        static ServiceLocator ()
{
 // This runs once per process; if it throws, every later use of ServiceLocator fails with a
 // TypeInitializationException.
 var c = new ClientConfiguration(@"d:\virtual\data\config.ini");
                MsAddress = c.MsAddress;
                CsAddress = c.CsAddress;
}

        static MainServiceContractClient MS;

        public static MainServiceContractClient MainService
        {
            get
            {

                // Created lazily and, once faulted, aborted and replaced, because a faulted WCF
                // channel cannot be reused.
                if (MS == null)
                {
                    MS = new MainServiceContractClient();
                }
                if (MS.State == CommunicationState.Faulted)
                {
                    MS.Abort();
                    MS = new MainServiceContractClient();
                }
                return MS;
            }
        }

        /// <summary>
        /// Created on the first ClientService access and then shared by every duplex client built
        /// after it.
        /// </summary>
        public static ClientCallback CallBack;

        public static ClientServiceContractClient ClientService
        {
            get
            {
                if (CallBack == null)
                {
                    CallBack = new ClientCallback();
                }
                var instanceContext = new InstanceContext(CallBack);
                // Each access returns a separate, unopened client, so the caller owns its
                // lifetime.
                return new ClientServiceContractClient(instanceContext, new NetTcpBinding(), new EndpointAddress(CsAddress));
            }
        }
        
        /// <summary>
        /// Returns true if the cached client is already open or opens now; any exception, such as
        /// an unreachable service, yields false.
        /// </summary>
        public static bool Check()
        {
           
                try
                {
                    if (MainService.State != CommunicationState.Opened)
                    {
                        MainService.Open();
                    
                    }
                    return true;
                }
                catch (System.Exception)
                {
                    return false;
                }
            
           
        }
    }
}
