/*
 * Opens the KBSymbolContent SQLite file next to the built program and reads the first row of
 * GraphSymbol. For each of the eight caption columns, it checks that the comma-separated symbol
 * list has more than one entry and no empty ones.
 */
using System.Data.SQLite;
using System.IO;
using SolteRen;
using Xunit;

namespace SolteRen.Tests
{
    public class SymbolDatabaseTests
    {
        [Fact]
        public void EveryCaptionHasSymbolsAndOneTurnsPages()
        {
            // As SymbolKBLayout.KeyBoardInit does, in the folder of the built SolteRen.exe.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(typeof(MyTraceListener).Assembly.Location));
            string[] strColumns = { "Graph", "Square", "Math", "Alphabet", "Hiragana", "Katakana", "Parentheses", "General" };
            int nLongest = 0;

            // The relative Data Source resolves against the current directory set above.
            using (SQLiteConnection cc = new SQLiteConnection("Data Source=KBSymbolContent;Version=3;New=False;Compress=True;"))
            {
                cc.Open();
                SQLiteCommand cm = new SQLiteCommand(@"Select * From GraphSymbol", cc);
                using (SQLiteDataReader dr = cm.ExecuteReader())
                {
                    // Only the first row is read, so it must exist.
                    Assert.True(dr.Read());
                    foreach (string strColumn in strColumns)
                    {
                        // A doubled or trailing comma leaves an empty entry, which the next checks
                        // reject.
                        string[] strSymbols = dr[strColumn].ToString().Split(new char[] { ',' });
                        Assert.True(strSymbols.Length > 1, strColumn);
                        Assert.All(strSymbols, strSymbol => Assert.NotEqual("", strSymbol));
                        // The longest list must exceed one page of 48 keys; for example, 49
                        // symbols need a second page.
                        nLongest = System.Math.Max(nLongest, strSymbols.Length);
                    }
                }
            }

            // 48 keys a page
            Assert.True(nLongest > 48);
        }
    }
}
