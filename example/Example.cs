#:project ../src/APLASPOSE.csproj
// What an APL program does through COM: make a book, write, save, load and read it back.
using APLASPOSE;

var xls = new Xls();
var book = xls.CreateWorkbook(true);
var sheet = xls.CreateWorksheet(book, "Data", true, 0);
xls.WriteX(sheet, new object[,] { { "Item", "Price", "Paid" }, { "Tea", 2.5, true }, { "Two teas", "=B2*2", false } }, 0, 0);
xls.SaveWorkbook(book, args[0]);
xls.CloseWorkbook(book);

var loaded = xls.LoadWorkbook(args[0], true, "", false);
var data = xls.Read(xls.LoadWorksheet(loaded, "Data", false), new int[0], 0);
for (int i = 0; i < data.GetLength(0); i++)
	Console.WriteLine(string.Join("\t", Enumerable.Range(0, data.GetLength(1)).Select(j => data[i, j])));
