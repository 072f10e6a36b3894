/*
 * Turns a WPF window into a non-activating keyboard panel that is dragged by one element and
 * resized by another through a native message hook. MessageRegister installs the hook and
 * registers two named messages. WndProc then passes left-button down, mouse move and button up
 * through the shared flags g_bCaptionDown and g_bResizeDown and the grab offsets, so a drag starts
 * on down, acts on each move and ends on up. SetWindowSizeRange derives size limits from the
 * screen working areas. AdjustWindowSize and the resize drag read those limits and tie height to
 * width through g_dScaleRatio.
 */
using System;

using System.Linq;
using System.Windows.Input;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;


namespace SolteRen
{
    public class FocusProcess
    {
        #region 全域變數
        /// <summary>
        /// True from a left-button press inside CaptionArea, or a MoveWindow call, until the next
        /// left-button up; while it is set, each mouse move repositions the window.
        /// </summary>
        public bool g_bCaptionDown = false;
        /// <summary>
        /// True from a left-button press inside ResizeArea until the next left-button up; while it
        /// is set, each mouse move recomputes the window size. A press sets at most one of the two
        /// flags.
        /// </summary>
        public bool g_bResizeDown = false;
        public System.Windows.Point g_ptCursorPos = new System.Windows.Point();
        /// <summary>
        /// Grab offsets in window-local DIPs. For a caption drag they hold the press point inside
        /// the window; for a resize drag they hold the distance from the press point to the
        /// bottom-right corner of ResizeArea.
        /// </summary>
        private double g_nXOffset = 0;
        private double g_nYOffset = 0;
        /// <summary>
        /// Fractions applied in SetWindowSizeRange: the maximum size is 70% of the smallest working
        /// area, and the minimum height is 20% of it.
        /// </summary>
        private double g_nMaxScreenRatio = 0.7;
        private double g_nMinScreenRatio = 0.2;
        /// <summary>
        /// Size limits in WPF units (DIPs), zero until SetWindowSizeRange runs; every clamp in
        /// AdjustWindowSize and in the resize drag reads them.
        /// </summary>
        public int g_nMaxScreenHeight = 0;
        public int g_nMaxScreenWidth = 0;
        public int g_nMinScreenHeight = 0;
        public int g_nMinScreenWidth = 0;
        /// <summary>
        /// Width-to-height ratio kept by the resize paths: height is derived as width divided by
        /// this value, and width as height multiplied by it.
        /// </summary>
        public double g_dScaleRatio = 2.4751381215469612;
        /// <summary>
        /// Floor, in DIPs, for the minimum width; when the ratio-derived minimum width falls below
        /// it, the minimum height is recomputed from this floor.
        /// </summary>
        private const int m_nMinResolution = 400;
        Window winInstance = null;
        public POINT g_ptWindowPos = new POINT();
        private System.Windows.Point g_ptWinTailPoint = new System.Windows.Point();
        #endregion
        /// <summary>
        /// Message IDs returned by RegisterWindowMessage in MessageRegister; they stay 0 until
        /// then. Every process that registers the same string gets the same ID, so another process
        /// can send these messages to the window.
        /// </summary>
        private uint m_uAPMsg = 0;
        private uint m_uRepeatExeCloseMsg = 0;
        public IntPtr m_hWnd;

        public FrameworkElement CaptionArea;
        public FrameworkElement ResizeArea;
        private Rect g_rectResize;

        /// <summary>
        /// Device pixels per DIP (1.0 at 96 DPI, 1.5 at 144 DPI), used to convert between WPF units
        /// and the pixel coordinates of Screen and SetWindowPos. MessageRegister and
        /// SetWindowSizeRange each overwrite them, so the later call wins.
        /// </summary>
        public double dpiXRatio = 0;
        public double dpiYRatio = 0;

        private const int GWL_EXSTYLE = -20;
        /// <summary>
        /// Extended style that keeps the window from becoming the foreground window when clicked,
        /// so focus stays with whatever window had it.
        /// </summary>
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int SWP_SHOWWINDOW = 0x0040;

