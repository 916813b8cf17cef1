using System.Windows;

namespace Norremex.Gpro.Updator
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
    }
}
