/*
 * Receives task notifications pushed by the service over the duplex client channel; of the three
 * callbacks, only a task being added has a visible effect, a message box.
 */
using System.Windows;
using VMDS.Business.Entities;
using VMDS.Data;
using VMDS.GUIClient.MainServiceReference;
using VMDS.GUIClient.ServiceReference;

namespace VMDS.GUIClient.Model
{
    public class ClientCallback : IClientServiceContractCallback
    {
        public void OnTaskChanged(TaskDataPack task)
        {
        }

        public void OnTaskAdded(TaskDataPack task)
        {
            MessageBox.Show("added");
        }

        public void OnTaskCmpleted(TaskDataPack task)
        {
        }
    }
   
}
