/*
 * Parses UTF-8 CSV bytes in two stages. A character scanner first splits the text into rows of
 * cells, honouring quotes; then the first row names the columns and each later row becomes a
 * hashtable stored under its first cell. EndRow closes a row both at each newline and at the end
 * of the text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace U2D.Util
{
    /// <summary>
    /// 读取CSV表：第一行是列名，其后每行一条记录。结果以每行第一列的值为键，
    /// 值是该行"列名->单元格文本"的Hashtable（包括第一列；空单元格为""）。
    /// 单元格可用双引号括起，其中可含逗号、换行，两个双引号表示一个双引号。空行被跳过。
    /// </summary>
    public static class CsvHelper
    {
        /// <summary>
        /// 没有内容时返回null。
        /// </summary>
        public static Hashtable TryParse(byte[] bytes)
        {
            if (bytes == null)
            {
                return null;
            }
            // A leading byte-order mark is stripped so that it does not become part of the first
            // column name.
            string text = Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
            List<List<string>> rows = ReadRows(text);
            if (rows.Count == 0)
            {
                return null;
            }
            List<string> header = rows[0];
            Hashtable table = new Hashtable();
            for (int r = 1; r < rows.Count; ++r)
            {
                List<string> cells = rows[r];
                Hashtable row = new Hashtable();
                for (int c = 0; c < header.Count; ++c)
                {
                    // Short rows are padded with empty strings; cells beyond the header are
                    // dropped.
                    row[header[c]] = c < cells.Count ? cells[c] : string.Empty;
                }
                // Every row has at least one cell, so cells[0] exists; a repeated first-column
                // value overwrites the earlier row.
                table[cells[0]] = row;
            }
            return table;
        }

        private static List<List<string>> ReadRows(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            bool lineHasText = false;
            for (int i = 0; i < text.Length; ++i)
            {
                char ch = text[i];
                if (quoted)
                {
                    // Inside quotes every character is kept, commas and newlines included, until a
                    // lone closing quote.
                    if (ch != '"')
                    {
                        cell.Append(ch);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        cell.Append('"');
                        ++i;
                    }
                    else
                    {
                        quoted = false;
                    }
                    continue;
                }
                switch (ch)
                {
                    case '"':
                        // A quote opens quoting anywhere in a cell and is not kept, so ab"c,d"e
                        // reads as the single cell abc,de.
                        quoted = true;
                        lineHasText = true;
                        break;
                    case ',':
                        cells.Add(cell.ToString());
                        cell.Length = 0;
                        lineHasText = true;
                        break;
                    case '\r':
                        // Carriage returns are dropped outside quotes, so CRLF line endings behave
                        // like LF.
                        break;
                    case '\n':
                        EndRow(rows, ref cells, cell, lineHasText);
                        lineHasText = false;
                        break;
                    default:
                        cell.Append(ch);
                        lineHasText = true;
                        break;
                }
            }
            // Flushes the last row when the text does not end with a newline.
            EndRow(rows, ref cells, cell, lineHasText);
            return rows;
        }

        private static void EndRow(List<List<string>> rows, ref List<string> cells, StringBuilder cell, bool lineHasText)
        {
            // A line holding nothing, not even a comma, adds no row, and its empty cell is
            // discarded.
            if (lineHasText)
            {
                cells.Add(cell.ToString());
                rows.Add(cells);
                cells = new List<string>();
            }
            cell.Length = 0;
        }
    }
}
