/* Stand-in for oleaut32.dll's type library calls where there is no Windows COM (see README).
 * A type library file is the bytes MSFT, then a TLIBATTR as laid out in memory. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <unistd.h>

typedef int32_t HRESULT;
typedef struct { uint32_t d1; uint16_t d2, d3; uint8_t d4[8]; } GUID;
typedef struct { GUID guid; uint32_t lcid; int32_t syskind; uint16_t major, minor, flags; } TLIBATTR;
typedef struct { void **vtbl; int refs; TLIBATTR attr; } TypeLib;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define TYPE_E_REGISTRYACCESS ((HRESULT)0x8002801C)
#define TYPE_E_CANTLOADLIBRARY ((HRESULT)0x80029C4A)

static const GUID IID_IUnknown = {0x00000000, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};
static const GUID IID_ITypeLib = {0x00020402, 0, 0, {0xC0, 0, 0, 0, 0, 0, 0, 0x46}};

static uint32_t AddRef(TypeLib *self) { return __atomic_add_fetch(&self->refs, 1, __ATOMIC_SEQ_CST); }

static uint32_t Release(TypeLib *self)
{
    int refs = __atomic_sub_fetch(&self->refs, 1, __ATOMIC_SEQ_CST);
    if (refs == 0) free(self);
    return refs;
}

static HRESULT QueryInterface(TypeLib *self, const GUID *iid, void **out)
{
    *out = NULL;
    if (memcmp(iid, &IID_IUnknown, sizeof(GUID)) && memcmp(iid, &IID_ITypeLib, sizeof(GUID))) return E_NOINTERFACE;
    AddRef(self);
    *out = self;
    return S_OK;
}

static HRESULT NotImplemented(void) { return E_NOTIMPL; }

static HRESULT GetLibAttr(TypeLib *self, TLIBATTR **attr)
{
    *attr = memcpy(malloc(sizeof(TLIBATTR)), &self->attr, sizeof(TLIBATTR));
    return S_OK;
}

static void ReleaseTLibAttr(TypeLib *self, TLIBATTR *attr) { free(attr); }

/* IUnknown, then ITypeLib's slots: GetLibAttr is slot 7, ReleaseTLibAttr slot 12. */
static void *TypeLibVtbl[] = {QueryInterface, AddRef, Release, NotImplemented, NotImplemented, NotImplemented,
                              NotImplemented, GetLibAttr, NotImplemented, NotImplemented, NotImplemented,
                              NotImplemented, ReleaseTLibAttr};

/* The caller frees the UTF-8 copy of a UTF-16 string. */
static char *Utf8(const uint16_t *s)
{
    size_t n = 0;
    while (s && s[n]) n++;
    size_t in = n * 2, out = n * 3;
    char *result = calloc(out + 1, 1), *from = (char *)s, *to = result;
    iconv_t cd = iconv_open("UTF-8", "UTF-16LE");
    iconv(cd, &from, &in, &to, &out);
    iconv_close(cd);
    return result;
}

/* The record of a registered library: a file in $TYPELIB_REGISTRY (unset: ~/.typelib). */
static void RecordPath(char *path, size_t size, const GUID *g, uint16_t major, uint16_t minor, uint32_t lcid, int create)
{
    char dir[4096];
    const char *env = getenv("TYPELIB_REGISTRY");
    if (env && *env) snprintf(dir, sizeof dir, "%s", env);
    else snprintf(dir, sizeof dir, "%s/.typelib", getenv("HOME") ? getenv("HOME") : ".");
    if (create) mkdir(dir, 0777);
    snprintf(path, size, "%s/{%08X-%04X-%04X-%02X%02X-%02X%02X%02X%02X%02X%02X}-%x.%x-%x", dir, g->d1, g->d2, g->d3,
             g->d4[0], g->d4[1], g->d4[2], g->d4[3], g->d4[4], g->d4[5], g->d4[6], g->d4[7], major, minor, lcid);
}

HRESULT LoadTypeLibEx(const uint16_t *file, int regkind, TypeLib **tlib)
{
    char *name = Utf8(file), magic[4];
    TLIBATTR attr;
    FILE *f = fopen(name, "rb");
    int ok = f && fread(magic, 4, 1, f) == 1 && !memcmp(magic, "MSFT", 4) && fread(&attr, sizeof attr, 1, f) == 1;
    if (f) fclose(f);
    free(name);
    *tlib = ok ? malloc(sizeof(TypeLib)) : NULL;
    if (!*tlib) return TYPE_E_CANTLOADLIBRARY;
    (*tlib)->vtbl = TypeLibVtbl;
    (*tlib)->refs = 1;
    (*tlib)->attr = attr;
    return S_OK;
}

HRESULT RegisterTypeLib(void *tlib, const uint16_t *fullPath, const uint16_t *helpDir)
{
    void **vtbl = *(void ***)tlib;
    TLIBATTR *attr;
    char path[4352];
    if (((HRESULT(*)(void *, TLIBATTR **))vtbl[7])(tlib, &attr) != S_OK) return TYPE_E_REGISTRYACCESS;
    RecordPath(path, sizeof path, &attr->guid, attr->major, attr->minor, attr->lcid, 1);
    ((void (*)(void *, TLIBATTR *))vtbl[12])(tlib, attr);
    char *file = Utf8(fullPath), *help = Utf8(helpDir);
    FILE *f = fopen(path, "w");
    int ok = f && fprintf(f, "%s\n%s\n", file, help) > 0;
    if (f && fclose(f)) ok = 0;
    free(file);
    free(help);
    return ok ? S_OK : TYPE_E_REGISTRYACCESS;
}

HRESULT UnRegisterTypeLib(const GUID *libID, uint16_t major, uint16_t minor, uint32_t lcid, int syskind)
{
    char path[4352];
    RecordPath(path, sizeof path, libID, major, minor, lcid, 0);
    return unlink(path) == 0 ? S_OK : TYPE_E_REGISTRYACCESS;
}
