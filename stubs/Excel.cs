// A small working replacement for Excel's automation API (Microsoft.Office.Interop.Excel), which
// needs Excel itself and cannot run here. It holds only the members that Form1 calls; the reading
// of the .xlsx file is handed to the ExcelDataReader package.
using System.Collections.Generic;
using System.IO;
using ExcelDataReader;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType
    {
        xlCellTypeLastCell = 11
    }

    public class Application
    {
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; } = new Workbooks();

        // There is no Excel process behind this stand-in, so there is nothing to end.
        public void Quit()
        {
        }
    }

    public class Workbooks
    {
        // Reads every worksheet of the file, then lets the file go.
        public Workbook Open(string Filename)
        {
            var book = new Workbook();
            using (var stream = File.Open(Filename, FileMode.Open, FileAccess.Read))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                            row[i] = reader.GetValue(i);
                        rows.Add(row);
                    }
                    book.Sheets.Add(new Worksheet(rows));
                } while (reader.NextResult());
            }
            return book;
        }
    }

    public interface _Workbook
    {
        void Close();
    }

    public class Workbook : _Workbook
    {
        public Sheets Sheets { get; } = new Sheets();

        // The file was read and closed by Open, so there is nothing left to release.
        public void Close()
        {
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet>();

        internal void Add(Worksheet sheet)
        {
            sheets.Add(sheet);
        }

        // 1-based, as in Excel.
        public object this[int index]
        {
            get { return sheets[index - 1]; }
        }
    }

    public class Worksheet
    {
        internal readonly List<object[]> Rows;

        internal Worksheet(List<object[]> rows)
        {
            Rows = rows;
        }

        public Range Cells
        {
            get { return new Range(this, 1, 1); }
        }
    }

    public class Range
    {
        private readonly Worksheet sheet;

        internal Range(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }

        // 1-based and relative to the top left cell of this range.
        public Range this[int row, int column]
        {
            get { return new Range(sheet, Row + row - 1, Column + column - 1); }
        }

        // null for an empty cell, a double for a number, a string for text.
        public object Value2
        {
            get
            {
                if (Row > sheet.Rows.Count)
                    return null;
                object[] cells = sheet.Rows[Row - 1];
                return Column > cells.Length ? null : cells[Column - 1];
            }
        }

        // The last cell is at the last row and the last column that hold a value.
        public Range SpecialCells(XlCellType Type)
        {
            int lastRow = 1, lastColumn = 1;
            for (int r = 0; r < sheet.Rows.Count; r++)
                for (int c = 0; c < sheet.Rows[r].Length; c++)
                    if (sheet.Rows[r][c] != null)
                    {
                        lastRow = r + 1;
                        if (c + 1 > lastColumn)
                            lastColumn = c + 1;
                    }
            return new Range(sheet, lastRow, lastColumn);
        }
    }
}
