/*
 * Drives a virtual keyboard's candidate panel around a PPKBQuery: each key click is passed to the
 * query, which fills stOutput with candidate strings (wszKBStringArr, nKBStringLength) and the
 * labels of keys still allowed (wszKBEnableArr). The panel's word buttons are then refilled and
 * the key buttons greyed to match. Candidates are paged with the number of word buttons as the
 * page size: ReSetShowWordfn recomputes the page counters from stOutput and shows page 1, and
 * NavigateResult_Prev and NavigateResult_Next walk the same array using nCurrentPage. Because
 * stOutput and the page counters are shared, ReSetShowWordfn must run after every Input or
 * KB_Backfn so paging reads the current results.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolteRen
{
    class KeyBoardShareProcess
    {
        public PPKBQuery KbObject;
        public Button[] btnVkKeyBoardLang;
        public Button btnPrev, btnNext;

        UIElementCollection ShowWordCollection;

        public TextBlock ShowWordPage, ShowStrokeWord;

        public PPKBQuery.KBOutputStruct stOutput = new PPKBQuery.KBOutputStruct();

        /// <summary>
        /// Page size, captured once from the child count when the object is constructed.
        /// </summary>
        public int nShowWordCount = 0;
        public int nTotalString = 0;
        public int nTotalPage = 0;
        /// <summary>
        /// One-based page index; it is 0 only when the last query returned no candidates.
        /// </summary>
        public int nCurrentPage = 0;




        public KeyBoardShareProcess(
            PPKBQuery KBQuery,
            Button[] btnVkKeyBoardLangSrc,
            UIElementCollection ShowWordCollectionSrc,
            Button btnPrevSrc,
            Button btnNextSrc,
            TextBlock ShowWordPageSrc,
            TextBlock ShowStrokeWordSrc)
        {
            KbObject = KBQuery;
            btnVkKeyBoardLang = btnVkKeyBoardLangSrc;
            btnPrev = btnPrevSrc;
            btnNext = btnNextSrc;
            ShowWordPage = ShowWordPageSrc;
            ShowStrokeWord = ShowStrokeWordSrc;
            ShowWordCollection = ShowWordCollectionSrc;
            nShowWordCount = ShowWordCollection.Count;
        }


        /// <summary>
        /// A button is treated as an input key when its name starts with strKeyBoardLang or does
        /// not start with "Special". For example "EnglishVK_A" with prefix "NumericVK" is still
        /// input, while "SpecialVK_Back" takes the second branch with strKBf = "VK_Back".
        /// </summary>
        public void KeyBoardLang_Click(Button btnActiveClick, string strKeyBoardLang)
        {
            string strSpecial = "Special";
            if ((btnActiveClick.Name.Substring(0, strKeyBoardLang.Length).CompareTo(strKeyBoardLang) == 0)
                || (btnActiveClick.Name.Substring(0, strSpecial.Length).CompareTo(strSpecial) != 0))
            {
                string strRunKeyBoard = btnActiveClick.Content.ToString();

                // stOutput is filled by ref here, and every following step reads it, so this call
                // must come first.
                KbObject.Input(strRunKeyBoard, ref stOutput);

                // ReSetShowWordfn writes only the first min(total, page size) buttons, so clearing
                // first keeps old candidates from staying on the buttons when fewer results come
                // back.
                ClearShowWordfn();
                ReSetShowWordfn();
                SetGray_function(btnVkKeyBoardLang, stOutput.wszKBEnableArr);
                ShowStrokeWord.Text += strRunKeyBoard;
                // The label reads, for example, "1/3", or "0/0" when the query gave no candidates.
                ShowWordPage.Text = nCurrentPage + "/" + nTotalPage;


            }
            else if (btnActiveClick.Name.Substring(0, strSpecial.Length).CompareTo(strSpecial) == 0)
            {
                string strKBf = btnActiveClick.Name.Substring(strSpecial.Length);
                if (strKBf.CompareTo("VK_Back") == 0)
                {
                    int nKBReturn = KbObject.KB_Backfn(ref stOutput);
                    // RTN_NO_DATA_BACK means nothing is pending in the query. The Backspace then
                    // goes to the target window instead of trimming the romanization.
                    if (nKBReturn == PPKBQuery.RTN_NO_DATA_BACK)
                    {
                        System.Windows.Forms.SendKeys.SendWait("{BACKSPACE}");
                    }
                    else
                    {
                        // Clear show word.
                        ClearShowWordfn();
                        ReSetShowWordfn();
                        SetGray_function(btnVkKeyBoardLang, stOutput.wszKBEnableArr);

                        // Drops the last character of the stroke display, matching the one key the
                        // query undid.
                        if (ShowStrokeWord.Text.Length > 0)
                            ShowStrokeWord.Text = ShowStrokeWord.Text.Substring(0, ShowStrokeWord.Text.Length - 1);

                        // go to init input.
                        if (ShowStrokeWord.Text.Length == 0)
                        {
                            ShowWordPage.Text = "";
                            btnNext.IsEnabled = false;
                            btnPrev.IsEnabled = false;
                        }
                        else
                        {
                            ShowWordPage.Text = nCurrentPage + "/" + nTotalPage;
                        }
                    }
                    
                }
                else if (strKBf.CompareTo("VK_Enter") == 0)
                {
                    // Enter goes to the focused window and does not change the query or the panel.
                    System.Windows.Forms.SendKeys.SendWait("{ENTER}");
                }
            }
        }


        /// <summary>
        /// Every key is disabled first, then re-enabled when its label text occurs anywhere in
        /// strEnableBtn as a substring. For example, with "ABC" the keys labelled A, B and C turn
        /// on and all others stay grey.
        /// </summary>
        public void SetGray_function(Button[] btnVKAll, string strEnableBtn)
        {
            int keyNums = btnVKAll.Length;

            // Init action, disable all VKey.
            for (int nIndex = 0; nIndex < keyNums; nIndex++)
            {
                btnVKAll[nIndex].IsEnabled = false;
            }

            bool bEnable = false;

            // Only use VKey is enable.
            for (int nIndex = 0; nIndex < keyNums; nIndex++)
            {
                bEnable = strEnableBtn.Contains(btnVkKeyBoardLang[nIndex].Content.ToString());
                if (bEnable == true)
                    btnVKAll[nIndex].IsEnabled = true;
            }

        }

        public void ClearShowWordfn()
        {
            for (int i = 0; i < nShowWordCount; i++)
            {
                Button btnWord = ShowWordCollection[i] as Button;
                btnWord.Content = "";
            }

        }

        /// <summary>
        /// Returns the display and key states to the start of input. It does not touch stOutput or
        /// the page counters, which the next ReSetShowWordfn overwrites.
        /// </summary>
        public void Reset_Function()
        {
            ShowStrokeWord.Text = "";
            ShowWordPage.Text = "";
            btnNext.IsEnabled = false;
            btnPrev.IsEnabled = false;

            string strKB6Stroke = KbObject.GetInitEnableSymbols();

            ClearShowWordfn();
            SetGray_function(btnVkKeyBoardLang, strKB6Stroke);
        }


        /// <summary>
        /// The page count is rounded up: 23 candidates over 10 buttons gives 23/10 = 2 plus 1 for
        /// the remainder, so 3 pages and Next is enabled. With 0 candidates it gives 0 pages,
        /// nCurrentPage 0 and both paging buttons disabled.
        /// </summary>
        public void ReSetShowWordfn()
        {

            nTotalString = stOutput.nKBStringLength;
            nTotalPage = nTotalString / nShowWordCount;

            if (nTotalString % nShowWordCount != 0)
                nTotalPage++;

            btnNext.IsEnabled = false;
            btnPrev.IsEnabled = false;
            nCurrentPage = 1;
            if ((nTotalPage > nCurrentPage)&&(nTotalPage > 1))
                btnNext.IsEnabled = true;

            if (nTotalString == 0)
                nCurrentPage = 0;

            btnPrev.IsEnabled = false;

            // Stops at the candidate count when there are fewer results than buttons.
            int nAssginSize = Math.Min(nTotalString, nShowWordCount);
            for (int nIndex = 0; nIndex < nAssginSize; nIndex++)
            {
                Button btnWord = ShowWordCollection[nIndex] as Button;
                if (btnWord == null)
                {
                    continue;
                }
                btnWord.Content = stOutput.wszKBStringArr[nIndex].ToString();
            }

        }
        
        public void Open_Symbol()
        {
            MainKBLayout mainForm = (MainKBLayout)App.Current.MainWindow;
            if (mainForm != null)
            {
                mainForm.Symbol_Click(null, null);
            }
        }

        /// <summary>
        /// An empty button (one cleared by ClearShowWordfn) sends nothing. Otherwise the word is
        /// sent through the main window and the panel is reset for a new entry.
        /// </summary>
        public void SelectWord_Fn(Button btnSelectWord)
        {
            MainKBLayout mainForm = (MainKBLayout)App.Current.MainWindow;
            if (btnSelectWord.Content.ToString() != "")
            {
                mainForm.SendStrokeWord(btnSelectWord.Content.ToString());
                ClearShowWordfn();
                Reset_Function();
                ShowStrokeWord.Text = "";
                ShowWordPage.Text = "";
            }
        }

        /// <summary>
        /// Unlike SelectWord_Fn, this sends the word but leaves the stroke, the candidates and the
        /// page as they are.
        /// </summary>
        public void SendClickWord(Button btnSelectWord)
        {
            MainKBLayout mainForm = (MainKBLayout)App.Current.MainWindow;
            if (btnSelectWord.Content.ToString() != "")
            {
                mainForm.SendStrokeWord(btnSelectWord.Content.ToString());
            }
        }

        /// <summary>
        /// Page p shows indices (p-1)*size onward. For example, going from page 3 to page 2 with 10
        /// buttons fills indices 10 to 19. Only the last page can be partial, so every earlier page
        /// is full and needs no blanking.
        /// </summary>
        public void NavigateResult_Prev()
        {
            if (nCurrentPage == 1)
                return;

            nCurrentPage--;
            int nStart = (nCurrentPage - 1) * nShowWordCount;
            for (int i = nStart; i < nStart + nShowWordCount; i++)
            {
                Button btnWord = ShowWordCollection[i - nStart] as Button;
                btnWord.Content = stOutput.wszKBStringArr[i].ToString();
            }

            if (nCurrentPage == 1)
            {
                btnPrev.IsEnabled = false;
            }

            // 設定只要有下一頁就可以啟動 btnNext。
            if ((!btnNext.IsEnabled)&&(nTotalPage>1))
            {
                btnNext.IsEnabled = true;
            }
            ShowWordPage.Text = nCurrentPage + "/" + nTotalPage;
        }

        public void NavigateResult_Next()
        {

            // Also returns at "0/0", since both counters are 0 then.
            if (nCurrentPage == nTotalPage)
                return;

            // nStart uses the page before it is incremented. For example, with 23 candidates and
            // 10 buttons, moving from page 2 to page 3 gives nStart 20: indices 20 to 22 are shown
            // and the other seven buttons are blanked.
            int nStart = (nCurrentPage) * nShowWordCount;
            for (int i = nStart; i < nStart + nShowWordCount; i++)
            {
                Button btnWord = ShowWordCollection[i - nStart] as Button;
                if (i > (nTotalString - 1))
                {
                    btnWord.Content = "";
                }
                else
                {
                    btnWord.Content = stOutput.wszKBStringArr[i].ToString();
                }
            }

            nCurrentPage++;
            if (nCurrentPage == nTotalPage)
            {
                btnNext.IsEnabled = false;
            }
            // 設定只要不是第一頁就一定可用 btnPrev。
            if ((nCurrentPage > 1)&&(!btnPrev.IsEnabled))
            {
                btnPrev.IsEnabled = true;
            }
            ShowWordPage.Text = nCurrentPage + "/" + nTotalPage;
        }
    }
}
