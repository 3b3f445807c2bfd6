/*
 * Lets Windows Forms dialogs take a WPF window as their owner: GetIWin32Window finds the
 * HwndSource behind a visual and wraps its handle in a small IWin32Window class.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace XmlConverterGUI
{
    public static class WpfExtensions
    {
        class OldWindow : System.Windows.Forms.IWin32Window
        {
            readonly IntPtr _handle;
            public OldWindow(IntPtr handle)
            {
                _handle = handle;
            }

            #region IWin32Window Members
            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }
            #endregion
        }

        public static System.Windows.Forms.IWin32Window GetIWin32Window(this Visual visual)
        {
            // FromVisual gives null for a visual that is not yet in a shown window, so this only
            // works after the window has a handle.
            var source = PresentationSource.FromVisual(visual) as HwndSource;
            return new OldWindow(source.Handle);
        }
    }
}
