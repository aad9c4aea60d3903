/* Stand-in for Windows' kernel32 profile functions (GetPrivateProfileString,
 * WritePrivateProfileString) that INI.cs calls through DllImport("kernel32"): under Mono the
 * library is looked up as libkernel32.so. Plain INI files: "[section]" lines, "key=value" lines.
 * Strings arrive as UTF-8, as Mono marshals them. Paths take '\\' as the folder separator, as
 * Windows' do. Not Microsoft's code. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *e;
    while (*s == ' ' || *s == '\t') s++;
    e = s + strlen(s);
    while (e > s && (e[-1] == '\n' || e[-1] == '\r' || e[-1] == ' ' || e[-1] == '\t')) *--e = 0;
    return s;
}

/* Opens a path whose folders may be separated by '\\', as Windows' profile functions take it. */
static FILE *open_path(const char *path, const char *mode)
{
    char unix_path[4096], *c;
    strncpy(unix_path, path, sizeof unix_path - 1);
    unix_path[sizeof unix_path - 1] = 0;
    for (c = unix_path; *c; c++) if (*c == '\\') *c = '/';
    return fopen(unix_path, mode);
}

/* Is this line "[section]"? */
static int is_section(char *line, const char *section)
{
    char *t = trim(line), *end;
    if (*t != '[' || !(end = strchr(t, ']'))) return 0;
    *end = 0;
    return strcasecmp(trim(t + 1), section) == 0;
}

long GetPrivateProfileString(const char *section, const char *key, const char *def,
                             char *ret, int size, const char *path)
{
    char line[4096], copy[4096];
    const char *found = def ? def : "";
    char value[4096] = "";
    int in = 0;
    FILE *f = open_path(path, "r");
    if (f) {
        while (fgets(line, sizeof line, f)) {
            strcpy(copy, line);
            if (*trim(copy) == '[') { in = is_section(line, section); continue; }
            char *eq = strchr(line, '=');
            if (in && eq) {
                *eq = 0;
                if (strcasecmp(trim(line), key) == 0) {
                    strncpy(value, trim(eq + 1), sizeof value - 1);
                    found = value;
                    break;
                }
            }
        }
        fclose(f);
    }
    strncpy(ret, found, size - 1);
    ret[size - 1] = 0;
    return (long)strlen(ret);
}

int WritePrivateProfileString(const char *section, const char *key, const char *val,
                              const char *path)
{
    char line[4096], copy[4096];
    size_t cap = 1 << 16, len = 0;
    char *out = malloc(cap);
    int in = 0, done = 0, seen = 0;
    FILE *f = open_path(path, "r");
#define PUT(s) do { size_t n = strlen(s); while (len + n + 1 > cap) out = realloc(out, cap *= 2); memcpy(out + len, s, n); len += n; } while (0)
    if (f) {
        while (fgets(line, sizeof line, f)) {
            strcpy(copy, line);
            if (*trim(copy) == '[') {
                if (in && !done) { PUT(key); PUT("="); PUT(val); PUT("\n"); done = 1; }
                strcpy(copy, line);
                in = is_section(copy, section);
                seen |= in;
            } else if (in && !done && strchr(line, '=')) {
                strcpy(copy, line);
                *strchr(copy, '=') = 0;
                if (strcasecmp(trim(copy), key) == 0) {
                    PUT(key); PUT("="); PUT(val); PUT("\n"); done = 1;
                    continue;
                }
            }
            PUT(line);
        }
        fclose(f);
    }
    if (!done) {
        if (!seen) { PUT("["); PUT(section); PUT("]\n"); }
        PUT(key); PUT("="); PUT(val); PUT("\n");
    }
    f = open_path(path, "w");
    if (!f) { free(out); return 0; }
    fwrite(out, 1, len, f);
    fclose(f);
    free(out);
    return 1;
}
