/* Plain stand-in for Windows' shell32.dll, used outside Windows: it holds only the three functions
 * that DirectoryTraverse imports. An item ID list is a heap copy of the path (in UTF-8), and
 * "opening the explorer" prints the folder and the selected item on standard output. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* Takes the UTF-16 path; returns its copy, or NULL when no such file exists. */
void *ILCreateFromPathW(const uint16_t *path)
{
    size_t n = 0;
    while (path[n])
        n++;
    char *copy = malloc(3 * n + 1), *out = copy;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = path[i];
        if (c >= 0xD800 && c < 0xDC00 && path[i + 1] >= 0xDC00 && path[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (path[++i] - 0xDC00);
        if (c < 0x80) {
            *out++ = c;
        } else if (c < 0x800) {
            *out++ = 0xC0 | c >> 6;
            *out++ = 0x80 | (c & 0x3F);
        } else if (c < 0x10000) {
            *out++ = 0xE0 | c >> 12;
            *out++ = 0x80 | (c >> 6 & 0x3F);
            *out++ = 0x80 | (c & 0x3F);
        } else {
            *out++ = 0xF0 | c >> 18;
            *out++ = 0x80 | (c >> 12 & 0x3F);
            *out++ = 0x80 | (c >> 6 & 0x3F);
            *out++ = 0x80 | (c & 0x3F);
        }
    }
    *out = '\0';
    struct stat st;
    if (stat(copy, &st) != 0) {
        free(copy);
        return NULL;
    }
    return copy;
}

int SHOpenFolderAndSelectItems(const char *pidlList, uint32_t cild, const void *children, uint32_t flags)
{
    if (pidlList == NULL)
        return 0x80070057; /* E_INVALIDARG */
    const char *slash = strrchr(pidlList, '/');
    printf("Explorer opens folder %.*s and selects %s\n", (int)(slash - pidlList), pidlList, slash + 1);
    fflush(stdout);
    return 0;
}

void ILFree(void *pidlList)
{
    free(pidlList);
}
