/*
 * Compresses and decompresses byte arrays through a native LZO library, called from lzo.dll with
 * the cdecl convention. Compress appends a 4-byte trailer holding the source length in KiB, and
 * Decompress reads that trailer to size its output, so it expects data produced by Compress. Each
 * instance owns one scratch buffer that it passes to every native call, and a static trace switch
 * gates the verbose trace lines.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace TransKernel
{
  
    public class LZOCompressor
    {
        private const string LzoDll = "lzo.dll";

        [DllImport(LzoDll, EntryPoint = "decompress", CallingConvention = CallingConvention.Cdecl)]
        private static extern int decompress(byte[] src, int src_len, byte[] dst, ref int dst_len, byte[] wrkmem);

        [DllImport(LzoDll, EntryPoint = "compress", CallingConvention = CallingConvention.Cdecl)]
        private static extern int compress(byte[] src, int src_len, byte[] dst, ref int dst_len, byte[] wrkmem);

        /// <summary>
        /// About 1000 KiB of scratch memory, reused by each native call on this instance instead of
        /// being allocated per call.
        /// </summary>
        private byte[] _workMemory = new byte[1024000];
        private static TraceSwitch _traceSwitch = new TraceSwitch("Simplicit.Net.Lzo", "Switch for tracing of the LZOCompressor-Class");

        public LZOCompressor()
        {
         
        }

        public byte[] Compress(byte[] src)
        {
            if (_traceSwitch.TraceVerbose)
            {
                Trace.WriteLine(string.Format("LZOCompressor: trying to compress {0}", src.Length));
            }
            // The buffer allows for input that grows, plus slack: a 6400-byte source gets 6400 +
            // 100 + 16 + 3 + 4 = 6523 bytes.
            byte[] dstBuffer = new byte[src.Length + (src.Length / 64) + 16 + 3+4];
            int dstLen = 0;

            compress(src, src.Length, dstBuffer, ref dstLen, _workMemory);
            if (_traceSwitch.TraceVerbose)
            {
                Trace.WriteLine(string.Format("LZOCompressor: compressed {0} to {1} bytes", src.Length, dstLen));
            }
            // Holds the compressed bytes plus four more for the trailer, which BitConverter writes
            // in the machine's byte order.
            byte[] returnValue = new byte[dstLen+4];
            Array.Copy(dstBuffer, 0, returnValue, 0, dstLen);
            // The length goes in whole KiB, rounded up, as Decompress reads it.
            byte[] lenv = BitConverter.GetBytes((src.Length + 1023) / 1024);
            Array.Copy(lenv, 0, returnValue, dstLen, 4);
            return returnValue;
        }

        public byte[] Decompress(byte[] src)
        {
            if (_traceSwitch.TraceVerbose)
            {
                Trace.WriteLine(string.Format("LZOCompressor: trying to decompress {0}", src.Length));
            }
            if (src.Length < 4)
            {
                throw new ArgumentException("Compressed data is too short.", "src");
            }
            // The KiB count is widened to long before the multiply so it cannot wrap: a count of
            // 2,097,152 gives 2^31, which is above int.MaxValue and is rejected. A 2500-byte
            // source was stored as 3 and gets a 3072-byte buffer.
            long declaredLen = (long)BitConverter.ToInt32(src, src.Length - 4) * 1024;
            if (declaredLen < 0 || declaredLen > int.MaxValue)
            {
                throw new ArgumentException("Compressed data declares an invalid length.", "src");
            }
            int uncompLen = (int)declaredLen;
            byte[] destBuffer = new byte[uncompLen];
            int destLen = uncompLen;

            if (decompress(src, src.Length - 4, destBuffer, ref destLen, _workMemory) != 0)
            {
                throw new ArgumentException("Compressed data is corrupt.", "src");
            }
            if (_traceSwitch.TraceVerbose)
            {
                Trace.WriteLine(string.Format("LZOCompressor: decompressed {0} to {1} bytes", src.Length, uncompLen));
            }
            return destBuffer;
        }
    }
}
