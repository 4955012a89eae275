/* Plain stand-in for Windows' shell32.dll, used outside Windows: it holds only the three functions
 * that DirectoryTraverse imports. An item ID list is a heap copy of the path (in UTF-8), and
 * "opening the explorer" prints the folder and the selected item on standard output. */
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

/* Takes the UTF-16 path; returns its copy, or NULL when no such file exists. */
void *ILCreateFromPathW(char *path)
{
    size_t in = 0;
    while (path[in] || path[in + 1])
        in += 2;
    size_t out = 2 * in + 1;
    char *copy = calloc(out, 1), *end = copy;
    iconv_t utf8 = iconv_open("UTF-8", "UTF-16LE");
    iconv(utf8, &path, &in, &end, &out);
    iconv_close(utf8);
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
