/* A small replacement for the native label library LabelArtistAPI, which can't be had here. It
 * keeps one open label, read from a UTF-8 text file with one entry a line:
 *     variable NAME=VALUE
 *     object NAME X Y WIDTH HEIGHT [IMAGE-FILE]
 * An object's ID is its place among the objects, from 1; blank lines and lines starting with '#'
 * are skipped. The printer is a plain stand-in: its name is the path of a file or device that
 * must already exist, and PrintOut appends the label to it. ANSI strings arrive as UTF-8, the W
 * entry points take UTF-16. LabelArtistAPI.targets builds it under both names .NET looks for. */
#define _GNU_SOURCE
#include <limits.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

#define SUCCESS 0
#define ERR_SEARCH_FILE -100
#define ERR_SEARCH_PRINTER -101
#define ERR_SEARCH_OBJECT -102
#define ERR_OPEN_FILE -103
#define ERR_OPEN_PRINTER -104
#define ERR_SUPPORT_FILE -105
#define ERR_PARAMETER -107
#define ERR_ALREADY_OPEN -108
#define ERR_NOT_OPEN -109
#define ERR_VARIABLE_NAME -110
#define ERR_RESOURCE -113
#define IN_ORDER -1
/* The characters a caller's buffer holds, terminator included. */
#define BUFFER 256
/* The bytes of BUFFER characters in UTF-8. */
#define TEXT 1024

/* The layout of LabelArtist.Object. */
typedef struct { int ID, X, Y, Width, Height; } Object;
typedef struct { char name[TEXT], value[TEXT]; } Variable;
typedef struct { char name[TEXT]; int x, y, width, height; char image[PATH_MAX]; } Design;

static int is_open, cursor, variable_count, object_count;
static Variable *variables;
static Design *objects;
static char label_path[PATH_MAX], printer[PATH_MAX];

