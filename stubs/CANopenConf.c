/* CANopenConf.c: a plain stand-in for the native configuration core CANopenConf.dll, which can't be
   had here, and for the one CANopen node on its bus. It simulates that node (its id, its bit rate
   and a small object dictionary) and the tool's side (hardware bit rate, active node id), so that
   every CoreWrapper call has something to act on. Events for GetCoreData wait in a queue; an event
   that needs an answer holds back the rest of its flow until the answer comes.
   Text buffers are one byte a character; a text that does not fit is cut and ends with '\0'. */
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum {
    CANopenConf_OK = 0, CANopenConf_ARG_ERROR = -1, CANopenConf_TIMEOUT = -4, CANopenConf_MSG_NOT_PROCESSED = -5,
    CANopenConf_BUFFER_TOO_SMALL = -7, CANopenConf_REMOTE_NODE_ABORT = -10, CANopenConf_INTERNAL_STATE_ERROR = -14,
    CANopenConf_DLL_LOAD_FAILED = -20, CANopenConf_FILES_NOT_FOUND = -23, CANopenConf_LSS_PROTOCOL_FAILED = -24,
    CANopenConf_CANOPENNODE_INACTIVE = -26, CANopenConf_ERROR = -255
};

/* CALLBACK_INFORMATION */
enum {
    STRING_MESSAGE = 0, SELECT_BITRATE_HARDWARE = 1, SELECT_POSITION = 3, START_INTERACTIVE_CONFIG = 4,
    CANOPEN_NODE_INFO_READY = 6, ALERT_A = 7, ALERT_B = 8, CONFIGURATION_ENDED = 9, WRONG_REV_ACCEPT = 10,
    OPEN_PICTURE = 11, WAIT_FOR_POWER_DOWN_UP = 12, START_CUSTOM_USER_INTERFACE = 13, GET_DCF_FILE_NAME = 14
};

/* EBitRate positions, EDataType codes, CiA 301 SDO abort codes */
enum { BIT250K = 3, LAST_RATE = 8, AUTO_DETECT = 9, UNDEFINED = 255 };
enum { UNSIGNED8 = 0x05, UNSIGNED16 = 0x06, UNSIGNED32 = 0x07, VISIBLE_STRING = 0x09, DOMAIN = 0x0F };
enum { ABORT_READ_ONLY = 0x06010002, ABORT_NO_OBJECT = 0x06020000, ABORT_TOO_HIGH = 0x06090031, ABORT_TOO_LOW = 0x06090032 };

#define NEED_INIT if (!ready) return CANopenConf_CANOPENNODE_INACTIVE
#define VALUE_SIZE 512
#define LOG_SIZE 8192
#define QUEUE_SIZE 64

typedef struct {
    int index, sub;
    const char *name;
    int type;
    const char *access, *low, *high, *def, *start; /* start: the node's value at start, when not def */
    char node[VALUE_SIZE], saved[VALUE_SIZE], mem[VALUE_SIZE];
} Entry;

static Entry od[] = {
    {0x1000, 0, "Device type", UNSIGNED32, "ro", "", "", "0x00020192"},
    {0x1008, 0, "Manufacturer device name", VISIBLE_STRING, "const", "", "", "Simulated node"},
    {0x1017, 0, "Producer heartbeat time", UNSIGNED16, "rw", "0", "10000", "1000"},
    {0x1018, 0, "Identity object", UNSIGNED8, "ro", "1", "4", "4"},
    {0x1018, 1, "Vendor-ID", UNSIGNED32, "ro", "", "", "0x0000ABCD"},
    {0x1018, 2, "Product code", UNSIGNED32, "ro", "", "", "0x00001234"},
    {0x1018, 3, "Revision number", UNSIGNED32, "ro", "", "", "0x00010002"},
    {0x1018, 4, "Serial number", UNSIGNED32, "ro", "", "", "0x00000000", "0x00000042"},
    {0x1F50, 0, "Program data", UNSIGNED8, "ro", "", "", "1"},
    {0x1F50, 1, "Program number 1", DOMAIN, "rw", "", "", ""},
    {0x2000, 0, "Manufacturer parameter", UNSIGNED16, "rw", "0", "1000", "10"},
};
#define OD_COUNT (int)(sizeof od / sizeof od[0])

/* the identity: 0x1000 and 0x1018 sub 1..4 */
static const int identity_objects[5][2] = {{0x1000, 0}, {0x1018, 1}, {0x1018, 2}, {0x1018, 3}, {0x1018, 4}};

typedef struct {
    const char *name, *root, *branch, *description, *picture, *identity[5], *value; /* value: for 0x2000 */
} Position;

