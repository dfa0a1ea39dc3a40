/*
 * Supplies the product name, the window icon and two ready-built windows: a borderless start
 * screen and an info dialog. Each window property builds a new window on every get, so the caller
 * owns and shows the instance it receives. The name comes from DiagnosticInfo, and the icon comes
 * from a pack URI resource.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using CommonLib.Shared;

namespace Fragenlernsoftware.Design
{
    /// <summary>
    /// The product's name, icon, start screen and info window.
    /// </summary>
    public static class KundenDesignLoader
    {
        public static string ProductName
        {
            get { return DiagnosticInfo.ProductTitleByDesign; }
        }

        public static Window Splash
        {
            get
            {
                // Borderless, not resizable, sized to its text, centred on screen and absent from
                // the taskbar; it has no close button, so the code that shows it must also close
                // it.
                return new Window
                {
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterScreen,
                    ShowInTaskbar = false,
                    Content = new TextBlock { Text = ProductName + " wird gestartet...", FontSize = 20, Margin = new Thickness(40) }
                };
            }
        }

        public static Window AboutDialog
        {
            get
            {
                var panel = new StackPanel { Margin = new Thickness(20) };
                // CenterOwner centres the dialog only when the caller sets Owner before showing
                // it.
                var window = new Window
                {
                    Title = "Info",
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Content = panel
                };
                panel.Children.Add(new TextBlock { Text = ProductName, FontSize = 18, FontWeight = FontWeights.Bold });
                // The version is that of the entry assembly, the running program, not the assembly
                // of this class.
                panel.Children.Add(new TextBlock { Text = "Version " + Assembly.GetEntryAssembly().GetName().Version, Margin = new Thickness(0, 4, 0, 12) });
                // IsDefault and IsCancel let Enter and Escape press the button; it has no click
                // handler, but IsCancel closes the window when it was opened with ShowDialog.
                var ok = new Button { Content = "OK", MinWidth = 80, IsDefault = true, IsCancel = true, HorizontalAlignment = HorizontalAlignment.Right };
                panel.Children.Add(ok);
                SetWindowIcon(window);
                return window;
            }
        }

        public static void SetWindowIcon(Window window)
        {
            // The pack URI resolves Bilder/Icon.png as a resource of the application assembly.
            window.Icon = new BitmapImage(new Uri("pack://application:,,,/Bilder/Icon.png"));
        }
    }
}
