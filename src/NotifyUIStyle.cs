/*
 * A bindable style model that exposes a canvas colour, two brushes and two styles, and raises a
 * change notification when a setter receives a different value. The brush and style getters load
 * their values lazily from the application resources on first read and cache them. A setter
 * replaces the cached value, and later reads return the replacement. The colour starts as white
 * and needs no lookup.
 */
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;

namespace SolteRen
{
    /// <summary>
    /// 通知 UI畫面去 執行 接口
    /// </summary>
    class NotifyUIStyle : INotifyPropertyChanged
    {
        // 定義通知欄位
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name passed must match the property name exactly, or bindings to that property will
        /// not refresh.
        /// </summary>
        protected void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        // ==============================================================================================================
        private System.Windows.Media.Color _colorForegroundCanvas = Color.FromRgb(255, 255, 255); // 首頁的前景Canvas 圖片
        /// <summary>
        /// Null means not yet loaded; the getters fill these four fields from the application
        /// resources.
        /// </summary>
        private Brush _background = null;
        private Brush _displaybackground = null;
        private Style _toggleBtnStyle = null;
        private Style _inputBtnStyle = null;

        /// <summary>
        /// FrontForm的Canvas前景色
        /// </summary>
        public Color rgbForegroundCanvas
        {
            get
            {
                return _colorForegroundCanvas;
            }
            set
            {
                // Equal colours return early, so setting the same value raises no event.
                if (_colorForegroundCanvas == value)
                    return;
                else
                {
                    _colorForegroundCanvas = value;
                    this.Notify("rgbForegroundCanvas");
                }
            }
        }
       
        /// <summary>
        /// Form2 呼叫Notify"MainBackGround"提示
        /// </summary>
        public System.Windows.Media.Brush MainBackground
        {
            get
            {
                if (_background == null)
                {
                    // FindResource throws if the key is missing. The as-cast gives null for a
                    // brush of another type, which leaves the field empty, so the lookup runs
                    // again on the next read.
                    _background = System.Windows.Application.Current.FindResource("ppjr_background") as LinearGradientBrush;
                }
                return _background;
            }
            set
            {
                // Brushes compare by reference, so a new but identical-looking brush still
                // notifies.
                if (_background == value)
                {
                    return;
                }
                else
                {
                    _background = value;
                    this.Notify("MainBackground");
                }
            }
        }

        /// <summary>
        /// Form2 呼叫Notify"Display_Word_Background_MouseNormal"提示
        /// </summary>
        public System.Windows.Media.Brush Display_Word_Background_MouseNormal
        {
            get
            {
                if (_displaybackground == null)
                {
                    // Same lazy lookup as MainBackground, with its own resource key and the same
                    // LinearGradientBrush cast.
                    _displaybackground = System.Windows.Application.Current.FindResource("ppjr_display_word_background_mousenormal") as LinearGradientBrush;
                }
                return _displaybackground;
            }
            set
            {
                // Setting null stores null and notifies, but the next read reloads the resource,
                // so null does not stick.
                if (_displaybackground == value)
                {
                    return;
                }
                else
                {
                    _displaybackground = value;
                    this.Notify("Display_Word_Background_MouseNormal");
                }
            }
        }

        /// <summary>
        /// Form2 呼叫Notify"ToggleButtonStyle"提示
        /// </summary>
        public System.Windows.Style ToggleButtonStyle
        {
            get
            {
                if (_toggleBtnStyle == null)
                {
                    // A resource that is not a Style casts to null, and the lookup repeats on
                    // every read.
                    _toggleBtnStyle = System.Windows.Application.Current.FindResource("PPjr_ToggleStyle") as Style;
                }
                return _toggleBtnStyle;
            }
            set
            {
                if (_toggleBtnStyle == value)
                {
                    return;
                }
                else
                {
                    _toggleBtnStyle = value;
                    this.Notify("ToggleButtonStyle");
                }
            }
        }

        /// <summary>
        /// Same lazy-load and notify pattern as ToggleButtonStyle, using its own resource key.
        /// </summary>
        public System.Windows.Style InputButtonStyle
        {
            get
            {
                if (_inputBtnStyle == null)
                {
                    _inputBtnStyle = System.Windows.Application.Current.FindResource("PPjr_InformButton") as Style;
                }
                return _inputBtnStyle;
            }
            set
            {
                if (_inputBtnStyle == value)
                {
                    return;
                }
                else
                {
                    _inputBtnStyle = value;
                    this.Notify("InputButtonStyle");
                }
            }
        }
    }
}
