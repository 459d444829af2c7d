// Stand-in for ProudNet's wire format: each frame is [int32 length][int32 rmi id][body], length counting id and body.
using System;
using System.Buffers.Binary;
using System.IO;

namespace Nettention.Proud
{
	public static class MessageFrame
	{
		public static void Write(Stream stream, RmiID id, Message msg)
		{
			byte[] body = msg != null ? msg.ToArray() : new byte[0];
			byte[] frame = new byte[8 + body.Length];
			BinaryPrimitives.WriteInt32LittleEndian(frame, 4 + body.Length);
			BinaryPrimitives.WriteInt32LittleEndian(new Span<byte>(frame, 4, 4), (int)id);
			body.CopyTo(frame, 8);
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		// Returns false when the stream ends.
		public static bool Read(Stream stream, out RmiID id, out Message msg)
		{
			id = default(RmiID);
			msg = null;
			byte[] header = new byte[4];
			if (!Fill(stream, header))
				return false;
			int length = BinaryPrimitives.ReadInt32LittleEndian(header);
			if (length < 4)
				throw new InvalidDataException("Bad frame length " + length);
			byte[] data = new byte[length];
			if (!Fill(stream, data))
				return false;
			id = (RmiID)BinaryPrimitives.ReadInt32LittleEndian(data);
			msg = new Message(data[4..]);
			return true;
		}

		private static bool Fill(Stream stream, byte[] buffer)
		{
			int done = 0;
			while (done < buffer.Length)
			{
				int n = stream.Read(buffer, done, buffer.Length - done);
				if (n <= 0)
					return false;
				done += n;
			}
			return true;
		}
	}
}
