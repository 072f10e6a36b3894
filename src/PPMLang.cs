/*
 * Wraps the native string library PPMLANG.DLL for the keyboard's localized labels. The constructor
 * adds the program folder to the DLL search path, opens a service ID and hands the library the
 * .INI and .MLG files under the Lang subfolder; every later call passes that ID. SetLang and
 * SetAPLang choose the active language by Windows locale ID, and GetStringByLang fetches a string
 * by StrID. SetSymbolLang and SetStateLang copy fetched strings into the symbol and main keyboard
 * windows. The finalizer closes the ID and restores the default DLL search path.
 */
using System;

using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Interop;


using System.Windows.Forms;

namespace SolteRen
{
    /// <summary>
    /// 多語系類別
    /// </summary>
    class PPMLang
    {
        /// <summary>
        /// 指定使用的語系
        /// </summary>
        public enum Lang
        {
            /// <summary>
            /// 繁體中文語系
            /// </summary>
            zhTW = 1,
            /// <summary>
            /// 简体中文语系
            /// </summary>
            zhCN,
            /// <summary>
            /// 英文語系
            /// </summary>
            en,
            /// <summary>
            /// 日文語系
            /// </summary>
            ja,
            /// <summary>
            /// 韓文語系
            /// </summary>
            ko,
        }

        /// <summary>
        ///  使用的StrID
        /// </summary>
        public enum StrID
        {
            /// <summary>
            /// These values are passed unchanged to GetLanguageStringW as the string ID, so
            /// renumbering a member changes which string the library returns.
            /// </summary>
            IDS_SYMBOL_COMMON = 1,//"一般",
            IDS_SYMBOL_GRAPH = 2,//"圖形",
            IDS_SYMBOL_SQURE = 3,//"方塊",
            IDS_SYMBOL_MATH = 4, // "數學",
            IDS_SYMBOL_ALPHABET = 5,
            IDS_SYMBOL_HIRAGANA = 6,
            IDS_SYMBOL_KATAKANA = 7,
            IDS_SYMBOL_PARENTHESES = 8,
            IDS_SYMBOL_GENERAL = 9,
            IDS_STATE_ZHUYIN = 10,
            IDS_STATE_HANPIN = 11,
            IDS_STATE_ENGLISH = 12,
        }

        /// <summary>
        /// 全域變數
        /// </summary>
        private UInt32 m_dwServiceID = 0;
        MyTraceListener MyTracer;
        App AppMain;

        #region PPMLANG.dll所宣告的函式
        /// <summary>
        /// 初始化多語系
        /// </summary>
        /// <returns></returns>
        [DllImport(DLLName, EntryPoint = "InitializePPMlagTls")]
        private static extern UInt32 InitializePPMlagTls();

        /// <summary>
        /// 停止多語系
        /// </summary>
        /// <param name="dwTlsID"></param>
        [DllImport(DLLName, EntryPoint = "UnInitializePPMlagTls")]
        private static extern void UnInitializePPMlagTls(UInt32 dwTlsID);

        /// <summary>
        /// 設定語系
        /// </summary>
        /// <param name="dwTlsID"></param>
        /// <param name="langID"></param>
        /// <returns></returns>
        [DllImport(DLLName, EntryPoint = "SetActiveLanguage")]
        private static extern int SetActiveLanguage(UInt32 dwTlsID, UInt32 langID);

        /// <summary>
        /// 設定多語系ini設定檔
        /// </summary>
        /// <param name="dwTlsID"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        [DllImport(DLLName, EntryPoint = "SetInitPPMlagIniFile", CharSet = CharSet.Ansi)]
        private static extern int SetInitPPMlagIniFile(UInt32 dwTlsID, string filename);

        /// <summary>
        /// 設定多語系資料夾
        /// </summary>
        /// <param name="dwTlsID"></param>
        /// <param name="unicodeFileName"></param>
        /// <returns></returns>
        [DllImport(DLLName, EntryPoint = "SetMLGFile", CharSet = CharSet.Unicode)]
        private static extern int SetMLGFile(UInt32 dwTlsID, string unicodeFileName);

