/* CanMsgLogger.c: a small working replacement for the native CAN message logger CanMsgLogger.dll,
   which can't be had here. It writes CAN log files and reads them back in a plain text format of
   its own, one record a line:
     C <text>                                          a comment
     M <time> <channel> <id hex> <extended> <tx> <dlc> <data bytes hex>...   a CAN message
     E <time> <channel> <chip code>                    an error frame
     S <time> <channel> <tx errors> <rx errors> <text> a CAN chip state
   ReadNextMessage's flag is a bit set of the record's kind: LOG_MESSAGE, LOG_ERROR_FRAME,
   LOG_EXTENDED (29-bit id), LOG_TX (sent by this side). Comments and chip states are passed over. */
#include <stdio.h>
#include <string.h>

#define LOG_MESSAGE 0x01
#define LOG_ERROR_FRAME 0x02
#define LOG_EXTENDED 0x04
#define LOG_TX 0x08
#define MAX_FILES 16

static FILE *files[MAX_FILES];

static int open_file(const char *name, const char *mode)
{
    for (int h = 0; h < MAX_FILES; h++)
        if (!files[h])
            return (files[h] = fopen(name, mode)) ? h : -1;
    return -1;
}

static FILE *file(int handle)
{
    return handle >= 0 && handle < MAX_FILES ? files[handle] : NULL;
}

int OpenMyFile(const char *fileName, int overWrite)
{
    return open_file(fileName, overWrite ? "w" : "a");
}

void CloseF(int fileHandle)
{
    FILE *f = file(fileHandle);
    if (f) {
        fclose(f);
        files[fileHandle] = NULL;
    }
}

void Destroy(void)
{
    for (int h = 0; h < MAX_FILES; h++)
        CloseF(h);
}

int LoggComment(int fileHandle, const char *comment)
{
    FILE *f = file(fileHandle);
    return f && fprintf(f, "C %s\n", comment) > 0;
}

int LoggCanMessage(int fileHandle, double timeStamp, int chn, int msgId, int isExtended, int txMessage, int dlc, const unsigned char *data)
{
    FILE *f = file(fileHandle);
    if (!f || dlc < 0 || dlc > 8)
        return 0;
    fprintf(f, "M %.6f %d %X %d %d %d", timeStamp, chn, msgId, isExtended != 0, txMessage != 0, dlc);
    for (int i = 0; i < dlc; i++)
        fprintf(f, " %02X", data[i]);
    return fprintf(f, "\n") > 0;
}

int LoggCanErrorFrame(int handle, int channel, double timeStamp, int chipCode)
{
    FILE *f = file(handle);
    return f && fprintf(f, "E %.6f %d %d\n", timeStamp, channel, chipCode) > 0;
}

int LoggCanChipSatus(int handle, int channel, double timeStamp, const char *statusText, int txErrCount, int rxErrCount)
{
    FILE *f = file(handle);
    return f && fprintf(f, "S %.6f %d %d %d %s\n", timeStamp, channel, txErrCount, rxErrCount, statusText) > 0;
}

int OpenFileForRead(const char *fileName)
{
    return open_file(fileName, "r");
}

int ReadNextMessage(int fileHandle, double *timeStamp, int *flag, int *msgId, int *txMessage, int *isExtended,
                    int *dlc, unsigned char *data, int *channel, int *errorFrame, int *isRtrFrame, int *eof, int *readingError)
{
    FILE *f = file(fileHandle);
    char line[1024];
    *flag = *msgId = *txMessage = *isExtended = *dlc = *channel = *errorFrame = *isRtrFrame = 0;
    *timeStamp = 0;
    *eof = *readingError = 0;
    if (!f) {
        *readingError = 1;
        return 0;
    }
    while (fgets(line, sizeof line, f)) {
        int n, code;
        if (line[0] == 'C' || line[0] == 'S')
            continue;
        if (line[0] == 'E' && sscanf(line, "E %lf %d %d", timeStamp, channel, &code) == 3) {
            *flag = LOG_ERROR_FRAME;
            *errorFrame = 1;
            return 1;
        }
        if (line[0] == 'M' && sscanf(line, "M %lf %d %X %d %d %d%n", timeStamp, channel, msgId, isExtended, txMessage, dlc, &n) == 6
            && *dlc >= 0 && *dlc <= 8) {
            const char *p = line + n;
            int i, used;
            unsigned byte;
            for (i = 0; i < *dlc && sscanf(p, " %2X%n", &byte, &used) == 1; i++, p += used)
                data[i] = (unsigned char)byte;
            if (i == *dlc) {
                *flag = LOG_MESSAGE | (*isExtended ? LOG_EXTENDED : 0) | (*txMessage ? LOG_TX : 0);
                return 1;
            }
        }
        *readingError = 1;
        return 0;
    }
    *eof = 1;
    return 0;
}

void CleanupAndCloseReadFile(int fileHandle)
{
    CloseF(fileHandle);
}