        /// <summary>
        /// The window must already have a native handle; otherwise the handle is zero and no
        /// HwndSource is found for the hook. For a MainKBLayout, ResizeArea must be assigned before
        /// this call, and CaptionArea before the first click, because GetBoundingBox dereferences
        /// them. AdjustWindowSize reads the limits from SetWindowSizeRange, so those should already
        /// be computed.
        /// </summary>
        public void MessageRegister(Window winKB)
        {
            //註冊視窗訊息
            //滑鼠按下與放開
            //滑鼠移動
            //取得視窗之handle
            m_hWnd = new WindowInteropHelper(winKB).Handle;
            //設定視窗不可主動成為主視窗
            Win32Api.SetWindowLong(m_hWnd, GWL_EXSTYLE, Win32Api.GetWindowLong(m_hWnd, GWL_EXSTYLE) | WS_EX_NOACTIVATE);

            winInstance = winKB;
            //HwndSource點擊與移動視窗處理
            HwndSource hwndSource = HwndSource.FromHwnd(m_hWnd);
            // From here on, every message to the window passes through WndProc before WPF handles
            // it.
            hwndSource.AddHook(new HwndSourceHook(WndProc));

            // Reads the DPI scale from the application's main window, which need not be winKB;
            // SetWindowSizeRange later replaces these values with the system DPI.
            System.Windows.Media.Matrix m = PresentationSource.FromVisual(System.Windows.Application.Current.MainWindow).CompositionTarget.TransformToDevice;
            dpiXRatio = m.M11;
            dpiYRatio = m.M22;

            // Only a MainKBLayout window is clamped to the size limits here; other windows keep
            // their size, and WndProc gives them no drag or resize handling.
            MainKBLayout mainKB = winInstance as MainKBLayout;
            if (mainKB != null)
            {
                g_rectResize = GetBoundingBox(ResizeArea, winInstance);
                //配合視窗大小修改視窗size
                AdjustWindowSize();
            }

            //註冊RegisterWindowMessage 變數
            m_uAPMsg = Win32Api.RegisterWindowMessage("VALVATRA_UPDATE_LANG_V8");
            // Two named messages: on the first, WndProc reads a language ID from wParam; on the
            // second, it closes the main keyboard window.
            m_uRepeatExeCloseMsg = Win32Api.RegisterWindowMessage("VALVATRA_MULTIEXE_REPEAT_OPEN_V8");
        }

        /// <summary>
        /// 取得低位2Bytes
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        public static ushort LOWORD(int l)
        {
            // Masks the low 16 bits; for 0x00C80064 it returns 0x0064, that is 100.
            return (ushort)(l & 0xffff);
        }


        /// <summary>
        /// 取得高位2Bytes
        /// </summary>
        /// <param name="l"></param>
        /// <returns></returns>
        public static ushort HIWORD(int l)
        {
            // The shift is arithmetic on a signed int, but the cast to ushort keeps only the 16
            // bits shifted down, so 0xFFFF0005 gives 0xFFFF (65535).
            return (ushort)(l >> 16);
        }


        /// <summary>
        ///  取得lparam 低位元
        /// </summary>
        /// <param name="lp"></param>
        /// <returns></returns>
        public static int GET_X_LPARAM(int lp)
        {
            // Reinterpreting the word as short turns values above 32767 into negative coordinates,
            // so 0xFFFF becomes -1 rather than 65535.
            return (short)LOWORD(lp);
        }
        /// <summary>
        /// 取得lparam 高位元
        /// </summary>
        /// <param name="lp"></param>
        /// <returns></returns>
        public static int GET_Y_LPARAM(int lp)
        {
            return (short)HIWORD(lp);
        }
        /// <summary>
        /// 取得元件外框
        /// </summary>
        /// <param name="element"></param>
        /// <param name="containerWindow"></param>
        /// <returns></returns>
        public static Rect GetBoundingBox(FrameworkElement element, Window containerWindow)
        {
            // Maps the element's corners (0,0) and (ActualWidth, ActualHeight) into the window's
            // coordinate space in DIPs, so the Rect includes every layout offset and transform
            // between them. TransformToAncestor throws if the element is not inside
            // containerWindow's visual tree.
            GeneralTransform childTransform = element.TransformToAncestor(containerWindow);
            System.Windows.Point topLeft = childTransform.Transform(new System.Windows.Point(0, 0));
            System.Windows.Point bottomRight = childTransform.Transform(new System.Windows.Point(element.ActualWidth, element.ActualHeight));
            return new Rect(topLeft, bottomRight);
        }

