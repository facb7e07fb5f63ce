// Stand-in for the UWP Windows.UI.Xaml.Media.Imaging.BitmapImage: it decodes nothing and only reads
// a PNG or JPEG image's pixel size from its header.
using System;
using System.IO;
using System.Threading.Tasks;
using Windows.Storage.Streams;

namespace Windows.UI.Xaml.Media.Imaging
{
    public sealed class BitmapImage
    {
        public int PixelWidth { get; private set; }

        public int PixelHeight { get; private set; }

        public async Task SetSourceAsync(IRandomAccessStream streamSource)
        {
            var stream = streamSource.AsStreamForRead();
            var header = new byte[24];
            await stream.ReadExactlyAsync(header, 0, 24);

            if (header[0] == 0x89 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G')
            {
                // PNG: the IHDR chunk comes first, width and height big-endian at bytes 16 and 20.
                PixelWidth = ReadInt(header, 16, 4);
                PixelHeight = ReadInt(header, 20, 4);
                return;
            }

            if (header[0] == 0xFF && header[1] == 0xD8)
            {
                // JPEG: walk the segments to the first start-of-frame, which holds height then width.
                stream.Position -= 22;
                var segment = new byte[8];
                while (true)
                {
                    await stream.ReadExactlyAsync(segment, 0, 4);
                    var marker = segment[1];
                    var length = ReadInt(segment, 2, 2);
                    if (segment[0] == 0xFF && marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        await stream.ReadExactlyAsync(segment, 0, 5);
                        PixelHeight = ReadInt(segment, 1, 2);
                        PixelWidth = ReadInt(segment, 3, 2);
                        return;
                    }
                    stream.Position += length - 2;
                }
            }

            throw new NotSupportedException("The image is neither PNG nor JPEG.");
        }

        private static int ReadInt(byte[] bytes, int offset, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
                value = (value << 8) | bytes[offset + i];
            return value;
        }
    }
}
