/*
 * Provides the soft keyboard's main window, its shared bottom/symbol bar, a value converter, the
 * text sender and the application startup. App's constructor takes a named mutex; if another
 * instance already holds it, App broadcasts a registered window message and shuts down. OnStartup
 * turns command-line flags into fields and creates the trace listener. MainKBLayout then restores
 * its saved position and size from an INI section and opens PPSendWord with the send-word string
 * from App. It then applies the interface language and shows the Chinese keyboard. SetKeyBoard and
 * Symbol_Click each leave one keyboard panel visible, while m_nKBModel remembers the last chosen
 * keyboard so that leaving the symbols returns to it.
 */
#define DEBUG
#undef _USE_CUSTOMSYMBOL

using System;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Timers;
using System.Xml.Serialization;
using SolteRen;

namespace SolteRen
{    
    // 键盘模式
    public enum keyboardModel
    {
        /// <summary>
        /// Member order defines the cycle in ChangeKeyBoard: Chinese, HanPin, English, YuePin, then
        /// back to Chinese; reordering or adding members changes that cycle.
        /// </summary>
        Chinese,
        HanPin,
        English,
        YuePin
    }

    // 软键盘主视窗
    public partial class MainKBLayout : Window
    {
        // 状态列的多语系字串
        public string m_strZhuPin = "", m_strHanPin = "", m_strEnglish = "";
        // 视窗纪录的 INI 区段
        private const string m_strRecordSection = "KeyBoard";
        /// <summary>
        /// Cast to App so the constructor can read the send-word registration string and the
        /// language set during startup.
        /// </summary>
        App m_AppMain = (App)Application.Current;
        FocusProcess m_cFocus = new FocusProcess();
        ValvaTraPath m_cPath;
        PPSendWord m_cSendWord;
        PPMLang m_cLang;
        /// <summary>
        /// Changed only by SetKeyBoard; Symbol_Click leaves it as is, so SymbolKeyBoardChange can
        /// restore the keyboard shown before the symbols.
        /// </summary>
        keyboardModel m_nKBModel = keyboardModel.Chinese;

        public MainKBLayout()
        {
            InitializeComponent();
            m_cFocus.CaptionArea = CaptionBar;
            m_cFocus.ResizeArea = ResizeGrip;

            // 读取视窗纪录，四项都有才算有纪录
            m_cPath = new ValvaTraPath();
            double dTop = 0, dLeft = 0, dWidth = 0, dHeight = 0;
            // The non-short-circuit & makes all four reads run; IsRecord is true only when every
            // key parses, so a single missing value discards the whole saved layout.
            bool IsRecord = ReadRecord("Top", ref dTop) & ReadRecord("Left", ref dLeft)
                & ReadRecord("Width", ref dWidth) & ReadRecord("Height", ref dHeight);
            m_cFocus.KeyboardInitSize(this, IsRecord, dTop, dLeft, dWidth, dHeight);

            // Takes the string that OnStartup cut from the -sendword argument; it stays empty when
            // that flag was not given.
            m_cSendWord = new PPSendWord(m_AppMain.m_strRegisterSendWord);
            m_cLang = new PPMLang();
            // Language is applied before SetKeyBoard, so the bottom bar labels are already set
            // when the first keyboard appears.
            SetMultiLang(m_AppMain.m_strLang);
            SetKeyBoard(keyboardModel.Chinese);
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            // Runs here rather than in the constructor because the window's Win32 handle exists
            // only once SourceInitialized fires.
            m_cFocus.MessageRegister(this);
        }

        private bool ReadRecord(string strKey, ref double dValue)
        {
            // The buffer holds 64 characters; the empty default means a missing key yields "",
            // which fails TryParse and returns false with dValue set to 0.
            StringBuilder sb = new StringBuilder(64);
            Win32Api.GetPrivateProfileString(m_strRecordSection, strKey, "", sb, sb.Capacity, m_cPath.m_strKBIniPath);
            // Invariant culture matches WriteRecord, so a saved 123.5 reads back as 123.5 under
            // any locale.
            return double.TryParse(sb.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue);
        }

        private void WriteRecord(string strKey, double dValue)
        {
            Win32Api.WritePrivateProfileString(m_strRecordSection, strKey, dValue.ToString(CultureInfo.InvariantCulture), m_cPath.m_strKBIniPath);
        }

