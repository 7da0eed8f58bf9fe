/*
 * Exercises Xls through IXls: each test builds books in memory, drives handles, sheets, ranges and
 * cell data, and checks what comes back; only the first test writes a file, in the temp folder.
 */
using APLASPOSE;
using System;
using System.IO;
using Xunit;

public class BookTests
{
	/// <summary>
	/// A fresh Xls per test, since xUnit creates a new class instance for each Fact.
	/// </summary>
	readonly IXls xls = new Xls();

	[Fact]
	public void WorkbooksSaveLoadAndClose()
	{
		var path = Path.GetTempFileName() + ".xlsx";
		var book = xls.CreateWorkbook(true);
		xls.SetReadonly(book, true);
		xls.SaveWorkbook(book, path);
		var loaded = xls.LoadWorkbook(path, false, "", false);
		// Taken from book before closing it, so CloseWorkbook removes this sheet handle too and it
		// codes as 0.
		var sheet = xls.LoadWorksheetNum(book, 0, false);
		xls.CloseWorkbook(book);
		Assert.True(xls.GetReadonly(loaded));
		// Both books recorded the same path, but only the open one is listed.
		Assert.Equal(new[] { path }, xls.GetFileNames());
		Assert.Equal(new[] { 0, 1, 0 }, xls.HandleTypes(new[] { book, loaded, sheet }));
		// book was the active one, so once closed it reads back empty.
		Assert.Equal("", xls.ActiveWorkbook());
	}

	[Fact]
	public void WorksheetsInTabOrder()
	{
		var book = xls.CreateWorkbook(false);
		var b = xls.CreateWorksheet(book, "B", true, 0);
		xls.CopySheet("", book, "Sheet1", book, "C", -1);
		// Position 0 put B before Sheet1, and -1 appended C.
		Assert.Equal(new[] { "B", "Sheet1", "C" }, xls.WorksheetNames(book));
		xls.DeleteWorksheet(b);
		Assert.Equal("C", xls.WorksheetIndToName(book, 1));
	}

	[Fact]
	public void RangesUnderABook()
	{
		var book = xls.CreateWorkbook(false);
		var sheet = xls.LoadWorksheet(book, "Sheet1", false);
		var named = xls.CreateRange(sheet, "Prices", "B2:D3");
		Assert.Equal(xls.CreateRange(sheet, "", "A1"), xls.GetAnonRange());
		Assert.Equal(new[] { 1, 1, 2, 3 }, xls.GetRangeIntsFromHandle(named));
		xls.CloseWorksheet(sheet);
		// Closing the sheet dropped both range handles; GetRanges registers the Prices name again,
		// while the plain A1 range stays gone.
		Assert.Equal(new[] { "Prices" }, xls.GetRangeNamesFromHandles(xls.GetRanges(book)));
	}

	[Fact]
	public void CellDataByType()
	{
		var sheet = xls.LoadWorksheetNum(xls.CreateWorkbook(false), 0, false);
		xls.WriteX(sheet, new object[,] { { 1.5, "a", true, new DateTime(2020, 1, 2) }, { "=A1*2", "", "", "" } }, 0, 0);
		xls.SetFormulas(sheet, new[] { 1, 1, 1, 1 }, new[,] { { "R[-1]C[-1]+1" } }, 1);
		// A2 doubles 1.5 to 3.0 and B2 adds 1 to A1, giving 2.5; the empty vector reads up to the
		// last used cell.
		Assert.Equal(new object[,] { { 1.5, "a", true, new DateTime(2020, 1, 2) }, { 3.0, 2.5, "", "" } }, xls.Read(sheet, new int[0], 0));
		Assert.Equal(new[,] { { "=A1*2", "=A1+1" } }, xls.GetFormula(sheet, new[] { 1, 0, 1, 2 }));
	}

	[Fact]
	public void FixRangeReachesTheLastUsedCell()
	{
		var sheet = xls.LoadWorksheetNum(xls.CreateWorkbook(false), 0, false);
		Assert.Equal(new[] { 0, 0, 1, 1 }, xls.FixRange(new int[0], sheet));
		xls.WriteStringCell(sheet, 3, 4, "x");
		// The cell went to row 4, column 3, so from row 2 the counts are 3 rows and 4 columns.
		Assert.Equal(new[] { 2, 0, 3, 4 }, xls.FixRange(new[] { 2, 0, 0 }, sheet));
		Assert.Equal("B2:D3", xls.CharRangeFromInts(new[] { 1, 1, 2, 3 }));
	}

	[Fact]
	public void SheetViewSettings()
	{
		var sheet = xls.LoadWorksheetNum(xls.CreateWorkbook(false), 0, false);
		xls.Freeze(sheet, new[] { 2, 1 });
		xls.SetZoom(sheet, 150);
		xls.SetVisible(sheet, "VeryHidden");
		Assert.Equal(new[] { 2, 1 }, xls.Frozen(sheet));
		Assert.Equal(150, xls.GetZoom(sheet));
		Assert.Equal("veryhidden", xls.GetVisible(sheet));
	}
}