        #region 視窗設定用
        /// <summary>
        /// 設定小鍵盤在開啟時要呈現的大小。
        /// </summary>
        /// <param name="winKB"></param>
        /// <param name="IsRecord"></param>
        /// <param name="dTop"></param>
        /// <param name="dLeft"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        public void KeyboardInitSize(Window winKB, bool IsRecord, double dTop, double dLeft, double dWidth, double dHeight)
        {
            //先設定視窗大小範圍,將限制記錄在全域變數
            SetWindowSizeRange();
            //取中間值
            double dDefaultWidth = -1;
            //取最大最小之平均值
            dDefaultWidth = (g_nMaxScreenWidth + g_nMinScreenWidth) / 2;

            //判斷是否有歷史紀錄。
            if (IsRecord == false)
            {
                //若無設定檔，預設為最小尺寸，之後再直接存取目前大小
                winKB.Width = g_nMinScreenWidth;
            }
            else
            {
                // With a saved record, all four values are restored only when the saved width lies
                // within the limits just computed. Otherwise only the width changes, to the
                // integer average of the limits, e.g. (1344 + 514) / 2 = 929. Without a record
                // only the width is set, to the minimum; height, top and left stay untouched in
                // both of those cases.
                if (dWidth <= g_nMaxScreenWidth && dWidth >= g_nMinScreenWidth)
                {
                    //寬度在設定範圍內
                    winKB.Width = dWidth;
                    winKB.Height = dHeight;
                    winKB.Top = dTop;
                    winKB.Left = dLeft;
                }
                else
                {
                    //寬度超過設定範圍，設定為預設大小
                    winKB.Width = dDefaultWidth;
                }
            }


        }
        /// <summary>
        /// 設定視窗大小範圍
        /// </summary>
        public void SetWindowSizeRange()
        {
            //螢幕範圍為像素，依系統 DPI 換算成 WPF 單位
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                // System DPI divided by the 96-DPI baseline gives device pixels per DIP, e.g. 144
                // / 96 = 1.5.
                dpiXRatio = g.DpiX / 96;
                dpiYRatio = g.DpiY / 96;
            }
            //取得主螢幕可視範圍
            System.Drawing.Rectangle screenP = Screen.PrimaryScreen.WorkingArea;
            // Working areas are in pixels; dividing by the ratio gives DIPs, e.g. a 2880 x 1560 px
            // area at 1.5 becomes 1920 x 1040.
            g_nMaxScreenHeight = (int)(screenP.Height / dpiYRatio);
            g_nMaxScreenWidth = (int)(screenP.Width / dpiXRatio);

            //計算多螢幕時，取最小值為上限
            int ScreenCount = Screen.AllScreens.Length;
            // The primary screen is also in AllScreens, so the result is the smallest width and
            // the smallest height over all screens, possibly taken from different screens.
            for (int i = 0; i < ScreenCount; i++)
            {
                System.Drawing.Rectangle screen = Screen.AllScreens[i].WorkingArea;
                g_nMaxScreenWidth = Math.Min(g_nMaxScreenWidth, (int)(screen.Width / dpiXRatio));
                g_nMaxScreenHeight = Math.Min(g_nMaxScreenHeight, (int)(screen.Height / dpiYRatio));
            }

            //先抓取最小比例之height_Ratio限制,再求Width
            g_nMinScreenHeight = (int)(g_nMaxScreenHeight * g_nMinScreenRatio);
            // Minimum height is 20% of the smallest height, and minimum width follows from the
            // ratio: 1040 gives 208, and 208 × 2.475… truncates to 514.
            g_nMinScreenWidth = (int)(g_nMinScreenHeight * g_dScaleRatio);
            //監控最小解析度限制，若小於最小限制，則改為最小限制。
            if (g_nMinScreenWidth < m_nMinResolution)
            {
                // Example: a screen 720 DIPs high gives minimum height 144 and width 356. That is
                // below 400, so the width becomes 400 and the height 400 / 2.475… = 161.
                g_nMinScreenWidth = m_nMinResolution;
                g_nMinScreenHeight = (int)(g_nMinScreenWidth / g_dScaleRatio);
            }

