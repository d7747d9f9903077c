/* Stand-in for the company's native lzo.dll: the two exports that LZOCompressor (006_TransKernel)
   calls, compress and decompress, over Debian's liblzo2 (LZO1X-1 / LZO1X safe decompression).
   Built by lzo.csproj into bin/Debug/liblzo.so, which Mono loads for "lzo.dll". */
#include <lzo/lzo1x.h>

/* Compresses src_len bytes of src into dst; *dst_len receives the compressed size.
   wrkmem must hold LZO1X_1_MEM_COMPRESS bytes. Returns LZO_E_OK (0) on success. */
int compress(const unsigned char *src, int src_len, unsigned char *dst, int *dst_len, void *wrkmem)
{
    lzo_uint out_len = 0;
    int r;
    if (lzo_init() != LZO_E_OK)
        return LZO_E_ERROR;
    r = lzo1x_1_compress(src, (lzo_uint)src_len, dst, &out_len, wrkmem);
    *dst_len = (int)out_len;
    return r;
}

/* Decompresses src_len bytes of src into dst, which holds *dst_len bytes; *dst_len receives the
   decompressed size. Returns LZO_E_OK (0) on success, a negative LZO error otherwise. */
int decompress(const unsigned char *src, int src_len, unsigned char *dst, int *dst_len, void *wrkmem)
{
    lzo_uint out_len = (lzo_uint)*dst_len;
    int r;
    if (lzo_init() != LZO_E_OK)
        return LZO_E_ERROR;
    r = lzo1x_decompress_safe(src, (lzo_uint)src_len, dst, &out_len, wrkmem);
    *dst_len = (int)out_len;
    return r;
}
