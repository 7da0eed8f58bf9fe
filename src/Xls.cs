/*
 * Exposes ClosedXML workbooks to COM callers through string handles: every book, sheet and range a
 * caller opens is stored in one list under a fresh GUID string, and each public method turns its
 * handle arguments back into ClosedXML objects through that list. Cell areas arrive as 0-based
 * integer vectors of first row, first column, row count and column count. FixRange completes these
 * vectors from the last used cell before Rg, Map and Put turn them into 1-based ClosedXML cells.
 * Closing a book or sheet drops the handles of everything under it, and the remembered active
 * handles then read back as empty.
 */
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace APLASPOSE
{
	/// <summary>
	/// Implements IXls for COM with no generated class interface, so callers reach it only through
	/// IXls; the GUID comes from VersionInfo.
	/// </summary>
	[ComVisible(true)]
	[Guid(VersionInfo.xlsGUIDString)]
	[ClassInterface(ClassInterfaceType.None)]
	public class Xls : IXls
	{
		// Each book, sheet and range (IXLRange, or IXLDefinedName when named) a caller holds, in opening order.
		readonly List<(string Id, object Item)> handles = new();
		/// <summary>
		/// File name recorded for each book: the path it was loaded from or last saved or renamed
		/// to, or empty for a new book. SaveWorkbook writes to it and GetFileType reads its
		/// extension; lookups go through a live book handle first.
		/// </summary>
		readonly Dictionary<XLWorkbook, string> names = new();
		/// <summary>
		/// Number of sheets CreateWorkbook adds to each new book.
		/// </summary>
		int defaultSheets = 1;
		/// <summary>
		/// Last handles activated, or created as an anonymous range; they are only read through
		/// Live, so a handle closed since then reads back as empty.
		/// </summary>
		string activeBook = "", activeSheet = "", activeRange = "", anonRange = "";

		/// <summary>
		/// Resolves a handle by its first match in the list; an unknown or closed handle makes
		/// First throw InvalidOperationException, and Book or Sheet add an InvalidCastException
		/// when the handle is of another kind.
		/// </summary>
		object Item(string handle) => handles.First(x => x.Id == handle).Item;
		XLWorkbook Book(string handle) => (XLWorkbook)Item(handle);
		IXLWorksheet Sheet(string handle) => (IXLWorksheet)Item(handle);
		/// <summary>
		/// Sheets of the book in tab order, so every 0-based sheet index in this class counts tabs
		/// from the left.
		/// </summary>
		IXLWorksheet[] Sheets(string handle) => Book(handle).Worksheets.OrderBy(w => w.Position).ToArray();
		/// <summary>
		/// Returns the range behind a range item: the item itself, or the first range of a defined
		/// name; null for books and sheets, which is how range handles are told apart from the
		/// rest.
		/// </summary>
		static IXLRange RangeOf(object item) => item as IXLRange ?? (item as IXLDefinedName)?.Ranges.FirstOrDefault();
		/// <summary>
		/// Finds the book that owns any handled item by walking from range to sheet to book.
		/// </summary>
		static XLWorkbook BookOf(object item) => item as XLWorkbook ?? (item as IXLWorksheet ?? RangeOf(item).Worksheet).Workbook;
		string[] Ids(Func<object, bool> kind) => handles.Where(x => kind(x.Item)).Select(x => x.Id).ToArray();
		/// <summary>
		/// Echoes a handle only while it is still in the list, else empty text.
		/// </summary>
		string Live(string handle) => handles.Any(x => x.Id == handle) ? handle : "";
		/// <summary>
		/// Reuses the existing handle of an object, compared by reference, and registers a new one
		/// only when none exists; the default tuple from FirstOrDefault has a null Id, which
		/// triggers Add. Sheets and defined names therefore keep one handle each when fetched
		/// repeatedly.
		/// </summary>
		string HandleOf(object item) => handles.FirstOrDefault(x => x.Item == item).Id ?? Add(item);

		string Add(object item)
		{
			// Appending keeps list order equal to opening order, which the Ids-based listings
			// return.
			handles.Add((Guid.NewGuid().ToString(), item));
			return handles.Last().Id;
		}

		/// <summary>
		/// Registers a book under a new handle and records its file name; with active set, the
		/// handle also becomes the active book.
		/// </summary>
		string Open(XLWorkbook book, string name, bool active)
		{
			names[book] = name;
			var handle = Add(book);
			return active ? activeBook = handle : handle;
		}

		string Open(IXLWorksheet sheet, bool active)
		{
			// A sheet that already has a handle keeps it.
			var handle = HandleOf(sheet);
			if (active)
				ActivateWorksheet(handle);
			return handle;
		}

		/// <summary>
		/// Converts a 0-based tab position to ClosedXML's 1-based one; a negative or too large
		/// position appends. With 3 sheets, -1 or 3 gives 4 and 0 gives 1.
		/// </summary>
		static int Position(int position, XLWorkbook book) => position < 0 || position >= book.Worksheets.Count ? book.Worksheets.Count + 1 : position + 1;

		/// <summary>
		/// Builds the 1-based ClosedXML range for a completed vector: {1,1,2,3} becomes
		/// Range(2,2,3,4), which is B2:D3.
		/// </summary>
		IXLRange Rg(string handle, int[] range)
		{
			var f = FixRange(range, handle);
			return Sheet(handle).Range(f[0] + 1, f[1] + 1, f[0] + f[2], f[1] + f[3]);
		}

		static T[,] Mat<T>(int rows, int columns, Func<int, int, T> element)
		{
			var m = new T[rows, columns];
			for (int i = 0; i < rows; i++)
				for (int j = 0; j < columns; j++)
					m[i, j] = element(i, j);
			return m;
		}

		/// <summary>
		/// Reads each cell of the completed range through get into a matrix of the range's shape.
		/// </summary>
		T[,] Map<T>(string handle, int[] range, Func<IXLCell, T> get)
		{
			var r = Rg(handle, range);
			return Mat(r.RowCount(), r.ColumnCount(), (i, j) => get(r.Cell(i + 1, j + 1)));
		}

		/// <summary>
		/// Copies a typed matrix into an object matrix so the typed Write methods can share
		/// WriteVariantMat.
		/// </summary>
		static object[,] Box<T>(T[,] data) => Mat(data.GetLength(0), data.GetLength(1), (i, j) => (object)data[i, j]);

		// Sets each element of data into its cell, from the top-left cell of range.
		void Put<T>(string handle, int[] range, T[,] data, Action<IXLCell, T> set)
		{
			// Only the start row and column of the completed range are used; the extent comes from
			// data, so the counts in range do not limit the writing.
			var f = FixRange(range, handle);
			var sheet = Sheet(handle);
			for (int i = 0; i < data.GetLength(0); i++)
				for (int j = 0; j < data.GetLength(1); j++)
					set(sheet.Cell(f[0] + i + 1, f[1] + j + 1), data[i, j]);
		}

		/// <summary>
		/// Builds a table with one row per handle of the given kind: the handle in column 0, then
		/// one column per selector applied to that handle's item.
		/// </summary>
		string[,] References(Func<object, bool> kind, params Func<object, string>[] columns)
		{
			var rows = Ids(kind);
			return Mat(rows.Length, columns.Length + 1, (i, j) => j == 0 ? rows[i] : columns[j - 1](Item(rows[i])));
		}

		/// <summary>
		/// Largest used row and largest used column, each 0-based and taken separately, so the pair
		/// may name an empty cell; {-1,-1} when no cell matches. Cells in A1 and C2 give {1,2}.
		/// </summary>
		static int[] Last(IEnumerable<IXLCell> cells)
		{
			var a = cells.Select(c => c.Address).ToArray();
			return a.Any() ? new[] { a.Max(c => c.RowNumber) - 1, a.Max(c => c.ColumnNumber) - 1 } : new[] { -1, -1 };
		}

		/// <summary>
		/// Turns a 0-based row and column into A1 text: (2,3) gives D3.
		/// </summary>
		static string Address(int row, int column) => XLHelper.GetColumnLetterFromNumber(column + 1) + (row + 1);
		/// <summary>
		/// Maps a cell value to a plain object: blank becomes empty text, numbers double, booleans
		/// bool, dates DateTime, and any other kind its text form.
		/// </summary>
		static object Value(XLCellValue v) => v.IsBlank ? "" : v.IsNumber ? v.GetNumber() : v.IsBoolean ? v.GetBoolean() : v.IsDateTime ? v.GetDateTime() : v.ToString();

		public void ActivateCell(string worksheetHandle, string cell) => Sheet(worksheetHandle).Cell(cell).Active = true;
		/// <summary>
		/// 0-based tab index of the active sheet; the -1 from FindIndex when no sheet is tab-active
		/// becomes 0.
		/// </summary>
		public int ActivatedWorksheetInd(string workbookHandle) => Math.Max(0, Array.FindIndex(Sheets(workbookHandle), w => w.TabActive));

		public void ActivateRange(string rangeHandle)
		{
			// Selects the range in its sheet and remembers the handle for ActiveRange.
			RangeOf(Item(rangeHandle)).Select();
			activeRange = rangeHandle;
		}

		/// <summary>
		/// Only records the handle; nothing in the book changes.
		/// </summary>
		public void ActivateWorkbook(string workbookHandle) => activeBook = workbookHandle;

		public void ActivateWorksheet(string worksheetHandle)
		{
			// Marks the tab active in the book and remembers the handle for ActiveWorksheet.
			Sheet(worksheetHandle).SetTabActive();
			activeSheet = worksheetHandle;
		}

		/// <summary>
		/// wsInd is a 0-based tab index; the sheet is made both active and selected.
		/// </summary>
		public void ActSelectedSheet(int wsInd, string workbookHandle) => Sheets(workbookHandle)[wsInd].SetTabActive().SetTabSelected();
		/// <summary>
		/// Empty text when the sheet has no active cell.
		/// </summary>
		public string ActiveCell(string worksheetHandle) => Sheet(worksheetHandle).ActiveCell?.Address.ToString() ?? "";
		public string ActiveRange() => Live(activeRange);
		public string ActiveWorkbook() => Live(activeBook);
		public string ActiveWorksheet() => Live(activeSheet);
		public int AddCondFormatObj(string worksheetHandle, int[] range) => throw Pending();
		public int AddCondFormatRule(string worksheetHandle, int cfIndex, int fcType, int opType, string formula1, string formula2) => throw Pending();
		public void AlterCondFormatRule(string worksheetHandle, int cfIndex, int fcIndex, int fcType, int opType, string formula1, string formula2) => throw Pending();
		public void ApplyCondFormatStyle(string worksheetHandle, int cfIndex, int fcIndex, int[] numStyles, string fontName) => throw Pending();
		/// <summary>
		/// Reads the whole file but compares only its first four bytes with a fixed signature; a
		/// file shorter than four bytes gives false.
		/// </summary>
		public bool BookPasswordRequired(string workbookPath) => File.ReadAllBytes(workbookPath).Take(4).SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 });
		/// <summary>
		/// Inverse of GetRangeIntsFromHandle: {1,1,2,3} gives B2:D3, and a lone address comes back
		/// when rows times columns is at most 1.
		/// </summary>
		public string CharRangeFromInts(int[] range) => Address(range[0], range[1]) + (range[2] * range[3] > 1 ? ":" + Address(range[0] + range[2] - 1, range[1] + range[3] - 1) : "");
		/// <summary>
		/// Contents are always cleared; format also clears all formatting.
		/// </summary>
		public void Clear(string worksheetHandle, int[] range, bool format) => Rg(worksheetHandle, range).Clear(format ? XLClearOptions.Contents | XLClearOptions.AllFormats : XLClearOptions.Contents);
		public void ClearCondFormats(string worksheetHandle) => throw Pending();
		public void ClearShapes(string worksheetHandle) => throw NoShapes();
		/// <summary>
		/// Forgets every handle, so the active handles then read back as empty.
		/// </summary>
		public void CloseAspose() => handles.Clear();

		public void CloseWorkbook(string handle)
		{
			var book = Book(handle);
			// Drops the handles of the book and of every sheet and range in it, matched through
			// BookOf; nothing is saved.
			handles.RemoveAll(x => BookOf(x.Item) == book);
		}

		public void CloseWorksheet(string handle)
		{
			var sheet = Sheet(handle);
			// Drops the sheet's handle and the handles of ranges whose first area lies on it; a
			// defined name stays in the book, so GetRanges can hand it out again under a new
			// handle.
			handles.RemoveAll(x => x.Item == sheet || RangeOf(x.Item)?.Worksheet == sheet);
		}

		public void ColDelete(string worksheetHandle, int startIndex, int totalCols) => throw Pending();
		public void CopyRange(string worksheetHandle, int[] range) => throw Pending();
		/// <summary>
		/// Copies from the sheet handle, or when that is empty from the named sheet of sourceBook,
		/// into the target book at Position, and returns a handle for the copy.
		/// </summary>
		public string CopySheet(string worksheetHandle, string sourceBook, string sourceSheet, string workbookHandle, string newSheetName, int position) => HandleOf((worksheetHandle != "" ? Sheet(worksheetHandle) : Book(sourceBook).Worksheet(sourceSheet)).CopyTo(Book(workbookHandle), newSheetName, Position(position, Book(workbookHandle))));

		public string CreateRange(string handle, string rangeName, string range)
		{
			var r = Sheet(handle).Range(range);
			// Each call adds a new handle, even for a range already handled. An empty name makes a
			// plain range recorded as the anonymous range; any other name adds a workbook-level
			// defined name and the handle points to that name.
			return rangeName == "" ? anonRange = Add(r) : Add(r.Worksheet.Workbook.DefinedNames.Add(rangeName, r));
		}

		public string CreateWorkbook(bool active)
		{
			var book = new XLWorkbook();
			// Adds the default number of sheets under ClosedXML's default names, such as Sheet1;
			// the book has no file name until saved or renamed.
			for (int i = 0; i < defaultSheets; i++)
				book.AddWorksheet();
			return Open(book, "", active);
		}

		public string CreateWorksheet(string workbookHandle, string sheetname, bool active, int position) => Open(Book(workbookHandle).AddWorksheet(sheetname, Position(position, Book(workbookHandle))), active);
		public void DeleteCols(string worksheetHandle, int[] range) => throw Pending();

		public void DeleteRange(string worksheetHandle, string rangeHandle)
		{
			(Item(rangeHandle) as IXLDefinedName)?.Delete();
			handles.RemoveAll(x => x.Id == rangeHandle);
		}

		public void DeleteRows(string worksheetHandle, int[] range) => throw Pending();
		/// <summary>
		/// Same handle removal as CloseWorkbook.
		/// </summary>
		public void DeleteWorkbook(string workbookHandle) => CloseWorkbook(workbookHandle);

		public void DeleteWorksheet(string worksheetHandle)
		{
			// The sheet is fetched before CloseWorksheet removes its handle, after which
			// Sheet(worksheetHandle) would throw; only then is it deleted from the book.
			var sheet = Sheet(worksheetHandle);
			CloseWorksheet(worksheetHandle);
			sheet.Delete();
		}

		public string EncryptLicenseFile(string sourceFile) => throw Pending();
		public string FileVersion() => VersionInfo.fileVersion;
		public void Fill(string worksheetHandle, int[] srcRange, int[] tgtRange) => throw Pending();

		public int[] FixRange(int[] range, string worksheetHandle)
		{
			int At(int i) => i < range.Length ? range[i] : 0;
			var last = GetLastCell(worksheetHandle);
			// Missing entries count as 0, and a row or column count of 0 or less reaches to the
			// last cell with contents, but never below 1. With contents down to row 4 and column
			// 3, {2,0,0} becomes {2,0,3,4}; on an empty sheet, an empty vector becomes {0,0,1,1}.
			return new[] { At(0), At(1), At(2) > 0 ? At(2) : Math.Max(1, last[0] - At(0) + 1), At(3) > 0 ? At(3) : Math.Max(1, last[1] - At(1) + 1) };
		}

		/// <summary>
		/// Sets one formula on every cell of the completed range.
		/// </summary>
		public void FormulaX(string worksheetHandle, int[] range, string formula) => Rg(worksheetHandle, range).FormulaA1 = formula;
		/// <summary>
		/// range holds the rows then the columns to freeze; Frozen reads them back in the same
		/// order.
		/// </summary>
		public void Freeze(string worksheetHandle, int[] range) => Sheet(worksheetHandle).SheetView.Freeze(range[0], range[1]);
		public int[] Frozen(string worksheetHandle) => new[] { Sheet(worksheetHandle).SheetView.SplitRow, Sheet(worksheetHandle).SheetView.SplitColumn };
		public string[] GetAllFontNames() => throw Pending();
		public string[] GetAllRanges() => Ids(x => RangeOf(x) != null);
		public string GetAutoFilter(string worksheetHandle) => throw Pending();
		public string GetAnonRange() => Live(anonRange);
		public int[,] GetBGColor(string worksheetHandle, int[] range) => throw Pending();
		public int[,] GetBorderColor(string worksheetHandle, int[] range, string side) => throw Pending();
		public int[,] GetBorderStyle(string worksheetHandle, int[] range, string side) => throw Pending();
		public double[] GetColumnWidth(string worksheetHandle, int[] range) => throw Pending();
		public int GetDefaultSheets() => defaultSheets;
		public int[,] GetFGColor(string worksheetHandle, int[] range) => throw Pending();
		/// <summary>
		/// File names of open books in opening order; a new unsaved book gives empty text.
		/// </summary>
		public string[] GetFileNames() => Ids(x => x is XLWorkbook).Select(GetWorkbookName).ToArray();
		/// <summary>
		/// Extension of the recorded file name without its dot, or empty when it has none.
		/// </summary>
		public string GetFileType(string workbookHandle) => Path.GetExtension(GetWorkbookName(workbookHandle)).TrimStart('.');
		public string[,] GetFont(string worksheetHandle, int[] range) => throw Pending();
		public int[,] GetFontSizes(string worksheetHandle, int[] range) => throw Pending();
		public string[,] GetFormatStyle(string worksheetHandle, int[] range) => throw Pending();
		/// <summary>
		/// Formula text with a leading =, or empty for a cell without a formula.
		/// </summary>
		public string[,] GetFormula(string worksheetHandle, int[] range) => Map(worksheetHandle, range, c => c.HasFormula ? "=" + c.FormulaA1 : "");
		public bool GetGridLines(string worksheetHandle) => Sheet(worksheetHandle).ShowGridLines;
		public int[,] GetHAlign(string worksheetHandle, int[] range) => throw Pending();
		public int[,] GetIndent(string worksheetHandle, int[] range) => throw Pending();
		public string[] GetKnownColors() => throw Pending();
		/// <summary>
		/// Counts cells with contents only; GetLastMaxCell counts cells used in any way, and
		/// GetLastVisibleCell skips cells in hidden rows or columns.
		/// </summary>
		public int[] GetLastCell(string worksheetHandle) => Last(Sheet(worksheetHandle).CellsUsed(XLCellsUsedOptions.Contents));
		public int[] GetLastMaxCell(string worksheetHandle) => Last(Sheet(worksheetHandle).CellsUsed(XLCellsUsedOptions.All));
		public int[] GetLastVisibleCell(string worksheetHandle) => Last(Sheet(worksheetHandle).CellsUsed(XLCellsUsedOptions.Contents).Where(c => !c.WorksheetRow().IsHidden && !c.WorksheetColumn().IsHidden));
		public string[,] GetNote(string worksheetHandle, int[] range) => throw Pending();
		public int[] GetPalette(string worksheetHandle, int paletteIndex) => throw Pending();
		public string GetPass(string worksheetHandle) => throw Pending();
		public object[] GetPicture(string worksheetHandle, int index) => throw Pending();
		public bool GetProtect(string worksheetHandle) => throw Pending();
		public bool[] GetProtections(string worksheetHandle) => throw Pending();

		public int[] GetRangeIntsFromHandle(string rangeHandle)
		{
			// For a defined name only its first area is used; B2:D3 gives {1,1,2,3}.
			var a = RangeOf(Item(rangeHandle)).RangeAddress;
			return new[] { a.FirstAddress.RowNumber - 1, a.FirstAddress.ColumnNumber - 1, a.RowSpan, a.ColumnSpan };
		}

		/// <summary>
		/// Empty text for the handle of a plain range.
		/// </summary>
		public string[] GetRangeNamesFromHandles(string[] rangeHandles) => rangeHandles.Select(h => (Item(h) as IXLDefinedName)?.Name ?? "").ToArray();

		/// <summary>
		/// Accepts a book or sheet handle. It first registers a handle for every defined name of
		/// the owning book, reusing existing ones, so names loaded from a file or whose handles
		/// were closed become reachable; it then returns the range handles of that book, or those
		/// whose first area is on that sheet.
		/// </summary>
		public string[] GetRanges(string handle)
		{
			var item = Item(handle);
			foreach (var name in BookOf(item).DefinedNames)
				HandleOf(name);
			return Ids(x => RangeOf(x) != null && (item == BookOf(x) || item == RangeOf(x).Worksheet));
		}

		public bool GetReadonly(string workbookHandle) => Book(workbookHandle).FileSharing.ReadOnlyRecommended;
		public int[] GetRowHeight(string worksheetHandle, int[] range) => throw Pending();
		public bool GetSensitivity(string workbookHandle) => throw Pending();
		public object[] GetShape(string worksheetHandle, int index) => throw NoShapes();
		public object[] GetShapeFill(string worksheetHandle, int index) => throw NoShapes();
		public object[] GetShapeFont(string worksheetHandle, int index) => throw NoShapes();
		public object[] GetShapeLine(string worksheetHandle, int index) => throw NoShapes();
		public object[] GetShapeLink(string worksheetHandle, int index) => throw NoShapes();
		public object[] GetShapeMargin(string worksheetHandle, int index) => throw NoShapes();
		public object[] GetShapeText(string worksheetHandle, int index) => throw NoShapes();
		public int[,] GetStyleNums(string worksheetHandle, int[] range) => throw Pending();
		public int[] GetTabColor(string worksheetHandle) => throw Pending();
		public string[] GetTableNames(string worksheetHandle) => throw Pending();
		public bool[,] GetTextStyle(string worksheetHandle, int[] range, string textStyle) => throw Pending();
		/// <summary>
		/// Only the two counts of the completed range: rows, then columns.
		/// </summary>
		public int[] GetUsedSize(string worksheetHandle, int[] range) => FixRange(range, worksheetHandle).Skip(2).ToArray();
		public int[,] GetVAlign(string worksheetHandle, int[] range) => throw Pending();
		/// <summary>
		/// The view enum as its integer value; SetView casts back the same way.
		/// </summary>
		public int GetView(string worksheetHandle) => (int)Sheet(worksheetHandle).SheetView.View;
		/// <summary>
		/// Lower-case name of the visibility enum, such as veryhidden; SetVisible parses names
		/// case-insensitively, and Enum.Parse throws on an unknown one.
		/// </summary>
		public string GetVisible(string worksheetHandle) => Sheet(worksheetHandle).Visibility.ToString().ToLowerInvariant();
		public string GetWorkbookFont(string workbookHandle) => throw Pending();
		public string[] GetWorkbookHandles() => Ids(x => x is XLWorkbook);
		/// <summary>
		/// -1 when the handle is not an open book.
		/// </summary>
		public int GetWorkbookIndex(string workbookHandle) => Array.IndexOf(GetWorkbookHandles(), workbookHandle);
		public string GetWorkbookName(string workbookHandle) => names[Book(workbookHandle)];
		public int GetWorkbookFontSize(string workbookHandle) => throw Pending();
		/// <summary>
		/// Two elements: the sheet handles, created where missing, and the sheet names, both in tab
		/// order.
		/// </summary>
		public object[] GetWorksheetHandlesAndNames(string workbookHandle) => new object[] { Sheets(workbookHandle).Select(HandleOf).ToArray(), GetWorksheetNamesOrdered(workbookHandle) };
		public int GetWorksheetIndex(string worksheetHandle) => Sheet(worksheetHandle).Position - 1;
		public string GetWorksheetName(string worksheetHandle) => Sheet(worksheetHandle).Name;
		public string[] GetWorksheetNamesOrdered(string workbookHandle) => Sheets(workbookHandle).Select(w => w.Name).ToArray();
		public int GetZoom(string worksheetHandle) => Sheet(worksheetHandle).SheetView.ZoomScale;
		/// <summary>
		/// Codes each handle as 0 for unknown or closed, 1 for a book, 2 for a sheet, 3 for a
		/// range; the field needs this because the parameter hides it.
		/// </summary>
		public int[] HandleTypes(string[] handles) => handles.Select(h => this.handles.FirstOrDefault(x => x.Id == h).Item switch { null => 0, XLWorkbook => 1, IXLWorksheet => 2, _ => 3 }).ToArray();
		public void Hyperlink(string worksheetHandle, int[] range, string dest, string tooltip, string caption) => throw Pending();
		public int HyperlinkCount(string worksheetHandle) => throw Pending();
		public int[] INDtoRGB(string worksheetHandle, int index) => throw Pending();
		public void InsertCols(string worksheetHandle, int index, int amount, int copyFormatType) => throw Pending();
		public void InsertRows(string worksheetHandle, int index, int amount, int copyFormatType) => throw Pending();
		public bool[,] IsBool(string worksheetHandle, int[] range) => Map(worksheetHandle, range, c => c.DataType == XLDataType.Boolean);
		public bool[,] IsDate(string worksheetHandle, int[] range) => Map(worksheetHandle, range, c => c.DataType == XLDataType.DateTime);
		/// <summary>
		/// True for any text Guid.TryParse accepts, whether or not it is a handle in use.
		/// </summary>
		public bool IsGUID(string guid) => Guid.TryParse(guid, out _);
		/// <summary>
		/// The path becomes the book's recorded name, so SaveWorkbook with an empty name writes
		/// back to it.
		/// </summary>
		public string LoadWorkbook(string filename, bool active, string password, bool bigbook) => Open(new XLWorkbook(filename), filename, active);
		public string LoadWorksheet(string workbookHandle, string name, bool active) => Open(Book(workbookHandle).Worksheet(name), active);
		/// <summary>
		/// index is a 0-based tab index.
		/// </summary>
		public string LoadWorksheetNum(string workbookHandle, int index, bool active) => Open(Sheets(workbookHandle)[index], active);
		public void Lock(string worksheetHandle, bool locked, int[] range) => throw Pending();
		public void LockAll(string worksheetHandle, bool locked) => throw Pending();
		public bool[,] Locked(string worksheetHandle, int[] range) => throw Pending();
		public void Merge(string worksheetHandle, int[] range, string type) => throw Pending();
		public int NumPictures(string worksheetHandle) => throw Pending();
		public int NumShapes(string worksheetHandle) => throw NoShapes();
		public int NumValidations(string worksheetHandle) => throw Pending();
		public void PageBreaks(string worksheetHandle, int[] Rows, int[] Columns) => throw Pending();
		/// <summary>
		/// Takes any book, sheet or range handle and returns its book's handle, adding one if the
		/// book has none.
		/// </summary>
		public string ParentWorkbook(string workbookHandle) => HandleOf(BookOf(Item(workbookHandle)));
		public void PasteRange(string destWorksheetHandle, int[] destRange, int type) => throw Pending();
		public void Protect(string worksheetHandle, bool protect) => throw Pending();
		/// <summary>
		/// Columns: handle, defined name or empty text, and the handle of the sheet holding the
		/// first area.
		/// </summary>
		public string[,] RangeReferences() => References(x => RangeOf(x) != null, x => (x as IXLDefinedName)?.Name ?? "", x => HandleOf(RangeOf(x).Worksheet));
		/// <summary>
		/// type 0 returns typed values through Value; any other type returns each cell's formatted
		/// text.
		/// </summary>
		public object[,] Read(string worksheetHandle, int[] range, int type) => Map(worksheetHandle, range, c => type == 0 ? Value(c.Value) : c.GetFormattedString());
		public void RowDelete(string worksheetHandle, int index, int amount) => throw Pending();

		public void SaveWorkbook(string handle, string filename)
		{
			// A non-empty filename first replaces the recorded name; the save then always goes to
			// the recorded name.
			if (filename != "")
				SetWorkbookName(handle, filename);
			Book(handle).SaveAs(GetWorkbookName(handle));
		}

		public void SetAlignH(string worksheetHandle, int[] range, int alignType) => throw Pending();
		public void SetAlignV(string worksheetHandle, int[] range, int alignType) => throw Pending();
		public void SetAutoFilter(string worksheetHandle, int[] range) => throw Pending();
		public void SetBGColor(string worksheetHandle, int[] range, int paletteIndex, string colorName, int red, int green, int blue) => throw Pending();
		public void SetBorder(string worksheetHandle, int[] range, int sideType, int lineType, int paletteIndex) => throw Pending();
		public void SetBorderColor(string worksheetHandle, int[] range, string side, int paletteIndex, string colorName, int red, int green, int blue) => throw Pending();
		public void SetBorderStyle(string worksheetHandle, int[] range, string side, int type) => throw Pending();
		public void SetColumnWidth(string worksheetHandle, int[] rangeHandle, double[] widths) => throw Pending();
		/// <summary>
		/// Takes effect only for books created afterward.
		/// </summary>
		public void SetDefaultSheets(int amount) => defaultSheets = amount;
		public void SetFGColor(string worksheetHandle, int[] range, int paletteIndex, string colorName, int red, int green, int blue) => throw Pending();
		/// <summary>
		/// Changes only the recorded name's extension; the file takes it at the next save.
		/// </summary>
		public void SetFileType(string workbookHandle, string extension) => SetWorkbookName(workbookHandle, Path.ChangeExtension(GetWorkbookName(workbookHandle), extension));
		public void SetFont(string worksheetHandle, int[] range, string fontName) => throw Pending();
		public void SetFontSize(string worksheetHandle, int[] range, int fontSize) => throw Pending();
		public void SetFormatStyle(string worksheetHandle, int[] range, string styleString) => throw Pending();
		/// <summary>
		/// formulaType 0 reads each text as A1, any other value as R1C1 relative to its own cell:
		/// R[-1]C[-1]+1 written to B2 becomes A1+1. The discard is needed because a conditional
		/// expression alone is not a statement.
		/// </summary>
		public void SetFormulas(string worksheetHandle, int[] range, string[,] formulas, int formulaType) => Put(worksheetHandle, range, formulas, (c, f) => _ = formulaType == 0 ? c.SetFormulaA1(f) : c.SetFormulaR1C1(f));
		public void SetGridLines(string worksheetHandle, bool gridLines) => Sheet(worksheetHandle).ShowGridLines = gridLines;
		public void SetHAlign(string worksheetHandle, int[] range, int type) => throw Pending();
		public void SetHeaderVisibility(string worksheetHandle, bool isOn) => Sheet(worksheetHandle).ShowRowColHeaders = isOn;
		public void SetIndent(string worksheetHandle, int[] range, int indent) => throw Pending();
		public void SetNote(string worksheetHandle, int[] range, string note) => throw Pending();
		public void SetOuterBorder(string worksheetHandle, int[] range, int sideType, int lineType, int paletteIndex) => throw Pending();
		public void SetPalette(string worksheetHandle, int paletteIndex, string colorName, int red, int green, int blue) => throw Pending();
		public void SetPass(string worksheetHandle, string password) => throw Pending();
		public void SetPicture(string worksheetHandle, int index, string filePath, int ulRow, int ulCol, int width, int height) => throw Pending();
		public void SetProtections(string worksheetHandle, bool[] protect, int[] include) => throw Pending();
		public void SetReadonly(string workbookHandle, bool set) => Book(workbookHandle).FileSharing.ReadOnlyRecommended = set;
		public void SetRowHeight(string worksheetHandle, int[] range, double[] heights) => throw Pending();
		public void SetSensitivity(string workbookHandle, string id, string siteID) => throw Pending();
		public void SetShape(string worksheetHandle, int index, string shapeType, int ulRow, int ulCol, int top, int left, int width, int height) => throw NoShapes();
		public void SetShapeFill(string worksheetHandle, int index, int bgRed, int bgGreen, int bgBlue, double transp) => throw NoShapes();
		public void SetShapeFont(string worksheetHandle, int index, string font, int size, bool bold, bool italic, bool underline, int red, int blue, int green) => throw NoShapes();
		public void SetShapeLine(string worksheetHandle, int index, int red, int green, int blue, double weight, string dashStyle, double transp) => throw NoShapes();
		public void SetShapeLink(string worksheetHandle, int index, string link, string tip) => throw NoShapes();
		public void SetShapeMargin(string worksheetHandle, int index, int left, int right, int top, int bottom) => throw NoShapes();
		public void SetShapeText(string workshetHandle, int index, string text, string halign, string valign, bool wrap) => throw NoShapes();
		public void SetStyleNums(string worksheetHandle, int[] range, int[,] styleNums) => throw Pending();
		public void SetTabColor(string worksheetHandle, int colorIndex, string colorName, int red, int green, int blue) => throw Pending();
		public void SetTextStyle(string worksheetHandle, int[] range, string textStyle, bool isOn) => throw Pending();
		public void SetValidation(string worksheetHandle, int index, int[] range, int vType, int oType, string formula1, string formula2, bool blanks, bool dropdown, bool showInput, string inputTitle, string inputMessage, bool showError, int alert, string errorTitle, string errorMessage) => throw Pending();
		public void SetVAlign(string worksheetHandle, int[] range, int type) => throw Pending();
		public void SetView(string worksheetHandle, int type) => Sheet(worksheetHandle).SheetView.View = (XLSheetViewOptions)type;
		public void SetVisible(string worksheetHandle, string type) => Sheet(worksheetHandle).Visibility = (XLWorksheetVisibility)Enum.Parse(typeof(XLWorksheetVisibility), type, true);
		public void SetWorkbookFont(string workbookHandle, string fontName) => throw Pending();
		public void SetWorkbookFontSize(string workbookHandle, int fontSize) => throw Pending();
		public void SetWorkbookName(string workbookHandle, string name) => names[Book(workbookHandle)] = name;
		public void SetWorksheetName(string worksheetHandle, string name) => Sheet(worksheetHandle).Name = name;
		public void SetZoom(string worksheetHandle, int zoom) => Sheet(worksheetHandle).SheetView.ZoomScale = zoom;
		public void ShapeFit(string worksheetHandle, int index) => throw NoShapes();
		public void Sort(string worksheetHandle, int[] rg, int[] keys, bool[] orders, int headers) => throw Pending();
		public void Table(string worksheetHandle, int[] range, string name, bool headers, string styleName, bool filter) => throw Pending();
		/// <summary>
		/// Freezes zero rows and zero columns.
		/// </summary>
		public void UnFreeze(string worksheetHandle) => Freeze(worksheetHandle, new[] { 0, 0 });
		public void UnMerge(string worksheetHandle, int[] range) => throw Pending();
		/// <summary>
		/// Accepts a single address such as B2 or a range such as B2:D3.
		/// </summary>
		public bool ValidCells(string worksheetHandle, string arg) => XLHelper.IsValidA1Address(arg) || XLHelper.IsValidRangeAddress(arg);
		public int WorkbookCount() => GetWorkbookHandles().Length;
		/// <summary>
		/// Columns: handle and recorded file name.
		/// </summary>
		public string[,] WorkbookReferences() => References(x => x is XLWorkbook, x => names[(XLWorkbook)x]);
		/// <summary>
		/// Columns: handle, sheet name, and the handle of its book, added if missing.
		/// </summary>
		public string[,] WorksheetReferences() => References(x => x is IXLWorksheet, x => ((IXLWorksheet)x).Name, x => HandleOf(((IXLWorksheet)x).Workbook));
		public string WorksheetIndToName(string bookHandle, int sheetInd) => Sheets(bookHandle)[sheetInd].Name;
		public string[] WorksheetNames(string bookHandle) => GetWorksheetNamesOrdered(bookHandle);
		public void WriteBoolMat(string sheetHandle, int[] range, bool[,] data) => WriteVariantMat(sheetHandle, range, Box(data));
		public void WriteDoubleMat(string sheetHandle, int[] range, double[,] data) => WriteVariantMat(sheetHandle, range, Box(data));
		public void WriteIntMat(string sheetHandle, int[] range, int[,] data) => WriteVariantMat(sheetHandle, range, Box(data));
		/// <summary>
		/// Arguments come column first, but WriteX takes row first: colnum 3 and rownum 4 write to
		/// D5.
		/// </summary>
		public void WriteStringCell(string sheetHandle, int colnum, int rownum, string value) => WriteX(sheetHandle, new object[,] { { value } }, rownum, colnum);
		public void WriteStringMat(string sheetHandle, int[] range, string[,] data) => WriteVariantMat(sheetHandle, range, data);
		/// <summary>
		/// A string starting with = is stored as an A1 formula and anything else becomes a value
		/// through XLCellValue.FromObject, so only string input can carry formulas.
		/// </summary>
		public void WriteVariantMat(string sheetHandle, int[] range, object[,] data) => Put(sheetHandle, range, data, (c, v) => _ = v is string s && s.StartsWith("=") ? c.SetFormulaA1(s) : c.SetValue(XLCellValue.FromObject(v)));
		/// <summary>
		/// The written area is exactly the matrix shape placed at the start cell.
		/// </summary>
		public void WriteX(string sheetHandle, object[,] dataMat, int startRow, int startCol) => WriteVariantMat(sheetHandle, new[] { startRow, startCol, dataMat.GetLength(0), dataMat.GetLength(1) }, dataMat);

		/// <summary>
		/// Shape members throw NotSupportedException through this; the other members without an
		/// implementation throw NotImplementedException through Pending.
		/// </summary>
		static NotSupportedException NoShapes() => new("ClosedXML has no shapes");
		static NotImplementedException Pending() => new();
	}
}
