// Stand-in for VorbisCommentReader (not served by any registry): reads the user comments of an
// Ogg Vorbis file, i.e. the second packet of its first logical stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VorbisCommentReader
{
    public class VorbisCommentReader
    {
        public VorbisCommentReader()
        {
            UserComments = new Dictionary<string, string>();
        }

        // Keys are upper-cased (field names are case-insensitive in Vorbis comments).
        public IDictionary<string, string> UserComments { get; private set; }

        public void Read(Stream stream)
        {
            byte[] packet = ReadPacket(stream, 1);
            if (packet.Length < 7 || packet[0] != 3 || Encoding.ASCII.GetString(packet, 1, 6) != "vorbis")
                throw new InvalidDataException("second Ogg packet is not a Vorbis comment header");
            int pos = 7;
            int vendorLength = ReadInt(packet, ref pos);
            Skip(packet, ref pos, vendorLength);
            int count = ReadInt(packet, ref pos);
            for (int i = 0; i < count; i++)
            {
                int length = ReadInt(packet, ref pos);
                int start = pos;
                Skip(packet, ref pos, length);
                string comment = Encoding.UTF8.GetString(packet, start, length);
                int eq = comment.IndexOf('=');
                if (eq <= 0) continue;
                UserComments[comment.Substring(0, eq).ToUpperInvariant()] = comment.Substring(eq + 1);
            }
        }

        static int ReadInt(byte[] b, ref int pos)
        {
            if (pos + 4 > b.Length) throw new InvalidDataException("Vorbis comment header is truncated");
            uint v = (uint)(b[pos] | b[pos + 1] << 8 | b[pos + 2] << 16 | b[pos + 3] << 24);
            pos += 4;
            if (v > int.MaxValue) throw new InvalidDataException("bad length in Vorbis comment header");
            return (int)v;
        }

        static void Skip(byte[] b, ref int pos, int length)
        {
            if (length > b.Length - pos) throw new InvalidDataException("Vorbis comment header is truncated");
            pos += length;
        }

        // Joins the lacing segments of the first logical stream's pages until packet number
        // 'wanted' (0-based) is complete; a packet may run across several pages.
        static byte[] ReadPacket(Stream stream, int wanted)
        {
            MemoryStream current = new MemoryStream();
            int packetNo = 0;
            int serial = 0;
            bool first = true;
            byte[] header = new byte[27];
            while (true)
            {
                ReadFully(stream, header, 27);
                if (header[0] != 'O' || header[1] != 'g' || header[2] != 'g' || header[3] != 'S')
                    throw new InvalidDataException("Ogg page sync not found");
                int pageSerial = BitConverter.ToInt32(header, 14);
                if (first) { serial = pageSerial; first = false; }
                byte[] lacing = new byte[header[26]];
                ReadFully(stream, lacing, lacing.Length);
                int bodyLength = 0;
                foreach (byte l in lacing) bodyLength += l;
                byte[] body = new byte[bodyLength];
                ReadFully(stream, body, bodyLength);
                if (pageSerial != serial) continue;
                int offset = 0;
                foreach (byte l in lacing)
                {
                    if (packetNo == wanted) current.Write(body, offset, l);
                    offset += l;
                    if (l < 255)
                    {
                        if (packetNo == wanted) return current.ToArray();
                        packetNo++;
                    }
                }
            }
        }

        static void ReadFully(Stream stream, byte[] buffer, int count)
        {
            int done = 0;
            while (done < count)
            {
                int n = stream.Read(buffer, done, count - done);
                if (n <= 0) throw new EndOfStreamException("Ogg stream ended early");
                done += n;
            }
        }
    }
}
