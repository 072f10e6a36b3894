/*
 * A WPF control for phonetic Chinese input. It builds a query engine on the native library, then
 * hands the key buttons, the candidate panel and the paging controls to a shared processor that
 * does the work for every click handler. InitializeComponent must run first, because the button
 * array and the panel collection read the named elements it creates. The key and reset handlers
 * return at once when the engine failed to load. The paging, word-selection and symbol handlers
 * forward without that check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SolteRen;

namespace SolteRen
{
    /// <summary>
    /// 中文鍵盤
    /// </summary>
    public partial class ChineseKeyBoard : UserControl
    {
        #region 屬性+定義
        /// <summary>
        /// Shared processor that holds the keyboard state; each event handler below only delegates
        /// to it.
        /// </summary>
        private KeyBoardShareProcess KBProcess;
        /// <summary>
        /// 顯示字母個存取Collection
        /// </summary>
        private UIElementCollection ShowWordCollection;
        private PPKBQuery KbObject;
        /// <summary>
        /// Key buttons are handed to the processor in this order: digits 0 to 9, letters A to Z,
        /// then five punctuation keys, 41 buttons in all.
        /// </summary>
        private Button[] btnVkKeyBoardLang;
        /// <summary>
        /// Filled through ref by the engine constructor and left false if creation fails or throws,
        /// which turns the key and reset handlers into no-ops.
        /// </summary>
        private bool bLoadDllSuccess = false;
        #endregion

        public ChineseKeyBoard()
        {
            InitializeComponent();

            btnVkKeyBoardLang = new Button[]
{
                                        this.ChineseVK_0,this.ChineseVK_1,this.ChineseVK_2,this.ChineseVK_3,this.ChineseVK_4,
                                        this.ChineseVK_5,this.ChineseVK_6,this.ChineseVK_7,this.ChineseVK_8,this.ChineseVK_9,
                                        this.ChineseVK_A,this.ChineseVK_B,this.ChineseVK_C,this.ChineseVK_D,this.ChineseVK_E,
                                        this.ChineseVK_F,this.ChineseVK_G,this.ChineseVK_H,this.ChineseVK_I,this.ChineseVK_J,
                                        this.ChineseVK_K,this.ChineseVK_L,this.ChineseVK_M,this.ChineseVK_N,this.ChineseVK_O,
                                        this.ChineseVK_P,this.ChineseVK_Q,this.ChineseVK_R,this.ChineseVK_S,this.ChineseVK_T,
                                        this.ChineseVK_U,this.ChineseVK_V,this.ChineseVK_W,this.ChineseVK_X,this.ChineseVK_Y,
                                        this.ChineseVK_Z,this.ChinesesVK_Minus,this.ChineseVK_Colon,this.ChineseVK_LessThan,
                                        this.ChineseVK_GreaterThan,this.ChineseVK_Question

};

            // The panel's own child collection, so the processor can add or clear candidate words
            // in the panel directly.
            ShowWordCollection = this.panelShowWord.Children;
            //初始化鍵盤 
            KbObject = new PPKBQuery(PPKBQuery.InputMethod.YIN_PIN, ref bLoadDllSuccess);

            // Takes KbObject, so it must be built after the engine.
            KBProcess = new KeyBoardShareProcess(KbObject, btnVkKeyBoardLang,
                                                ShowWordCollection, btnPrev, btnNext, ShowWordPage, ShowStrokeWord);
            // Calls the processor directly, without the load check that the public Reset_Function
            // applies.
            KBProcess.Reset_Function();// reset 在建構子這裡
        }

        /// <summary>
        ///  主要建立鍵盤事件
        /// </summary>
        private void Chinese_Click(object sender, RoutedEventArgs e)
        {
            //如果 有載入正常才能進行操作
            if (bLoadDllSuccess == false)
                return;

            // Prefix shared by the key button names, passed along with the clicked button.
            string VKName = "ChineseVK";
            // Direct cast, unlike the as-casts in the handlers below, which pass null onward for a
            // non-Button sender.
            Button clickButton = (Button)sender;

            KBProcess.KeyBoardLang_Click(clickButton, VKName);
        }
        private void Reset_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {  //如果 有載入正常才能進行操作
            if (bLoadDllSuccess == false)
                return;
            this.KBProcess.Reset_Function();
        }
        /// <summary>
        /// 對外的reset
        /// </summary>
        public void Reset_Function()
        {  //如果 有載入正常才能進行操作
            if (bLoadDllSuccess == false)
                return;
            // Lets the host reset the keyboard, but only when the engine loaded.
            this.KBProcess.Reset_Function();
        }

        /// <summary>
        /// 搜尋下一頁點擊執行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavigateResult_NextClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Next();
        }
        /// <summary>
        /// 搜尋上一頁點擊執行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavigateResult_PrevClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Prev();
        }

        private void SelectWord_Click(object sender, RoutedEventArgs e)
        {
            KBProcess.SelectWord_Fn(sender as Button);
        }
        /// <summary>
        /// 打開符號
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Open_Symbol(object sender, RoutedEventArgs e)
        {
            KBProcess.Open_Symbol();
        }

        /// <summary>
        ///符號按鈕事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Symbol_Click(object sender, RoutedEventArgs e)
        {
            KBProcess.SendClickWord(sender as Button);
        }
    }
}