static const Position positions[] = {
    {"Axis 1", "Machine", "Left", "Left axis drive", "axis1.png", {"0x00020192", "0x0000ABCD", "0x00001234", "0x00010002", "0"}, "100"},
    {"Axis 2", "Machine", "Right", "Right axis drive", "axis2.png", {"0x00020192", "0x0000ABCD", "0x00001234", "0x00020000", "0"}, "200"},
};
#define POSITION_COUNT (int)(sizeof positions / sizeof positions[0])

/* the keys of a cfg file (a JSON object of strings), with their descriptions */
static const char *const keywords[6][2] = {
    {"PictureFileName", "picture file to show"}, {"DeviceType", "device type, object 0x1000"},
    {"VendorID", "vendor id, object 0x1018 sub 1"}, {"ProductCode", "product code, object 0x1018 sub 2"},
    {"Revision", "revision number, object 0x1018 sub 3"}, {"Serial", "serial number, object 0x1018 sub 4"},
};

typedef struct { long code; const char *text; } CodeText;

static const CodeText statuses[] = {
    {0, "No error detected."}, {-1, "Invalid indexes or arguments given by the user"},
    {-2, "Received unexpected SDO command code from node"}, {-3, "Received unexpected SDO command code from master"},
    {-4, "No response from remote node"}, {-5, "At write message could not be sent, at read message could not be verified"},
    {-6, "received toggle bit not alternated"}, {-7, "receive buffer is too small to store data"},
    {-8, "object in write process not the same as in request"}, {-9, "application buffer is too small to store data"},
    {-10, "Node aborted transfer"}, {-11, "out of memory at malloc"}, {-12, "Error defined by application"},
    {-13, "unknown or invalid command specifier in byte 0"},
    {-14, "command state can not changed from init to finish without proceed"},
    {-15, "downloader failed to change driver mapping"}, {-16, "NULL Pointer was passed as an argument"},
    {-20, "DLL load failed"}, {-21, "CFG file load failed"}, {-22, "DCF or EDS global value load failed"},
    {-23, "Files not found or empty"}, {-24, "LSS Service negativ response or no response"},
    {-25, "Callbacks not registred"}, {-26, "CANopenNode not initialized"}, {-100, "Error initializing CAN driver"},
    {-101, "CAN lib reported an error"}, {-102, "CAN lib reported a receive buffer overflow"},
    {-254, "method not implemented"}, {-255, "General Error when no specific info availabe"},
    {-256, "More than one node failed or multiple node ids found on bus"},
};

/* the CANopen error codes this core hands out: the SDO abort codes of its node */
static const CodeText abort_codes[] = {
    {0, "no error"}, {ABORT_READ_ONLY, "attempt to write a read only object"},
    {ABORT_NO_OBJECT, "object does not exist in the object dictionary"},
    {ABORT_TOO_HIGH, "value of parameter written too high"}, {ABORT_TOO_LOW, "value of parameter written too low"},
};

static const char *const rate_names[] = {"1M", "800k", "500k", "250k", "125k", "100k", "50k", "20k", "10k"};

typedef struct { int kind; char text[256]; } Event;

static int ready, node_id, node_rate, hardware_rate, active_id, new_id;
static Event queue[QUEUE_SIZE];
static int queued;
static char last_message[256], log_text[LOG_SIZE], debug_text[LOG_SIZE];
static int flow, step, waiting, position, first_alert, second_alert, force_interactive, force_custom, copy_to_dcf;

static int put(char *dst, long size, const char *src)
{
    if (!dst || size <= 0)
        return 0;
    snprintf(dst, size, "%s", src);
    return (int)strlen(dst);
}

static void append(char *buffer, const char *format, va_list args)
{
    size_t n = strlen(buffer);
    if (n + 2 < LOG_SIZE) {
        vsnprintf(buffer + n, LOG_SIZE - n - 1, format, args);
        strcat(buffer, "\n");
    }
}

static void log_line(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    append(log_text, format, args);
    va_end(args);
}

static void debug_line(const char *format, ...)
{
    va_list args;
    va_start(args, format);
    append(debug_text, format, args);
    va_end(args);
}

/* queues an event and logs its text; wait: the flow holds back until the event is answered */
static void post(int kind, int wait, const char *format, ...)
{
    va_list args;
    if (queued == QUEUE_SIZE)
        memmove(queue, queue + 1, --queued * sizeof queue[0]);
    queue[queued].kind = kind;
    va_start(args, format);
    vsnprintf(queue[queued].text, sizeof queue[0].text, format, args);
    va_end(args);
    log_line("%s", queue[queued++].text);
    if (wait)
        waiting = kind;
}

static const char *code_text(const CodeText *table, int count, long code)
{
    for (int i = 0; i < count; i++)
        if (table[i].code == code)
            return table[i].text;
    return NULL;
}

