/*
 * Wraps a native keyboard query library in a managed class. The constructor creates a service and
 * keeps its ID, every later call passes that ID, and the finalizer destroys the service. Input and
 * output travel as fixed-size Unicode structs whose string fields are marshalled inline, sized by
 * the class constants. Exceptions from the native calls are written to the application's debug
 * listener, except in Input, which lets them propagate.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace SolteRen
{
    class PPKBQuery
    {
        [DllImport("KBQueryData.dll")]
        static extern int KB_Create(ref uint dwServiceID, int iPattern);

        [DllImport("KBQueryData.dll")]
        static extern int KB_Reset(uint dwServiceID, ref KBOutputStruct KBOut);

        [DllImport("KBQueryData.dll", CharSet = CharSet.Unicode)]
        static extern int KB_Input(uint dwServiceID, KBInputStruct KBIn, ref KBOutputStruct KBOut);

        [DllImport("KBQueryData.dll")]
        static extern int KB_Back(uint dwServiceID, ref KBOutputStruct KBOut);

        [DllImport("KBQueryData.dll")]
        static extern int KB_Destrory(ref uint dwServiceID);

        [DllImport("KBQueryData.dll")]
        static extern int KB_ChangePattern(uint dwServiceID, int iPattern);

        /// <summary>
        /// Read when the object is created, so Application.Current must be an App.
        /// </summary>
        App AppMain = (App)Application.Current;
        public const int NO_GRAY_MAX_NUM = 256;
        public const int RESULT_MAX_NUM = 3096;
        public const int INPUT_MAX_PARA = 8;
        /// <summary>
        /// Status the native side returns on success; Input and KB_Backfn pass other codes to
        /// callers unchanged.
        /// </summary>
        public const int RTN_SUCCESS = 11;
        public const int RTN_NO_DATA_BACK = 35;

        public enum InputMethod
        {
            HAN_PIN = 1,
            YUE_PIN = 2,
            YIN_PIN = 3,
            NEI_MA = 4,
            JAN_PAN = 5,
            FU_HAO = 6
        }

        /// <summary>
        /// Filled by KB_Create and kept at 0 if creation fails.
        /// </summary>
        UInt32 dwServiceID = 0;
        // 建構日
        public PPKBQuery(InputMethod inputMethod, ref bool bSuccess)
        {
            try
            {
                // bSuccess is false when the call fails or throws, for example when the DLL cannot
                // be found or loaded.
                bSuccess = KB_Create(ref dwServiceID, (int)inputMethod) == RTN_SUCCESS;
            }
            catch (Exception ex)
            {
                bSuccess = false;
                AppMain.m_cDebug.WriteLine(ex.Message);
            }
        }


        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct KBInputStruct
        {
            public int nKBLen;
            /// <summary>
            /// Inline buffer of 8 UTF-16 slots; ByValTStr reserves one slot for the terminator, so
            /// at most 7 characters reach the native side.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = INPUT_MAX_PARA)]
            public string szKBWord;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct KBOutputStruct
        {
            /// <summary>
            /// Lengths written back by the native side for the two strings below.
            /// </summary>
            public Int32 nKBStringLength;
            public Int32 nKBEnableLength;

            /// <summary>
            /// Fixed inline buffers, so the native side writes into a struct of known size.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = RESULT_MAX_NUM)]
            public string wszKBStringArr;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NO_GRAY_MAX_NUM)]
            public string wszKBEnableArr;
        }

        /// <summary>
        /// Runs on the finalizer thread; its error log goes through the debug listener, whose
        /// writes are synchronized.
        /// </summary>
        ~PPKBQuery()
        {
            try
            {
                KB_Destrory(ref dwServiceID);
            }
            catch (Exception ex)
            {
                AppMain.m_cDebug.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Resets the native query state and returns the enabled-key string. If the call throws,
        /// the struct keeps its default and null is returned.
        /// </summary>
        public string GetInitEnableSymbols()
        {
            KBOutputStruct stOutput = new KBOutputStruct();

            try
            {
                // 建構輸出的符號
                KB_Reset(dwServiceID, ref stOutput);
            }
            catch (Exception ex)
            {
                AppMain.m_cDebug.WriteLine(ex.Message);
            }

            return stOutput.wszKBEnableArr;
        }

        /// <summary>
        /// Returns 0 when the native call throws, a value different from RTN_SUCCESS and
        /// RTN_NO_DATA_BACK.
        /// </summary>
        public int KB_Backfn(ref KBOutputStruct kbout)
        {
            int result = 0;

            try
            {
                result = KB_Back(dwServiceID, ref kbout);
            }
            catch (Exception ex)
            {
                AppMain.m_cDebug.WriteLine(ex.Message);
            }
            return result;
        }

        public int Input(string InputSymbols, ref KBOutputStruct kbout)
        {
            KBInputStruct kbIn = new KBInputStruct();

            kbIn.szKBWord = InputSymbols;
            // Length in UTF-16 characters of the managed string, e.g. "ab" gives 2.
            kbIn.nKBLen = InputSymbols.Length;

            return KB_Input(dwServiceID, kbIn, ref kbout);
        }
    }
}
