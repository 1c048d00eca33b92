/* Stand-in for the winspool.Drv raw printing calls (OpenPrinterW ... ClosePrinter) under Mono: each
 * document is written unchanged to its own file in the spool folder, $WINSPOOL_DIR or
 * /tmp/winspool, named <printer>-<process id>-<job number>.raw; the file appears complete at
 * EndDocPrinter. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <sys/stat.h>

typedef struct { uint16_t *doc_name, *output_file, *data_type; } DOCINFOW;

typedef struct {
    char printer[256];
    char path[1024];
    FILE *file;
} PRINTER;

static int job_count;

/* UTF-16 name to a file-name-safe ASCII string. */
static void to_file_name(const uint16_t *src, char *dst, size_t size)
{
    size_t i = 0;
    for (; src && *src && i + 1 < size; src++)
        dst[i++] = (*src < 128 && *src != '/' && *src != '\\' && *src > ' ') ? (char)*src : '_';
    dst[i] = 0;
}

static const char *spool_dir(void)
{
    const char *dir = getenv("WINSPOOL_DIR");
    return dir && *dir ? dir : "/tmp/winspool";
}

int OpenPrinterW(const uint16_t *name, PRINTER **handle, void *defaults)
{
    PRINTER *p;
    if (!name || !*name)
        return 0;
    p = calloc(1, sizeof(PRINTER));
    to_file_name(name, p->printer, sizeof p->printer);
    *handle = p;
    return 1;
}

uint32_t StartDocPrinterW(PRINTER *p, int32_t level, DOCINFOW *info)
{
    char temp[1100];
    if (!p || p->file || level != 1)
        return 0;
    mkdir(spool_dir(), 0777);
    snprintf(p->path, sizeof p->path, "%s/%s-%d-%d.raw", spool_dir(), p->printer, (int)getpid(), ++job_count);
    snprintf(temp, sizeof temp, "%s.part", p->path);
    p->file = fopen(temp, "wb");
    return p->file ? (uint32_t)job_count : 0;
}

int StartPagePrinter(PRINTER *p)
{
    return p && p->file;
}

int WritePrinter(PRINTER *p, const void *bytes, int32_t count, int32_t *written)
{
    *written = 0;
    if (!p || !p->file || count < 0)
        return 0;
    *written = (int32_t)fwrite(bytes, 1, (size_t)count, p->file);
    return *written == count;
}

int EndPagePrinter(PRINTER *p)
{
    return p && p->file;
}

int EndDocPrinter(PRINTER *p)
{
    char temp[1100];
    if (!p || !p->file)
        return 0;
    fclose(p->file);
    p->file = NULL;
    snprintf(temp, sizeof temp, "%s.part", p->path);
    return rename(temp, p->path) == 0;
}

int ClosePrinter(PRINTER *p)
{
    if (!p)
        return 0;
    if (p->file)
        EndDocPrinter(p);
    free(p);
    return 1;
}
