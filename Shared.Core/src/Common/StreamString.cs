#region using

using System;
using System.IO;
using System.Text;

#endregion

namespace Shared.Core.Common
{
	/// <summary>
	///     String wrapper for a data stream.
	/// </summary>
	/// <remarks>
	///     This class allows for easier reading and writing of strings from a 
	///     Stream-based object.
	/// </remarks>
	public class StreamString
	{
		/// <summary>
		///     Instance member for the IOStream value read-only property
		/// </summary>
		private Stream ioStream;

		/// <summary>
		///     Instance member for the StreamEncoding value read-only property
		/// </summary>
		private UnicodeEncoding streamEncoding;

		/// <summary>
		///     Constructor method
		/// </summary>
		/// <param name="ioStream">
		///     The object supporting the Stream interface that will be used by the
		///     read/write methods.
		/// </param>
		public StreamString(Stream ioStream)
		{
			this.ioStream = ioStream;
			this.streamEncoding = new UnicodeEncoding();
		}

		/// <summary>
		///     Reads a string from the current IO stream
		/// </summary>
		/// <returns>
		///     An object representing the string read from the stream.  If the limit of the
		///     stream has been reached, returns null.
		/// </returns>
		public string ReadString()
		{
			int iLength = this.ioStream.ReadByte() * 256;
			iLength += this.ioStream.ReadByte();

			if (iLength < 0)
			{
				return null;
			}

			byte[] inBuffer = new byte[iLength];
			// A pipe or network stream may return fewer bytes than asked for; the end of the
			// stream within the string returns null.
			int iRead = 0;
			while (iRead < iLength)
			{
				int iCount = ioStream.Read(inBuffer, iRead, iLength - iRead);
				if (iCount <= 0)
				{
					return null;
				}
				iRead += iCount;
			}
			return streamEncoding.GetString(inBuffer);
		}

		/// <summary>
		///     Writes a string to the current IO stream
		/// </summary>
		/// <param name="outString">
		///     The string to be written to the stream
		/// </param>
		/// <returns>
		///     The number of bytes written to the stream
		/// </returns>
		public int WriteString(string outString)
		{
			byte[] outBuffer = this.streamEncoding.GetBytes(outString);
			int iLength = outBuffer.Length;
			// Cut to an even length, so no UTF-16 character is split.
			if (iLength > UInt16.MaxValue)
			{
				iLength = UInt16.MaxValue - 1;
			}

			this.ioStream.WriteByte((byte)(iLength / 256));
			this.ioStream.WriteByte((byte)(iLength & 255));
			this.ioStream.Write(outBuffer, 0, iLength);
			this.ioStream.Flush();

			return iLength + 2;
		}

		/// <summary>
		///     Combines a string array into a newline delimited string
		/// </summary>
		/// <param name="messageParts">
		///     The array of strings to be combined
		/// </param>
		/// <returns>
		///     The combined string
		/// </returns>
		public static string Join(params string[] messageParts)
		{
			StringBuilder sb = new StringBuilder();
			foreach (string message in messageParts)
			{
				sb.AppendLine(message);
			}

			return sb.ToString();
		}

		/// <summary>
		///     Splits a newline delimited string into an array of strings
		/// </summary>
		/// <param name="message">
		///     The string to be split into component parts
		/// </param>
		/// <returns>
		///     An array containing the component parts of the message, with
		///     one part per NewLine-delimited portion of the message passed
		/// </returns>
		public static string[] Split(string message)
		{
			return message.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
		}
	}
}