            //因有縮放因素，大小需重新取用
            g_nMaxScreenWidth = (int)(g_nMaxScreenWidth * g_nMaxScreenRatio);
            // This scaling runs after the minimum is derived, so the minimum still comes from the
            // full height; 1920 x 1040 yields maxima of 1344 x 728.
            g_nMaxScreenHeight = (int)(g_nMaxScreenHeight * g_nMaxScreenRatio);
        }

        //若小於設定之最小範圍 傳回最小值
        //若大於設定之最大範圍 傳回最大值
        public void AdjustWindowSize()
        {
            // Clamps winInstance to the limits from SetWindowSizeRange, adjusting the other
            // dimension through g_dScaleRatio. It then recentres the window on the primary screen
            // if it overlaps no working area. Maximum clamping runs before minimum clamping, so
            // where the limits conflict the minimum is applied last.
            if (winInstance.Height > g_nMaxScreenHeight && winInstance.Width > g_nMaxScreenWidth)
            {
                //如果size都超過上限，則以寬為設定值
                winInstance.Width = g_nMaxScreenWidth;
                // Width is cut first; if the derived height still exceeds the maximum, height is
                // cut and width is derived from it, so both end within the maxima with the ratio
                // kept.
                winInstance.Height = winInstance.Width / g_dScaleRatio;
                //若還是超過則以高為設定值
                if (winInstance.Height > g_nMaxScreenHeight)
                {
                    winInstance.Height = g_nMaxScreenHeight;
                    winInstance.Width = g_nMaxScreenHeight * g_dScaleRatio;
                }
            }
            else
            {
                //如果只有高超過設定值
                if (winInstance.Height > g_nMaxScreenHeight)
                {
                    // Width follows the clamped height, e.g. a height of 728 gives a width of 728
                    // × 2.475… ≈ 1802.
                    winInstance.Height = g_nMaxScreenHeight;
                    winInstance.Width = winInstance.Height * g_dScaleRatio;
                }
                else  //如果只有寬超過
                {
                    if (winInstance.Width > g_nMaxScreenWidth)
                    {
                        // Width is rebuilt from the current height and capped at the maximum, then
                        // height is derived back from it so the pair keeps the ratio.
                        double width = winInstance.Height * g_dScaleRatio;
                        if (width > g_nMaxScreenWidth)
                        {
                            width = g_nMaxScreenWidth;
                        }
                        winInstance.Width = width;
                        winInstance.Height = winInstance.Width / g_dScaleRatio;
                        // This branch alone also pushes the new size to the native window
                        // directly, converting position and size from DIPs to pixels;
                        // SWP_NOACTIVATE keeps the no-activate behaviour.
                        Win32Api.SetWindowPos(m_hWnd, System.IntPtr.Zero, (int)(winInstance.Left * dpiXRatio), (int)(winInstance.Top * dpiYRatio),
                            (int)(width * dpiXRatio), (int)(width / g_dScaleRatio * dpiYRatio), SWP_NOACTIVATE
                            | SWP_SHOWWINDOW);
                    }
                }
            }

            // Same order as the maximum case: width is raised to the minimum first, and height
            // only takes over if the width-derived height is still below its minimum.
            if (winInstance.Height < g_nMinScreenHeight && winInstance.Width < g_nMinScreenWidth)
            {
                //如果size都小於下限，則以寬為設定值
                winInstance.Width = g_nMinScreenWidth;
                winInstance.Height = winInstance.Width / g_dScaleRatio;
                //若還是超過則以高為設定值
                if (winInstance.Height < g_nMinScreenHeight)
                {
                    winInstance.Height = g_nMinScreenHeight;
                    winInstance.Width = g_nMinScreenHeight * g_dScaleRatio;
                }
            }
            else
            {
                //如果只有高低於設定值
                if (winInstance.Height < g_nMinScreenHeight)
                {
                    // Height is re-derived from the current width rather than set straight to the
                    // minimum.
                    winInstance.Height = winInstance.Width / g_dScaleRatio;
                }
                else  //如果只有寬低於
                {
                    if (winInstance.Width < g_nMinScreenWidth)
                    {
                        // Width is re-derived from the current height rather than set straight to
                        // the minimum.
                        winInstance.Width = winInstance.Height * g_dScaleRatio;
                    }
                }
            }

            //判斷是否有螢幕容納視窗大小
            bool isInRect = false;
            // Window bounds are converted to pixels so they can be compared with the Screen
            // working areas, which are in pixels.
            Rectangle KeyboardRect = new Rectangle((int)(winInstance.Left * dpiXRatio), (int)(winInstance.Top * dpiYRatio),
                    (int)(winInstance.Width * dpiXRatio), (int)(winInstance.Height * dpiYRatio));
            int ScreenCount = Screen.AllScreens.Length;
            for (int i = 0; i < ScreenCount; i++)
            {
                Rectangle screen = Screen.AllScreens[i].WorkingArea;
                // Any overlap with one working area counts, even a single pixel, so a window that
                // is mostly off-screen is left where it is.
                isInRect = screen.IntersectsWith(KeyboardRect);
                if (isInRect)
                {
                    break;
                }
            }

            Rectangle screenP = Screen.PrimaryScreen.WorkingArea;
            if (isInRect == false)
            {
                // The working area is in pixels and may not start at (0,0), so its offset is added
                // before the result is turned back into WPF units.
                double dPosLeft = (screenP.Left + (screenP.Width - winInstance.Width * dpiXRatio) / 2) / dpiXRatio;
                // Example: a primary area at (0,0) that is 1920 px wide and a 500-DIP window at
                // 1.25 give (0 + (1920 − 625) / 2) / 1.25 = 518 DIPs for Left.
                double dPosTop = (screenP.Top + (screenP.Height - winInstance.Height * dpiYRatio) / 2) / dpiYRatio;
                winInstance.Left = dPosLeft;
                winInstance.Top = dPosTop;
            }
        }
        #endregion

