// Stand-in for Microsoft.Office.Interop.Excel. Excel, the host program, and its interop package
// are not on these machines, so this assembly carries only the members that Genassemblage calls
// and hands the file work on to NPOI: it reads .xls and .xlsx files and saves the Excel 97-2003
// (.xls) format.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlBordersIndex { xlEdgeTop, xlEdgeBottom }

    public enum XlBorderWeight { xlThin, xlThick }

    public enum XlHAlign { xlHAlignCenter }

    public enum XlRgbColor { rgbRed, rgbYellow }

    public enum XlFileFormat { xlWorkbookNormal }

    public enum XlCellType { xlCellTypeLastCell }

    public class Application
    {
        public string Version => typeof(Application).Assembly.GetName().Version.ToString(2);

        public string DecimalSeparator { get; set; } = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

        public bool UseSystemSeparators { get; set; } = true;

        public Workbooks Workbooks { get; } = new Workbooks();

        /// <summary>
        /// Closes every workbook this application still holds open.
        /// </summary>
        public void Quit()
        {
            foreach (var workbook in Workbooks.Opened.ToList())
                workbook.Close();
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Opened = new List<Workbook>();

        /// <summary>
        /// A new workbook in the Excel 97-2003 format with one empty worksheet.
        /// </summary>
        public Workbook Add()
        {
            var book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return Track(new Workbook(book, this));
        }

        /// <summary>
        /// Reads the whole file into memory, so the file is not held open.
        /// </summary>
        public Workbook Open(string filename)
        {
            using var stream = new MemoryStream(File.ReadAllBytes(filename));
            return Track(new Workbook(WorkbookFactory.Create(stream), this));
        }

        private Workbook Track(Workbook workbook)
        {
            Opened.Add(workbook);
            return workbook;
        }
    }

    public class Workbook
    {
        internal readonly IWorkbook Book;
        private readonly Workbooks _owner;
        private readonly Dictionary<CellFormat, ICellStyle> _styles = new Dictionary<CellFormat, ICellStyle>();
        private IFont _boldFont;

        internal Workbook(IWorkbook book, Workbooks owner)
        {
            Book = book;
            _owner = owner;
            Worksheets = new Sheets(this);
        }

        public Sheets Worksheets { get; }

        /// <summary>
        /// Writes the workbook in the Excel 97-2003 format; a path without an extension gets ".xls".
        /// </summary>
        public void SaveAs(string filename, XlFileFormat fileFormat)
        {
            if (!Path.HasExtension(filename))
                filename += ".xls";
            using var stream = File.Create(filename);
            Book.Write(stream);
        }

        public void Close()
        {
            Book.Close();
            _owner.Opened.Remove(this);
        }

        internal CellFormat FormatOf(ICellStyle style)
        {
            return new CellFormat(style.Alignment, style.VerticalAlignment, style.DataFormat,
                style.GetFont(Book).IsBold,
                style.FillPattern == FillPattern.SolidForeground ? style.FillForegroundColor : (short)-1,
                style.BorderTop, style.BorderBottom, style.BorderLeft, style.BorderRight);
        }

        /// <summary>
        /// Cells with equal formatting share one style, as a file holds only a few thousand.
        /// </summary>
        internal ICellStyle StyleOf(CellFormat format)
        {
            if (_styles.TryGetValue(format, out var style))
                return style;
            style = Book.CreateCellStyle();
            style.Alignment = format.Horizontal;
            style.VerticalAlignment = format.Vertical;
            style.DataFormat = format.DataFormat;
            if (format.Bold)
            {
                if (_boldFont == null)
                {
                    _boldFont = Book.CreateFont();
                    _boldFont.IsBold = true;
                }
                style.SetFont(_boldFont);
            }
            if (format.Fill >= 0)
            {
                style.FillForegroundColor = format.Fill;
                style.FillPattern = FillPattern.SolidForeground;
            }
            style.BorderTop = format.Top;
            style.BorderBottom = format.Bottom;
            style.BorderLeft = format.Left;
            style.BorderRight = format.Right;
            return _styles[format] = style;
        }
    }

    internal record CellFormat(HorizontalAlignment Horizontal, VerticalAlignment Vertical, short DataFormat, bool Bold,
        short Fill, BorderStyle Top, BorderStyle Bottom, BorderStyle Left, BorderStyle Right);

    public class Sheets
    {
        private readonly Workbook _workbook;
        private readonly Dictionary<ISheet, Worksheet> _worksheets = new Dictionary<ISheet, Worksheet>();

        internal Sheets(Workbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>
        /// The worksheet at a 1-based position.
        /// </summary>
        public Worksheet this[int index] => Wrap(_workbook.Book.GetSheetAt(index - 1));

        /// <summary>
        /// Adds a worksheet after the last one.
        /// </summary>
        public Worksheet Add()
        {
            var number = _workbook.Book.NumberOfSheets + 1;
            while (_workbook.Book.GetSheet("Sheet" + number) != null)
                number++;
            return Wrap(_workbook.Book.CreateSheet("Sheet" + number));
        }

        private Worksheet Wrap(ISheet sheet)
        {
            if (!_worksheets.TryGetValue(sheet, out var worksheet))
                _worksheets[sheet] = worksheet = new Worksheet(_workbook, sheet);
            return worksheet;
        }
    }

    public class Worksheet
    {
        internal readonly Workbook Workbook;
        internal readonly ISheet Sheet;

        internal Worksheet(Workbook workbook, ISheet sheet)
        {
            Workbook = workbook;
            Sheet = sheet;
            var version = workbook.Book.SpreadsheetVersion;
            Cells = new Range(this, 1, 1, version.MaxRows, version.MaxColumns);
            Range = new RangeIndexer(this);
        }

        public string Name
        {
            get => Sheet.SheetName;
            set => Workbook.Book.SetSheetName(Workbook.Book.GetSheetIndex(Sheet), value);
        }

        /// <summary>
        /// Every cell of the worksheet; Cells[row, column] is 1-based.
        /// </summary>
        public Range Cells { get; }

        /// <summary>
        /// Range[cell1, cell2] spans the rectangle between two cells.
        /// </summary>
        public RangeIndexer Range { get; }
    }

    public class RangeIndexer
    {
        private readonly Worksheet _worksheet;

        internal RangeIndexer(Worksheet worksheet)
        {
            _worksheet = worksheet;
        }

        public Range this[Range cell1, Range cell2] =>
            new Range(_worksheet, Math.Min(cell1.Row, cell2.Row), Math.Min(cell1.Column, cell2.Column),
                Math.Max(cell1.Row, cell2.Row), Math.Max(cell1.Column, cell2.Column));
    }

    /// <summary>
    /// A rectangle of cells, rows and columns 1-based as in Excel.
    /// </summary>
    public class Range
    {
        private readonly Worksheet _worksheet;
        private readonly int _lastRow;
        private readonly int _lastColumn;

        internal Range(Worksheet worksheet, int row, int column, int lastRow, int lastColumn)
        {
            _worksheet = worksheet;
            Row = row;
            Column = column;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
        }

        public int Row { get; }

        public int Column { get; }

        public Range Cells => this;

        /// <summary>
        /// A cell counted from this range's top-left cell, which is [1, 1].
        /// </summary>
        public Range this[int row, int column] =>
            new Range(_worksheet, Row + row - 1, Column + column - 1, Row + row - 1, Column + column - 1);

        /// <summary>
        /// Reads the top-left cell: a number as double, text as string, an empty cell as null.
        /// Writing sets every cell of the range, but for the hidden cells of a merged area.
        /// </summary>
        public dynamic Value
        {
            get
            {
                var cell = GetCell(Row, Column, false);
                var type = cell?.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell?.CellType;
                switch (type)
                {
                    case CellType.Numeric: return cell.NumericCellValue;
                    case CellType.String: return cell.StringCellValue;
                    case CellType.Boolean: return cell.BooleanCellValue;
                    default: return null;
                }
            }
            set
            {
                object content = value;
                // Only a range of several cells can meet the hidden cells of a merged area.
                var regions = IsSingleCell ? null : _worksheet.Sheet.MergedRegions;
                foreach (var (row, column) in Addresses())
                {
                    if (regions != null && regions.Any(x => x.IsInRange(row - 1, column - 1)
                                                            && (x.FirstRow != row - 1 || x.FirstColumn != column - 1)))
                        continue;
                    var cell = GetCell(row, column, true);
                    switch (content)
                    {
                        case null: cell.SetBlank(); break;
                        case string text: cell.SetCellValue(text); break;
                        case bool flag: cell.SetCellValue(flag); break;
                        default: cell.SetCellValue(Convert.ToDouble(content, CultureInfo.InvariantCulture)); break;
                    }
                }
            }
        }

        /// <summary>
        /// The text that the top-left cell shows, in its number format.
        /// </summary>
        public string Text
        {
            get
            {
                var cell = GetCell(Row, Column, false);
                return cell == null ? "" : new DataFormatter(CultureInfo.CurrentCulture).FormatCellValue(cell);
            }
        }

        /// <summary>
        /// True when every cell lies in a merged area, false when none does, DBNull.Value when
        /// some do.
        /// </summary>
        public object MergeCells
        {
            get
            {
                var regions = _worksheet.Sheet.MergedRegions;
                var merged = Addresses().Select(a => regions.Any(x => x.IsInRange(a.row - 1, a.column - 1))).Distinct().ToList();
                return merged.Count > 1 ? DBNull.Value : merged[0];
            }
        }

        /// <summary>
        /// across true merges each row on its own; otherwise the whole range becomes one area.
        /// </summary>
        public void Merge(object across)
        {
            if (IsSingleCell)
                return;
            if (across is true)
            {
                if (_lastColumn > Column)
                    for (var row = Row; row <= _lastRow; row++)
                        _worksheet.Sheet.AddMergedRegion(new CellRangeAddress(row - 1, row - 1, Column - 1, _lastColumn - 1));
            }
            else
            {
                _worksheet.Sheet.AddMergedRegion(new CellRangeAddress(Row - 1, _lastRow - 1, Column - 1, _lastColumn - 1));
            }
        }

        public object HorizontalAlignment
        {
            set => Restyle(f => f with { Horizontal = NPOI.SS.UserModel.HorizontalAlignment.Center });
        }

        public object VerticalAlignment
        {
            set => Restyle(f => f with { Vertical = NPOI.SS.UserModel.VerticalAlignment.Center });
        }

        public object NumberFormat
        {
            set
            {
                var format = _worksheet.Workbook.Book.CreateDataFormat().GetFormat((string)value);
                Restyle(f => f with { DataFormat = format });
            }
        }

        public Font Font => new Font(this);

        public Interior Interior => new Interior(this);

        public Borders Borders => new Borders(this);

        /// <summary>
        /// The last cell of the worksheet that holds anything: the last used row and column.
        /// </summary>
        public Range SpecialCells(XlCellType type)
        {
            var sheet = _worksheet.Sheet;
            var lastColumn = 0;
            for (var row = sheet.FirstRowNum; row <= sheet.LastRowNum; row++)
                lastColumn = Math.Max(lastColumn, sheet.GetRow(row)?.LastCellNum ?? 0);
            var lastRow = sheet.PhysicalNumberOfRows == 0 ? 1 : sheet.LastRowNum + 1;
            return new Range(_worksheet, lastRow, Math.Max(lastColumn, 1), lastRow, Math.Max(lastColumn, 1));
        }

        private bool IsSingleCell => Row == _lastRow && Column == _lastColumn;

        internal void Restyle(Func<CellFormat, CellFormat> change, Func<int, int, bool> where = null)
        {
            var workbook = _worksheet.Workbook;
            foreach (var (row, column) in Addresses())
            {
                if (where != null && !where(row, column))
                    continue;
                var cell = GetCell(row, column, true);
                cell.CellStyle = workbook.StyleOf(change(workbook.FormatOf(cell.CellStyle)));
            }
        }

        internal bool IsTopRow(int row) => row == Row;

        internal bool IsBottomRow(int row) => row == _lastRow;

        private IEnumerable<(int row, int column)> Addresses()
        {
            for (var row = Row; row <= _lastRow; row++)
                for (var column = Column; column <= _lastColumn; column++)
                    yield return (row, column);
        }

        private ICell GetCell(int row, int column, bool create)
        {
            var sheetRow = _worksheet.Sheet.GetRow(row - 1);
            if (sheetRow == null && create)
                sheetRow = _worksheet.Sheet.CreateRow(row - 1);
            var cell = sheetRow?.GetCell(column - 1);
            return cell == null && create ? sheetRow.CreateCell(column - 1) : cell;
        }
    }

    public class Font
    {
        private readonly Range _range;

        internal Font(Range range)
        {
            _range = range;
        }

        public object Bold
        {
            set => _range.Restyle(f => f with { Bold = (bool)value });
        }
    }

    public class Interior
    {
        private readonly Range _range;

        internal Interior(Range range)
        {
            _range = range;
        }

        public object Color
        {
            set
            {
                var color = (XlRgbColor)value == XlRgbColor.rgbRed ? IndexedColors.Red : IndexedColors.Yellow;
                _range.Restyle(f => f with { Fill = color.Index });
            }
        }
    }

    public class Borders
    {
        private readonly Range _range;

        internal Borders(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// One edge of the range: the top edge of its first row or the bottom edge of its last.
        /// </summary>
        public Border this[XlBordersIndex index] => new Border(_range, index);

        /// <summary>
        /// Every edge of every cell in the range.
        /// </summary>
        public object Weight
        {
            set
            {
                var style = Border.StyleOf(value);
                _range.Restyle(f => f with { Top = style, Bottom = style, Left = style, Right = style });
            }
        }
    }

    public class Border
    {
        private readonly Range _range;
        private readonly XlBordersIndex _index;

        internal Border(Range range, XlBordersIndex index)
        {
            _range = range;
            _index = index;
        }

        public object Weight
        {
            set
            {
                var style = StyleOf(value);
                if (_index == XlBordersIndex.xlEdgeTop)
                    _range.Restyle(f => f with { Top = style }, (row, column) => _range.IsTopRow(row));
                else
                    _range.Restyle(f => f with { Bottom = style }, (row, column) => _range.IsBottomRow(row));
            }
        }

        internal static BorderStyle StyleOf(object weight)
        {
            return (XlBorderWeight)weight == XlBorderWeight.xlThick ? BorderStyle.Thick : BorderStyle.Thin;
        }
    }
}
