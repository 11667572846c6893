// Stand-in for UnityEngine.ImageConversion (Unity image decoding): LoadImage reads only the size of a PNG (IHDR
// chunk) or JPEG (SOF segment) and gives the texture that size; no pixels are decoded. Other bytes return false
// and leave the texture as it was.
namespace UnityEngine
{
    public static class ImageConversion
    {
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (tex == null || data == null)
            {
                return false;
            }

            int width;
            int height;
            if (!TryReadPngSize(data, out width, out height) && !TryReadJpegSize(data, out width, out height))
            {
                return false;
            }

            tex.textureWidth = width;
            tex.textureHeight = height;
            return true;
        }

        private static bool TryReadPngSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            // 8-byte signature, then the first chunk: 4-byte length, "IHDR", 4-byte width, 4-byte height (big-endian).
            byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
            if (data.Length < 24)
            {
                return false;
            }

            for (var i = 0; i < signature.Length; i++)
            {
                if (data[i] != signature[i])
                {
                    return false;
                }
            }

            if (data[12] != 'I' || data[13] != 'H' || data[14] != 'D' || data[15] != 'R')
            {
                return false;
            }

            width = ReadInt32BigEndian(data, 16);
            height = ReadInt32BigEndian(data, 20);
            return width > 0 && height > 0;
        }

        private static bool TryReadJpegSize(byte[] data, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }

            var position = 2;
            while (position + 3 < data.Length)
            {
                if (data[position] != 0xFF)
                {
                    return false;
                }

                var marker = data[position + 1];
                if (marker == 0xFF)
                {
                    // Fill byte before a marker.
                    position++;
                    continue;
                }

                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    // Markers without a length.
                    position += 2;
                    continue;
                }

                if (marker == 0xD9 || marker == 0xDA)
                {
                    // End of image, or start of scan before any frame header.
                    return false;
                }

                var length = (data[position + 2] << 8) | data[position + 3];
                if (length < 2)
                {
                    return false;
                }

                var isStartOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                if (isStartOfFrame)
                {
                    // Segment: length (2), precision (1), height (2), width (2).
                    if (position + 8 >= data.Length)
                    {
                        return false;
                    }

                    height = (data[position + 5] << 8) | data[position + 6];
                    width = (data[position + 7] << 8) | data[position + 8];
                    return width > 0 && height > 0;
                }

                position += 2 + length;
            }

            return false;
        }

        private static int ReadInt32BigEndian(byte[] data, int offset)
        {
            return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
        }
    }
}