        #region WndProc
        //點擊事件
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            //若重複開啟小鍵盤
            if (msg == m_uRepeatExeCloseMsg)
            {
                // On the second registered message, the main window's close handler runs with a
                // null sender and null arguments; handled stays false.
                MainKBLayout mainKB = winInstance as MainKBLayout;
                if (mainKB != null)
                    mainKB.MainClose_Click(null, null);
            }


            // A left-button press starts a drag only inside CaptionArea or ResizeArea. CaptionArea
            // is tested first, so it wins where the two overlap.
            if (msg == Win32Api.WM_LBUTTONDOWN)
            {
                MainKBLayout mainKB = winInstance as MainKBLayout;
                if (mainKB == null)
                    return new IntPtr(0);


                // Both areas are recomputed on every press, so layout changes since registration
                // are picked up.
                Rect captionArea = GetBoundingBox(CaptionArea, winInstance);
                Rect resizeArea = GetBoundingBox(ResizeArea, winInstance);

                // Cursor position relative to the window in DIPs, the same space as the areas'
                // rectangles.
                g_nXOffset = Mouse.GetPosition(mainKB).X;//子視窗內座標
                g_nYOffset = Mouse.GetPosition(mainKB).Y;

                if (g_nXOffset >= captionArea.Left && g_nXOffset <= captionArea.Left + captionArea.Width
                    && g_nYOffset >= captionArea.Top && g_nYOffset <= captionArea.Top + captionArea.Height)
                {

                    g_bCaptionDown = true;
                    g_bResizeDown = false;
                }
                else if (g_nXOffset >= resizeArea.Left && g_nXOffset <= resizeArea.Left + resizeArea.Width
                    && g_nYOffset >= resizeArea.Top && g_nYOffset <= resizeArea.Top + resizeArea.Height)
                {
                    // For a resize, the offsets become the distance from the press point to
                    // ResizeArea's bottom-right corner, e.g. a press at (980, 390) in an area
                    // ending at (990, 400) gives (10, 10). Adding them to later cursor positions
                    // keeps that corner at the same distance from the cursor.
                    g_nXOffset = resizeArea.Right - g_nXOffset;
                    g_nYOffset = resizeArea.Bottom - g_nYOffset;
                    g_bResizeDown = true;
                    g_bCaptionDown = false;

                    g_ptWinTailPoint.X = winInstance.Width;
                    g_ptWinTailPoint.Y = winInstance.Height;
                }
                else
                {
                    // Clicks outside both areas return without setting handled, so WPF processes
                    // them normally.
                    return new IntPtr(0);
                }
                if (g_bCaptionDown || g_bResizeDown)
                {
                    // Capturing the mouse keeps move and button-up messages arriving even when the
                    // cursor leaves the window mid-drag.
                    Mouse.Capture(winInstance);
                }
                // Marking the press handled stops WPF from also treating it as a click on the
                // control under the caption or grip.
                handled = true;
            }//end left button down

