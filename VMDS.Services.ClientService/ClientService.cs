/*
 * Exposes the client service contract by passing each operation straight to the static
 * ClientServiceLogic, so every instance works on that one shared state and no logic lives here.
 */
using System.Collections.Generic;
using VMDS.Business.Entities;
using VMDS.Services.Contracts;

namespace VMDS.Services.ClientService
{
    /// <summary>
    /// Служба клиента, которую размещает ClientServiceHost: каждая операция передаётся ClientServiceLogic.
    /// </summary>
    public class ClientService : IClientServiceContract
    {
        public void Register()
        {
            ClientServiceLogic.Subscribe();
        }

        public List<VM> GetOnlineVMs()
        {
            return ClientServiceLogic.GetOnlineVMs();
        }

        public List<VM> GetOfflineVMs()
        {
            return ClientServiceLogic.GetOfflineVMs();
        }

        public void Deploy(int id)
        {
            ClientServiceLogic.Deploy(id);
        }

        public List<TaskDataPack> GetCurrentOperations()
        {
            // Hands back ClientServiceLogic.TaskInfo as it is, the operation list the logic keeps;
            // the tests expect a deploying VM to appear there by id and name.
            return ClientServiceLogic.TaskInfo;
        }

        public bool CheckUpdate()
        {
            return ClientServiceLogic.NeedUpdate();
        }

        public void Update()
        {
            ClientServiceLogic.UpdateProduct();
        }
    }
}
