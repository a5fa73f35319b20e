/*
 * Stand-in for the Windows DLL functions the wizard and the library call: credui's credential
 * prompt, advapi32's LogonUser and LSA account rights, shlwapi's path tests, user32 HideCaret,
 * kernel32 CloseHandle and ole32 CoTaskMemFree. Built as libwinstub.so; Mono reaches it through
 * the <dllmap> lines of the assemblies' configs, PowerShell 7 (.NET) through copies named as
 * .NET probes for the DLL names (credui.dll.so, advapi32.so, ...).
 *
 * The prompt shows nothing: it answers with the credentials set for the run in
 * WINDOWS_STANDIN_CREDENTIALS ("DOMAIN\user:password") and is cancelled when that is not set.
 * Accounts and machines come from the stand-in state file named by WINDOWS_STANDIN_STATE (see
 * stubs/WindowsStandIn/State/StandInState.cs): <account domain= name= password= /> under
 * <state>, and <machine name= address=> elements, the first of which is this machine. A granted
 * right is written into its machine as <right account="DOMAIN\user" name="..." />.
 *
 * Strings of CharSet.Ansi and CharSet.Auto arrive as UTF-8 (Mono and .NET on Linux), those of
 * CharSet.Unicode as UTF-16. Functions the code declares with SetLastError set errno.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <unistd.h>

#define ERROR_INVALID_PARAMETER 87
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_CANCELLED 1223
#define ERROR_NO_LOGON_SERVERS 1311
#define ERROR_LOGON_FAILURE 1326
#define ERROR_NONE_MAPPED 1332
#define ERROR_INVALID_SID 1337
#define RPC_S_SERVER_UNAVAILABLE 1722

#define STATUS_UNSUCCESSFUL 0xC0000001u
#define STATUS_NONE_MAPPED 0xC0000073u
#define STATUS_INVALID_SID 0xC0000078u
#define RPC_NT_SERVER_UNAVAILABLE 0xC0020017u

typedef struct
{
    uint16_t Length;        /* bytes */
    uint16_t MaximumLength;
    const uint16_t *Buffer;
} LSA_UNICODE_STRING;

typedef struct
{
    int32_t Use;
    void *Sid;
    int32_t DomainIndex;
    uint32_t Flags;
} LSA_TRANSLATED_SID2;

typedef struct
{
    uint32_t Entries;
    void *Domains;
} LSA_REFERENCED_DOMAIN_LIST;

/* ---- Text helpers ---------------------------------------------------------------------- */

static void put_utf8(char **out, unsigned long c)
{
    unsigned char *o = (unsigned char *)*out;
    if (c < 0x80) { *o++ = c; }
    else if (c < 0x800) { *o++ = 0xC0 | c >> 6; *o++ = 0x80 | (c & 0x3F); }
    else if (c < 0x10000) { *o++ = 0xE0 | c >> 12; *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    else { *o++ = 0xF0 | c >> 18; *o++ = 0x80 | (c >> 12 & 0x3F); *o++ = 0x80 | (c >> 6 & 0x3F); *o++ = 0x80 | (c & 0x3F); }
    *out = (char *)o;
}

/* A UTF-16 string of n units as a new UTF-8 string. */
static char *from_utf16(const uint16_t *s, size_t n)
{
    char *result = malloc(3 * n + 1), *o = result;
    for (size_t i = 0; i < n; i++)
    {
        unsigned long c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000)
        {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        }
        put_utf8(&o, c);
    }
    *o = 0;
    return result;
}

static char *from_lsa_string(const LSA_UNICODE_STRING *s)
{
    return s->Buffer ? from_utf16(s->Buffer, s->Length / 2) : strdup("");
}

/* An XML attribute value with its entities resolved, as a new string. */
static char *unescape(const char *s, size_t n)
{
    static const char *const names[] = { "amp;", "lt;", "gt;", "quot;", "apos;" };
    static const char chars[] = "&<>\"'";
    char *result = malloc(n + 1), *o = result;
    const char *end = s + n;
    while (s < end)
    {
        int done = 0;
        if (*s == '&')
        {
            for (int i = 0; i < 5 && !done; i++)
            {
                size_t len = strlen(names[i]);
                if ((size_t)(end - s - 1) >= len && !memcmp(s + 1, names[i], len))
                {
                    *o++ = chars[i];
                    s += len + 1;
                    done = 1;
                }
            }
            if (!done && s[1] == '#')
            {
                char *stop;
                unsigned long c = s[2] == 'x' ? strtoul(s + 3, &stop, 16) : strtoul(s + 2, &stop, 10);
                if (stop < end && *stop == ';')
                {
                    put_utf8(&o, c);
                    s = stop + 1;
                    done = 1;
                }
            }
        }
        if (!done)
        {
            *o++ = *s++;
        }
    }
    *o = 0;
    return result;
}

