/*
 * Stand-in for the LumenWorks CSV reader, which no package registry here serves. It holds only
 * the members the text-file source plugin calls, written from those calls: it reads delimited
 * records from a TextReader, with fields in double quotes (a doubled quote inside stands for one,
 * and a quoted field may span lines), and skips empty lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LumenWorks.Framework.IO.Csv
{
    public class CsvReader : IDisposable
    {
        private readonly TextReader reader;
        private readonly char delimiter;
        private List<string> current;
        private List<string> pending;

        /// <summary>
        /// With hasHeaders the first record is taken as the header row and not returned as data.
        /// </summary>
        public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
        {
            this.reader = reader;
            this.delimiter = delimiter;
            if (hasHeaders)
                ReadRecord();
        }

        /// <summary>
        /// The number of fields of the first record, read ahead when no record was read yet.
        /// </summary>
        public int FieldCount
        {
            get
            {
                if (current == null && pending == null)
                    pending = ReadRecord();

                var record = current ?? pending;
                return record == null ? 0 : record.Count;
            }
        }

        public string this[int field]
        {
            get
            {
                if (current == null || field < 0 || field >= current.Count)
                    throw new ArgumentOutOfRangeException("field", field, "The record has no such field.");

                return current[field];
            }
        }

        public bool ReadNextRecord()
        {
            if (pending != null)
            {
                current = pending;
                pending = null;
            }
            else
            {
                current = ReadRecord();
            }

            return current != null;
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        private List<string> ReadRecord()
        {
            string line;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                    return null;
            }
            while (line.Length == 0);

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            int i = 0;
            while (true)
            {
                if (i == line.Length)
                {
                    if (!quoted)
                        break;

                    // A quoted field goes on over the line break.
                    line = reader.ReadLine();
                    if (line == null)
                        break;

                    field.Append('\n');
                    i = 0;
                    continue;
                }

                char c = line[i++];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i < line.Length && line[i] == '"')
                        field.Append(line[i++]);
                    else
                        quoted = false;
                }
                else if (c == '"' && field.Length == 0)
                {
                    quoted = true;
                }
                else if (c == delimiter)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            fields.Add(field.ToString());
            return fields;
        }
    }
}
