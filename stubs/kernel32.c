/*
 * Stand-in for the two INI entry points of Windows' kernel32 that TextReadWrite imports:
 * GetPrivateProfileString and WritePrivateProfileString. Mono finds this library as
 * libkernel32.so next to the assemblies. Strings arrive as UTF-8; a backslash in a path is
 * a separator, as on Windows. Sections and keys match without regard to case.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *ReadWhole(const char *path, char *unixPath)
{
    size_t i;
    for (i = 0; path[i] != '\0' && i < 4095; ++i)
    {
        unixPath[i] = path[i] == '\\' ? '/' : path[i];
    }
    unixPath[i] = '\0';

    FILE *file = fopen(unixPath, "rb");
    if (file == NULL)
    {
        return NULL;
    }
    fseek(file, 0, SEEK_END);
    long size = ftell(file);
    fseek(file, 0, SEEK_SET);
    char *text = calloc(size + 1, 1);
    fread(text, 1, size, file);
    fclose(file);
    return text;
}

/* Trims both ends of [begin, end) and returns its length, moving begin to the first kept char. */
static size_t Trim(const char **begin, const char *end)
{
    while (*begin < end && isspace((unsigned char)**begin))
    {
        ++*begin;
    }
    while (end > *begin && isspace((unsigned char)end[-1]))
    {
        --end;
    }
    return end - *begin;
}

static int Same(const char *text, size_t length, const char *name)
{
    return strlen(name) == length && strncasecmp(text, name, length) == 0;
}

/*
 * Finds the key's line in the section. Sets *sectionEnd to where a new key of the section
 * goes (or NULL when the section is missing), and returns the key's line start or NULL.
 */
static const char *FindKey(const char *text, const char *section, const char *key,
                           const char **lineEnd, const char **valueBegin, const char **sectionEnd)
{
    int inSection = 0;
    *sectionEnd = NULL;
    for (const char *line = text; *line != '\0';)
    {
        const char *end = line + strcspn(line, "\n");
        const char *next = *end == '\n' ? end + 1 : end;
        const char *begin = line;
        size_t length = Trim(&begin, end);
        if (length >= 2 && begin[0] == '[' && begin[length - 1] == ']')
        {
            const char *name = begin + 1;
            inSection = Same(name, Trim(&name, begin + length - 1), section);
            if (inSection && *sectionEnd == NULL)
            {
                *sectionEnd = next;
            }
        }
        else if (inSection)
        {
            const char *equal = memchr(begin, '=', length);
            if (equal != NULL)
            {
                const char *name = begin;
                if (Same(name, Trim(&name, equal), key))
                {
                    *lineEnd = next;
                    *valueBegin = equal + 1;
                    return line;
                }
            }
            if (length > 0)
            {
                *sectionEnd = next;
            }
        }
        line = next;
    }
    return NULL;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char unixPath[4096];
    char *text = ReadWhole(filePath, unixPath);
    const char *value = def != NULL ? def : "";
    size_t length = strlen(value);
    const char *lineEnd, *valueBegin, *sectionEnd;
    if (text != NULL && FindKey(text, section, key, &lineEnd, &valueBegin, &sectionEnd) != NULL)
    {
        value = valueBegin;
        length = Trim(&value, lineEnd);
    }
    if (size <= 0)
    {
        free(text);
        return 0;
    }
    if (length > (size_t)size - 1)
    {
        length = size - 1;
    }
    memcpy(retVal, value, length);
    retVal[length] = '\0';
    free(text);
    return (int)length;
}

int WritePrivateProfileString(const char *section, const char *key, const char *val,
                              const char *filePath)
{
    char unixPath[4096];
    char *text = ReadWhole(filePath, unixPath);
    if (text == NULL)
    {
        text = calloc(1, 1);
    }
    const char *lineEnd, *valueBegin, *sectionEnd;
    const char *line = FindKey(text, section, key, &lineEnd, &valueBegin, &sectionEnd);
    FILE *file = fopen(unixPath, "wb");
    if (file == NULL)
    {
        free(text);
        return 0;
    }
    if (line != NULL)
    {
        fwrite(text, 1, line - text, file);
        fprintf(file, "%s=%s\n", key, val);
        fputs(lineEnd, file);
    }
    else if (sectionEnd != NULL)
    {
        fwrite(text, 1, sectionEnd - text, file);
        if (sectionEnd > text && sectionEnd[-1] != '\n')
        {
            fputc('\n', file);
        }
        fprintf(file, "%s=%s\n", key, val);
        fputs(sectionEnd, file);
    }
    else
    {
        fputs(text, file);
        if (text[0] != '\0' && text[strlen(text) - 1] != '\n')
        {
            fputc('\n', file);
        }
        fprintf(file, "[%s]\n%s=%s\n", section, key, val);
    }
    fclose(file);
    free(text);
    return 1;
}