/* Appends text with the characters XML attribute values escape. */
static void escape(char **out, const char *s)
{
    for (; *s; s++)
    {
        const char *e = *s == '&' ? "&amp;" : *s == '<' ? "&lt;" : *s == '>' ? "&gt;" : *s == '"' ? "&quot;" : NULL;
        size_t n = e ? strlen(e) : 1;
        memcpy(*out, e ? e : s, n);
        *out += n;
    }
}

/* ---- The state file -------------------------------------------------------------------- */

/* The whole state file as text, or NULL when it cannot be read. */
static char *read_state(void)
{
    const char *path = getenv("WINDOWS_STANDIN_STATE");
    FILE *file = path && *path ? fopen(path, "rb") : NULL;
    if (!file)
    {
        return NULL;
    }
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    fseek(file, 0, SEEK_SET);
    char *text = malloc(size + 1);
    size_t got = fread(text, 1, size, file);
    fclose(file);
    text[got] = 0;
    return text;
}

/* Replaces the state file with this text, through a file beside it that is renamed over it. */
static int write_state(const char *text)
{
    const char *path = getenv("WINDOWS_STANDIN_STATE");
    char temporary[4096];
    snprintf(temporary, sizeof temporary, "%s.%ld.winstub", path, (long)getpid());
    FILE *file = fopen(temporary, "wb");
    if (!file)
    {
        return 0;
    }
    size_t length = strlen(text);
    int ok = fwrite(text, 1, length, file) == length;
    ok = fclose(file) == 0 && ok;
    if (!ok || rename(temporary, path) != 0)
    {
        remove(temporary);
        return 0;
    }
    return 1;
}

/* A tag of the state: <state> is at depth 0, its children at 1, a machine's children at 2. */
typedef struct
{
    const char *start, *end;    /* '<' and one past '>' */
    const char *name;
    size_t name_length;
    int depth, closing, empty;
} tag;

/* The next tag from *pos on, skipping comments and declarations; 0 at the end. */
static int next_tag(const char **pos, int *depth, tag *t)
{
    const char *p = *pos;
    while ((p = strchr(p, '<')) && (p[1] == '!' || p[1] == '?'))
    {
        p = strncmp(p, "<!--", 4) ? strchr(p, '>') : strstr(p, "-->");
        if (!p)
        {
            return 0;
        }
        p++;
    }
    if (!p)
    {
        return 0;
    }
    t->start = p;
    t->closing = p[1] == '/';
    t->name = p + 1 + t->closing;
    t->name_length = strcspn(t->name, " \t\r\n/>");
    char quote = 0;
    for (p = t->name + t->name_length; *p && (quote || *p != '>'); p++)
    {
        quote = quote ? (*p == quote ? 0 : quote) : (*p == '"' || *p == '\'') ? *p : 0;
    }
    if (!*p)
    {
        return 0;
    }
    t->empty = p[-1] == '/';
    t->end = p + 1;
    *depth -= t->closing;
    t->depth = *depth;
    *depth += !t->closing && !t->empty;
    *pos = t->end;
    return 1;
}

static int is(const tag *t, const char *name, int depth)
{
    return !t->closing && t->depth == depth && t->name_length == strlen(name) && !memcmp(t->name, name, t->name_length);
}

/* An attribute of a start tag, unescaped, as a new string; NULL when the tag has none. */
static char *attr(const tag *t, const char *name)
{
    const char *p = t->name + t->name_length;
    for (;;)
    {
        p += strspn(p, " \t\r\n");
        const char *key = p;
        p += strcspn(p, "= \t\r\n/>");
        size_t key_length = p - key;
        p += strspn(p, " \t\r\n");
        if (*p++ != '=')
        {
            return NULL;
        }
        p += strspn(p, " \t\r\n");
        char quote = *p++;
        const char *value = p;
        if (!(p = strchr(p, quote)) || p >= t->end)
        {
            return NULL;
        }
        if (key_length == strlen(name) && !memcmp(key, name, key_length))
        {
            return unescape(value, p - value);
        }
        p++;
    }
}

