/*
 * Builds the HanPin input keyboard. The constructor gathers the digit and letter key buttons and
 * the candidate-word panel, then creates a PPKBQuery in HAN_PIN mode. It hands all of these to a
 * KeyBoardShareProcess, which does the lookup, paging and sending. Every handler forwards to that
 * shared processor. The key handler, the Reset button and the public reset check bLoadDllSuccess
 * first, while the paging, select and symbol handlers forward without that check.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolteRen 
{
    public partial class HanPinKeyBoard : UserControl
    {
        /// <summary>
        /// Shared processor that does the key handling, candidate paging and output; it is created
        /// once in the constructor and used by every handler.
        /// </summary>
        KeyBoardShareProcess KBProcess;
        // 记录输入法结果字台容器
        UIElementCollection ShowWordCollection;
        // 数字按键 button 容器
        private Button[] btnVkKeyBoardLang;
        PPKBQuery KbObject;
        // 是否读到dll
        private bool bLoadDllSuccess = false;
        public HanPinKeyBoard()
        {
            InitializeComponent();
            // Digits fill indexes 0–9 and letters A–Z fill indexes 10–35; this is the key set
            // handed to KeyBoardShareProcess.
            btnVkKeyBoardLang = new[]
            {
                NumericVK_0,
                NumericVK_1,
                NumericVK_2,
                NumericVK_3,
                NumericVK_4,
                NumericVK_5,
                NumericVK_6,
                NumericVK_7,
                NumericVK_8,
                NumericVK_9,
                EnglishVK_A,
                EnglishVK_B,
                EnglishVK_C,
                EnglishVK_D,
                EnglishVK_E,
                EnglishVK_F,
                EnglishVK_G,
                EnglishVK_H,
                EnglishVK_I,
                EnglishVK_J,
                EnglishVK_K,
                EnglishVK_L,
                EnglishVK_M,
                EnglishVK_N,
                EnglishVK_O,
                EnglishVK_P,
                EnglishVK_Q,
                EnglishVK_R,
                EnglishVK_S,
                EnglishVK_T,
                EnglishVK_U,
                EnglishVK_V,
                EnglishVK_W,
                EnglishVK_X,
                EnglishVK_Y,
                EnglishVK_Z
            };
            // 收字台字表
            ShowWordCollection = panelShowWord.Children;
            // bLoadDllSuccess is passed by ref so the PPKBQuery constructor can set it; the guards
            // in the click and reset handlers read the value it leaves.
            KbObject = new PPKBQuery(PPKBQuery.InputMethod.HAN_PIN, ref bLoadDllSuccess);
            KBProcess = new KeyBoardShareProcess(KbObject, btnVkKeyBoardLang, ShowWordCollection,
                                btnPrev, btnNext, ShowWordPage, ShowStrokeWord);
            // Puts the processor into its reset state before any key is pressed.
            KBProcess.Reset_Function();
        }
        // this[按键]的CLICK 事件
        private void HanPin_click(object sender, RoutedEventArgs e)
        {
            // Without a loaded query DLL the key click is ignored, so KBProcess is never asked to
            // look anything up.
            if (!bLoadDllSuccess)
                return;
            // This prefix string goes to KeyBoardLang_Click together with the clicked button.
            string strBtnPref = "NumericVK";
            Button btn = (Button)sender;
            KBProcess.KeyBoardLang_Click(btn,strBtnPref);
        }
        // 重置Reset CLICK
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            if (!bLoadDllSuccess)
                return;
            KBProcess.Reset_Function();
        }
        // MainPage 重置
        public void Reset_Function()
        {
            // Public counterpart of Reset_Click, called by MainKBLayout.SetKeyBoard whenever this
            // keyboard is shown; it keeps the same DLL guard.
            if (!bLoadDllSuccess)
                return;
            KBProcess.Reset_Function();
        }
        // 字台下一页
        private void NavigateResult_NextClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Next();
        }
        // 上一页
        private void NavigateResult_PrevClick(object sender, RoutedEventArgs e)
        {
            KBProcess.NavigateResult_Prev();
        }
        // 选字台 click 事件
        private void SelectWord_Click(object sender, RoutedEventArgs e)
        {
            // The `as` cast gives null for a sender that is not a Button, and that value is passed
            // on unchanged.
            KBProcess.SelectWord_Fn(sender as Button);
        }
        // 标点符号进MainLayout
        private void Open_Symbol(object sender, RoutedEventArgs e)
        {
            KBProcess.Open_Symbol();
        }
        private void Symbol_Click(object sender, RoutedEventArgs e)
        {
            // Unlike Open_Symbol, this sends the clicked symbol button's word through the
            // processor rather than opening the symbol layout.
            KBProcess.SendClickWord(sender as Button);
        }
    }
}
