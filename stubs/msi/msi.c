/*
 * Stand-in for the Windows Installer library msi.dll, which Mono on Linux does not have.
 * It exports the few functions that MSI.GetVersionInfo (VMDS.Settings) calls, with the
 * Windows signatures (UTF-16 strings, handles, error codes), and does the work with Debian's
 * libmsi. A handle here is a pointer to a libmsi object. Built by stubs/msi/msi.targets as
 * libmsi-standin.so; VMDS.Settings.dll.config maps msi.dll to it for Mono.
 */
#include <libmsi.h>
#include <string.h>

typedef void *MSIHANDLE;
typedef gunichar2 WCHAR;

#define ERROR_SUCCESS 0
#define ERROR_OPEN_FAILED 110
#define ERROR_MORE_DATA 234
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_BAD_QUERY_SYNTAX 1615
#define ERROR_FUNCTION_FAILED 1627

/* szPersist: only reading (MSIDBOPEN_READONLY, that is NULL or 0) is done here. */
unsigned int MsiOpenDatabaseW(const WCHAR *szDatabasePath, const WCHAR *szPersist, MSIHANDLE *phDatabase)
{
    gchar *path = g_utf16_to_utf8(szDatabasePath, -1, NULL, NULL, NULL);
    LibmsiDatabase *db = path ? libmsi_database_new(path, LIBMSI_DB_FLAGS_READONLY, NULL, NULL) : NULL;
    g_free(path);
    if (!db)
        return ERROR_OPEN_FAILED;
    *phDatabase = db;
    return ERROR_SUCCESS;
}

unsigned int MsiDatabaseOpenViewW(MSIHANDLE hDatabase, const WCHAR *szQuery, MSIHANDLE *phView)
{
    gchar *query = g_utf16_to_utf8(szQuery, -1, NULL, NULL, NULL);
    LibmsiQuery *view = query ? libmsi_query_new(LIBMSI_DATABASE(hDatabase), query, NULL) : NULL;
    g_free(query);
    if (!view)
        return ERROR_BAD_QUERY_SYNTAX;
    *phView = view;
    return ERROR_SUCCESS;
}

unsigned int MsiViewExecute(MSIHANDLE hView, MSIHANDLE hRecord)
{
    return libmsi_query_execute(LIBMSI_QUERY(hView), hRecord, NULL) ? ERROR_SUCCESS : ERROR_FUNCTION_FAILED;
}

unsigned int MsiViewFetch(MSIHANDLE hView, MSIHANDLE *phRecord)
{
    LibmsiRecord *rec = libmsi_query_fetch(LIBMSI_QUERY(hView), NULL);
    if (!rec)
        return ERROR_NO_MORE_ITEMS;
    *phRecord = rec;
    return ERROR_SUCCESS;
}

/* As on Windows: *pcchValueBuf is the buffer size in characters on entry and the string's
 * length (without the terminating zero) on return; a short buffer gets ERROR_MORE_DATA. */
unsigned int MsiRecordGetStringW(MSIHANDLE hRecord, unsigned int iField, WCHAR *szValueBuf, unsigned int *pcchValueBuf)
{
    gchar *value = libmsi_record_get_string(LIBMSI_RECORD(hRecord), iField);
    glong len = 0;
    WCHAR *wide = g_utf8_to_utf16(value ? value : "", -1, NULL, &len, NULL);
    unsigned int size = *pcchValueBuf, rc = ERROR_SUCCESS;
    g_free(value);
    if (!wide)
        return ERROR_FUNCTION_FAILED;
    if (szValueBuf && size > 0)
    {
        glong n = len < (glong)size ? len : (glong)size - 1;
        memcpy(szValueBuf, wide, n * sizeof(WCHAR));
        szValueBuf[n] = 0;
    }
    if ((glong)size <= len)
        rc = ERROR_MORE_DATA;
    *pcchValueBuf = (unsigned int)len;
    g_free(wide);
    return rc;
}

unsigned int MsiCloseHandle(MSIHANDLE hAny)
{
    g_object_unref(hAny);
    return ERROR_SUCCESS;
}