static Entry *find(int index, int sub)
{
    for (int i = 0; i < OD_COUNT; i++)
        if (od[i].index == index && od[i].sub == sub)
            return &od[i];
    return NULL;
}

/* the n-th entry of an object */
static Entry *sub_at(int index, int n)
{
    for (int i = 0; i < OD_COUNT; i++)
        if (od[i].index == index && n-- == 0)
            return &od[i];
    return NULL;
}

/* the first entry of the n-th object */
static Entry *object_at(int n)
{
    for (int i = 0; i < OD_COUNT; i++)
        if ((i == 0 || od[i].index != od[i - 1].index) && n-- == 0)
            return &od[i];
    return NULL;
}

static int sub_count(int index)
{
    int count = 0;
    for (int i = 0; i < OD_COUNT; i++)
        count += od[i].index == index;
    return count;
}

static char *value(Entry *e, int offline)
{
    return offline ? e->mem : e->node;
}

static int same_number(const char *a, const char *b)
{
    return strtoul(a, NULL, 0) == strtoul(b, NULL, 0);
}

/* the node answers at the tool's hardware bit rate */
static int at_rate(void)
{
    return hardware_rate == node_rate;
}

/* the node answers the tool's requests */
static int present(void)
{
    return at_rate() && active_id == node_id;
}

static int describe(Entry *e, char *low, int lowSize, char *high, int highSize, char *def, int defSize,
                    short *dataType, char *access, int accessSize)
{
    if (!e)
        return CANopenConf_ARG_ERROR;
    put(low, lowSize, e->low);
    put(high, highSize, e->high);
    put(def, defSize, e->def);
    *dataType = (short)e->type;
    put(access, accessSize, e->access);
    return CANopenConf_OK;
}

static int od_access(int index, int sub, int offline, int *abortCode, Entry **e)
{
    *abortCode = 0;
    NEED_INIT;
    if (!offline && !present())
        return CANopenConf_TIMEOUT;
    debug_line("%s access 0x%04X sub %d", offline ? "memory" : "node", index, sub);
    if (!(*e = find(index, sub))) {
        *abortCode = ABORT_NO_OBJECT;
        return CANopenConf_REMOTE_NODE_ABORT;
    }
    return CANopenConf_OK;
}

static int od_write(Entry *e, int offline, const char *text, int *abortCode)
{
    if (strcmp(e->access, "rw"))
        *abortCode = ABORT_READ_ONLY;
    else if (*e->high && strtoll(text, NULL, 0) > strtoll(e->high, NULL, 0))
        *abortCode = ABORT_TOO_HIGH;
    else if (*e->low && strtoll(text, NULL, 0) < strtoll(e->low, NULL, 0))
        *abortCode = ABORT_TOO_LOW;
    else {
        put(value(e, offline), VALUE_SIZE, text);
        return CANopenConf_OK;
    }
    return CANopenConf_REMOTE_NODE_ABORT;
}

static int identity(int live, char *deviceType, int dvSize, char *vendorId, int viSize, char *productCode, int pcSize,
                    char *revision, int rSize, char *serial, int snSize)
{
    char *buffers[5] = {deviceType, vendorId, productCode, revision, serial};
    int sizes[5] = {dvSize, viSize, pcSize, rSize, snSize};
    NEED_INIT;
    if (live && !present())
        return CANopenConf_TIMEOUT;
    for (int i = 0; i < 5; i++) {
        Entry *e = find(identity_objects[i][0], identity_objects[i][1]);
        put(buffers[i], sizes[i], live ? e->node : e->def);
    }
    return CANopenConf_OK;
}

static int write_dcf(const char *name, int offline)
{
    FILE *f = fopen(name, "w");
    if (!f)
        return CANopenConf_FILES_NOT_FOUND;
    for (Entry *e = od; e < od + OD_COUNT; e++) {
        if (sub_count(e->index) > 1)
            fprintf(f, "[%Xsub%X]\n", e->index, e->sub);
        else
            fprintf(f, "[%X]\n", e->index);
        fprintf(f, "ParameterName=%s\nDataType=0x%04X\nAccessType=%s\nDefaultValue=%s\n", e->name, e->type, e->access, e->def);
        if (e->type != DOMAIN)
            fprintf(f, "ParameterValue=%s\n", value(e, offline));
        fprintf(f, "\n");
    }
    fclose(f);
    log_line("DCF file written: %s", name);
    return CANopenConf_OK;
}

