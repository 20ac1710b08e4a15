/* Stand-in for Windows' profile-file API (kernel32's GetPrivateProfileString and
   WritePrivateProfileString), for Mono only, so that DllImport("kernel32") finds it.
   Strings arrive as UTF-8. Files are plain INI: [section] lines and key=value lines. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t') s++;
    end = s + strlen(s);
    while (end > s && (end[-1] == ' ' || end[-1] == '\t' || end[-1] == '\r' || end[-1] == '\n')) *--end = 0;
    return s;
}

/* Reads the file's lines; returns their count (0 when the file is missing). */
static int read_lines(const char *path, char ***lines)
{
    FILE *f = fopen(path, "r");
    char buffer[4096];
    int count = 0, capacity = 16;
    *lines = malloc(capacity * sizeof(char *));
    if (!f) return 0;
    while (fgets(buffer, sizeof buffer, f)) {
        if (count + 2 >= capacity) *lines = realloc(*lines, (capacity *= 2) * sizeof(char *));
        (*lines)[count++] = strdup(trim(buffer));
    }
    fclose(f);
    return count;
}

static void free_lines(char **lines, int count)
{
    while (count-- > 0) free(lines[count]);
    free(lines);
}

static int is_section(const char *line, const char *section)
{
    size_t n = strlen(section);
    return line[0] == '[' && strncmp(line + 1, section, n) == 0 && line[n + 1] == ']' && line[n + 2] == 0;
}

/* The value when the line is "key=value" for this key, else NULL. */
static const char *value_of(const char *line, const char *key)
{
    const char *eq = strchr(line, '=');
    size_t n = strlen(key);
    if (!eq || line[0] == '[' || (size_t)(eq - line) != n || strncmp(line, key, n) != 0) return NULL;
    return eq + 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char **lines;
    int count = read_lines(path, &lines), i, in_section = 0, length;
    const char *found = def ? def : "";
    for (i = 0; i < count; i++) {
        if (lines[i][0] == '[') in_section = is_section(lines[i], section);
        else if (in_section && value_of(lines[i], key)) { found = value_of(lines[i], key); break; }
    }
    if (size <= 0) { free_lines(lines, count); return 0; }
    strncpy(ret, found, size - 1);
    ret[size - 1] = 0;
    length = (int)strlen(ret);
    free_lines(lines, count);
    return length;
}

/* Sets key=value in the section, adding the section or the key where missing; a NULL value
   removes the key. Returns 1 on success, 0 when the file can't be written. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char **lines;
    int count = read_lines(path, &lines), i, in_section = 0, section_end = -1, written = 0;
    FILE *f = fopen(path, "w");
    if (!f) { free_lines(lines, count); return 0; }
    for (i = 0; i <= count; i++) {
        int at_end = i == count;
        if (!written && in_section && (at_end || lines[i][0] == '[')) {
            if (value) fprintf(f, "%s=%s\n", key, value);
            written = 1;
        }
        if (at_end) break;
        if (lines[i][0] == '[') { in_section = is_section(lines[i], section); if (in_section) section_end = i; }
        else if (in_section && !written && value_of(lines[i], key)) {
            if (value) fprintf(f, "%s=%s\n", key, value);
            written = 1;
            continue;
        }
        fprintf(f, "%s\n", lines[i]);
    }
    if (!written && section_end < 0 && value) fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    fclose(f);
    free_lines(lines, count);
    return 1;
}