        private static Visibility ShowIf(bool bShow)
        {
            // Collapsed rather than Hidden, so hidden panels also give up their layout space.
            return bShow ? Visibility.Visible : Visibility.Collapsed;
        }

        // 显示指定键盘与底部列，隐藏其他键盘与符号
        public void SetKeyBoard(keyboardModel nModel)
        {
            m_nKBModel = nModel;
            ChineseKB.Visibility = ShowIf(nModel == keyboardModel.Chinese);
            HanPinKB.Visibility = ShowIf(nModel == keyboardModel.HanPin);
            EnglishKB.Visibility = ShowIf(nModel == keyboardModel.English);
            YuePinKB.Visibility = ShowIf(nModel == keyboardModel.YuePin);
            // The symbol keyboard and its bar are always closed and the bottom bar always shown,
            // whichever keyboard is chosen.
            SymbolKB.Visibility = Visibility.Collapsed;
            SymbolBar.Visibility = Visibility.Collapsed;
            BottomBar.Visibility = Visibility.Visible;

            // English has no reset branch; the other three keyboards each clear their input state
            // when shown.
            if (nModel == keyboardModel.Chinese)
                ChineseKB.Reset_Function();
            else if (nModel == keyboardModel.HanPin)
                HanPinKB.Reset_Function();
            else if (nModel == keyboardModel.YuePin)
                YuePinKB.Reset_Function();
        }

        // 依列举顺序切换到下一个键盘
        public void ChangeKeyBoard(object sender, RoutedEventArgs e)
        {
            int nCount = Enum.GetValues(typeof(keyboardModel)).Length;
            // Wraps around by the member count: from YuePin (3), (3 + 1) % 4 = 0 selects Chinese.
            SetKeyBoard((keyboardModel)(((int)m_nKBModel + 1) % nCount));
        }

        // 开启符号键盘
        public void Symbol_Click(object sender, RoutedEventArgs e)
        {
            // Hides all four keyboards and the bottom bar but leaves m_nKBModel untouched, so the
            // last keyboard can be restored later.
            ChineseKB.Visibility = Visibility.Collapsed;
            HanPinKB.Visibility = Visibility.Collapsed;
            EnglishKB.Visibility = Visibility.Collapsed;
            YuePinKB.Visibility = Visibility.Collapsed;
            BottomBar.Visibility = Visibility.Collapsed;
            SymbolKB.Visibility = Visibility.Visible;
            SymbolBar.Visibility = Visibility.Visible;
            SymbolKB.Reset_Function();
        }

        // 键盘与符号键盘之间切换
        public void SymbolKeyBoardChange(object sender, RoutedEventArgs e)
        {
            // Toggle: while the symbols are showing it returns to the remembered keyboard,
            // otherwise it opens the symbols.
            if (SymbolKB.Visibility == Visibility.Visible)
                SetKeyBoard(m_nKBModel);
            else
                Symbol_Click(null, null);
        }

        public void Prev_SymbolPageClick()
        {
            SymbolKB.PrevPage();
        }

        public void Next_SymbolPageClick()
        {
            SymbolKB.NextPage();
        }

        // bPrev 为 true 设定上一页按钮，否则设定下一页按钮
        public void SymbolKeyBoardGray(bool bPrev, bool bEnable)
        {
            // Only the chosen button's IsEnabled changes; the other page button keeps its state.
            Button btn = bPrev ? SymbolBar.btnPrev : SymbolBar.btnNext;
            btn.IsEnabled = bEnable;
        }

        // 将字串送到目前有焦点的程式
        public void SendStrokeWord(string strWord)
        {
            m_cSendWord.SendWord(strWord);
        }

        private void EnglishKey_Click(object sender, RoutedEventArgs e)
        {
            // Sends the button's displayed Content text as the word.
            SendStrokeWord(((Button)sender).Content.ToString());
        }

        public void SpaceClick(object sender, RoutedEventArgs e)
        {
            // The space goes out through WinForms SendKeys, not through PPSendWord; SendWait
            // blocks until the keystroke has been processed.
            System.Windows.Forms.SendKeys.SendWait(" ");
        }

        // 写入视窗纪录后关闭程式
        public void MainClose_Click(object sender, RoutedEventArgs e)
        {
            // The four keys written here are the ones the constructor needs all of before it will
            // restore the layout.
            WriteRecord("Top", Top);
            WriteRecord("Left", Left);
            WriteRecord("Width", Width);
            WriteRecord("Height", Height);
            Close();
        }

