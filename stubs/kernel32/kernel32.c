/* Stand-in for the Windows profile API of kernel32 (WritePrivateProfileString and
   GetPrivateProfileString), built as libkernel32.so so that Mono finds it off Windows.
   INI files: [section] lines and key=value lines; section and key names match in any case.
   Strings arrive as UTF-8. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* The whole file as a string, or NULL where it can't be read. */
static char *read_file(const char *file)
{
	FILE *f = fopen(file, "rb");
	if (!f)
		return NULL;
	fseek(f, 0, SEEK_END);
	long n = ftell(f);
	fseek(f, 0, SEEK_SET);
	char *text = malloc(n + 1);
	n = fread(text, 1, n, f);
	text[n] = 0;
	fclose(f);
	return text;
}

static int blank(char c)
{
	return c == ' ' || c == '\t' || c == '\r';
}

/* Whether the text from start to end, without blanks around it, is name in any case. */
static int same_name(const char *start, const char *end, const char *name)
{
	while (start < end && blank(*start))
		start++;
	while (end > start && blank(end[-1]))
		end--;
	return (size_t)(end - start) == strlen(name) && strncasecmp(start, name, end - start) == 0;
}

/* Offsets in the text: the key's value and the end of its line (before any \r), and where a new
   key of the section goes; -1 where the key or the section is missing. */
struct spot { long value, value_end, section_end; };

static struct spot find(const char *text, const char *section, const char *key)
{
	struct spot s = { -1, -1, -1 };
	int inside = 0;
	const char *p = text;
	while (*p) {
		const char *eol = strchr(p, '\n');
		const char *end = eol ? eol : p + strlen(p);
		const char *q = p;
		while (q < end && blank(*q))
			q++;
		if (q < end && *q == '[') {
			const char *close = memchr(q, ']', end - q);
			inside = close && same_name(q + 1, close, section);
		} else if (inside && s.value < 0) {
			const char *eq = memchr(p, '=', end - p);
			if (eq && same_name(p, eq, key)) {
				s.value = eq + 1 - text;
				s.value_end = (end > eq + 1 && end[-1] == '\r' ? end - 1 : end) - text;
			}
		}
		p = eol ? eol + 1 : end;
		if (inside)
			s.section_end = p - text;
	}
	return s;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
	char *text = read_file(file);
	if (!text)
		text = calloc(1, 1);
	struct spot s = find(text, section, key);
	size_t length = strlen(text);
	FILE *f = fopen(file, "wb");
	if (!f) {
		free(text);
		return 0;
	}
	if (s.value >= 0) {
		fwrite(text, 1, s.value, f);
		fputs(value, f);
		fputs(text + s.value_end, f);
	} else {
		long at = s.section_end >= 0 ? s.section_end : (long)length;
		fwrite(text, 1, at, f);
		if (at > 0 && text[at - 1] != '\n')
			fputs("\n", f);
		if (s.section_end < 0)
			fprintf(f, "[%s]\n", section);
		fprintf(f, "%s=%s\n", key, value);
		fputs(text + at, f);
	}
	free(text);
	return fclose(f) == 0;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
	char *buffer, int size, const char *file)
{
	char *text = read_file(file);
	const char *value = def ? def : "";
	size_t length = strlen(value);
	struct spot s = text ? find(text, section, key) : (struct spot){ -1, -1, -1 };
	if (s.value >= 0) {
		value = text + s.value;
		length = s.value_end - s.value;
		while (length > 0 && blank(*value)) {
			value++;
			length--;
		}
		while (length > 0 && blank(value[length - 1]))
			length--;
	}
	if (size <= 0)
		length = 0;
	else {
		if (length > (size_t)size - 1)
			length = size - 1;
		memcpy(buffer, value, length);
		buffer[length] = 0;
	}
	free(text);
	return (int)length;
}
