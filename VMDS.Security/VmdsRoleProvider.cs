/*
 * Checks that the caller of the current WCF operation belongs to a Windows group, throwing
 * SecurityException if not; IsManager applies this to the Managers group.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.ServiceModel;


namespace VMDS.Security
{
    /// <summary>
    /// Класс для проверки вхождения пользователя в группу безопасности 
    /// </summary>
    public static class VmdsRoleProvider
    {
        /// <summary>
        /// Проверка принадлежности пользователя к группе
        /// </summary>
        public static Boolean IsInRole(String role)
        {
            try
            {
                // Demand requires the current thread principal to match the caller's account name
                // and role, and to be authenticated.
                new PrincipalPermission(ServiceSecurityContext.Current.WindowsIdentity.Name, role, true).Demand();
            }
            catch
            {
                // Any failure, including no service security context outside a WCF call, becomes a
                // bare SecurityException, so false is never returned.
                throw new SecurityException();
            }
            return true;
        }

        #region Группы безопасности из настроек.

        /// <summary>
        /// Группа администраторов - "Виртуализация ФИ"
        /// </summary>
        private static String getManagers()
        {
            // The domain is the running process's user domain, not the caller's.
            return Environment.UserDomainName + @"\" + "Виртуализация ФИ";
        }

        #endregion
  

        #region Обертки. Для работы с двумя-тремя группами безопасности.

        public static string Managers
        {
            get
            {
                return getManagers();
            }
        }

        public static Boolean IsManager
        {
            get
            {
                // Non-members get SecurityException rather than false.
                return IsInRole(Managers);
            }
        }

        #endregion
    }
}
