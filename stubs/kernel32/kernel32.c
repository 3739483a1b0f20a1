/*
 * Stand-in for Windows' kernel32.dll, for running ConvertSalariToJson under Mono off Windows.
 * It exports only GetLongPathName, the one call the program makes, with Windows' return rules.
 * Linux has no 8.3 short names, so the long form of an existing path is the path itself.
 */
#include <string.h>
#include <unistd.h>

int GetLongPathName(const char *shortPath, char *longPath, int size)
{
    int length;

    if (shortPath == NULL || access(shortPath, F_OK) != 0)
        return 0;
    length = (int)strlen(shortPath);
    if (length >= size)
        return length + 1;
    memmove(longPath, shortPath, length + 1);
    return length;
}
