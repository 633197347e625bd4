/*
 * Reads and writes delimited text rows. WriteHeader emits a marker string from e8Z2cyNK3(2058)
 * followed by the delimiter, and ReadRows takes the delimiter from the character right after that
 * marker on the first line. Without the marker, ReadRows gets the delimiter from the callback.
 * WriteRow escapes each column through EscapeCsv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
namespace Shared.Core.Serializer
{
	public static class CsvSerializer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string EscapeCsv(string strColumn, char chrDelim)
		{
			if (strColumn == null)
			{
				return "";
			}
			// Quoting is needed only when the value holds the delimiter, a quote or a line break;
			// with ',' the value a"b becomes "a""b".
			if (strColumn.Contains(chrDelim) || strColumn.Contains('"') || strColumn.Contains('\n') || strColumn.Contains('\r'))
			{
				return "\"" + strColumn.Replace("\"", "\"\"") + "\"";
			}
			return strColumn;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string WriteHeader(char chrDelim)
		{
			return e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2058) + chrDelim;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string WriteRow(IEnumerable<string> columns, char chrDelim)
		{
			if (columns == null)
			{
				return "";
			}
			List<string> list = new List<string>();
			foreach (string column in columns)
			{
				list.Add(EscapeCsv(column, chrDelim));
			}
			return string.Join(Convert.ToString(chrDelim, System.Globalization.CultureInfo.InvariantCulture), list);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IEnumerable<IList<string>> ReadRows(TextReader reader, Func<char> cbGetDelimiter)
		{
			bool bFirstLine = true;
			char chrDelim = '\0';
			List<string> row = new List<string>();
			string strColumn = "";
			bool bInQuotes = false;
			string strLine;
			while ((strLine = reader.ReadLine()) != null)
			{
				if (bFirstLine)
				{
					bool bHeaderLine = false;
					if (strLine.StartsWith(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2058)))
					{
						chrDelim = strLine[e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2058).Length];
						bHeaderLine = true;
					}
					if (chrDelim == '\0')
					{
						// A '\0' from the callback means no delimiter could be found, so reading
						// stops with an exception.
						chrDelim = cbGetDelimiter();
						if (chrDelim == '\0')
						{
							throw new InvalidDataException(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(7516));
						}
					}
					bFirstLine = false;
					if (bHeaderLine)
					{
						continue;
					}
				}
				IList<char> chars = strLine.ToCharArray();
				int i = 0;
				// Runs one step past the last character so the line end is handled as a virtual
				// '\n' that closes the row. Inside quotes that '\n' is appended instead, keeping
				// the line break in the column.
				while (i <= chars.Count)
				{
					bool bEndOfLine = false;
					char c;
					if (i == chars.Count)
					{
						bEndOfLine = true;
						c = '\n';
					}
					else
					{
						c = chars[i];
					}
					bool bIsQuote = c == '"';
					// A quote opens quoting only at the start of a column; one met mid-column
					// falls to the last branch and is kept literally.
					if (bIsQuote && !bInQuotes && string.IsNullOrEmpty(strColumn))
					{
						bInQuotes = true;
						i++;
					}
					else if (!bInQuotes && (c == chrDelim || bEndOfLine))
					{
						row.Add(strColumn);
						strColumn = "";
						i++;
						bInQuotes = false;
						if (bEndOfLine)
						{
							yield return row;
							row = new List<string>();
						}
					}
					else if (bInQuotes && bIsQuote)
					{
						// A doubled quote inside quotes gives one literal quote. A single quote
						// closes quoting, and later characters still join the same column up to
						// the next delimiter.
						if (i + 1 < chars.Count && chars[i + 1] == '"')
						{
							strColumn += c.ToString();
							i += 2;
						}
						else
						{
							bInQuotes = false;
							i++;
						}
					}
					else
					{
						strColumn += c.ToString();
						i++;
					}
				}
			}
			// A row is yielded only on a line end, so this yields leftovers, the pending column
			// with them, when the input ends inside a quoted column.
			if (bInQuotes)
			{
				row.Add(strColumn);
			}
			if (row.Count > 0)
			{
				yield return row;
			}
		}
	}
}