/* reads the cfg file's values into out, in the order of keywords; "" where a key is missing */
static int read_cfg(const char *name, char out[6][64])
{
    char text[4096], key[40], *p;
    FILE *f = fopen(name, "r");
    size_t n;
    if (!f)
        return 0;
    n = fread(text, 1, sizeof text - 1, f);
    fclose(f);
    text[n] = 0;
    for (int k = 0; k < 6; k++) {
        snprintf(key, sizeof key, "\"%s\"", keywords[k][0]);
        out[k][0] = 0;
        if ((p = strstr(text, key)))
            sscanf(p + strlen(key), " : \"%63[^\"]\"", out[k]);
    }
    return 1;
}

static void end_flow(void)
{
    post(CONFIGURATION_ENDED, 0, "configuration ended");
    flow = 0;
}

/* runs the automatic configuration's steps until one waits for an answer or the flow ends */
static void advance(void)
{
    while (flow && waiting < 0) {
        const Position *p = &positions[position < 0 ? 0 : position];
        char differs[256] = "";
        int abortCode;
        switch (step++) {
        case 0:
            if (hardware_rate == UNDEFINED)
                post(SELECT_BITRATE_HARDWARE, 1, "select the hardware bit rate");
            break;
        case 1:
            if (!at_rate()) {
                post(STRING_MESSAGE, 0, "no node answers at %s", rate_names[hardware_rate]);
                end_flow();
                break;
            }
            active_id = node_id;
            post(CANOPEN_NODE_INFO_READY, 0, "node %d found", node_id);
            break;
        case 2:
            post(SELECT_POSITION, 1, "select the position");
            break;
        case 3:
            post(OPEN_PICTURE, 1, "%s", p->picture);
            break;
        case 4:
            if (!same_number(find(0x1018, 3)->node, p->identity[3]))
                post(WRONG_REV_ACCEPT, 1, "revision %s, %s expected", find(0x1018, 3)->node, p->identity[3]);
            break;
        case 5:
            for (int i = 0; i < 4; i++) {
                Entry *e = find(identity_objects[i][0], identity_objects[i][1]);
                if (!same_number(e->node, p->identity[i]))
                    snprintf(differs + strlen(differs), sizeof differs - strlen(differs), " %s;", e->name);
            }
            if (!same_number(find(0x2000, 0)->node, p->value))
                snprintf(differs + strlen(differs), sizeof differs - strlen(differs), " %s", find(0x2000, 0)->name);
            if (first_alert && *differs)
                post(ALERT_A, 1, "the node differs from %s:%s", p->name, differs);
            break;
        case 6:
            if (force_interactive)
                post(START_INTERACTIVE_CONFIG, 1, "interactive configuration of %s", p->name);
            break;
        case 7:
            if (force_custom)
                post(START_CUSTOM_USER_INTERFACE, 1, "custom configuration of %s", p->name);
            break;
        case 8:
            if (!present() || od_write(find(0x2000, 0), 0, p->value, &abortCode)) {
                post(STRING_MESSAGE, 0, "writing the value of %s failed", p->name);
                end_flow();
                break;
            }
            for (int i = 0; i < OD_COUNT; i++)
                memcpy(od[i].saved, od[i].node, VALUE_SIZE);
            post(STRING_MESSAGE, 0, "value %s of %s written and saved", p->value, p->name);
            post(WAIT_FOR_POWER_DOWN_UP, 1, "power the node down and up");
            break;
        case 9:
            if (copy_to_dcf)
                post(GET_DCF_FILE_NAME, 1, "node%d.dcf", node_id);
            break;
        case 10:
            if (second_alert)
                post(ALERT_B, 1, "%s configured", p->name);
            break;
        default:
            end_flow();
        }
    }
}

/* takes the answer to the event the flow waits for */
static int answer(int kind)
{
    NEED_INIT;
    if (waiting != kind)
        return CANopenConf_INTERNAL_STATE_ERROR;
    waiting = -1;
    return CANopenConf_OK;
}

static int pop_event(int *kind, char *text, long size, int pop)
{
    NEED_INIT;
    if (!queued)
        return CANopenConf_MSG_NOT_PROCESSED;
    *kind = queue[0].kind;
    put(text, size, queue[0].text);
    if (pop) {
        if (*kind == STRING_MESSAGE)
            put(last_message, sizeof last_message, queue[0].text);
        memmove(queue, queue + 1, --queued * sizeof queue[0]);
    }
    return CANopenConf_OK;
}

/* session and messages */

void InitializeC(void)
{
    for (Entry *e = od; e < od + OD_COUNT; e++) {
        put(e->node, VALUE_SIZE, e->start ? e->start : e->def);
        memcpy(e->saved, e->node, VALUE_SIZE);
        memcpy(e->mem, e->node, VALUE_SIZE);
    }
    node_id = active_id = 1;
    node_rate = BIT250K;
    hardware_rate = UNDEFINED;
    new_id = queued = flow = 0;
    waiting = position = -1;
    last_message[0] = log_text[0] = debug_text[0] = 0;
    ready = 1;
    log_line("core initialized");
}

