/*
 * Static helpers that read or write the whole content of files and streams as text or bytes, with
 * the byte reads built on one chunked Copy loop.
 */
using System;
using System.IO;
using System.Text;

namespace Game.Utils.IO {
	public class IOUtils {

		public static void Copy(Stream input, Stream output) {
			// Copies in 4096-byte chunks until Read returns zero at end of stream.
			byte[] buffer = new byte[(int)Math.Pow(2, 12)];
			while (true) {
				int len = input.Read(buffer, 0, buffer.Length);
				if (len <= 0) break;
				output.Write(buffer, 0, len);
			}
		}

		public static string ReadFileText(string path, Encoding encoding) {
			// ReadWrite sharing allows reading a file that another handle still has open for
			// writing.
			using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				return ReadText(fileStream, encoding);
			}
		}

		public static string ReadText(Stream input, Encoding encoding) {
			// Disposing the StreamReader also closes the input stream, so the caller's stream is
			// closed afterwards; WriteText does the same to its output.
			using (var reader = new StreamReader(input, encoding)) {
				return reader.ReadToEnd();
			}
		}

		public static byte[] ReadFileBytes(string path) {
			using (var fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				return ReadBytes(fileStream);
			}
		}

		public static byte[] ReadBytes(Stream input) {
			using (MemoryStream memory = new MemoryStream()) {
				Copy(input, memory);
				return memory.ToArray();
			}
		}

		public static void WriteFileText(string text, string path, Encoding encoding) {
			// FileMode.Create truncates an existing file before writing.
			using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Write)) {
				WriteText(text, fileStream, encoding);
			}
		}

		public static void WriteText(string text, Stream output, Encoding encoding) {
			using (var writer = new StreamWriter(output, encoding)) {
				writer.Write(text);
			}
		}

		public static void WriteFileBytes(byte[] data, string path) {
			using (var fileStream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Write)) {
				WriteBytes(data, fileStream);
			}
		}

		public static void WriteBytes(byte[] data, Stream output) {
			// Writes the whole array in one call and leaves the output open.
			output.Write(data, 0, data.Length);
		}

	}
}
