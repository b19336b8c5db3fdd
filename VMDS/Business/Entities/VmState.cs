using System.Data.Objects.DataClasses;
using System.Xml.Serialization;

namespace VMDS.Business.Entities {
    /// <summary>
    /// Each value's number is fixed explicitly; changing one alters the meaning of any value
    /// already saved or sent as that number.
    /// </summary>
    public enum VmState {
        /// <summary>
        /// Обработка только на сервере 
        /// Необходимо закачать образ системы ВМ в базу данных
        /// </summary>
        OnlineOnly = 0,
        /// <summary>
        /// Обработка только на клиенте
        /// Необходимо скопировать образ системы ВМ и состояния ВМ с сервера на клиент
        /// </summary>
        LocalOnly = 1,
        /// <summary>
        /// Обработка на сервере и на клиенте одновременно
        /// Необходимо закачать в базу образ системы ВМ, и обеспечить синхронизацию происходящих процессов
        /// между клиентом и сервером
        /// </summary>
        Both = 2
    }
}
