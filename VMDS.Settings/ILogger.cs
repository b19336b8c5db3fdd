/*
 * Declares a single method that sends one text message to a log destination.
 */
namespace VMDS.Settings
{
    public interface ILogger
    {
        void Write(string msg);
    }
}