        // 设定介面语系
        public void SetMultiLang(string strLang)
        {
            // SetAPLang comes first, so the symbol and state texts below are taken from the
            // selected language; SetStateLang fills m_strZhuPin, m_strHanPin and m_strEnglish,
            // which are then copied to the bottom bar labels.
            m_cLang.SetAPLang(strLang);
            m_cLang.SetSymbolLang(SymbolKB);
            m_cLang.SetStateLang(this);
            BottomBar.StatePinYin.Content = m_strZhuPin;
            BottomBar.StateHanPin.Content = m_strHanPin;
            BottomBar.StateEnglish.Content = m_strEnglish;
        }
    }

    // 定义最有可能用到的Symbol 按键
    public partial class ExtendSymbolButton : UserControl
    {
        MainKBLayout MainKB;
        public ExtendSymbolButton()
        {
            InitializeComponent();
            // Assumes the application's main window is a MainKBLayout; any other main window makes
            // this cast throw.
            MainKB = (MainKBLayout)Application.Current.MainWindow;
        }
        void SymbolKeyBoardChange(object sender , RoutedEventArgs e)
        {
            MainKB.SymbolKeyBoardChange(null, null);
        }
        void ChangeKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.ChangeKeyBoard(sender, e);
        }
        void Symbol_Click(object sender, RoutedEventArgs e)
        {
            MainKB.Symbol_Click(sender, e);
        }
        void SpaceClick(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SendKeys.SendWait(" ");
        }
        void MainClose_Click(object sender, RoutedEventArgs e)
        {
            MainKB.MainClose_Click(sender, e);
        }
        private void SymbolPrevPage_Click(object sender, RoutedEventArgs e)
        {
            MainKB.Prev_SymbolPageClick();
        }
        private void SymbolNextPage_Click(object sender, RoutedEventArgs e)
        {
            MainKB.Next_SymbolPageClick();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// The PinYin button maps to the Chinese keyboard model.
        /// </summary>
        private void PinYinKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(SolteRen.keyboardModel.Chinese);
        }