        /// <summary>
        /// 取得多語系所對應字串
        /// </summary>
        /// <param name="dwTlsID"></param>
        /// <param name="nID"></param>
        /// <param name="destString"></param>
        /// <param name="bufferSize"></param>
        /// <returns></returns>
        [DllImport(DLLName, EntryPoint = "GetLanguageStringW", CharSet = CharSet.Unicode)]
        private static extern int GetLanguageStringW(UInt32 dwTlsID, int nID, StringBuilder destString, int bufferSize);
        #endregion

        #region 宣告參數
        /// <summary>
        /// Capacity of the shared lookup buffer, passed to the library as the buffer size on every
        /// lookup.
        /// </summary>
        private const int MAX_PATH = 260;
        // MultiLanguage Library Name
        const string DLLName = "PPMLANG.DLL";
        /// <summary>
        /// One buffer is reused for every lookup; each result is copied out with ToString before
        /// the next call overwrites it.
        /// </summary>
        StringBuilder sb = null;
        string strApp = "";
        string MLGPath = "";
        string IniPath = "";
        #endregion
        /// <summary>
        /// 建構時設定路徑及參數
        /// </summary>
        public PPMLang()
        {
            // 取得程式路徑
            strApp = System.Windows.Forms.Application.StartupPath + @"\";
            // 加入多語系dll下搜尋路徑
            Win32Api.SetDllDirectory(strApp);
            // 設定多語系檔案
            MLGPath = strApp + @"Lang\VALVATRA.MLG";
            // 設定對應ini檔案
            IniPath = strApp + @"Lang\PPMLANG.INI";

            // Throws InvalidCastException unless the current WPF application is of type App; the
            // tracer it holds logs the library's return codes below.
            AppMain = (App)System.Windows.Application.Current;
            MyTracer = AppMain.m_cDebug;
            sb = new StringBuilder(MAX_PATH);
            // The library is loaded on this first call, after SetDllDirectory has added the
            // program folder to the search path; the returned ID is passed to every other import.
            m_dwServiceID = InitializePPMlagTls();
            // The ini path is marshalled as ANSI and the MLG path as Unicode, matching the two
            // declarations above; both return codes are only traced.
            int ret = SetInitPPMlagIniFile(m_dwServiceID, IniPath);
            MyTracer.WriteLine("SetInitPPMlagIniFile return " + ret);
            ret = SetMLGFile(m_dwServiceID, MLGPath);
            MyTracer.WriteLine("SetMLGFile return " + ret);
        }
        /// <summary>
        /// 釋放相關參數
        /// </summary>
        ~PPMLang()
        {
            // MultiLanguage 停止
            UnInitializePPMlagTls(m_dwServiceID);
            // Passing null restores the default DLL search order. This runs on the finalizer
            // thread whenever the object is collected, not at a fixed point.
            Win32Api.SetDllDirectory(null);

        }

