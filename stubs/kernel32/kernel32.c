/*
 * Replacement, for Linux, of the four Windows INI-file functions that com.lanbenia.http.Ini
 * imports from kernel32. Built as libkernel32.so and kernel32.dll.so, the names .NET probes for
 * "kernel32" and "kernel32.dll". It reads and writes INI text files: section and key names match
 * ignoring case, values are trimmed, and lines starting with ';' or '#' are comments.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef struct {
    char *raw;      /* the line as read, without its line break */
    char *section;  /* the section the line belongs to, or NULL before the first one */
    char *key;      /* the key of a "key=value" line, or NULL */
    char *value;
    int is_header;
} line_t;

typedef struct {
    line_t *lines;
    int count;
    char *text;
    long size;      /* the length of the file, which parsing cuts text into pieces of */
} ini_t;

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

/* Reads the file into lines; a missing file gives no lines. */
static void ini_read(const char *path, ini_t *ini)
{
    FILE *f = fopen(path, "rb");
    long size = 0;
    char *section = NULL, *next, *line;

    ini->lines = NULL;
    ini->count = 0;
    if (f != NULL && fseek(f, 0, SEEK_END) == 0) size = ftell(f);
    ini->text = calloc(1, (size > 0 ? size : 0) + 1);
    if (f != NULL) {
        rewind(f);
        size = (long)fread(ini->text, 1, size > 0 ? size : 0, f);
        ini->text[size] = '\0';
        fclose(f);
    }
    ini->size = size;
    ini->lines = calloc(size + 2, sizeof(line_t));

    for (line = ini->text; line != NULL && *line != '\0'; line = next) {
        line_t *l = &ini->lines[ini->count++];
        char *t, *eq;
        next = strchr(line, '\n');
        if (next != NULL) *next++ = '\0';
        if (*line != '\0' && line[strlen(line) - 1] == '\r') line[strlen(line) - 1] = '\0';
        l->raw = strdup(line);
        t = trim(line);
        if (*t == '[' && strchr(t, ']') != NULL) {
            *strchr(t, ']') = '\0';
            section = trim(t + 1);
            l->is_header = 1;
        } else if (*t != ';' && *t != '#' && (eq = strchr(t, '=')) != NULL) {
            *eq = '\0';
            l->key = trim(t);
            l->value = trim(eq + 1);
        }
        l->section = section;
    }
}

static void ini_free(ini_t *ini)
{
    int i;
    for (i = 0; i < ini->count; i++) free(ini->lines[i].raw);
    free(ini->lines);
    free(ini->text);
}

static int in_section(const line_t *l, const char *section)
{
    return l->section != NULL && strcasecmp(l->section, section) == 0;
}

/* Copies a list of NUL-terminated strings ending in an extra NUL, cut to the buffer size as
   Windows does: the return value is the characters copied without the last NUL. */
static int copy_list(char *buffer, int size, const char *list, int length)
{
    if (size < 2) {
        if (size == 1) buffer[0] = '\0';
        return 0;
    }
    if (length + 1 > size) {
        length = size - 2;
        memcpy(buffer, list, length);
        buffer[length] = '\0';
        buffer[length + 1] = '\0';
        return length;
    }
    memcpy(buffer, list, length + 1);
    return length;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    ini_t ini;
    const char *value = def != NULL ? def : "";
    int i, length;

    if (size <= 0) return 0;
    ini_read(path, &ini);
    for (i = 0; i < ini.count; i++) {
        if (ini.lines[i].key != NULL && in_section(&ini.lines[i], section) && strcasecmp(ini.lines[i].key, key) == 0) {
            value = ini.lines[i].value;
            break;
        }
    }
    length = (int)strlen(value);
    if (length > size - 1) length = size - 1;
    memcpy(ret, value, length);
    ret[length] = '\0';
    ini_free(&ini);
    return length;
}

int GetPrivateProfileSection(const char *section, char *buffer, int size, const char *path)
{
    ini_t ini;
    char *list;
    int i, length = 0, copied;

    ini_read(path, &ini);
    list = calloc(1, ini.size * 2 + 2);
    for (i = 0; i < ini.count; i++) {
        if (ini.lines[i].key != NULL && in_section(&ini.lines[i], section)) {
            length += sprintf(list + length, "%s=%s", ini.lines[i].key, ini.lines[i].value) + 1;
        }
    }
    copied = copy_list(buffer, size, list, length);
    free(list);
    ini_free(&ini);
    return copied;
}

int GetPrivateProfileSectionNames(char *buffer, int size, const char *path)
{
    ini_t ini;
    char *list;
    int i, length = 0, copied;

    ini_read(path, &ini);
    list = calloc(1, ini.size + 2);
    for (i = 0; i < ini.count; i++) {
        if (ini.lines[i].is_header) {
            strcpy(list + length, ini.lines[i].section);
            length += (int)strlen(ini.lines[i].section) + 1;
        }
    }
    copied = copy_list(buffer, size, list, length);
    free(list);
    ini_free(&ini);
    return copied;
}

/* Adds or replaces the key, adding the section, or the file, when it is missing. */
long WritePrivateProfileString(const char *section, const char *key, const char *val, const char *path)
{
    ini_t ini;
    FILE *f;
    int i, found = -1, last = -1;

    if (section == NULL || key == NULL || val == NULL) return 0;
    ini_read(path, &ini);
    for (i = 0; i < ini.count; i++) {
        if (!in_section(&ini.lines[i], section)) continue;
        if (ini.lines[i].key != NULL && strcasecmp(ini.lines[i].key, key) == 0) found = i;
        if (ini.lines[i].is_header || ini.lines[i].key != NULL) last = i;
    }
    f = fopen(path, "w");
    if (f == NULL) {
        ini_free(&ini);
        return 0;
    }
    for (i = 0; i < ini.count; i++) {
        if (i == found) {
            fprintf(f, "%s=%s\n", ini.lines[i].key, val);
        } else {
            fprintf(f, "%s\n", ini.lines[i].raw);
        }
        if (found < 0 && i == last) fprintf(f, "%s=%s\n", key, val);
    }
    if (last < 0) fprintf(f, "[%s]\n%s=%s\n", section, key, val);
    fclose(f);
    ini_free(&ini);
    return 1;
}
