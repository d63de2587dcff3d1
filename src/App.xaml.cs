using System.Globalization;
using System.Threading;
using System.Windows;

namespace AeroCalc
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public App()
        {
            // The calculator stores numbers with a decimal comma, so they are read and written in
            // a culture whose decimal mark is the comma, whatever the regional settings.
            Thread.CurrentThread.CurrentCulture = CultureInfo.GetCultureInfo("et-EE");
        }
    }
}
