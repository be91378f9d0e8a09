/*
 * Static helpers that turn text into data. Property lines become a key-to-value dictionary, comma
 * lists become a string set, names become enum values, and comma-separated rows become an int
 * matrix. Bad property lines are skipped, enum misses return false, and matrix cells that fail to
 * parse are logged once and left at 0.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELNEZA
{
	public static class Parser
	{
		public static Dictionary<string, string> ParsePropertyFileFormat(string text)
		{
			Dictionary<string, string> properties = new Dictionary<string, string>();

			// getting lines
			string[] lines = text.Split(new char[] { '\n' });

			foreach (string s in lines)
			{
				// skip comments
				if (s.StartsWith("#"))
				{
					continue;
				}

				// The split is at the first '=', so 'a = b=c' gives key 'a' and value 'b=c'. Lines
				// without '=' are ignored, a repeated key keeps its last value, and Trim also
				// removes a trailing '\r'.
				int index = s.IndexOf('=');
				if (index >= 0)
				{
					string key = s.Substring(0, index).Trim();
					string value = s.Substring(index + 1).Trim();
					properties[key] = value;
				}
			}
			return properties;
		}

		public static System.Collections.Generic.HashSet<string> ParseSet(string text)
		{
			HashSet<string> set = new HashSet<string>();

			// getting lines
			string[] lines = text.Split(new char[] { ',' });

			foreach (string s in lines)
			{
				// Items are not trimmed, so 'a, b' yields 'a' and ' b'. Duplicates collapse, and
				// empty text yields one empty string.
				set.Add(s);
			}

			return set;
		}

		public static bool EnumParse<TEnum>(string value, out TEnum result)
			where TEnum : struct, IConvertible
		{
			// Only exact, case-sensitive member names pass; any other input gives default(TEnum)
			// and false.
			bool success = value != null && Enum.IsDefined(typeof(TEnum), value);
			result = success ? (TEnum)Enum.Parse(typeof(TEnum), value) : default(TEnum);
			return success;
		}

		public static int[,] ParseCSVMatrix(string text, bool allowEmpty = false)
		{
			bool failed = false;

			// Column count comes from the first row. Cells past a shorter later row stay zero, cells
			// past that count in a longer row are dropped, and a trailing newline adds a row.
			string[] rows = text.Split(new char[] { '\n' });
			string[] values = rows[0].Split(new char[] { ',' });
			int[,] matrix = new int[rows.Length, values.Length];

			// w counts rows and h counts columns. For example, '1,2\n3' gives a 2 by 2 matrix with
			// rows 1,2 and 3,0.
			int w = 0;
			while (w < rows.Length)
			{
				int h = 0;
				foreach (var value in values)
				{
					if (h == matrix.GetLength(1))
						break;
					// With allowEmpty an empty cell is 0; without it, an empty cell is a parse
					// failure.
					if (allowEmpty && string.IsNullOrEmpty(value))
					{
						matrix[w, h] = 0;
					}
					else if (!int.TryParse(value, out matrix[w, h]))
					{
						// Only the first bad cell is logged. The cell still holds 0, because
						// TryParse writes 0 when it fails.
						if (!failed)
						{
							Debug.LogError(string.Format("Failed to parse value in csv file; {0} is not a number", value));
							failed = true;
						}
					}
					++h;
				}
				++w;
				if (w < rows.Length)
				{
					values = rows[w].Split(new char[] { ',' });
				}
			}

			return matrix;
		}
	}
}
