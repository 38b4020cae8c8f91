/*
 * Stand-in for the Windows service control manager (advapi32.dll), so that
 * ServiceHelper.ChangeStartMode runs off Windows. It is not the real one: its
 * service table is the folder services/ under the working directory, with one
 * file per installed service that holds the service's start type number.
 * Build: gcc -shared -fPIC -o stubs/libadvapi32.so stubs/advapi32.c
 */
#include <errno.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define SERVICE_NO_CHANGE 0xffffffffu
#define ERROR_INVALID_PARAMETER 87
#define ERROR_SERVICE_DOES_NOT_EXIST 1060

/* The manager's handle is the service table's folder. */
void *OpenSCManagerW(const unsigned short *machineName, const unsigned short *databaseName, unsigned int desiredAccess)
{
    return "services";
}

/* A service's handle is the path of its file in the table. */
void *OpenServiceA(const char *manager, const char *serviceName, unsigned int desiredAccess)
{
    char *path = malloc(strlen(manager) + strlen(serviceName) + 2);
    sprintf(path, "%s/%s", manager, serviceName);
    if (access(path, F_OK) != 0)
    {
        free(path);
        errno = ERROR_SERVICE_DOES_NOT_EXIST;
        return NULL;
    }
    return path;
}

/* Only the start type is kept; boot and system start are for drivers only. */
int ChangeServiceConfigW(const char *service, unsigned int serviceType, unsigned int startType,
    unsigned int errorControl, const void *binaryPathName, const void *loadOrderGroup, void *tagId,
    const void *dependencies, const void *serviceStartName, const void *password, const void *displayName)
{
    if (startType == SERVICE_NO_CHANGE)
    {
        return 1;
    }
    if (startType < 2 || startType > 4)
    {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    FILE *file = fopen(service, "w");
    if (file == NULL)
    {
        return 0;
    }
    fprintf(file, "%u\n", startType);
    return fclose(file) == 0;
}