        private void HanPinKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(SolteRen.keyboardModel.HanPin);
        }

        private void EnglishKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(SolteRen.keyboardModel.English);
        }
    }
    //将像素值转换成 MIUI 对应的值
    class ViewBoxConstantConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Non-double input yields null.
            if (!(value is Double))
                return null;
            Debug.Write("width="+value.ToString()+"\n");
            // Every double input is only logged to debug output; the result is always the fixed
            // value 20.
            return 20;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // One-way converter: converting back is not supported.
            throw new NotSupportedException();
        }
    }
    // 将字串讯息传递到目标
    internal class PPSendWord
    {
        // 定义传回的回传值
        private const int RTN_SWMG_SUCCESS = 0x00000001;  // 成功
        private const int RTN_SWMG_FAIL = 0x0C000000;  // 失败:失败的代码
        private const int RTN_SWMG_PARAM = 0x0BFFFFFF;  // 失败:参数错误
        private const int MAX_PATH = 260;
        // .net 封装的DLL
        private const string PPSendWord_Path = "PPSendWordMG.dll";
        /// <summary>
        /// Holds up to MAX_PATH (260) characters of the app ID passed to SWMG_Init.
        /// </summary>
        StringBuilder AppID = new StringBuilder(MAX_PATH);
        App AppMain = (App)Application.Current;
        // 当前服务号
        private uint serviceID = 0;

        public PPSendWord(string strSenWord )
        {
            AppID.Append(strSenWord);
            try
            {
                // SWMG_Init writes the service ID through ref; if the call throws, serviceID stays
                // 0 and the message goes to App's m_cDebug, which OnStartup creates.
                SWMG_Init(ref serviceID, AppID);
            }
            catch(Exception ex)
            {
                AppMain.m_cDebug.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Finalizer: it releases the service ID at garbage collection, on the finalizer thread,
        /// and logs any exception instead of throwing.
        /// </summary>
        ~PPSendWord()
        {
            try
            {
                SWMG_UnInit(serviceID);
            }
            catch(Exception ex)
            {
                AppMain.m_cDebug.WriteLine(ex.Message);
            }
        }
        #region DllImport

        /// <summary>
        /// CharSet.Unicode marshals the StringBuilder as a wide string.
        /// </summary>
        [DllImport(PPSendWord_Path, EntryPoint = "SWMG_Init", CharSet = CharSet.Unicode)]
        private static extern int SWMG_Init(ref uint pdwServiceID, StringBuilder szAppID);

        [DllImport(PPSendWord_Path, EntryPoint = "SWMG_UnInit")]
        private static extern int SWMG_UnInit(uint dwServiceID);

        [DllImport(PPSendWord_Path, EntryPoint = "SWMG_Send")]
        private static extern int SWMG_Send(UInt32 dwServiceID, [MarshalAs(UnmanagedType.LPWStr)]string lpszwData, UInt32 uSize, bool bTail);

        // 传送字串的讯息，一次一个字元
        public void SendWord(char charSend)
        {
            // Appending "" turns the char into a one-character string for the string overload.
            SendWord(charSend + "");
        }
        // 传送字串讯息，一次送出一整串字元
        public void SendWord(string strSend)
        {
            // Length counts UTF-16 code units, matching the LPWStr marshalling; bTail is always
            // passed as true.
            SWMG_Send(serviceID, strSend, (uint)strSend.Length, true);
        }
        #endregion
    }

    // SolteRen 软键盘程式进入点
    public partial class App : System.Windows.Application
    {
        // 当前资料夹路径
        public string m_strPath = "";
        //  语系
        public string m_strLang = "";
        // 样式
        public string m_strStyle = "";
        //　注册字串讯息
        public string m_strRegisterSendWord = "";
        // 开启 debug 模式
        public bool m_IsDebug = false;
        private Mutex mutex ;
        public MyTraceListener m_cDebug;
        private UInt32 m_uRepeatExeCloseMsg=0;
        public App()
        {
            string MutexName = "Sollano.SolteRen";
            bool ownMutex;
            // initiallyOwned is true; ownMutex reports whether this process created the mutex and
            // so owns it.
            mutex = new Mutex(true, MutexName,out ownMutex);
            if (!ownMutex)
            {
                // Registers the message by name, so every process registering the same string gets
                // the same ID; the broadcast waits at most 100 ms.
                m_uRepeatExeCloseMsg = Win32Api.RegisterWindowMessage("VALVATRA_MULTIEXE_REPEAT_OPEN_V8");
                Win32Api.SendMessageTimeout(Win32Api.HWND_BROADCAST,
                    m_uRepeatExeCloseMsg, 151, 0,
                    Win32Api.SMTO_NORMAL, 100, 0);

                // A second instance stops here.
                this.Shutdown(); 
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // debug資料夾
            string strLogPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Penpower\CynoNor8\_debuginfo";
            // Each flag is found with Contains and its value is whatever follows the flag's
            // length, so an argument like "-langzh-TW" gives "zh-TW".
            foreach (string strArg in e.Args)
            {
                // 软件运行当前资料夹
                if (strArg.Contains("-path"))
                {
                    // Substring(5) drops the five characters of "-path".
                    m_strPath = strArg.Substring(5);
                }
                // sendword DLL
                if (strArg.Contains("-sendword"))
                {
                    m_strRegisterSendWord = strArg.Substring(9);
                }
                //skin clasic/miui
                if (strArg.Contains("-style"))
                {
                    m_strStyle = strArg.Substring(6);
                }
                //zh-TW en-US zh-CN
                if (strArg.Contains("-lang"))
                {
                    m_strLang = strArg.Substring(5);
                }
                if (strArg.Contains("-debug"))
                {
                    // Debug mode makes sure the log folder and file exist and clears the file's
                    // read-only bit.
                    m_IsDebug = true;

                    if (!Directory.Exists(strLogPath))
                    {
                        Directory.CreateDirectory(strLogPath);
                    }
                    strLogPath += @"\_SolteRen.txt";
                    if (!File.Exists(strLogPath))
                    {
                        File.CreateText(strLogPath).Close();
                    }
                    FileAttributes att =File.GetAttributes(strLogPath);
                    if ((att&FileAttributes.ReadOnly)==FileAttributes.ReadOnly)
                        File.SetAttributes(strLogPath, att ^ FileAttributes.ReadOnly);
                }
            }
            // Without -debug, strLogPath is still the folder path rather than the file, and the
            // listener gets m_IsDebug false.
            m_cDebug = new MyTraceListener(strLogPath, m_IsDebug);
            base.OnStartup(e);
        }
    }
}
