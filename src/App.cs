using System.Windows;


namespace VxSnmpConfiguration {
/// <summary>
/// Interaction logic for App.xaml
/// </summary>
public partial class App : Application {

        protected override void OnStartup(StartupEventArgs e) {
            // The first window comes from StartupUri in App.xaml.
            base.OnStartup(e);
        }

}

}
