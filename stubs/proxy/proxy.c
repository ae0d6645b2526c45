/* Stand-in for proxy.dll, the sensor collector, which reads the devices of a Windows machine.
   This one serves sections/<name>.xml below the working directory as section <name>. */
#include <stdio.h>

int Execute(const char *name, const char *path)
{
	char source[4096], buffer[4096];
	size_t n;
	FILE *in, *out;

	snprintf(source, sizeof source, "sections/%s.xml", name);
	in = fopen(source, "rb");
	if (!in)
		return -2;
	out = fopen(path, "wb");
	if (!out) {
		fclose(in);
		return -1;
	}
	while ((n = fread(buffer, 1, sizeof buffer, in)) > 0)
		fwrite(buffer, 1, n, out);
	fclose(in);
	fclose(out);
	return 0;
}