/* Whether the tag's attribute is this text, ignoring case. */
static int attr_is(const tag *t, const char *name, const char *text)
{
    char *value = attr(t, name);
    int same = value && text && !strcasecmp(value, text);
    free(value);
    return same;
}

/* Whether a host name means this machine: empty, ".", "localhost" or this host's name. */
static int is_this_host(const char *host)
{
    char name[256] = "";
    if (!*host || !strcmp(host, ".") || !strcasecmp(host, "localhost"))
    {
        return 1;
    }
    gethostname(name, sizeof name - 1);
    size_t short_length = strcspn(name, ".");
    return !strcasecmp(host, name) || (strlen(host) == short_length && !strncasecmp(host, name, short_length));
}

/* The <machine> a host name means (the first one is this machine); 0 when there is none. */
static int find_machine(const char *text, const char *host, tag *machine)
{
    const char *pos = text;
    int depth = 0, first = 1;
    while (next_tag(&pos, &depth, machine))
    {
        if (is(machine, "machine", 1))
        {
            if ((first && is_this_host(host)) || attr_is(machine, "name", host) || attr_is(machine, "address", host))
            {
                return 1;
            }
            first = 0;
        }
    }
    return 0;
}

/*
 * Finds the account: the domain matches unless it is NULL, the name always, the password unless
 * it is NULL. Returns "DOMAIN\name" as the state spells it, as a new string, or NULL.
 */
static char *find_account(const char *text, const char *domain, const char *name, const char *password)
{
    const char *pos = text;
    int depth = 0;
    tag t;
    while (next_tag(&pos, &depth, &t))
    {
        char *password_there;
        if (is(&t, "account", 1) && (!domain || attr_is(&t, "domain", domain)) && attr_is(&t, "name", name)
            && (password_there = attr(&t, "password")))
        {
            int match = !password || !strcmp(password, password_there);
            free(password_there);
            if (match)
            {
                char *account_domain = attr(&t, "domain"), *account_name = attr(&t, "name");
                char *account = malloc(strlen(account_domain ? account_domain : "") + strlen(account_name) + 2);
                sprintf(account, "%s\\%s", account_domain ? account_domain : "", account_name);
                free(account_domain);
                free(account_name);
                return account;
            }
        }
    }
    return NULL;
}

/*
 * Records a right of an account on a machine: a <right account= name= /> child of its <machine>,
 * added once. Returns an NTSTATUS.
 */
static uint32_t add_right(const char *host, const char *account, const char *right)
{
    char *text = read_state();
    tag machine, t;
    if (!text || !find_machine(text, host, &machine))
    {
        free(text);
        return RPC_NT_SERVER_UNAVAILABLE;
    }
    const char *pos = machine.end;
    int depth = 2, present = 0;
    while (!machine.empty && !present && next_tag(&pos, &depth, &t) && depth >= 2)
    {
        present = is(&t, "right", 2) && attr_is(&t, "account", account) && attr_is(&t, "name", right);
    }
    if (present)
    {
        free(text);
        return 0;
    }
    /* The new line takes the indentation of the machine's line, two spaces deeper. */
    const char *line = machine.start;
    while (line > text && (line[-1] == ' ' || line[-1] == '\t'))
    {
        line--;
    }
    int indent = (int)(machine.start - line);
    const char *head_end = machine.empty ? machine.end - 2 : machine.end;
    while (machine.empty && head_end[-1] == ' ')
    {
        head_end--;
    }
    char *result = malloc(strlen(text) + 6 * (strlen(account) + strlen(right)) + 2 * indent + 64), *o = result;
    memcpy(o, text, head_end - text);
    o += head_end - text;
    o += sprintf(o, "%s\n%*s  <right account=\"", machine.empty ? ">" : "", indent, "");
    escape(&o, account);
    o += sprintf(o, "\" name=\"");
    escape(&o, right);
    o += sprintf(o, "\" />");
    if (machine.empty)
    {
        o += sprintf(o, "\n%*s</machine>", indent, "");
    }
    strcpy(o, machine.end);
    int written = write_state(result);
    free(result);
    free(text);
    return written ? 0 : STATUS_UNSUCCESSFUL;
}

/* ---- credui ---------------------------------------------------------------------------- */

/*
 * The prompt: answers with WINDOWS_STANDIN_CREDENTIALS, packed as that text, in a buffer the
 * caller frees with CoTaskMemFree; ERROR_CANCELLED when it is not set.
 */
