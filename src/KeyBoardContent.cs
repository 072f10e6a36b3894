/*
 * Holds fixed keyboard content: a list of Chinese key button names, and an English letter model
 * whose A and W values follow a case flag. EnglishContent raises property-change notifications so
 * that bound labels refresh when IsUpper flips, both for the flag itself and for each letter that
 * reads it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using System.Windows.Interop;

namespace SolteRen
{
    //------------虛擬鍵盤 內容------------
    class ChineseContent
    {
        /// <summary>
        /// 41 names, ordered 1 to 9 and then 0, then the letters, then five punctuation keys.
        /// </summary>
        public string[] strChineseVK = new string[]{ "ChineseVK_1","ChineseVK_2","ChinesesVK_3","ChinesesVK_4", "ChineseVK_5",
                                                     "ChineseVK_6","ChinesesVK_7","ChinesesVK_8", "ChineseVK_9","ChineseVK_0",
                                                     "ChinesesVK_A","ChinesesVK_B","ChineseVK_C","ChineseVK_D","ChinesesVK_E",
                                                     "ChinesesVK_F","ChineseVK_G","ChineseVK_H","ChineseVK_I","ChinesesVK_J",
                                                     "ChinesesVK_K","ChineseVK_L","ChineseVK_M","ChinesesVK_N","ChinesesVK_O",
                                                     "ChineseVK_P","ChineseVK_Q","ChinesesVK_R","ChinesesVK_S","ChineseVK_T",
                                                     "ChineseVK_U","ChinesesVK_V","ChinesesVK_W","ChineseVK_X","ChineseVK_Y",
                                                     "ChinesesVK_Z","ChinesesVK_Minus","ChineseVK_Colon","ChineseLessThan",
                                                     "ChinesesVK_GreaterThan", "ChinesesVK_Question"
                                                   };
    }
    /// <summary>
    /// 英文內容
    /// </summary>
    class EnglishContent : INotifyPropertyChanged // 通知要更改那個屬性
    {
        /// <summary>
        /// Starts true, so letters read as upper case until the setter is called with false.
        /// </summary>
        private bool _IsUpper = true;

        public event PropertyChangedEventHandler PropertyChanged;

        private void NotifyPropertyChanged(string info)
        {
            // With no handler attached nothing listens, so no event is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        public bool IsUpper
        {

            get 
            {
                return _IsUpper; 
            }
            set
            {
                // A change of case is raised for IsUpper and for every letter that reads it.
                if (_IsUpper == value)
                    return;

                // The field is stored before notifying, so handlers that read VK_A or VK_W see the
                // new case.
                _IsUpper = value;
                NotifyPropertyChanged("IsUpper");
                NotifyPropertyChanged("VK_A");
                NotifyPropertyChanged("VK_W");
            }
        }
        /// <summary>
        /// Stored in upper case and lowered on read; with IsUpper false the getter returns "a".
        /// </summary>
        string _VK_A = "A";
        public string VK_A
        {
            get
            {
                if (IsUpper)
                {
                    return _VK_A;
                }
                else
                {
                    return _VK_A.ToLower();
                }
            }
        }
        /// <summary>
        /// Same pattern as VK_A. Its name is raised from the IsUpper setter, so any new letter
        /// property needs its own NotifyPropertyChanged call there.
        /// </summary>
        string _VK_W = "W";
        public string VK_W
        {
            get
            {
                if (IsUpper)
                {
                    return _VK_W;
                }
                else
                {
                    return _VK_W.ToLower();
                }
         
            }
        }
    }
}