int GetCoreData(int *function, char *stringData, int stringSize)
{
    return pop_event(function, stringData, stringSize, 1);
}

int GetMessageInfo(int *function, char *stringData, unsigned stringSize)
{
    return pop_event(function, stringData, stringSize, 0);
}

int StrMessageC(char *message, int length)
{
    NEED_INIT;
    return put(message, length, last_message);
}

int LogMessage(char *message, int length)
{
    NEED_INIT;
    int n = put(message, length, log_text);
    log_text[0] = 0;
    return n;
}

int LogDebugMessage(char *message, int length)
{
    NEED_INIT;
    int n = put(message, length, debug_text);
    debug_text[0] = 0;
    return n;
}

int AbortWorkingThread(void)
{
    NEED_INIT;
    queued = flow = 0;
    waiting = -1;
    post(CONFIGURATION_ENDED, 0, "aborted");
    return CANopenConf_OK;
}

int AbortStopAndCleanC(void)
{
    NEED_INIT;
    ready = 0;
    return CANopenConf_OK;
}

/* automatic configuration */

int StartAutoConfC(int firstAlert, int secondAlert, int forceInteractive, int forceCustomGUI, int copyToDCF, char *fileName)
{
    NEED_INIT;
    first_alert = firstAlert;
    second_alert = secondAlert;
    force_interactive = forceInteractive;
    force_custom = forceCustomGUI;
    copy_to_dcf = copyToDCF;
    sprintf(fileName, "node%d.dcf", node_id);
    flow = 1;
    step = 0;
    waiting = position = -1;
    advance();
    return CANopenConf_OK;
}

int GetPosListCountC(int *count)
{
    NEED_INIT;
    *count = POSITION_COUNT;
    return CANopenConf_OK;
}

int GetPosInfoC(int i, char *name, int nameSize, char *root, int rootSize, char *branch, int branchSize,
                char *description, int descriptionSize, char *picture, int pictureSize, char *deviceType, int dtSize,
                char *vendorId, int viSize, char *productCode, int pcSize, char *revision, int rSize, char *serial, int sSize)
{
    NEED_INIT;
    if (i < 0 || i >= POSITION_COUNT)
        return CANopenConf_ARG_ERROR;
    const Position *p = &positions[i];
    put(name, nameSize, p->name);
    put(root, rootSize, p->root);
    put(branch, branchSize, p->branch);
    put(description, descriptionSize, p->description);
    put(picture, pictureSize, p->picture);
    put(deviceType, dtSize, p->identity[0]);
    put(vendorId, viSize, p->identity[1]);
    put(productCode, pcSize, p->identity[2]);
    put(revision, rSize, p->identity[3]);
    put(serial, sSize, p->identity[4]);
    return CANopenConf_OK;
}

int SelectPositionC(short i)
{
    NEED_INIT;
    if (i < 0 || i >= POSITION_COUNT)
        return CANopenConf_ARG_ERROR;
    int status = answer(SELECT_POSITION);
    if (!status) {
        position = i;
        advance();
    }
    return status;
}

int GetImageFileNameC(char *fileName, unsigned fileNameSize)
{
    int status = answer(OPEN_PICTURE);
    if (!status) {
        put(fileName, fileNameSize, positions[position].picture);
        advance();
    }
    return status;
}

int AcceptContinueWithWrongRevC(int accept)
{
    int status = answer(WRONG_REV_ACCEPT);
    if (!status && !accept) {
        post(STRING_MESSAGE, 0, "configuration declined: wrong revision");
        end_flow();
    }
    advance();
    return status;
}

int AlertAccepted(void)
{
    int status = answer(waiting == ALERT_B ? ALERT_B : ALERT_A);
    advance();
    return status;
}

int EndInteractiveConf(void)
{
    int status = answer(START_INTERACTIVE_CONFIG);
    advance();
    return status;
}

int EndCustomGUIConf(void)
{
    int status = answer(START_CUSTOM_USER_INTERFACE);
    advance();
    return status;
}

int ResetNodeC(int *canOpenError);

int UserPowerDownUpReadyC(void)
{
    int status = answer(WAIT_FOR_POWER_DOWN_UP), canOpenError;
    if (!status) {
        ResetNodeC(&canOpenError);
        advance();
    }
    return status;
}

int SetDcfFileNameC(const char *fileName, int cancel)
{
    int status = answer(GET_DCF_FILE_NAME);
    if (!status) {
        if (!cancel && write_dcf(fileName, 0))
            post(STRING_MESSAGE, 0, "cannot write %s", fileName);
        advance();
    }
    return status;
}

/* automatic verification */

