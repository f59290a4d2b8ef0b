/*
 * Fixed-size exit confirmation window. The constructor stores the title, message and exit-button
 * text, and the Loaded handler copies them into the bindable DisplayTitle and DisplayText
 * properties and the button, then binds StatusGrid to the window itself. The Exit or Cancel button
 * sets one result flag, clears the other and closes, so the caller reads ExitClicked or
 * CancelClicked after the window has closed. The window implements its own PropertyChanged, Set
 * and RaisePropertyChanged, with the same equality rule as BindableBase.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace VxSnmpConfiguration {
public partial class ExitDialog : DialogWindow, INotifyPropertyChanged {

        string _displayTitle = "";
        public string DisplayTitle { get { return _displayTitle; } set { Set(ref _displayTitle, value); } }

        string _displayText = "";
        public string DisplayText { get { return _displayText; } set { Set(ref _displayText, value); } }

        /// <summary>
        /// Held until Loaded, when InitializeUserControlFields copies them into the displayed
        /// properties.
        /// </summary>
        string _initialTitle = "";
        string _initialMsg = "";
        string _initialExitButtonText = "";
        /// <summary>
        /// Both flags stay false if the window is closed any way other than the two buttons.
        /// </summary>
        public bool ExitClicked { get; set; }
        public bool CancelClicked { get; set; }


	void InitializeUserControlFields() {
            DisplayTitle = _initialTitle;
            DisplayText = _initialMsg;

            // The button caption is assigned directly rather than through a binding.
            ExitButton.Content = _initialExitButtonText;
        }


	// constructor
	public ExitDialog(string title, string msg, string exitButtonText) {
            this.InitializeComponent();

	    _initialTitle = title; 
            _initialMsg = msg;
            _initialExitButtonText = exitButtonText;

            // fixed dialog size
            this.Width = 490;
            this.Height = 206;

        // subscribe to window loaded handler
        Loaded += ExitDialog_Loaded;
        Unloaded += ExitDialog_Unloaded;
	}


	#region Loaded/Unloaded handling

	private void ExitDialog_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            InitializeUserControlFields();
            // Assigned after the fields are filled, so the bindings pick up the current title and
            // text when they attach.
            StatusGrid.DataContext = this;
        }

	private void ExitDialog_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
            // the losing view model should initiate cleanup not the control being unloaded.
            // other than this probably not required but it depends on the damn framework
            Cleanup();
	}

	public void Cleanup() {
	}

	#endregion


	#region Userdriven events 

	private void onExitButtonClick(Object sender, System.Windows.RoutedEventArgs e) {
	    // The flags are set before Close so they already hold the choice once the window has
	    // closed.
	    this.ExitClicked = true;
	    this.CancelClicked = false;
	    this.Close();
	}

	private void onCancelButtonClick(Object sender, System.Windows.RoutedEventArgs e) {
	    this.CancelClicked = true;
	    this.ExitClicked = false;
	    this.Close();
	}

	#endregion

	#region system delegates

	/// <summary>
	/// Invoke runs the action on the application's dispatcher thread and blocks until it finishes.
	/// </summary>
	private void Dispatch(System.Action action) { System.Windows.Application.Current.Dispatcher.Invoke(action); }

	#endregion


	#region Notify Property Changed

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void Set<T>(ref T variable, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // A null current value always counts as a change; otherwise object Equals decides
            // whether to store the value and notify.
            if (variable == null || !variable.Equals(value))
            {
                variable = value;
                // ReSharper disable once ExplicitCallerInfoArgument
                this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(string propertyName) {}

	#endregion

}

}
