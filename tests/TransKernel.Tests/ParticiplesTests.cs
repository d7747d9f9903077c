/*
 * Tests how Participles builds word groups from a segmentation reply, with CallTransParticiple
 * replaced by a lambda returning a fixed string. Replies come either as newline-separated service
 * items or as a frame: a marker, a tab, then Base64 of LZO-packed JSON followed by a size trailer.
 * The frame is built here with the native lzo.dll compressor, and LZOCompressor is checked on
 * whole and truncated data.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using TransKernel;
using Xunit;

namespace TransKernel.Tests
{
    /// <summary>
    /// Word segmentation in the translation pane: Participles turns the host's segmentation reply
    /// into the word tree TransWnd shows. The host (003 TransPanel) hands on the service's
    /// GetTransParticiple list one item per line; a raw server reply comes framed
    /// ("_result" marker, Base64, LZO, JSON).
    /// </summary>
    public class ParticiplesTests
    {
        /// <summary>
        /// Native compressor used to build a frame in the same format the parser reads.
        /// </summary>
        [DllImport("lzo.dll", EntryPoint = "compress", CallingConvention = CallingConvention.Cdecl)]
        private static extern int compress(byte[] src, int src_len, byte[] dst, ref int dst_len, byte[] wrkmem);

        private static Participles With(string reply)
        {
            Participles participles = new Participles();
            // The stub ignores the source text, so the reply alone decides the result.
            participles.CallTransParticiple = src => reply;
            return participles;
        }

        [Fact]
        public void ServiceListBuildsWordGroupsWithTheirParts()
        {
            // The TRUE-flagged "new york" becomes a group, and the two FALSE items after it become
            // its parts; "city" has no translations.
            string reply = string.Join("\n",
                "new york\u0001normal\u0002纽约\u0006\u0002TRUE",
                "new\u0001normal\u0002新的\u0006新\u0006\u0002FALSE",
                "york\u0001normal\u0002约克\u0006\u0002FALSE",
                "city\u0001normal\u0002\u0002FALSE");

            var words = With(reply).GetParticiples("new york city");

            Assert.Equal(new[] { "new york", "city" }, words.Select(w => w.Src));
            Assert.Equal("纽约", words[0].Tar);
            Assert.Equal(new[] { "new", "york" }, words[0].SplitList.Select(w => w.Src));
            Assert.Same(words[0], words[0].SplitList[1].Parent);
            Assert.Equal(new[] { "新的", "新" }, words[0].SplitList[0].TarList.Select(t => t.Text));
            Assert.Null(words[1].TarList);
        }

        [Fact]
        public void FramedReplyIsUnpackedAndEachTranslationKeptWhole()
        {
            string json = "[[{\"src\":\"hello\",\"level\":\"normal\",\"tar\":\"你好\\u0006您好\"}],"
                        + "[{\"src\":\"world\",\"level\":\"normal\",\"tar\":\"nil\\bnil\\bnil\"}]]";
            byte[] data = Encoding.UTF8.GetBytes(json);
            // The output buffer uses LZO's worst-case bound for incompressible input, and the work
            // memory is 131072 bytes.
            byte[] packed = new byte[data.Length + data.Length / 16 + 64 + 3];
            int packedLen = 0;
            Assert.Equal(0, compress(data, data.Length, packed, ref packedLen, new byte[1 << 17]));
            byte[] frame = new byte[packedLen + 4];
            Array.Copy(packed, frame, packedLen);
            // The trailer gives the unpacked size in 1024-byte blocks: a 150-byte JSON gives 0+1 =
            // 1 block, and exactly 1024 bytes would give 2.
            BitConverter.GetBytes(data.Length / 1024 + 1).CopyTo(frame, packedLen);

            var words = With("X3Jlc3VsdA==\t" + Convert.ToBase64String(frame)).GetParticiples("hello world");

            Assert.Equal(new[] { "hello", "world" }, words.Select(w => w.Src));
            Assert.Equal(new[] { "你好", "您好" }, words[0].TarList.Select(t => t.Text));
            Assert.Null(words[1].TarList);
        }

        [Fact]
        public void CompressedDataComesBackWholeAndTruncatedDataIsRefused()
        {
            LZOCompressor lzo = new LZOCompressor();
            byte[] data = Encoding.UTF8.GetBytes("[[{\"src\":\"hello\",\"level\":\"normal\"}]]");
            byte[] packed = lzo.Compress(data);

            byte[] back = lzo.Decompress(packed);
            // Output is padded to whole 1024-byte blocks, so only the leading bytes are compared
            // with the input.
            Assert.Equal(1024, back.Length);
            Assert.Equal(data, back.Take(data.Length));

            // Keeping the last four bytes preserves the size trailer while the packed data is cut
            // in half, which must raise ArgumentException.
            byte[] truncated = packed.Take(packed.Length / 2).Concat(packed.Skip(packed.Length - 4)).ToArray();
            Assert.Throws<ArgumentException>(() => lzo.Decompress(truncated));
        }

        [Fact]
        public void ReplyWithoutSeparatorsGivesNoWords()
        {
            // Text with none of the separators, and an empty reply, both give an empty word list
            // instead of an error.
            Assert.Empty(With("<html>error</html>").GetParticiples("hello"));
            Assert.Empty(With("").GetParticiples("hello"));
        }
    }
}
