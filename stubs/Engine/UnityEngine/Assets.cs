// Stand-in for Unity's asset types: text, textures (size read from PNG/JPEG bytes, nothing drawn), audio clips, shaders.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        internal TextAsset(byte[] data)
        {
            m_bytes = data;
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_bytes); }
        }

        public byte[] bytes
        {
            get { return m_bytes; }
        }
    }

    public class Texture : Object
    {
        [SerializeField] protected int m_width;
        [SerializeField] protected int m_height;

        internal Texture()
        {
        }

        public int width
        {
            get { return m_width; }
        }

        public int height
        {
            get { return m_height; }
        }
    }

    public class Texture2D : Texture
    {
        byte[] m_data;

        internal Texture2D()
        {
        }

        /// <summary>
        /// This only records the size; Unity's constructor also allocates that many pixels.
        /// </summary>
        public Texture2D(int width, int height)
        {
            m_width = width;
            m_height = height;
        }

        // Keeps the bytes and takes the size from a PNG or JPEG header; false when the bytes are neither.
        public bool LoadImage(byte[] data)
        {
            m_data = data;
            if (data == null)
            {
                return false;
            }
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                m_width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                m_height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            // Unlike Unity, no pixels are decoded: for a JPEG the size is read by walking the
            // segments to the first SOF0–SOF3 frame header.
            for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 8 < data.Length;)
            {
                if (data[i] != 0xFF)
                {
                    break;
                }
                byte marker = data[i + 1];
                if (marker >= 0xC0 && marker <= 0xC3)
                {
                    m_height = (data[i + 5] << 8) | data[i + 6];
                    m_width = (data[i + 7] << 8) | data[i + 8];
                    return true;
                }
                i += 2 + ((data[i + 2] << 8) | data[i + 3]);
            }
            return false;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Shader : Object
    {
        internal Shader()
        {
        }
    }
}