            if (msg == m_uAPMsg)
            {
                // wParam carries a numeric language ID, which KBLang turns into a "-lang" string
                // for SetMultiLang.
                string strLang = KBLang(wParam.ToInt32());
                MainKBLayout mainKB = winInstance as MainKBLayout;
                if (mainKB != null)
                    mainKB.SetMultiLang(strLang);
            }

            //滑鼠移動
            if (msg == Win32Api.WM_MOUSEMOVE)
            {
                MainKBLayout mainKB = winInstance as MainKBLayout;
                if (mainKB == null)
                    return new IntPtr(0);

                Rect resizeArea = GetBoundingBox(ResizeArea, winInstance);
                Rect captionArea = GetBoundingBox(CaptionArea, winInstance);

                // Screen pixels from Cursor.Position are turned into window-local DIPs by
                // PointFromScreen, matching the space of the grab offsets.
                g_ptCursorPos.X = System.Windows.Forms.Cursor.Position.X;
                g_ptCursorPos.Y = System.Windows.Forms.Cursor.Position.Y;
                g_ptCursorPos = mainKB.PointFromScreen(g_ptCursorPos);

                double xPos = g_ptCursorPos.X;
                double yPos = g_ptCursorPos.Y;
                //移動視窗
                if (g_bCaptionDown)
                {
                    // The window moves by how far the cursor has drifted from its grab point, then
                    // the result is converted to pixels: Left 100, grab x 30 and cursor x 50 give
                    // Left 120, which is 180 px at 1.5.
                    int x = (int)((winInstance.Left + (g_ptCursorPos.X - g_nXOffset)) * dpiXRatio);
                    int y = (int)((winInstance.Top + (g_ptCursorPos.Y - g_nYOffset)) * dpiYRatio);

                    // SWP_NOSIZE makes the zero width and height ignored, so only the position
                    // changes.
                    Win32Api.SetWindowPos(hwnd, IntPtr.Zero, x, y, 0, 0, SWP_NOACTIVATE
                            | SWP_SHOWWINDOW | SWP_NOSIZE);

                    handled = true;
                }

                if (g_bResizeDown)
                {
                    // The cross cursor stays for the rest of the resize; button-up resets it.
                    winInstance.Cursor = System.Windows.Input.Cursors.Cross;

                    // Requested size before clamping: the window-local cursor position plus the
                    // grip offset.
                    double dX = xPos + g_nXOffset;
                    double dY = yPos + g_nYOffset;

                    // Maximum clamp: when both exceed, width is set first and height derived, with
                    // height-first as the fallback. When only one exceeds, just that one is capped
                    // here, and the ratio is restored further down.
                    if (dY > g_nMaxScreenHeight && dX > g_nMaxScreenWidth)
                    {
                        dX = g_nMaxScreenWidth;
                        dY = dX / g_dScaleRatio;
                        if (dY > g_nMaxScreenHeight)
                        {
                            dY = g_nMaxScreenHeight;
                            dX = dY * g_dScaleRatio;
                        }
                    }
                    else if (dY > g_nMaxScreenHeight)
                    {
                        dY = g_nMaxScreenHeight;
                    }
                    else if (dX > g_nMaxScreenWidth)
                    {
                        dX = g_nMaxScreenWidth;
                    }

                    //判斷是否超過小鍵盤下限
                    if (dY < g_nMinScreenHeight && dX < g_nMinScreenWidth)
                    {
                        // When both are below, both jump straight to the minimum pair; otherwise
                        // the too-small dimension is derived from the other.
                        dX = g_nMinScreenWidth;
                        dY = g_nMinScreenHeight;
                    }
                    else if (dX < g_nMinScreenWidth)
                    {
                        dX = dY * g_dScaleRatio;
                    }
                    else if (dY < g_nMinScreenHeight)
                    {
                        dY = dX / g_dScaleRatio;
                    }

                    // Picks which dimension leads. xPos / ratio − yPos is positive when the cursor
                    // lies above the line through the window's origin with the keyboard's
                    // proportions, so width leads; below that line it is negative, so height
                    // leads. Example with ratio 2.475…: cursor (500, 150) gives 202.0 − 150 = 52 >
                    // 0. At exactly 0, the size passes on as clamped above, without the ratio
                    // being reapplied.
                    double dAngle = 1 / g_dScaleRatio * xPos - yPos;
                    if (dAngle > 0)
                    {
                        // Width leads: height is derived, then clamped to its limits with width
                        // re-derived, so the result in this branch keeps the ratio.
                        dY = dX / g_dScaleRatio;
                        if (dY > g_nMaxScreenHeight)
                        {
                            dY = g_nMaxScreenHeight;
                            dX = dY * g_dScaleRatio;
                        }

                        if (dY < g_nMinScreenHeight)
                        {
                            dY = g_nMinScreenHeight;
                            dX = dY * g_dScaleRatio;
                        }
                    }
                    else if (dAngle < 0)
                    {
                        // Height leads: the mirror of the branch above, clamping width and
                        // deriving height from it.
                        dX = dY * g_dScaleRatio;
                        if (dX > g_nMaxScreenWidth)
                        {
                            dX = g_nMaxScreenWidth;
                            dY = dX / g_dScaleRatio;
                        }
                        if (dX < g_nMinScreenWidth)
                        {
                            dX = g_nMinScreenWidth;
                            dY = dX / g_dScaleRatio;
                        }
                    }

                    // Applies the size through a zero-length storyboard rather than by setting
                    // Width and Height directly.
                    ResizeKbWindow(winInstance, dX, dY);

                    handled = true;
                }
            }//end mouse move