int StartAutoVerifyC(const char *cfgFileName)
{
    char cfg[6][64], differs[256] = "";
    NEED_INIT;
    if (!read_cfg(cfgFileName, cfg))
        return CANopenConf_FILES_NOT_FOUND;
    if (!present())
        return CANopenConf_TIMEOUT;
    for (int k = 1; k < 6; k++)
        if (*cfg[k] && !same_number(cfg[k], find(identity_objects[k - 1][0], identity_objects[k - 1][1])->node))
            snprintf(differs + strlen(differs), sizeof differs - strlen(differs), " %s", keywords[k][0]);
    if (*differs)
        post(ALERT_A, 0, "the node differs from %s:%s", cfgFileName, differs);
    else
        post(ALERT_B, 0, "the node matches %s", cfgFileName);
    post(CONFIGURATION_ENDED, 0, "verification ended");
    return CANopenConf_OK;
}

/* browse the object dictionary */

int GetODCountC(int *count)
{
    NEED_INIT;
    for (*count = 0; object_at(*count); ++*count)
        ;
    return CANopenConf_OK;
}

int GetODAtC(int arrayIndex, int *odIndex, char *low, int lowSize, char *high, int highSize, char *def, int defSize,
             short *dataType, char *access, int accessSize, int *subIndexCount)
{
    NEED_INIT;
    Entry *e = arrayIndex < 0 ? NULL : object_at(arrayIndex);
    if (e) {
        *odIndex = e->index;
        *subIndexCount = sub_count(e->index);
    }
    return describe(e, low, lowSize, high, highSize, def, defSize, dataType, access, accessSize);
}

int GetSubODCountC(short index, int *count)
{
    NEED_INIT;
    *count = sub_count((unsigned short)index);
    return *count ? CANopenConf_OK : CANopenConf_ARG_ERROR;
}

int GetSubODAtC(int arrayIndex, int odIndex, int *subIndex, char *low, int lowSize, char *high, int highSize,
                char *def, int defSize, short *dataType, char *access, int accessSize)
{
    NEED_INIT;
    Entry *e = arrayIndex < 0 ? NULL : sub_at(odIndex, arrayIndex);
    if (e)
        *subIndex = e->sub;
    return describe(e, low, lowSize, high, highSize, def, defSize, dataType, access, accessSize);
}

int GetODC(int odIndex, char *low, int lowSize, char *high, int highSize, char *def, int defSize,
           short *dataType, char *access, int accessSize)
{
    NEED_INIT;
    return describe(sub_at(odIndex, 0), low, lowSize, high, highSize, def, defSize, dataType, access, accessSize);
}

int GetSubODC(int odIndex, unsigned char subIndex, char *low, int lowSize, char *high, int highSize, char *def,
              int defSize, short *dataType, char *access, int accessSize)
{
    NEED_INIT;
    return describe(find(odIndex, subIndex), low, lowSize, high, highSize, def, defSize, dataType, access, accessSize);
}

int GetODNameC(int odIndex, int subIndex, char *name, int nameLength)
{
    NEED_INIT;
    Entry *e = find(odIndex, subIndex);
    if (!e)
        return CANopenConf_ARG_ERROR;
    put(name, nameLength, e->name);
    return CANopenConf_OK;
}

/* read and write values */

int ReadODC(int odIndex, int subIndex, char *text, int *abortCode, int valueSize, int offline)
{
    Entry *e;
    int status = od_access(odIndex, subIndex, offline, abortCode, &e);
    if (!status)
        put(text, valueSize, value(e, offline));
    return status;
}

int WriteODC(int index, int subIndex, const char *text, int *abortCode, int offline)
{
    Entry *e;
    int status = od_access(index, subIndex, offline, abortCode, &e);
    return status ? status : od_write(e, offline, text, abortCode);
}

int WriteDomainC(int index, int subIndex, const char *fileName, int fileNameLength, int *abortCode, int offline)
{
    char name[VALUE_SIZE], content[VALUE_SIZE];
    Entry *e;
    int status = od_access(index, subIndex, offline, abortCode, &e);
    FILE *f;
    if (status)
        return status;
    snprintf(name, sizeof name, "%.*s", fileNameLength, fileName);
    if (!(f = fopen(name, "rb")))
        return CANopenConf_FILES_NOT_FOUND;
    content[fread(content, 1, sizeof content - 1, f)] = 0;
    fclose(f);
    return od_write(e, offline, content, abortCode);
}

int SaveAllParamC(int *canOpenError)
{
    *canOpenError = 0;
    NEED_INIT;
    if (!present())
        return CANopenConf_TIMEOUT;
    for (int i = 0; i < OD_COUNT; i++)
        memcpy(od[i].saved, od[i].node, VALUE_SIZE);
    log_line("parameters saved");
    return CANopenConf_OK;
}

