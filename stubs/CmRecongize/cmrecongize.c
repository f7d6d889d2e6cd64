/* Stand-in for CmRecongize.dll, the camera maker's native card and barcode recogniser (not to be
   had), with the exports that comet's IdCardHelp calls: it recognises nothing and returns empty
   text, allocated because the caller frees it. Built by 012_comet/comet.csproj into
   libCmRecongize.so on non-Windows builds. */
#include <stdlib.h>
#include <string.h>

char *ReadCard(void) { return strdup(""); }
char *ReadBarCode(void) { return strdup(""); }
char *ReadBarCode2(void) { return strdup(""); }