            // Button-up ends either drag. Capture and cursor are released only if a drag was
            // active, but both flags are cleared on every release in a MainKBLayout.
            if (msg == Win32Api.WM_LBUTTONUP)
            {
                MainKBLayout mainKB = winInstance as MainKBLayout;
                if (mainKB == null)
                    return new IntPtr(0);

                if (g_bCaptionDown)
                {
                    Mouse.Capture(null);
                    winInstance.Cursor = null;
                    handled = true;
                }
                if (g_bResizeDown)
                {
                    Mouse.Capture(null);
                    winInstance.Cursor = null;
                    handled = true;
                }
                g_bCaptionDown = false;
                g_bResizeDown = false;

            }//End mouse up

            return new IntPtr(0);
        }
        #endregion

        #region cvt
        //判斷語系，回傳字串對應轉換
        public string KBLang(int nLang)
        {
            // Maps a Windows locale ID to a "-lang" suffix holding the same ID as four hex digits,
            // e.g. 1028 = 0x0404 gives "-lang0404". Any unlisted ID, including 0, falls back to
            // the 1033 form.
            switch (nLang)
            {
                case 1028:
                    return "-lang0404";
                case 1033:
                    return "-lang0409";
                case 2052:
                    return "-lang0804";
                case 1041:
                    return "-lang0411";
                case 1042:
                    return "-lang0412";
                default:
                    return "-lang0409";
            }
        }
        #endregion

        #region 動畫
        /// <summary>
        /// 主鍵盤移動動畫
        /// </summary>
        /// <param name="winInstance"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        public void MoveKbWindow(Window winInstance, double dX, double dY)
        {
            // A fresh NameScope on every call discards the names registered by the previous call;
            // without it, RegisterName would throw for the already registered
            // "AnimatedTranslateTransform".
            NameScope.SetNameScope(winInstance, new NameScope());
            // The storyboard finds its targets by name, so the window is registered under its own
            // Name in the new scope.
            winInstance.RegisterName(winInstance.Name, winInstance);
            ScaleTransform st = new ScaleTransform();
            winInstance.RegisterName("AnimatedTranslateTransform", st);
            // The ScaleTransform is left at identity scale, so it does not change how the window
            // is drawn.
            winInstance.RenderTransform = st;
            Storyboard sbEdit = new Storyboard();

            DoubleAnimation aniLeft = new DoubleAnimation();
            // Use the Storyboard to set the target properties.
            aniLeft.From = winInstance.Left;
            aniLeft.To = dX;
            // A zero Duration makes the animation jump straight to To. With the default
            // FillBehavior of HoldEnd, the animated Left keeps overriding the property's local
            // value after the storyboard completes.
            aniLeft.Duration = new Duration(TimeSpan.Zero);
            Storyboard.SetTargetName(aniLeft, winInstance.Name);
            Storyboard.SetTargetProperty(aniLeft, new PropertyPath(Window.LeftProperty));

            sbEdit.Children.Add(aniLeft);
            DoubleAnimation aniTop = new DoubleAnimation();
            aniTop.From = winInstance.Top;
            aniTop.To = dY;
            aniTop.Duration = new Duration(TimeSpan.Zero);
            Storyboard.SetTargetName(aniTop, winInstance.Name);
            Storyboard.SetTargetProperty(aniTop, new PropertyPath(Window.TopProperty));

            sbEdit.Children.Add(aniTop);
            // Passing winInstance as the containing object makes the target names resolve in the
            // window's name scope.
            sbEdit.Begin(winInstance);
        }

        /// <summary>
        /// 主鍵盤縮放動畫
        /// </summary>
        /// <param name="winInstance"></param>
        /// <param name="dWidth"></param>
        /// <param name="dHeight"></param>
        public void ResizeKbWindow(Window winInstance, double dWidth, double dHeight)
        {
            // Same storyboard setup as MoveKbWindow, but targeting Width and Height instead of
            // Left and Top; the resize drag calls it on every mouse move.
            NameScope.SetNameScope(winInstance, new NameScope());
            winInstance.RegisterName(winInstance.Name, winInstance);
            ScaleTransform st = new ScaleTransform();
            winInstance.RegisterName("AnimatedTranslateTransform", st);
            winInstance.RenderTransform = st;
            Storyboard sbEdit = new Storyboard();

            DoubleAnimation aniWidth = new DoubleAnimation();
            // Use the Storyboard to set the target properties.
            aniWidth.From = winInstance.Width;
            aniWidth.To = dWidth;
            aniWidth.Duration = new Duration(TimeSpan.Zero);
            Storyboard.SetTargetName(aniWidth, winInstance.Name);
            Storyboard.SetTargetProperty(aniWidth, new PropertyPath(Window.WidthProperty));

            sbEdit.Children.Add(aniWidth);
            DoubleAnimation aniHeight = new DoubleAnimation();
            aniHeight.From = winInstance.Height;
            aniHeight.To = dHeight;
            aniHeight.Duration = new Duration(TimeSpan.Zero);
            Storyboard.SetTargetName(aniHeight, winInstance.Name);
            Storyboard.SetTargetProperty(aniHeight, new PropertyPath(Window.HeightProperty));

            sbEdit.Children.Add(aniHeight);
            sbEdit.Begin(winInstance);
        }
        #endregion

        /// <summary>
        /// Starts a caption drag without a button press. The next mouse moves reposition the window
        /// using the grab offsets left from the last press, and the next left-button up ends the
        /// drag.
        /// </summary>
        public void MoveWindow()
        {
            g_bCaptionDown = true;
            Mouse.Capture(winInstance);
            winInstance.Cursor = System.Windows.Input.Cursors.SizeAll;
        }
    }
}
