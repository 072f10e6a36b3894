/*
 * Hosts the Yue Pin virtual keyboard control. It collects the 36 digit and letter key buttons and
 * the word panel's children, creates a PPKBQuery for YUE_PIN, and hands all of these controls to a
 * KeyBoardShareProcess that does the actual input, greying and paging. The constructor ends with a
 * reset so the keys start in their initial enabled set. The key and reset handlers do nothing when
 * the query's DLL failed to load, while the paging and selection handlers forward without that
 * check.
 */
using System.Windows;
using System.Windows.Controls;
using SolteRen;

namespace SolteRen
{
    /// <summary>
    /// YuePin_KB.xaml 的互動邏輯
    /// </summary>
    public partial class YuePinKeyBoard : UserControl
    {
        bool bLoadDllSuccess = false;
        KeyBoardShareProcess KBProcess;

        UIElementCollection ShowWordCollection;
        PPKBQuery KbObject;

        Button[] btnVkKeyBoardLang;
        public YuePinKeyBoard()
        {
            InitializeComponent();
                
            // These are the buttons that SetGray_function enables or greys. Special buttons are
            // not listed, so their enabled state is not changed by the query results.
            btnVkKeyBoardLang = new Button[]
            {
                NumericVK_0,    NumericVK_1,    NumericVK_2,    NumericVK_3,    NumericVK_4,
                NumericVK_5,    NumericVK_6,    NumericVK_7,    NumericVK_8,    NumericVK_9,
                
                EnglishVK_A,    EnglishVK_B,    EnglishVK_C,    EnglishVK_D,    EnglishVK_E,    
                EnglishVK_F,    EnglishVK_G,    EnglishVK_H,    EnglishVK_I,    EnglishVK_J,
                EnglishVK_K,    EnglishVK_L,    EnglishVK_M,    EnglishVK_N,    EnglishVK_O,
                EnglishVK_P,    EnglishVK_Q,    EnglishVK_R,    EnglishVK_S,    EnglishVK_T,
                EnglishVK_U,    EnglishVK_V,    EnglishVK_W,    EnglishVK_X,    EnglishVK_Y,
                EnglishVK_Z
            };
            ShowWordCollection = panelShowWord.Children;
            
            // bLoadDllSuccess is set by ref by this constructor, and the click handlers test it.
            KbObject = new PPKBQuery(PPKBQuery.InputMethod.YUE_PIN, ref bLoadDllSuccess);
            KBProcess = new KeyBoardShareProcess(
                    KbObject,
                    btnVkKeyBoardLang,
                    ShowWordCollection,
                    btnPrev,        btnNext,
                    ShowWordPage,   ShowStrokeWord);
            KBProcess.Reset_Function();
        }

        private void YuePin_click(object sender, RoutedEventArgs e)
        {
            if(!bLoadDllSuccess)
                return;
            
            // Letter keys also go through as input, because KeyBoardLang_Click accepts any name
            // that does not start with "Special".
            string strKeyBoardLang = "NumericVK";
            Button btnActiveClick = (Button)sender;
            KBProcess.KeyBoardLang_Click(btnActiveClick, strKeyBoardLang);
        }

        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            if (!bLoadDllSuccess)
                return;
            KBProcess.Reset_Function();
        }
        
        /// <summary>
        /// Public entry for callers outside the control, with the same DLL-loaded guard as the
        /// reset button.
        /// </summary>
        public void Reset_Function()
        {
            if (!bLoadDllSuccess)
                return;
            KBProcess.Reset_Function();
        }
        

        private void NavigateResult_NextClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Next();
        }

        private void NavigateResult_PrevClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Prev();
        }

        private void SelectWord_Click(object sender, RoutedEventArgs e)
        {
            KBProcess.SelectWord_Fn(sender as Button);
        }
    }
}