int CredUIPromptForWindowsCredentials(const void *uiInfo, uint32_t authError, uint32_t *authPackage, const void *inAuthBuffer,
    uint32_t inAuthBufferSize, void **outAuthBuffer, uint32_t *outAuthBufferSize, int32_t *save, uint32_t flags)
{
    const char *credentials = getenv("WINDOWS_STANDIN_CREDENTIALS");
    *outAuthBuffer = NULL;
    *outAuthBufferSize = 0;
    if (!credentials || !*credentials)
    {
        return ERROR_CANCELLED;
    }
    *outAuthBuffer = strdup(credentials);
    *outAuthBufferSize = strlen(credentials) + 1;
    return 0;
}

/*
 * Unpacks "DOMAIN\user:password" into the user name (as typed, domain included), an empty domain
 * and the password. The counts are the buffers' sizes in characters on input; on output they are
 * the sizes the strings take with their terminators, also when a buffer is too small
 * (ERROR_INSUFFICIENT_BUFFER). All sizes are read before any is written, as the caller may pass
 * one count for all three.
 */
int CredUnPackAuthenticationBuffer(uint32_t flags, const void *authBuffer, uint32_t authBufferSize, char *userName,
    int32_t *maxUserName, char *domainName, int32_t *maxDomainName, char *password, int32_t *maxPassword)
{
    if (!authBuffer || !authBufferSize)
    {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    char *packed = strndup(authBuffer, authBufferSize);
    char *colon = strchr(packed, ':');
    const char *secret = colon ? colon + 1 : "";
    if (colon)
    {
        *colon = 0;
    }
    int32_t user_size = strlen(packed) + 1, domain_size = 1, password_size = strlen(secret) + 1;
    int fits = *maxUserName >= user_size && *maxDomainName >= domain_size && *maxPassword >= password_size;
    if (fits)
    {
        strcpy(userName, packed);
        strcpy(domainName, "");
        strcpy(password, secret);
    }
    *maxUserName = user_size;
    *maxDomainName = domain_size;
    *maxPassword = password_size;
    free(packed);
    errno = fits ? 0 : ERROR_INSUFFICIENT_BUFFER;
    return fits;
}

/* ---- advapi32 -------------------------------------------------------------------------- */

/* Accepts exactly the state's accounts; the token is a number CloseHandle takes back. */
int LogonUser(const char *userName, const char *domain, const char *password, int logonType, int logonProvider, intptr_t *token)
{
    static intptr_t last_token = 0x100;
    char *text = read_state();
    char *account = text && userName && password ? find_account(text, domain ? domain : "", userName, password) : NULL;
    *token = account ? (last_token += 4) : 0;
    errno = account ? 0 : text ? ERROR_LOGON_FAILURE : ERROR_NO_LOGON_SERVERS;
    free(account);
    free(text);
    return *token != 0;
}

/*
 * The SIDs handed out, one per account, built as S-1-5-21-<domain>-<1000 + n>. They stay for the
 * life of the library: a caller may still use a SID after freeing the lookup's results.
 */
#define MAX_SIDS 256
static struct
{
    uint8_t sid[28];
    char *account;
} sids[MAX_SIDS];
static int sid_count;

static void *sid_of(const char *account)
{
    int i;
    for (i = 0; i < sid_count && strcasecmp(sids[i].account, account); i++)
    {
    }
    if (i == sid_count)
    {
        if (sid_count == MAX_SIDS)
        {
            return NULL;
        }
        uint32_t hash = 2166136261u, sub[5];
        for (const char *c = account; *c && *c != '\\'; c++)
        {
            hash = (hash ^ (uint8_t)(*c | 0x20)) * 16777619u;
        }
        sub[0] = 21, sub[1] = hash, sub[2] = hash * 16777619u, sub[3] = hash ^ 0x5A5A5A5Au, sub[4] = 1000 + i;
        uint8_t *sid = sids[i].sid;
        sid[0] = 1, sid[1] = 5;
        memcpy(sid + 2, "\0\0\0\0\0\5", 6);
        for (int k = 0; k < 5; k++)
        {
            memcpy(sid + 8 + 4 * k, &sub[k], 4);
        }
        sids[i].account = strdup(account);
        sid_count++;
    }
    return sids[i].sid;
}

/* A policy handle: the name of the machine it was opened on. */
uint32_t LsaOpenPolicy(const LSA_UNICODE_STRING *systemName, const void *objectAttributes, int32_t desiredAccess, void **policyHandle)
{
    char *host = systemName ? from_lsa_string(systemName) : strdup("");
    char *text = read_state();
    tag machine;
    *policyHandle = NULL;
    if (!text || !find_machine(text, host, &machine))
    {
        free(host);
        free(text);
        errno = RPC_S_SERVER_UNAVAILABLE;
        return RPC_NT_SERVER_UNAVAILABLE;
    }
    free(text);
    *policyHandle = host;
    errno = 0;
    return 0;
}

/*
 * Looks up "DOMAIN\name" or "name" among the state's accounts. The referenced domain list is
 * left empty (every DomainIndex is -1): nothing here reads it.
 */
int32_t LsaLookupNames2(void *policyHandle, uint32_t flags, uint32_t count, const LSA_UNICODE_STRING *names,
    LSA_REFERENCED_DOMAIN_LIST **referencedDomains, LSA_TRANSLATED_SID2 **translatedSids)
{
    char *text = read_state();
    LSA_TRANSLATED_SID2 *result = calloc(count ? count : 1, sizeof *result);
    uint32_t mapped = 0;
    for (uint32_t i = 0; text && i < count; i++)
    {
        char *name = from_lsa_string(&names[i]), *slash = strchr(name, '\\');
        if (slash)
        {
            *slash = 0;
        }
        char *account = find_account(text, slash ? name : NULL, slash ? slash + 1 : name, NULL);
        result[i].DomainIndex = -1;
        if (account && (result[i].Sid = sid_of(account)))
        {
            result[i].Use = 1;
            mapped++;
        }
        else
        {
            result[i].Use = 8;
        }
        free(account);
        free(name);
    }
    free(text);
    if (!mapped)
    {
        free(result);
        *translatedSids = NULL;
        *referencedDomains = NULL;
        errno = ERROR_NONE_MAPPED;
        return (int32_t)STATUS_NONE_MAPPED;
    }
    *translatedSids = result;
    *referencedDomains = calloc(1, sizeof **referencedDomains);
    errno = 0;
    return mapped == count ? 0 : 0x107 /* STATUS_SOME_NOT_MAPPED */;
}

/* Grants the rights to the SID's account on the policy's machine, recording them in the state. */
uint32_t LsaAddAccountRights(void *policyHandle, const void *sid, const LSA_UNICODE_STRING *userRights, int32_t countOfRights)
{
    int i;
    for (i = 0; i < sid_count && (!sid || memcmp(sids[i].sid, sid, sizeof sids[i].sid)); i++)
    {
    }
    if (i == sid_count)
    {
        errno = ERROR_INVALID_SID;
        return STATUS_INVALID_SID;
    }
    uint32_t status = 0;
    for (int32_t k = 0; k < countOfRights && !status; k++)
    {
        char *right = from_lsa_string(&userRights[k]);
        status = add_right(policyHandle, sids[i].account, right);
        free(right);
    }
    errno = status == 0 ? 0 : status == RPC_NT_SERVER_UNAVAILABLE ? RPC_S_SERVER_UNAVAILABLE : 31 /* ERROR_GEN_FAILURE */;
    return status;
}

int32_t LsaClose(void *policyHandle)
{
    free(policyHandle);
    return 0;
}

int32_t LsaFreeMemory(void *buffer)
{
    free(buffer);
    return 0;
}

/* ---- kernel32, ole32, user32 ----------------------------------------------------------- */

int CloseHandle(intptr_t handle)
{
    return 1;
}

void CoTaskMemFree(void *buffer)
{
    free(buffer);
}

int HideCaret(void *window)
{
    return 1;
}

/* ---- shlwapi --------------------------------------------------------------------------- */

/* "\\server\share" or "\\server"; of the long forms "\\?\UNC\server\share", not "\\?\C:\". */
static int is_unc(const uint16_t *path)
{
    if (!path || path[0] != '\\' || path[1] != '\\')
    {
        return 0;
    }
    if (path[2] == '?' && path[3] == '\\')
    {
        return (path[4] | 0x20) == 'u' && (path[5] | 0x20) == 'n' && (path[6] | 0x20) == 'c' && path[7] == '\\';
    }
    return 1;
}

int PathIsUNC(const uint16_t *path)
{
    return is_unc(path);
}

/* A UNC path, or a drive mapped to a network share: no drive is mapped here. */
int PathIsNetworkPath(const uint16_t *path)
{
    return is_unc(path);
}
