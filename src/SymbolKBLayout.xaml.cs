/*
 * A symbol keyboard panel that reads eight comma-separated symbol sets from one row of a SQLite
 * database when it is built. It shows one set at a time, 48 symbols per page, on the SymbolVK
 * buttons. The caption buttons choose the set, and PrevPage and NextPage move through it.
 * nCaptionClickIndex and nCurrentPage are shared by these methods and mark the set and page on
 * screen. Each of them reports whether paging is possible through the main window's
 * SymbolKeyBoardGray, and a click on a symbol button sends its text through SendStrokeWord.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Data.SQLite;

namespace SolteRen
{
    /// <summary>
    /// SymbolKBLayout.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SymbolKBLayout : UserControl
    {
        /// <summary>
        /// Each set starts as an empty array, so a failed load leaves zero symbols rather than
        /// null.
        /// </summary>
        string[] strGraph = new string[0];
        string[] strSquare = new string[0];
        string[] strMath = new string[0];
        string[] strAlphabet = new string[0];
        string[] strHiragana = new string[0];
        string[] strKatakana = new string[0];
        string[] strParentheses = new string[0];
        string[] strGeneral = new string[0];

        /// <summary>
        /// Indexed by caption position, in the same order as btnSymbolObject.
        /// </summary>
        string[][] strAllSymbolItem;
        /// <summary>
        /// Forty-eight symbol buttons, so one page holds 48 symbols.
        /// </summary>
        Button[] btnVkKeyBoardLang;
        Button[] btnSymbolObject;

        /// <summary>
        /// Position of the highlighted caption, which is also the index of the set being shown.
        /// </summary>
        private int nCaptionClickIndex = 0;
        private Brush g_Checkbrush;
        private Brush g_UnCheckbrush;
        /// <summary>
        /// Zero-based page within the current set, and reset to 0 by DynamicLayOut.
        /// </summary>
        private int nCurrentPage = 0;
        
        public SymbolKBLayout()
        {
            InitializeComponent();

            btnVkKeyBoardLang = new Button[] {SymbolVK_1 ,SymbolVK_2 ,SymbolVK_3 ,SymbolVK_4 ,SymbolVK_5 ,SymbolVK_6 ,SymbolVK_7 ,SymbolVK_8,
                SymbolVK_9 ,SymbolVK_10 ,SymbolVK_11 ,SymbolVK_12 ,SymbolVK_13 ,SymbolVK_14 ,SymbolVK_15 ,SymbolVK_16 ,SymbolVK_17 ,SymbolVK_18 ,SymbolVK_19 ,SymbolVK_20,
                SymbolVK_21 ,SymbolVK_22 ,SymbolVK_23 ,SymbolVK_24 ,SymbolVK_25 ,SymbolVK_26 ,SymbolVK_27 ,SymbolVK_28 ,SymbolVK_29 ,SymbolVK_30,
                SymbolVK_31 ,SymbolVK_32 ,SymbolVK_33 ,SymbolVK_34 ,SymbolVK_35 ,SymbolVK_36 ,SymbolVK_37 ,SymbolVK_38 ,SymbolVK_39 ,SymbolVK_40,
                SymbolVK_41 ,SymbolVK_42 ,SymbolVK_43 ,SymbolVK_44 ,SymbolVK_45 ,SymbolVK_46 ,SymbolVK_47 ,SymbolVK_48 };
            
            btnSymbolObject = new Button[] {BtnGraph, BtnSqure, BtnMath, BtnAlphabet, BtnHiragana, BtnKatakana, BtnParentheses, BtnGeneral};
            // Must run before strAllSymbolItem is built below, because that array takes the eight
            // references as they are at that moment. If loading fails, those entries stay empty.
            KeyBoardInit();

            
            strAllSymbolItem = new string[][] { strGraph, strSquare, strMath, strAlphabet, strHiragana, strKatakana, strParentheses, strGeneral };
            
            BrushConverter converter = new BrushConverter();
            // The highlighted caption uses this brush, and every other caption is painted black.
            g_Checkbrush = (Brush)converter.ConvertFrom("#FFC2663B");
            g_UnCheckbrush = new SolidColorBrush(Color.FromRgb(0, 0, 0));
        }

        public void Reset_Function()
        {
            // Clears the highlight from the current caption, highlights Graph, and shows the first
            // page of the Graph set.
            btnSymbolObject[nCaptionClickIndex].Foreground = g_UnCheckbrush;
            BtnGraph.Foreground = g_Checkbrush;
            nCaptionClickIndex = 0;
            DynamicLayOut(strGraph);
        }

        private void SetButtonContent()
        {

            int nArrayCount = strAllSymbolItem[0].GetLength(0);
        }

        private void Caption_click(object sender, RoutedEventArgs e)
        {
            Button pCurrentBTN = sender as Button;
            if (null == pCurrentBTN) return;

            // The caption that was highlighted loses its colour, and then the clicked caption's
            // position selects both the set and the new index.
            btnSymbolObject[nCaptionClickIndex].Foreground = g_UnCheckbrush;
            pCurrentBTN.Foreground = g_Checkbrush;

            for (int i = 0; i < btnSymbolObject.Length; i++)
            {
                if (pCurrentBTN == btnSymbolObject[i])
                {
                    DynamicLayOut(strAllSymbolItem[i]);
                    nCaptionClickIndex = i;                    
                    return;
                }
            }
            
        }

        public void DynamicLayOut(string[] strTotalSymbol)
        {
            int nTotalCount = strTotalSymbol.Length;
            

            // Fills the first page: button i gets symbol i, and buttons past the end of the set
            // are blanked.
            for (int i = 0; i < btnVkKeyBoardLang.Length; i++)
            {
                if (i < nTotalCount)
                {
                    btnVkKeyBoardLang[i].Content = strTotalSymbol[i];
                }
                else
                {
                    btnVkKeyBoardLang[i].Content = "";
                }
            }
            nCurrentPage = 0;

            MainKBLayout pMain = (MainKBLayout)Application.Current.MainWindow;
            // In these calls, true as the first argument goes with the previous-page control and
            // false with next. The second argument turns that control on or off. On page 0,
            // previous is always off, and next is on only when the set holds more than 48 symbols;
            // for example, 60 symbols leaves 12 for a second page.
            if (nTotalCount > btnVkKeyBoardLang.Length)
            {
                pMain.SymbolKeyBoardGray(true, false);
                pMain.SymbolKeyBoardGray(false, true);
            }
            else
            {
                pMain.SymbolKeyBoardGray(true, false);
                pMain.SymbolKeyBoardGray(false, false);
            }
        }       

        public void PrevPage()
        {
            // On the first page there is nothing to go back to.
            if (nCurrentPage == 0) return;

            int nShowItem = btnVkKeyBoardLang.Length;

            nCurrentPage--;

            // Offset of the page's first symbol: on page 1, nMove is 48 and button i shows symbol
            // 48 + i.
            int nMove = nCurrentPage * nShowItem;
            
            string[] strTotalSym = strAllSymbolItem[nCaptionClickIndex];
            for (int i = 0; i < btnVkKeyBoardLang.Length; i++)
            {
                if(i+nMove < strTotalSym.Length)
                    btnVkKeyBoardLang[i].Content = strTotalSym[i + nMove];
                else
                    btnVkKeyBoardLang[i].Content = "";
            }

            MainKBLayout pMain = (MainKBLayout)Application.Current.MainWindow;

            // More symbols lie past this page, so next is turned on; once page 0 is reached,
            // previous is turned off.
            if ((nCurrentPage + 1) * nShowItem < strTotalSym.Length)
            {
                pMain.SymbolKeyBoardGray(false, true);
            }
            if (nCurrentPage == 0)
            {
                pMain.SymbolKeyBoardGray(true, false);
            }
            
            
            
        }
        public void NextPage()
        {
            string[] strTotalSym = strAllSymbolItem[nCaptionClickIndex];

            int nShowItem = btnVkKeyBoardLang.Length;

            // Stops when this page already reaches the end. With 60 symbols, page 0 gives 48 < 60,
            // so it moves on; page 1 gives 96 >= 60, so it returns.
            if ((nCurrentPage + 1) * nShowItem >= strTotalSym.Length) return;
            nCurrentPage++;

            int nMove = nCurrentPage * nShowItem;
            
            for (int i = 0; i < btnVkKeyBoardLang.Length; i++)
            {
                if(i+nMove < strTotalSym.Length)
                    btnVkKeyBoardLang[i].Content = strTotalSym[i + nMove];
                else
                    btnVkKeyBoardLang[i].Content = "";
            }

            MainKBLayout pMain = (MainKBLayout)Application.Current.MainWindow;
            // On the last page, next is turned off; moving from page 0 to 1 turns previous on.
            if ((nCurrentPage+1)*nShowItem >= strTotalSym.Length)
            {
                pMain.SymbolKeyBoardGray(false, false);
            }
            if (nCurrentPage == 1)
            {
                pMain.SymbolKeyBoardGray(true, true);
            }
           
        }

        private void Symbol_click(object sender, RoutedEventArgs e)
        {
            MainKBLayout pMain = (MainKBLayout)Application.Current.MainWindow;

            Button pCurrentBTN = sender as Button;
            // Blank buttons past the end of a set send nothing.
            if (pCurrentBTN.Content.ToString().Length == 0) return;
            
            pMain.SendStrokeWord(pCurrentBTN.Content.ToString());
        }

        public void KeyBoardInit()
        {
            try
            {
                // The database name is relative, so the process-wide current directory is first
                // set to the executable's startup folder.
                Directory.SetCurrentDirectory(System.Windows.Forms.Application.StartupPath);


                SQLiteConnection cc
                = new SQLiteConnection("Data Source=KBSymbolContent;Version=3;New=False;Compress=True;");
                
                cc.Open();

                SQLiteCommand cm
                   = new SQLiteCommand(@"Select * From GraphSymbol", cc);

                
                SQLiteDataReader dr = cm.ExecuteReader();

                // Only the first row is read. An empty column splits into a single empty string,
                // which shows as one blank button.
                if (dr.Read()) {

                    strGraph = dr["Graph"].ToString().Split(new char[]{','});
                    strSquare = dr["Square"].ToString().Split(new char[] { ',' });
                    strMath = dr["Math"].ToString().Split(new char[] { ',' });
                    strAlphabet = dr["Alphabet"].ToString().Split(new char[] { ',' });
                    strHiragana = dr["Hiragana"].ToString().Split(new char[] { ',' });
                    strKatakana = dr["Katakana"].ToString().Split(new char[] { ',' });
                    strParentheses = dr["Parentheses"].ToString().Split(new char[] { ',' });
                    strGeneral = dr["General"].ToString().Split(new char[] { ',' });
                }

                dr.Close();
                cc.Close();
            }
            catch (Exception ex) {
                // On any failure, the error is only logged, and any set not yet loaded stays empty.
                App pMainApp = (App)Application.Current;
                pMainApp.m_cDebug.WriteLine(ex.Message);
            }
            
        }
    }
}