int ResetNodeC(int *canOpenError)
{
    *canOpenError = 0;
    NEED_INIT;
    if (!present())
        return CANopenConf_TIMEOUT;
    for (int i = 0; i < OD_COUNT; i++)
        memcpy(od[i].node, od[i].saved, VALUE_SIZE);
    log_line("node reset");
    return CANopenConf_OK;
}

/* DCF files */

int ReadAllDictionaryObjectsToMemoryC(void)
{
    NEED_INIT;
    if (!present())
        return CANopenConf_TIMEOUT;
    for (int i = 0; i < OD_COUNT; i++)
        memcpy(od[i].mem, od[i].node, VALUE_SIZE);
    log_line("dictionary read to memory");
    return CANopenConf_OK;
}

int WriteAllDictionaryObjectsToDCFFileC(const char *dcfFileName)
{
    NEED_INIT;
    return write_dcf(dcfFileName, 1);
}

int OpenDCFFileC(const char *dcfFileName)
{
    char line[VALUE_SIZE + 32];
    Entry *e = NULL;
    int index, sub;
    NEED_INIT;
    FILE *f = fopen(dcfFileName, "r");
    if (!f)
        return CANopenConf_FILES_NOT_FOUND;
    while (fgets(line, sizeof line, f)) {
        line[strcspn(line, "\r\n")] = 0;
        sub = 0;
        if (sscanf(line, "[%xsub%x]", &index, &sub) >= 1)
            e = find(index, sub);
        else if (e && !strncmp(line, "ParameterValue=", 15))
            put(e->mem, VALUE_SIZE, line + 15);
    }
    fclose(f);
    log_line("DCF file read: %s", dcfFileName);
    return CANopenConf_OK;
}

/* node identity */

int GetNodeInfoEDSC(char *deviceType, int dvSize, char *vendorId, int viSize, char *productCode, int pcSize,
                    char *revision, int rSize, char *serial, int snSize)
{
    return identity(0, deviceType, dvSize, vendorId, viSize, productCode, pcSize, revision, rSize, serial, snSize);
}

int GetNodeInfoLiveC(char *deviceType, int dvSize, char *vendorId, int viSize, char *productCode, int pcSize,
                     char *revision, int rSize, char *serial, int snSize)
{
    return identity(1, deviceType, dvSize, vendorId, viSize, productCode, pcSize, revision, rSize, serial, snSize);
}

int GetCFGNodeInfoC(const char *cfgFileName, char *picture, int pictureSize, char *deviceType, int dtSize,
                    char *vendorId, int viSize, char *productCode, int pcSize, char *revision, int rSize,
                    char *serial, int sSize)
{
    char cfg[6][64];
    NEED_INIT;
    if (!read_cfg(cfgFileName, cfg))
        return CANopenConf_ERROR;
    put(picture, pictureSize, cfg[0]);
    put(deviceType, dtSize, cfg[1]);
    put(vendorId, viSize, cfg[2]);
    put(productCode, pcSize, cfg[3]);
    put(revision, rSize, *cfg[4] ? cfg[4] : "6.00");
    put(serial, sSize, *cfg[5] ? cfg[5] : "0");
    return CANopenConf_OK;
}

/* bit rate and node selection */

int SetBitrateHardware(int bitrate)
{
    if (!ready)
        return CANopenConf_DLL_LOAD_FAILED;
    if (bitrate == AUTO_DETECT)
        bitrate = node_rate;
    if (bitrate < 0 || bitrate > LAST_RATE)
        return CANopenConf_ARG_ERROR;
    hardware_rate = bitrate;
    post(STRING_MESSAGE, 0, "hardware bit rate %s", rate_names[bitrate]);
    if (waiting == SELECT_BITRATE_HARDWARE) {
        waiting = -1;
        advance();
    }
    return CANopenConf_OK;
}

int ForceSetNewBaudRateC(int newBaudRate)
{
    NEED_INIT;
    if (newBaudRate < 0 || newBaudRate > LAST_RATE)
        return CANopenConf_ARG_ERROR;
    hardware_rate = newBaudRate;
    log_line("hardware bit rate forced to %s", rate_names[newBaudRate]);
    return CANopenConf_OK;
}

int GetActiveBitrateC(int *activeBitrate)
{
    NEED_INIT;
    *activeBitrate = hardware_rate;
    return CANopenConf_OK;
}

int GetListOfActiveNodeIdsC(int *nodeIds, int *nodeIdSize)
{
    NEED_INIT;
    int capacity = *nodeIdSize;
    *nodeIdSize = at_rate();
    if (capacity < *nodeIdSize)
        return CANopenConf_BUFFER_TOO_SMALL;
    if (*nodeIdSize)
        nodeIds[0] = node_id;
    return CANopenConf_OK;
}

