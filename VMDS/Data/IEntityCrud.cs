/*
 * Declares the WCF service contract for the VM management data. The same five operations (list
 * all, add, update, get by id, delete) are repeated for six entity types: VM, OS, ScreenShot,
 * Subject, ClientPC and Task. AddVM is the only add operation that returns a value, the new
 * record's id. Every other add returns void.
 */
using System.Collections.Generic;
using VMDS.Data;
using System.ServiceModel;
using VMDS.Business.Entities;

namespace VMDS.Data
{
    /// <summary>
    /// Класс предоставляет бизнес-сущностям доступ к общим для всех сущностям операциям над данными,
    /// таким как Create(Add(), Delete(), Update(), GetByID()
    /// </summary>
    [ServiceContract()]
    public interface IEntityCrud
    {
        /// <summary>
        /// Возвращает список виртуальных машин, которых используют пользователи системы
        /// </summary>
        /// <returns>Список виртуальных машин</returns>
        [OperationContract()]
        List<VM> GetVMs();
        /// <summary>
        /// Создает новую Вирувал-Машину
        /// </summary>
        /// <param name="vm">Вирувал-Машина</param>
        [OperationContract()]
        int AddVM(VM vm);
        [OperationContract()]
        void UpdateVM(VM vm);
        /// <summary>
        /// Only the integer-id lookup is a contract operation. SqlDataGateway also has a lookup by
        /// name, but it is not declared here, so clients cannot call it.
        /// </summary>
        [OperationContract()]
        VM GetVM(int id);
        /// <summary>
        /// Удаляет вирувал машину с базы данных
        /// </summary>
        /// <param name="vm">Вирувал машина</param>
        [OperationContract()]
        void DeleteVM(VM vm);

        /// <summary>
        /// The OS group follows the same pattern as VMs. AddOS returns nothing, so a caller gets no
        /// key back for the record it created.
        /// </summary>
        [OperationContract()]
        List<OS> GetOSs();
        [OperationContract()]
        void AddOS(OS os);
        [OperationContract()]
        void UpdateOS(OS os);
        [OperationContract()]
        OS GetOS(int id);
        [OperationContract()]
        void DeleteOS(OS os);

        [OperationContract()]
        List<ScreenShot> GetScreenShots();
        [OperationContract()]
        void AddScreenShot(ScreenShot scr);
        [OperationContract()]
        void UpdateScreenShot(ScreenShot scr);
        [OperationContract()]
        ScreenShot GetScreenShot(int id);
        [OperationContract()]
        void DeleteScreenShot(ScreenShot scr);

        [OperationContract()]
        List<Subject> GetSubjects();
        [OperationContract()]
        void AddSubject(Subject subj);
        [OperationContract()]
        void UpdateSubject(Subject subj);
        [OperationContract()]
        Subject GetSubject(int id);
        [OperationContract()]
        void DeleteSubject(Subject subj);

        [OperationContract()]
        List<ClientPC> GetClientPCs();
        [OperationContract()]
        void AddClientPC(ClientPC pc);
        [OperationContract()]
        void UpdateClientPC(ClientPC pc);
        [OperationContract()]
        ClientPC GetClientPC(int id);
        [OperationContract()]
        void DeleteClientPC(ClientPC pc);

        /// <summary>
        /// Task here resolves to the entity type from VMDS.Business.Entities, because
        /// System.Threading.Tasks is not imported in this file.
        /// </summary>
        [OperationContract()]
        List<Task> GetTasks();
        [OperationContract()]
        void AddTask(Task task);
        [OperationContract()]
        void UpdateTask(Task task);
        [OperationContract()]
        Task GetTask(int id);
        [OperationContract()]
        void DeleteTask(Task task);
    }
}
