namespace VMDS.GUIClient.ViewModels
{
    /// <summary>
    /// Handler of the Listener's task events.
    /// </summary>
    delegate void TaskEventHandler(object sender, TaskEventArgs e);
}
