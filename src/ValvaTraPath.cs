/*
 * Resolves application file paths through the native GetFullPath export in PathManager.dll, which
 * writes the path for a numeric path type into a shared StringBuilder sized to 260 characters. The
 * constructor allocates that buffer and resolves the keyboard INI path into m_strKBIniPath. If the
 * call fails, the exception is written to the App debug writer and the result string keeps its
 * previous value, "" for the INI path.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace SolteRen
{
    class ValvaTraPath
    {
        // MaxPath in windows is 260
        public const int m_nMaxPath = 260;

        /// <summary>
        /// Static, so all instances share one buffer, and each constructor replaces it. GetPath
        /// needs a constructor to have run first.
        /// </summary>
        public static System.Text.StringBuilder PathBuilder = null;


        public string m_strKBIniPath = "";

        public ValvaTraPath()
        {
            PathBuilder = new System.Text.StringBuilder(m_nMaxPath);
            GetPath((int)(PathType.KEYBOARD_INI), ref m_strKBIniPath);
        }

        /// <summary>
        /// With CharSet.Unicode the StringBuilder is passed as a UTF-16 buffer that the native side
        /// writes into, and its capacity of m_nMaxPath sets the buffer size.
        /// </summary>
        [DllImport("PathManager.dll", CharSet = CharSet.Unicode)]
        public static extern void GetFullPath(int nPathType, System.Text.StringBuilder strPath);

        public void GetPath(int nPathType, ref string Result)
        {
            try
            {
                GetFullPath(nPathType, PathBuilder);
                Result = PathBuilder.ToString();

            }
            catch (Exception ex)
            {
                App mainApp = (App)App.Current;
                mainApp.m_cDebug.WriteLine("m_strIniPath" + ex.ToString());
            }
        }

        /// <summary>
        /// Values are passed to the native call as plain ints and are grouped by hundreds per
        /// category. In this class only KEYBOARD_INI is requested.
        /// </summary>
        private enum PathType : int
        {
            ROOT = 100,
            APP_PATH = 101,
            DEFAULT_FOLDER = 102,
            TEMP_FOLDER = 103,
            BACKUP_7x_FOLDER = 104,

            //Recognizer
            AI_CHT = 200,
            AI_CHS = 201,
            AI_JPN = 202,
            AI_KOR = 203,

            //Learn String
            LEARN_STRING_CHT = 300,
            LEARN_STRING_INK_CHT = 301,
            LEARN_STRING_CHS = 302,
            LEARN_STRING_INK_CHS = 303,
            LEARN_STRING_JPN = 304,
            LEARN_STRING_INK_JPN = 305,
            LEARN_STRING_KOR = 306,
            LEARN_STRING_INK_KOR = 307,

            //Phrase
            DEFAULT_PHRASE_CHT = 400,
            DEFAULT_PHRASE_CHS = 401,
            DEFAULT_PHRASE_JPN = 402,
            DEFAULT_PHRASE_KOR = 403,
            USER_PHRASE_CHT = 404,
            USER_PHRASE_CHS = 405,
            USER_PHRASE_JPN = 406,
            USER_PHRASE_KOR = 407,
            SELECTED_PHRASE_CHT = 408,
            SELECTED_PHRASE_CHS = 409,
            SELECTED_PHRASE_JPN = 410,
            SELECTED_PHRASE_KOR = 411,
            REMEMBER_PHRASE_CHT = 412,
            REMEMBER_PHRASE_CHS = 413,
            REMEMBER_PHRASE_JPN = 414,
            REMEMBER_PHRASE_KOR = 415,

            // For backup & restore
            ROOT_72 = 500,
            ROOT_7x_AI_CHT = 501,
            ROOT_7x_AI_CHS = 502,
            ROOT_7x_USER_PHRASE = 503,
            ROOT_7x_USER_PHRASE_UNI = 504,
            ROOT_7x_LEARN_STRING_CHT = 505,
            ROOT_7x_LEARN_STRING_CHS = 506,

            USER_SETTTING = 600,
            DEFAULT_USER_SETTING = 601,
            KEYBOARD_INI = 602,
        };

    }
}
