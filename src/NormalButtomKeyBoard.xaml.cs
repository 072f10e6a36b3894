/*
 * A bottom-row keyboard control that hands each of its button clicks to the application's main
 * window, which it casts to MainKBLayout once when it is built. The mode buttons pick a
 * keyboardModel value, and the other buttons pass their click straight through. ButtonHeight
 * resizes six buttons as a group.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteRen
{
    /// <summary>
    /// NormalButtomKeyBoard.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class NormalButtomKeyBoard : UserControl
    {
        MainKBLayout MainKB;
        Button[] g_btnState;
       
        int _nButtonHeight = 45;
        public NormalButtomKeyBoard()
        {
            InitializeComponent();

            // If the main window is another type, this cast throws; if it is null, MainKB stays
            // null and each later click fails.
            MainKB = (MainKBLayout)Application.Current.MainWindow;

            // These are the six buttons that ButtonHeight resizes; the default of 45 is only
            // stored here and is not applied to them.
            g_btnState = new Button[] { StatePinYin, StateHanPin, StateEnglish, btnSpace, btnSymbol, btnClose };
        }

        #region << To find MainKeyboard mwthod >>
        private void NumberKeyBoardChange(object sender, RoutedEventArgs e)
        {
            // Nulls are passed in place of this click's sender and arguments.
            MainKB.SymbolKeyBoardChange(null,null);
        }

        private void ChangeKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.ChangeKeyBoard(sender, e);
        }

        private void Symbol_Click(object sender, RoutedEventArgs e)
        {
            MainKB.Symbol_Click(sender, e);
        }

        private void SpaceClick(object sender, RoutedEventArgs e)
        {
            MainKB.SpaceClick(sender, e);
        }

        private void MainClose_Click(object sender, RoutedEventArgs e)
        {
            MainKB.MainClose_Click(sender, e);
        }

        public int ButtonHeight{
            get{
                return _nButtonHeight;
            }
            set{
                // Setting the same height returns early; any other value is applied to all six
                // buttons in g_btnState.
                if (_nButtonHeight == value) return;
                _nButtonHeight = value;

                for (int i = 0; i < g_btnState.Length; i++)
                {
                    g_btnState[i].Height = _nButtonHeight;
                }
            }
        }

        #endregion

        private void PinYinKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(keyboardModel.Chinese);
        }

        private void HanPinKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(keyboardModel.HanPin);
        }

        private void EnglishKeyBoard(object sender, RoutedEventArgs e)
        {
            MainKB.SetKeyBoard(keyboardModel.English);
        }
    }
}