int SetActiveNodeIdC(int activeNodeId)
{
    NEED_INIT;
    if (activeNodeId < 1 || activeNodeId > 127)
        return CANopenConf_ARG_ERROR;
    active_id = activeNodeId;
    return CANopenConf_OK;
}

int GetActiveNodeIdC(int *activeNodeId)
{
    NEED_INIT;
    *activeNodeId = active_id;
    return CANopenConf_OK;
}

int SetConfToolNewIdToCommC(int newNodeId)
{
    NEED_INIT;
    if (newNodeId < 1 || newNodeId > 127)
        return CANopenConf_ARG_ERROR;
    new_id = newNodeId;
    return CANopenConf_OK;
}

/* looks at the id SetConfToolNewIdToCommC gave, or from 127 down to 1 */
int RescanNewNodeIdC(void)
{
    NEED_INIT;
    if (!at_rate() || (new_id && new_id != node_id))
        return CANopenConf_TIMEOUT;
    active_id = node_id;
    log_line("node found at id %d", node_id);
    return CANopenConf_OK;
}

/* LSS */

int LSSConfigurateNodeIDC(unsigned char nodeId)
{
    NEED_INIT;
    if (nodeId < 1 || nodeId > 127)
        return CANopenConf_ARG_ERROR;
    if (!at_rate())
        return CANopenConf_LSS_PROTOCOL_FAILED;
    node_id = nodeId;
    post(STRING_MESSAGE, 0, "LSS: node id %d", nodeId);
    return CANopenConf_OK;
}

int LSSConfigurateBitrateC(unsigned char tableSelect, int bitIndex)
{
    NEED_INIT;
    if (tableSelect != 0 || bitIndex < 0 || bitIndex > LAST_RATE)
        return CANopenConf_ARG_ERROR;
    if (!at_rate())
        return CANopenConf_LSS_PROTOCOL_FAILED;
    node_rate = bitIndex;
    post(STRING_MESSAGE, 0, "LSS: node bit rate %s", rate_names[bitIndex]);
    return CANopenConf_OK;
}

/* codes in clear text */

int GetErrorCodeInClearTextC(int status, char *text, unsigned size)
{
    NEED_INIT;
    const char *s = code_text(statuses, sizeof statuses / sizeof statuses[0], status);
    if (!s)
        return CANopenConf_ARG_ERROR;
    put(text, size, s);
    return CANopenConf_OK;
}

static int canopen_code_text(unsigned code, char *text, unsigned size)
{
    char unknown[32];
    NEED_INIT;
    const char *s = code_text(abort_codes, sizeof abort_codes / sizeof abort_codes[0], code);
    snprintf(unknown, sizeof unknown, "unknown code 0x%08X", code);
    put(text, size, s ? s : unknown);
    return CANopenConf_OK;
}

int GetSDOAbortCodeInCleartextC(unsigned sdoAbortCode, char *text, unsigned textSize)
{
    return canopen_code_text(sdoAbortCode, text, textSize);
}

int GetCANopenErrorCodeInClearTextC(int status, char *errorString, unsigned size)
{
    return canopen_code_text((unsigned)status, errorString, size);
}

int GetVendorIdDescC(int vendorId, char *vendorDesc, int vendorDescSize)
{
    NEED_INIT;
    if ((unsigned long)(unsigned)vendorId != strtoul(find(0x1018, 1)->def, NULL, 0))
        return CANopenConf_ARG_ERROR;
    put(vendorDesc, vendorDescSize, "Vendor of the simulated node");
    return CANopenConf_OK;
}

int GetDeviceProfileDescC(int deviceProfileNr, char *deviceProfileDesc, int deviceProfileSize)
{
    NEED_INIT;
    if ((unsigned long)deviceProfileNr != (strtoul(find(0x1000, 0)->def, NULL, 0) & 0xFFFF))
        return CANopenConf_ARG_ERROR;
    put(deviceProfileDesc, deviceProfileSize, "CiA 402: drives and motion control");
    return CANopenConf_OK;
}

int GetKeywordCountC(unsigned *count)
{
    NEED_INIT;
    *count = 6;
    return CANopenConf_OK;
}

int GetKeywordC(int iterator, char *asciiCode, char *keyDesc, int asciiCodeLength, int keyDescLength)
{
    NEED_INIT;
    if (iterator < 0 || iterator >= 6)
        return CANopenConf_ARG_ERROR;
    put(asciiCode, asciiCodeLength, keywords[iterator][0]);
    put(keyDesc, keyDescLength, keywords[iterator][1]);
    return CANopenConf_OK;
}
