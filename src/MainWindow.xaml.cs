/*
 * Wires the main window to one MainWindowViewModel. The view model becomes the data context, its
 * Refresh runs once the window has loaded, and each of the four button handlers awaits the
 * matching view-model job. Closing the window first shows a modal ExitDialog, and that dialog
 * decides whether the close goes ahead.
 */
using System;
using System.ComponentModel;
using System.Windows;


namespace VxSnmpConfiguration {
public partial class MainWindow : Window {

        MainWindowViewModel _viewModel = new MainWindowViewModel();


	// constructor
	public MainWindow() {
            this.InitializeComponent();
            DataContext = _viewModel;

        // subscribe to window loaded and closing handlers
        Loaded += MainWindow_Loaded;
        Closing += MainWindow_Closing;
	}


	#region Loaded/Closing handling

	private async void MainWindow_Loaded(object sender, RoutedEventArgs e) {
            await _viewModel.Refresh();
        }

	/// <summary>
	/// Asks with the ExitDialog before the window closes; only the Exit button lets it close.
	/// </summary>
	private void MainWindow_Closing(object sender, CancelEventArgs e) {
            ExitDialog dialog = new ExitDialog("Exit", "Exit VxSNMP Configuration?", "Exit");
            dialog.Owner = this;
            // ShowDialog blocks until the dialog closes, so ExitClicked is read only after the
            // user has answered. Setting Owner first keeps the dialog above this window.
            dialog.ShowDialog();
            e.Cancel = !dialog.ExitClicked;
        }

	#endregion


	#region Userdriven events 

	private async void onRegisterButtonClick(Object sender, RoutedEventArgs e) {
	    await _viewModel.Register();
	}

	private async void onStartButtonClick(Object sender, RoutedEventArgs e) {
	    await _viewModel.Start();
	}

	private async void onStopButtonClick(Object sender, RoutedEventArgs e) {
	    await _viewModel.Stop();
	}

	private async void onRestartButtonClick(Object sender, RoutedEventArgs e) {
	    await _viewModel.Restart();
	}

	#endregion

}

}