        /// <summary>
        /// 取得語系字串
        /// </summary>
        /// <param name="strID"></param>
        /// <returns></returns>
        public string GetStringByLang(StrID strID)
        {
            MyTracer.WriteLine("InitializePPMlagTls return serviceID=" + m_dwServiceID);
            // Fills the shared buffer with the string for strID, passing its capacity as the size,
            // then returns a copy.
            GetLanguageStringW(m_dwServiceID, (int)strID, sb, sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// 將符號螢幕中的文字進行多語系設定
        /// </summary>
        /// <param name="SymbolKBWin"></param>
        public void SetSymbolLang(SymbolKBLayout SymbolKBWin)
        {
            // Labels follow the language currently active in the library, so SetLang must run
            // first for them to change language.
            SymbolKBWin.BtnAlphabet.Content = GetStringByLang(StrID.IDS_SYMBOL_ALPHABET);
            SymbolKBWin.BtnGeneral.Content = GetStringByLang(StrID.IDS_SYMBOL_GENERAL);
            SymbolKBWin.BtnHiragana.Content = GetStringByLang(StrID.IDS_SYMBOL_HIRAGANA);
            SymbolKBWin.BtnKatakana.Content = GetStringByLang(StrID.IDS_SYMBOL_KATAKANA);
            SymbolKBWin.BtnGraph.Content = GetStringByLang(StrID.IDS_SYMBOL_GRAPH);
            SymbolKBWin.BtnParentheses.Content = GetStringByLang(StrID.IDS_SYMBOL_PARENTHESES);
            SymbolKBWin.BtnMath.Content = GetStringByLang(StrID.IDS_SYMBOL_MATH);
            SymbolKBWin.BtnSqure.Content = GetStringByLang(StrID.IDS_SYMBOL_SQURE);
        }

        /// <summary>
        /// 將繁體，英文多語系套用進小鍵盤的畫面上
        /// </summary>
        /// <param name="MainKBWin"></param>
        public void SetStateLang(MainKBLayout MainKBWin)
        {
            // Only stores the three input-mode names in fields on the main keyboard; this method
            // refreshes no visible text itself.
            MainKBWin.m_strZhuPin = GetStringByLang(StrID.IDS_STATE_ZHUYIN);
            MainKBWin.m_strHanPin = GetStringByLang(StrID.IDS_STATE_HANPIN);
            MainKBWin.m_strEnglish = GetStringByLang(StrID.IDS_STATE_ENGLISH);
        }
        /// <summary>
        /// 確認軟體語系
        /// </summary>
        /// <param name="nLang">選定的語系ID</param>
        /// <returns></returns>
        public string  KBLang(int nLang)
        {
            // Maps a Windows locale ID to a short tag suffix, e.g. 2052 gives "-langGB"; unlisted
            // IDs, including 0, fall back to "-langEN". These suffixes contain no hex ID, so
            // passing one to SetAPLang selects zhTW.
            switch (nLang)
            {
                case 1028:
                    return "-langB5";
                case 1033:
                    return "-langEN";
                case 2052:
                    return "-langGB";
                case 1041:
                    return "-langJP";
                case 1042:
                    return "-langKR";
                default:
                    return "-langEN";
            }
        }

        /// <summary>
        /// 作为套件供APP使用的语言设置方法
        /// </summary>
        /// <param name="strSeletedLang">選定的語系字串</param>
        public void SetAPLang(string strSeletedLang)
        {
            // Matches the hex locale ID inside the string, e.g. "-lang0804" selects zhCN. 0804 is
            // tested before 0404 and 0409, and any other string, including "-lang0411" and
            // "-lang0412", selects zhTW. A null string throws.
            if (strSeletedLang.Contains("0804"))
            {
                // 设定简体中文语系
                SetLang(Lang.zhCN);
            }
            else if (strSeletedLang.Contains("0404"))
            {
                // 设定繁体中文语系
                SetLang(Lang.zhTW);
            }
            else if (strSeletedLang.Contains("0409"))
            {
                // 设定英文语系
                SetLang(Lang.en);
            }
            else
            {
                // 设定繁体中文语系
                SetLang(Lang.zhTW);
            }
        }
        /// <summary>
        /// 設定使用的多語系
        /// </summary>
        /// <param name="lang"></param>
        public void SetLang(Lang lang)
        {
            // Turns the enum into the Windows locale ID the library expects; values outside the
            // enum, such as (Lang)0, use 1033.
            UInt32 langID = 1033;
            switch (lang)
            {
                case Lang.zhCN:
                    langID = 2052;
                    break;
                case Lang.zhTW:
                    langID = 1028;
                    break;
                case Lang.en:
                    langID = 1033;
                    break;
                case Lang.ja:
                    langID = 1041;
                    break;
                case Lang.ko:
                    langID = 1042;
                    break;
                default:
                    langID = 1033;
                    break;
            }
            // Switches the library's active language for this service ID. Later GetStringByLang
            // calls return strings in that language, while strings already assigned to controls
            // stay as they were.
            SetActiveLanguage(m_dwServiceID, langID);
        }

    }
}
