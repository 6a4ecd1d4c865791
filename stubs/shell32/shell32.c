/*
 * shell32.c - a stand-in for Windows's shell32 SHGetFileInfo, NOT the real shell: it lets
 * IxlaZo.Class.SystemIconsImageList run under Mono (see examples/SystemIcons). Built as
 * libshell32.so and mapped from "shell32.dll" by the example's config.
 * - Under libgdiplus an HICON is a GDI+ image (Mono's Icon.FromHandle clones it with
 *   GdipCreateBitmapFromHICON), so the icon handed back is a blank 32bpp ARGB image made into an
 *   HICON: 16x16 with SHGFI_SMALLICON, else 32x32.
 * - Without SHGFI_USEFILEATTRIBUTES the path must exist; otherwise hIcon is 0 and 0 is returned.
 * - Only SHGFI_ICON is served: hIcon is set, iIcon is 0, the other fields are left alone.
 */
#include <stdint.h>
#include <sys/stat.h>

#define SHGFI_ICON 0x100
#define SHGFI_SMALLICON 0x1
#define SHGFI_USEFILEATTRIBUTES 0x10
#define PixelFormat32bppARGB 0x26200A

typedef struct { void *hIcon; int iIcon; uint32_t dwAttributes; char szDisplayName[260]; char szTypeName[80]; } SHFILEINFOA;

int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, void *scan0, void **bitmap);
int GdipCreateHICONFromBitmap(void *bitmap, void **hicon);
int GdipDisposeImage(void *image);

uintptr_t SHGetFileInfo(const char *path, uint32_t attrs, SHFILEINFOA *psfi, uint32_t cb, uint32_t flags)
{
    struct stat st;
    void *bmp = 0;
    int size = (flags & SHGFI_SMALLICON) ? 16 : 32;
    if (!psfi || !(flags & SHGFI_ICON))
        return 0;
    psfi->hIcon = 0;
    psfi->iIcon = 0;
    if (!(flags & SHGFI_USEFILEATTRIBUTES) && (!path || stat(path, &st) != 0))
        return 0;
    if (GdipCreateBitmapFromScan0(size, size, 0, PixelFormat32bppARGB, 0, &bmp) != 0)
        return 0;
    GdipCreateHICONFromBitmap(bmp, &psfi->hIcon);
    GdipDisposeImage(bmp);
    return psfi->hIcon != 0;
}