/* Converts UTF-16 to UTF-8 in out, which holds size bytes; a null string gives an empty one. */
static char *to_utf8(const uint16_t *in, char *out, size_t size)
{
    static const unsigned char lead[] = { 0, 0xC0, 0xE0, 0xF0 };
    size_t n = 0;
    for (; in && *in; in++)
    {
        uint32_t c = *in;
        if (c >= 0xD800 && c < 0xDC00 && in[1] >= 0xDC00 && in[1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (*++in - 0xDC00);
        int more = c < 0x80 ? 0 : c < 0x800 ? 1 : c < 0x10000 ? 2 : 3;
        if (n + more + 1 >= size)
            break;
        out[n++] = lead[more] | c >> (6 * more);
        while (more--)
            out[n++] = 0x80 | ((c >> (6 * more)) & 0x3F);
    }
    out[n] = 0;
    return out;
}

/* Converts UTF-8 to UTF-16 in out, which holds size units. */
static void to_utf16(const char *in, uint16_t *out, size_t size)
{
    const unsigned char *s = (const unsigned char *)in;
    size_t n = 0;
    while (*s)
    {
        uint32_t c = *s++;
        int more = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (more)
            c &= 0x3F >> more;
        for (; more && (*s & 0xC0) == 0x80; more--)
            c = (c << 6) | (*s++ & 0x3F);
        if (n + (c >= 0x10000) + 1 >= size)
            break;
        if (c >= 0x10000)
        {
            out[n++] = 0xD800 + ((c - 0x10000) >> 10);
            out[n++] = 0xDC00 + ((c - 0x10000) & 0x3FF);
        }
        else
            out[n++] = c;
    }
    out[n] = 0;
}

/* Copies UTF-8 into a caller's buffer, cut at a character's start so that it fits. */
static void copy_out(char *out, const char *in)
{
    size_t n = strlen(in);
    if (n >= BUFFER)
        for (n = BUFFER - 1; ((unsigned char)in[n] & 0xC0) == 0x80; n--)
            ;
    memcpy(out, in, n);
    out[n] = 0;
}

static void reset(void)
{
    free(variables);
    free(objects);
    variables = NULL;
    objects = NULL;
    variable_count = object_count = cursor = is_open = 0;
}

static int read_label(FILE *f)
{
    char *line = NULL;
    size_t size = 0;
    ssize_t len;
    int ret = SUCCESS, at = 0;
    while (ret == SUCCESS && (len = getline(&line, &size, f)) >= 0)
    {
        while (len && (line[len - 1] == '\n' || line[len - 1] == '\r'))
            line[--len] = 0;
        char *eq = strchr(line, '=');
        Design d = { 0 };
        if (line[0] == 0 || line[0] == '#')
            continue;
        if (strncmp(line, "variable ", 9) == 0 && eq)
        {
            variables = realloc(variables, (variable_count + 1) * sizeof *variables);
            *eq = 0;
            snprintf(variables[variable_count].name, TEXT, "%s", line + 9);
            snprintf(variables[variable_count++].value, TEXT, "%s", eq + 1);
        }
        else if (sscanf(line, "object %1023s %d %d %d %d %n", d.name, &d.x, &d.y, &d.width, &d.height, &at) == 5)
        {
            snprintf(d.image, PATH_MAX, "%s", line + at);
            objects = realloc(objects, (object_count + 1) * sizeof *objects);
            objects[object_count++] = d;
        }
        else
            ret = ERR_SUPPORT_FILE;
    }
    free(line);
    return ret;
}

/* Writes the open label to path in the file format, or as the printer gets it: without the line
 * prefixes and with a blank line after it. */
static int write_label(const char *path, const char *mode, int printing, int error)
{
    if (!is_open)
        return ERR_NOT_OPEN;
    FILE *f = fopen(path, mode);
    if (!f)
        return error;
    for (int i = 0; i < variable_count; i++)
        fprintf(f, "%s%s=%s\n", printing ? "" : "variable ", variables[i].name, variables[i].value);
    for (int i = 0; i < object_count; i++)
        fprintf(f, "%s%s %d %d %d %d%s%s\n", printing ? "" : "object ", objects[i].name, objects[i].x,
                objects[i].y, objects[i].width, objects[i].height, objects[i].image[0] ? " " : "", objects[i].image);
    fputs(printing ? "\n" : "", f);
    return fclose(f) == 0 ? SUCCESS : error;
}

/* With IN_ORDER the next name, and an empty one after the last, which starts the order again. */
static const char *name_at(int pos, int *ret)
{
    int i = pos == IN_ORDER ? cursor++ : pos;
    if (is_open && i >= 0 && i < variable_count)
    {
        *ret = SUCCESS;
        return variables[i].name;
    }
    *ret = !is_open ? ERR_NOT_OPEN : pos == IN_ORDER ? SUCCESS : ERR_PARAMETER;
    cursor = 0;
    return "";
}

static Variable *variable_named(const char *name, int *ret)
{
    *ret = is_open ? ERR_VARIABLE_NAME : ERR_NOT_OPEN;
    for (int i = 0; is_open && name && i < variable_count; i++)
        if (strcmp(variables[i].name, name) == 0)
        {
            *ret = SUCCESS;
            return &variables[i];
        }
    return NULL;
}

static Design *object_with(const Object *obj, int *ret)
{
    *ret = !is_open ? ERR_NOT_OPEN : obj->ID >= 1 && obj->ID <= object_count ? SUCCESS : ERR_SEARCH_OBJECT;
    return *ret == SUCCESS ? &objects[obj->ID - 1] : NULL;
}

int OpenLabel(const char *filePath, const char *printerName)
{
    if (is_open)
        return ERR_ALREADY_OPEN;
    if (!filePath || access(filePath, F_OK) != 0)
        return ERR_SEARCH_FILE;
    if (!printerName || access(printerName, F_OK) != 0)
        return ERR_SEARCH_PRINTER;
    FILE *f = fopen(filePath, "r");
    if (!f)
        return ERR_OPEN_FILE;
    int ret = read_label(f);
    fclose(f);
    if (ret != SUCCESS)
    {
        reset();
        return ret;
    }
    snprintf(label_path, PATH_MAX, "%s", filePath);
    snprintf(printer, PATH_MAX, "%s", printerName);
    is_open = 1;
    return SUCCESS;
}

int OpenLabelW(const uint16_t *filePath, const uint16_t *printerName)
{
    char file[PATH_MAX], name[PATH_MAX];
    return OpenLabel(to_utf8(filePath, file, PATH_MAX), to_utf8(printerName, name, PATH_MAX));
}

int CloseLabel(void)
{
    if (!is_open)
        return ERR_NOT_OPEN;
    reset();
    return SUCCESS;
}

int PrintOut(void)
{
    return write_label(printer, "a", 1, ERR_OPEN_PRINTER);
}

int SaveLabel(void)
{
    return write_label(label_path, "w", 0, ERR_OPEN_FILE);
}

int GetVariableCount(int *count)
{
    if (!is_open)
        return ERR_NOT_OPEN;
    *count = variable_count;
    return SUCCESS;
}

int GetVariableName(char *name, int pos)
{
    int ret;
    copy_out(name, name_at(pos, &ret));
    return ret;
}

int GetVariableNameW(uint16_t *name, int pos)
{
    int ret;
    to_utf16(name_at(pos, &ret), name, BUFFER);
    return ret;
}

int GetVariableValue(const char *name, char *value)
{
    int ret;
    Variable *v = variable_named(name, &ret);
    copy_out(value, v ? v->value : "");
    return ret;
}

int GetVariableValueW(const uint16_t *name, uint16_t *value)
{
    char text[TEXT];
    int ret;
    Variable *v = variable_named(to_utf8(name, text, TEXT), &ret);
    to_utf16(v ? v->value : "", value, BUFFER);
    return ret;
}

int SetVariableValue(const char *name, const char *value)
{
    int ret;
    Variable *v = variable_named(name, &ret);
    if (v)
        snprintf(v->value, TEXT, "%s", value ? value : "");
    return ret;
}

int SetVariableValueW(const uint16_t *name, const uint16_t *value)
{
    char text[TEXT], value_text[TEXT];
    return SetVariableValue(to_utf8(name, text, TEXT), to_utf8(value, value_text, TEXT));
}

int FindObject(const char *objectName, Object *obj)
{
    if (!is_open)
        return ERR_NOT_OPEN;
    for (int i = 0; objectName && i < object_count; i++)
        if (strcmp(objects[i].name, objectName) == 0)
        {
            Object found = { i + 1, objects[i].x, objects[i].y, objects[i].width, objects[i].height };
            *obj = found;
            return SUCCESS;
        }
    return ERR_SEARCH_OBJECT;
}

int FindObjectW(const uint16_t *objectName, Object *obj)
{
    char text[TEXT];
    return FindObject(to_utf8(objectName, text, TEXT), obj);
}

int SetObject(Object *obj)
{
    int ret;
    Design *d = object_with(obj, &ret);
    if (d)
    {
        d->x = obj->X;
        d->y = obj->Y;
        d->width = obj->Width;
        d->height = obj->Height;
    }
    return ret;
}

int LoadImageFile(Object *obj, const char *imagePath)
{
    char full[PATH_MAX];
    int ret;
    Design *d = object_with(obj, &ret);
    if (!d)
        return ret;
    if (!imagePath || access(imagePath, F_OK) != 0)
        return ERR_SEARCH_FILE;
    if (access(imagePath, R_OK) != 0 || !realpath(imagePath, full))
        return ERR_OPEN_FILE;
    strcpy(d->image, full);
    return SUCCESS;
}

int LoadImageFileW(Object *obj, const uint16_t *imagePath)
{
    char path[PATH_MAX];
    return LoadImageFile(obj, to_utf8(imagePath, path, PATH_MAX));
}

int SaveImageFile(Object *obj, const char *imagePath)
{
    char bytes[4096];
    size_t n;
    int ret;
    Design *d = object_with(obj, &ret);
    if (!d)
        return ret;
    if (!d->image[0])
        return ERR_RESOURCE;
    FILE *in = fopen(d->image, "rb"), *out = in && imagePath ? fopen(imagePath, "wb") : NULL;
    while (out && (n = fread(bytes, 1, sizeof bytes, in)) > 0)
        fwrite(bytes, 1, n, out);
    ret = out ? SUCCESS : ERR_OPEN_FILE;
    if (in)
        fclose(in);
    if (out && fclose(out) != 0)
        ret = ERR_OPEN_FILE;
    return ret;
}

int SaveImageFileW(Object *obj, const uint16_t *imagePath)
{
    char path[PATH_MAX];
    return SaveImageFile(obj, to_utf8(imagePath, path, PATH_MAX));
}
